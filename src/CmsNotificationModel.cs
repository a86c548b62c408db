/*
 * Base model for a notification: a title, a link, an optional time and an untyped payload.
 */
using System;

namespace QuaraNo.Cms.Notify
{
    public class CmsNotificationModel
    {
        public virtual string Title { get; set; }
        public virtual string Url { get; set; }
        public virtual DateTime? Moment { get; set; }
        public virtual object Payload { get; set; }
    }
}
