using System;

/// <summary>
/// A task of the meta game: it unlocks with a level and is announced through the mailbox.
/// </summary>
[Serializable]
public class MetaGame
{
    public int MetaTaskNumber;
    public int LevelUnlock;
}
