/*
 * Wraps a service provider so request code can resolve services by type; GetService returns null
 * when the type is not registered.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace QuaraNo.Cms
{
    public class CmsRequestContext
    {
        private readonly IServiceProvider services;

        public CmsRequestContext(IServiceProvider services)
        {
            this.services = services;
        }

        public T GetService<T>()
        {
            return services.GetService<T>();
        }
    }
}
