/*
 * Ways a match-3 round can be lost, with None as the default 0.
 */
namespace Assets.Scripts.Match3
{
	public enum LoosesTypes
	{
		None,
		ByTurns,
		ByAIWin,
		ByTime,
		ByButterfly,
		TimerBomb
	}
}
