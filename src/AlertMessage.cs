/*
 * Defines alert severities and the alert payload, which adds a stack trace and optional activity,
 * session and account keys to the shared notification fields.
 */
namespace QuaraNo.Cms.Notify
{
    public enum AlertMessageSeverity
    {
        High = 0,
        Normal,
        Info
    }

    [NotificationPayload("4E10AB66-1FD4-41EB-808B-B4FDA57486E9", Label = "Alert")]
    public class AlertMessage : NotificationPayload
    {
        public string StackTrace
        {
            get; set;
        }

        public uint? FkActivity
        {
            get; set;
        }

        public uint? FkSession
        {
            get; set;
        }
        public uint? FkAccount
        {
            get; set;
        }
    }
}
