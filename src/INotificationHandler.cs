/*
 * Contract for a notification channel: an identifier, a label, and Send, which takes the accounts,
 * the payload and a completion callback.
 */
using System;
using System.Collections.Generic;

namespace QuaraNo.Cms.Notify
{
    public interface INotificationHandler
    {
        Guid Uid { get; }
        string Label { get; }
        public void Send(
            CmsRequestContext requestContext,
            IEnumerable<INotificationAccount> accounts,
            NotificationPayload payload,
            Action<INotificationHandler, INotificationAccount> onSendDone
        );
    }
}
