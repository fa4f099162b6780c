/// <summary>
/// The quality prefixes of the 3D models' and the textures' resource names, as stored in prefs.
/// </summary>
public static class GameQualityController
{
    public static QualityPrefixs QualityModelPrefix
    {
        get { return (QualityPrefixs)Eprefs.GetInt(SK.Quality3D, (int)QualityPrefixs.X2_); }
        set { Eprefs.SetInt(SK.Quality3D, (int)value); }
    }

    public static QualityPrefixs QualityTexturePrefix
    {
        get { return (QualityPrefixs)Eprefs.GetInt(SK.QualityTextures, (int)QualityPrefixs.X2_); }
        set { Eprefs.SetInt(SK.QualityTextures, (int)value); }
    }
}
