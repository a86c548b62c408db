/*
 * Read-only view of the account a notification is sent to.
 */
namespace QuaraNo.Cms.Notify
{
    public interface INotificationAccount
    {
        uint? Id { get; }
        bool? IsActive { get; }
        string Email { get; }
    }
}
