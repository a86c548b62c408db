/*
 * Tests of the message listeners and broker, run inside a started host built from the program's
 * wiring plus a logging provider that captures error lines. They push alerts, publish items to
 * listener subclasses that record what they receive, check that a cancelled wait returns null, and
 * verify that a cache listener recomputes its value after a message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Notify.Entities;
using QuaraNo.Common.MessageBroker;
using Xunit;

namespace QuaraNo.Cms.Notify.Tests
{
    public class ListenerTests
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the capture exists when the host
        /// registers it as a logging provider.
        /// </summary>
        private readonly LogCapture log = new LogCapture();
        private readonly IHost host;

        public ListenerTests()
        {
            host = Program.CreateHostBuilder(new string[0])
                .ConfigureLogging(logging => logging.AddProvider(log))
                .Build();
            // Started so the application lifetime is live; the second test later stops it.
            host.Start();
        }

        [Fact]
        public void PushedAlertIsLoggedWithItsStackTraceLineOnlyWhenThereIsOne()
        {
            var requestContext = new CmsRequestContext(host.Services);
            // Resolved before any push so the alert listener already exists, as in Main.
            host.Services.GetRequiredService<AlertCmsMessageListener>();

            AlertCmsMessageListener.Push(requestContext, new AlertMessage { Message = "disk full", StackTrace = "at Disk.Write()" });
            Assert.Equal("disk full" + Environment.NewLine + "at Disk.Write()" + Environment.NewLine, log.Next());

            // An empty StackTrace drops the trace line entirely, leaving only the message line.
            AlertCmsMessageListener.Push(requestContext, new AlertMessage { Message = "no trace", StackTrace = "" });
            Assert.Equal("no trace" + Environment.NewLine, log.Next());
        }

        [Fact]
        public async Task ListenerGetsItemsInOrderPastAThrowingHandlerUntilTheHostStops()
        {
            // ActivatorUtilities fills the constructor from the host's services, so this listener
            // is tied to the same singleton broker the test publishes on.
            var listener = ActivatorUtilities.CreateInstance<RecordingListener>(host.Services);
            var broker = host.Services.GetRequiredService<IMessageBroker>();
            foreach (var name in new[] { "a", "bad", "b" })
                broker.Publish(new Item { Name = name });

            // The 5000 ms timeouts keep a stuck listener from hanging the test. "bad" never
            // reaches Received because ForceUpdate throws for it, yet "b" still arrives, and the
            // thrown message is logged as an error.
            Assert.True(listener.Received.TryTake(out var first, 5000));
            Assert.True(listener.Received.TryTake(out var second, 5000));
            Assert.Equal(new[] { "a", "b" }, new[] { first, second });
            Assert.Equal("bad item", log.Next());

            await host.StopAsync();
            // WhenAny returning Loop rather than the delay proves the loop ended within 5 seconds
            // of StopAsync; the late item must then go unrecorded.
            Assert.Same(listener.Loop, await Task.WhenAny(listener.Loop, Task.Delay(5000)));
            broker.Publish(new Item { Name = "late" });
            Assert.False(listener.Received.TryTake(out _, 300));
        }

        [Fact]
        public void NextReturnsNullWhenCancelWaitCameFirst()
        {
            // A fresh broker keeps this test apart from the host, and the using disposes the
            // subscription.
            using (var subscription = new MessageBroker().Subscribe<Item>())
            {
                // Cancelled before Next is called, so Next must return without blocking even
                // though nothing was published.
                subscription.CancelWait();
                Assert.Null(subscription.Next());
            }
        }

        [Fact]
        public void CacheIsRecomputedWhenAMessageArrives()
        {
            var listener = ActivatorUtilities.CreateInstance<CountingCacheListener>(host.Services);
            // The first read runs the cache method once, giving "run 1".
            Assert.Equal("run 1", listener.Value[0].Name);

            host.Services.GetRequiredService<IMessageBroker>().Publish(new Item());
            // The test polls instead of asserting at once, allowing up to 5 seconds for the
            // message to cause a recompute.
            SpinWait.SpinUntil(() => listener.Value[0].Name == "run 2", 5000);
            Assert.Equal("run 2", listener.Value[0].Name);
        }

        public class Item
        {
            public string Name { get; set; }
        }

        public class RecordingListener : CmsMessageBrokerListener<Item>
        {
            /// <summary>
            /// Written by ForceUpdate and read by the test with a timeout.
            /// </summary>
            public readonly BlockingCollection<string> Received = new BlockingCollection<string>();

            public RecordingListener(IHostApplicationLifetime applicationLifetime, IMessageBroker broker, ILogger<RecordingListener> logger)
                : base(applicationLifetime, broker)
            {
                Logger = logger;
            }

            /// <summary>
            /// Exposes the base class's queue task so the test can wait for it to end after
            /// StopAsync.
            /// </summary>
            public Task Loop => messageQueueTask;

            public override void ForceUpdate(Item item)
            {
                // Throws for the middle item so the test can check that the loop goes on after a
                // handler error.
                if (item.Name == "bad")
                    throw new InvalidOperationException("bad item");
                Received.Add(item.Name);
            }
        }

        public class CountingCacheListener : CacheWithCmsMessageBrokerListener<Item>
        {
            private int runs;

            public CountingCacheListener(IHostApplicationLifetime applicationLifetime, IMessageBroker broker)
                : base(applicationLifetime, broker, CmsAccountNotifyFields.DateModified)
            {
                // Each run increments the counter, so the cached item's name tells how many times
                // Method has run.
                cache.Method = () => new List<Item> { new Item { Name = $"run {++runs}" } };
            }

            public List<Item> Value => cache.Value;
        }

        /// <summary>
        /// Keeps the error lines that the host logs.
        /// </summary>
        private class LogCapture : ILoggerProvider, ILogger
        {
            private readonly BlockingCollection<string> errors = new BlockingCollection<string>();

            /// <summary>
            /// Waits up to 5 seconds and returns null on timeout, so a missing log line fails an
            /// assertion instead of hanging.
            /// </summary>
            public string Next() => errors.TryTake(out var error, 5000) ? error : null;

            /// <summary>
            /// One instance serves every category, so errors from any logger land in the same
            /// queue.
            /// </summary>
            public ILogger CreateLogger(string categoryName) => this;
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(LogLevel logLevel) => true;
            public void Dispose() { }

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // Only error level is kept, as the text the formatter renders from state and
                // exception.
                if (logLevel == LogLevel.Error)
                    errors.Add(formatter(state, exception));
            }
        }
    }
}
