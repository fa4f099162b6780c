/// <summary>
/// Action that holds a sound name. ToString shows it, and a null name prints as empty.
/// </summary>
public class EcMasterAudioSound : EcActionBase
{
    string _soundName;

    public string SoundName
    {
        get { return _soundName; }
        set { _soundName = value; }
    }

    public override string ToString()
    {
        return string.Format("Master Audio sound name {0}", SoundName);
    }
}
