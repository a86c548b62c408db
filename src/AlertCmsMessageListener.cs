/*
 * Receives AlertMessage items from the message broker and writes each one to the injected logger
 * as an error. The inherited subscription loop hands every item to onMessage, which here goes to
 * OnAlert and then LogError. The static Push lets request code send an alert by publishing it
 * through the registered listener's broker.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Text;
using QuaraNo.Common.MessageBroker;

namespace QuaraNo.Cms.Notify
{
    public class AlertCmsMessageListener : CmsMessageBrokerListenerBase<AlertMessage>
    {
        public AlertCmsMessageListener(IHostApplicationLifetime applicationLifetime, IMessageBroker broker, ILogger<AlertCmsMessageListener> logger)
            : base(applicationLifetime, broker)
        {
            Logger = logger;
            // The base constructor has already started the subscription loop by this point, and
            // the loop reads onMessage each time an item arrives.
            onMessage = OnAlert;
        }

        public virtual void OnAlert(AlertMessage alert)
        {
            LogError(alert);
        }

        public virtual void LogError(string error)
        {
            Logger?.LogError(error);
        }

        public virtual void LogError(AlertMessage alert)
        {
            var sb = new StringBuilder();
            sb.AppendLine(alert.Message);
            if (!string.IsNullOrEmpty(alert.StackTrace))
                sb.AppendLine(alert.StackTrace);
            
            LogError(sb.ToString());
        }

        public virtual void Test()
        { }

        public static void Push(CmsRequestContext requestContext, AlertMessage message)
        {
            var listener = requestContext.GetService<AlertCmsMessageListener>();
            listener.MessageBroker.Publish(message);
        }
    }
}
