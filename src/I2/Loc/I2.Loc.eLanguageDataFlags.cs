/*
 * A bit flag for language data, with DISABLED as the single bit 0x1.
 */
namespace I2.Loc
{
	public enum eLanguageDataFlags
	{
		DISABLED = 0x1,
	}
}
