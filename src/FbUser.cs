using System;

/// <summary>
/// A Facebook user as the Graph API describes one: id, name and picture.
/// </summary>
[Serializable]
public class FbUser
{
    public string id;
    public string name;
    public FbPicture picture;
}

[Serializable]
public class FbPicture
{
    public FbPictureData data;
}

[Serializable]
public class FbPictureData
{
    public string url;
}
