/*
 * Both the lazy read and the explicit refresh take the same lock. A read therefore never sees a
 * half-finished recompute, and Method never runs on two threads at once for one instance.
 */
using System;
using System.Collections.Generic;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Common.Caching
{
    /// <summary>
    /// Holds what Method returns: computed on the first read of Value and again on ForceUpdate.
    /// </summary>
    public class CacheMethodOutput<T>
    {
        /// <summary>
        /// C# locks are reentrant, so Value can call ForceUpdate while it already holds sync.
        /// </summary>
        private readonly object sync = new object();
        private bool hasValue;
        private T value;

        public List<iEntityField> Dependencies { get; set; }
        public Func<T> Method { get; set; }

        public T Value
        {
            get
            {
                lock (sync)
                {
                    // The flag, rather than a null check, decides whether a value is cached, so a
                    // null or default result still counts as computed.
                    if (!hasValue)
                        ForceUpdate();
                    return value;
                }
            }
        }

        public void ForceUpdate()
        {
            lock (sync)
            {
                value = Method();
                hasValue = true;
            }
        }
    }
}
