/// <summary>
/// события связанные с фейсбуком
/// </summary>
public enum FbEvents
{
    /// <summary>
    /// Facebook login, avatar and life-approval events, in one list.
    /// </summary>
    FbAvatarUpdate,
    FbAvatarUpdateInvite,
    FbLogIn,
    FbLogInWithState,
    FbLogOut,
    ApprovedLife
}
