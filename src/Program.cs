using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Common;
using QuaraNo.Common.MessageBroker;

namespace QuaraNo.Cms.Notify
{
    public static class Program
    {
        /// <summary>
        /// The one wiring of the module; appsettings.json is read from the program's own folder.
        /// </summary>
        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            return Host.CreateDefaultBuilder(args)
                .UseContentRoot(AppContext.BaseDirectory)
                .ConfigureServices((context, services) =>
                {
                    services.AddSingleton<IMessageBroker, MessageBroker>();
                    services.AddSingleton<AlertCmsMessageListener>();
                    services.AddSingleton<ICmsActivitiesService, CmsActivitiesService>();
                    services.AddSingleton(new EntityHelper(context.Configuration.GetConnectionString("Cms")));
                });
        }

        public static void Main(string[] args)
        {
            var host = CreateHostBuilder(args).Build();
            // Resolved once so that the alert listener subscribes at start.
            host.Services.GetRequiredService<AlertCmsMessageListener>();
            host.Run();
        }
    }
}
