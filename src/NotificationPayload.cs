/*
 * Common fields of every notification message. When left unset, Severity defaults to Normal (1),
 * not the enum's zero value High.
 */
using System;

namespace QuaraNo.Cms.Notify
{
    public abstract class NotificationPayload
    {
        public virtual Guid MessageUID { get; set; }
        public virtual string Title { get; set; }
        public virtual string Message { get; set; }
        public virtual DateTime? Moment { get; set; }
        public virtual string Url { get; set; }
        public virtual object Payload { get; set; }
        public virtual AlertMessageSeverity Severity { get; set; } = AlertMessageSeverity.Normal;

    }
}
