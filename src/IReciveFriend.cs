/// <summary>
/// Получает друга из сервера через соц сервер
/// </summary>
public interface IReciveFriend
{
    /// <summary>
    /// Called once per friend item received from the social server.
    /// </summary>
    void ProccesItem(VkFriendView fitem);
}
