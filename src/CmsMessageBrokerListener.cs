/*
 * Base listeners that subscribe to the message broker for one message type and run a long-lived
 * background loop that hands each message to a callback. The constructor registers Stop with
 * application shutdown, starts the loop and waits up to a second for it to subscribe. Stop, the
 * cancellation token and the subscription's CancelWait together end the loop. Exceptions thrown by
 * the callback are logged, and the loop keeps going.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using QuaraNo.Cms.Authentication;
using QuaraNo.Common.MessageBroker;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Notify
{
    public abstract class CmsMessageBrokerListener<T> : CmsMessageBrokerListenerBase<T>
        where T : class, new()
    {
        public CmsMessageBrokerListener(IHostApplicationLifetime applicationLifetime, IMessageBroker broker)
            : base(applicationLifetime, broker)
        {
            // Each received message is routed to ForceUpdate, which subclasses override.
            onMessage = message =>
            {
                ForceUpdate(message);
            };
        }

        public virtual void ForceUpdate(T messageItem)
        {
        }
    }

    public abstract class CmsMessageBrokerListenerBase<T> where T : class, new()
    {
        public readonly IMessageBroker MessageBroker;
        public readonly IHostApplicationLifetime ApplicationLifetime;

        protected Microsoft.Extensions.Logging.ILogger Logger;
        protected virtual Action<T> onMessage { get; set; }
        protected virtual bool StopExecution { get; set; }

        protected virtual CancellationTokenSource Cancel { get; set; }
        protected virtual BrokerChannelSubscriber<T> Subscription { get; set; }

        public CmsMessageBrokerListenerBase(IHostApplicationLifetime applicationLifetime, IMessageBroker broker)
        {
            ApplicationLifetime = applicationLifetime;
            MessageBroker = broker;
            Subscribe(broker);
        }

        public virtual void Stop()
        {
            StopExecution = true;
            Cancel?.Cancel();
            Subscription?.CancelWait();
        }

        protected Task messageQueueTask;
        protected virtual void Subscribe(IMessageBroker broker)
        {
            // Stop runs when the host begins shutting down, so the loop ends without an explicit
            // call.
            if (ApplicationLifetime != null)
                ApplicationLifetime.ApplicationStopping.Register(Stop);

            Cancel = new CancellationTokenSource();

            var subscribed = false;
            var timeOut = 1000;
            var waitForActivation = new ManualResetEventSlim(false);
            messageQueueTask = new Task(() =>
            {
                // Subscription is stored on the instance so that Stop and the cancellation
                // callback can call CancelWait on it from other threads.
                using (var subscription = Subscription = broker.Subscribe<T>())
                using (var cancelRegistration = Cancel.Token.Register(() => Subscription.CancelWait()))
                {
                    subscribed = true;
                    waitForActivation.Set();
                    T item = null;
                    // The stop flags are checked again after Next returns, so an item that arrives
                    // after Stop is not dispatched; null items are skipped.
                    while (!StopExecution && !Cancel.IsCancellationRequested)
                    {
                        item = Subscription.Next();
                        if (item != null && !StopExecution && !Cancel.IsCancellationRequested)
                        {
                            try
                            {
                                onMessage?.Invoke(item);
                            }
                            catch (Exception ex)
                            {
                                Logger?.LogError(ex, ex.Message);
                            }
                        }
                    }
                    subscribed = false;
                }
            }, TaskCreationOptions.LongRunning);
            messageQueueTask.Start();

            // Blocks the constructor for at most 1000 ms. If the task has not set the event by
            // then, subscribed is still false and a warning is logged.
            waitForActivation.Wait(timeOut);

            if (!subscribed)
                Logger?.LogWarning($"Listener task didn't subscribe within the timeout of {timeOut}ms");
        }
    }
}
