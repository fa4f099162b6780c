/*
 * Kinds of value a term can hold, from Text at 0 to the generic Object.
 */
namespace I2.Loc
{
	public enum eTermType
	{
		Text,
		Font,
		Texture,
		AudioClip,
		GameObject,
		Sprite,
		Material,
		UIAtlas,
		UIFont,
		Object
	}
}
