/*
 * Listeners that keep a cached method output and discard it whenever a broker message arrives. The
 * base listener subscribes on construction and passes each message to ForceUpdate; here
 * ForceUpdate ignores the message content and tells the cache to refresh. The one-type form caches
 * a List<T> and listens for T; the two-type form caches a T and listens for messages of type M.
 */
using Microsoft.Extensions.Hosting;
using System.Collections.Generic;
using QuaraNo.Common.Caching;
using QuaraNo.Common.MessageBroker;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Notify
{
    public abstract class CacheWithCmsMessageBrokerListener<T> : CmsMessageBrokerListener<T>
        where T : class, new()
    {
        protected CacheMethodOutput<List<T>> cache;

        public CacheWithCmsMessageBrokerListener(
            IHostApplicationLifetime applicationLifetime,
            IMessageBroker broker,
            iEntityField lastModifiedField
        )
            : base(applicationLifetime, broker)
        {
            // A single field is wrapped in a one-item list, so both constructors leave
            // Dependencies as a list of fields.
            cache = new CacheMethodOutput<List<T>>
            {
                Dependencies = new List<iEntityField> { lastModifiedField }
            };
        }

        public CacheWithCmsMessageBrokerListener(
            IHostApplicationLifetime applicationLifetime,
            IMessageBroker broker,
            List<iEntityField> lastModifiedFields
        )
            : base(applicationLifetime, broker)
        {
            // The given list is assigned as it stands, so a null argument gives null Dependencies.
            cache = new CacheMethodOutput<List<T>>
            {
                Dependencies = lastModifiedFields
            };
        }

        public override void ForceUpdate(T item)
        {
            // The item is not inspected: any message, whatever it carries, refreshes the whole
            // cache.
            cache?.ForceUpdate();
        }
    }

    public abstract class CacheWithCmsMessageBrokerListener<T, M> : CmsMessageBrokerListener<M>
        where T : class, new()
        where M : class, new()
    {
        protected CacheMethodOutput<T> cache;

        public CacheWithCmsMessageBrokerListener(
            IHostApplicationLifetime applicationLifetime,
            IMessageBroker broker,
            iEntityField lastModifiedField)
            : base(applicationLifetime, broker)
        {
            cache = new CacheMethodOutput<T>
            {
                Dependencies = new List<iEntityField> { lastModifiedField }
            };
        }

        public CacheWithCmsMessageBrokerListener(
            IHostApplicationLifetime applicationLifetime,
            IMessageBroker broker,
            List<iEntityField> lastModifiedFields
        )
            : base(applicationLifetime, broker)
        {
            cache = new CacheMethodOutput<T>
            {
                Dependencies = lastModifiedFields
            };
        }

        public override void ForceUpdate(M item)
        {
            cache?.ForceUpdate();
        }
    }
}
