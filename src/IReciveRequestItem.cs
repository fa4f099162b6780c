/// <summary>
/// Contract for receivers that process one social request view item.
/// </summary>
public interface IReciveRequestItem
{
    void ProccesItem(UIWindowMailBox.SocialRequestsView fitem);
}
