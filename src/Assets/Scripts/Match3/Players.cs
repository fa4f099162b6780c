/*
 * Two player sides; Player1 is 0, the value an unset field holds.
 */
namespace Assets.Scripts.Match3
{
	public enum Players
	{
		Player1,
		Player2
	}
}
