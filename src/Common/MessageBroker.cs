/*
 * In-process publish and subscribe. Subscribe registers a queue for one message type with the
 * broker. Publish appends the message to every registered queue whose type argument matches T
 * exactly, and the subscriber drains its own queue with Next. Dispose removes the queue from the
 * broker through the callback handed over at creation, and CancelWait releases a Next that is
 * waiting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace QuaraNo.Common.MessageBroker
{
    public interface IMessageBroker
    {
        BrokerChannelSubscriber<T> Subscribe<T>() where T : class;
        void Publish<T>(T message) where T : class;
    }

    /// <summary>
    /// In-process broker: Publish hands the message to every open subscription of that type.
    /// </summary>
    public class MessageBroker : IMessageBroker
    {
        /// <summary>
        /// Holds subscribers of every message type as object, and is also the lock object for
        /// Subscribe, Publish and Unsubscribe.
        /// </summary>
        private readonly List<object> subscriptions = new List<object>();

        public BrokerChannelSubscriber<T> Subscribe<T>() where T : class
        {
            var subscription = new BrokerChannelSubscriber<T>(Unsubscribe);
            lock (subscriptions)
                subscriptions.Add(subscription);
            return subscription;
        }

        public void Publish<T>(T message) where T : class
        {
            // Delivery runs under the lock, so a concurrent Subscribe or Dispose cannot change the
            // list mid-loop. A subscription made after this call receives none of this message.
            lock (subscriptions)
                foreach (var subscription in subscriptions.OfType<BrokerChannelSubscriber<T>>())
                    subscription.Add(message);
        }

        private void Unsubscribe(object subscription)
        {
            lock (subscriptions)
                subscriptions.Remove(subscription);
        }
    }

    public class BrokerChannelSubscriber<T> : IDisposable where T : class
    {
        private readonly BlockingCollection<T> items = new BlockingCollection<T>();
        private readonly CancellationTokenSource waitCancel = new CancellationTokenSource();
        private readonly Action<object> unsubscribe;

        internal BrokerChannelSubscriber(Action<object> unsubscribe)
        {
            this.unsubscribe = unsubscribe;
        }

        internal void Add(T item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Blocks until an item arrives; returns null once CancelWait has been called.
        /// </summary>
        public T Next()
        {
            try
            {
                // Cancellation comes only from CancelWait and surfaces as
                // OperationCanceledException, which is turned into null below.
                return items.Take(waitCancel.Token);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
        }

        public void CancelWait()
        {
            waitCancel.Cancel();
        }

        public void Dispose()
        {
            // Removes this subscription so that later Publish calls stop filling its queue. A Next
            // already waiting stays blocked unless CancelWait is called.
            unsubscribe(this);
        }
    }
}
