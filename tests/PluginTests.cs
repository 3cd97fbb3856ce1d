/*
 * Tests act as the host: StartHost puts a recording log and operations into the host's static
 * PluginContext, and each test then creates and disposes an EntryPoint, or builds its own Serilog
 * logger, and checks what reached the host log or Sentry. StartHost has to run before EntryPoint
 * is constructed, because the plug-in reads that static context when it starts. Each test replaces
 * the context, so no state carries over from an earlier test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin;
using Plugin.Extension;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

// The tests share the host's and Serilog's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class PluginTests
    {
        #region Host side

        /// <summary>
        /// Keeps every host-log call in order as a (level, message, exception) tuple, so tests can
        /// compare whole entries or the last one.
        /// </summary>
        private class RecordingLog : ILog
        {
            public List<(string Level, string Message, Exception Exception)> Entries { get; } = new List<(string, string, Exception)>();

            public void Info(string message) => Entries.Add(("Info", message, null));

            public void Warn(string message) => Entries.Add(("Warn", message, null));

            public void Error(string message) => Entries.Add(("Error", message, null));

            public void Error(string message, Exception exception) => Entries.Add(("Error", message, exception));
        }

        /// <summary>
        /// Host whose terminal lookup throws, so starting the plug-in fails partway through.
        /// </summary>
        private class FailingOperations : IOperationService
        {
            /// <summary>
            /// Kept in a field so the test can find this exact instance in the log by reference.
            /// </summary>
            public readonly Exception Failure = new InvalidOperationException("terminal unavailable");

            public Guid GetHostAgentId() => Guid.Empty;

            public Terminal GetHostTerminal() => throw Failure;

            public Restaurant GetHostRestaurant() => null;
        }

        private static readonly Guid AgentId = Guid.NewGuid();
        private static readonly Guid TerminalId = Guid.NewGuid();

        private static RecordingLog StartHost(IOperationService operations = null)
        {
            var log = new RecordingLog();
            PluginContext.Log = log;
            // These fixed values are the ones the Sentry test expects to see back as event tags.
            PluginContext.Operations = operations ?? new HostOperations(
                AgentId, new Terminal(TerminalId, "Bar 2"), new Restaurant("Cafe Central", "D-17"));
            return log;
        }

        #endregion

        [Fact]
        public void StartAndStopReachTheHostLog()
        {
            var log = StartHost();

            new EntryPoint().Dispose();

            Assert.Contains(("Warn", "Start project:\"iiko-ixtano\", version:\"0.5.42\", env:\"dev\"", (Exception)null), log.Entries);
            Assert.Contains(("Info", "IxtanoPlugin started.", (Exception)null), log.Entries);
            Assert.Contains(("Info", "IxtanoPlugin stopped.", (Exception)null), log.Entries);
            // Only the level and message are compared: after disposal, the host log's final entry
            // must be "Plugin stopped.".
            Assert.Equal(("Info", "Plugin stopped."), (log.Entries.Last().Level, log.Entries.Last().Message));
        }

        [Fact]
        public void IikoSinkForwardsEachLevelByItsRule()
        {
            var log = StartHost();
            var exception = new InvalidOperationException("boom");
            // Verbose is the minimum level, so every level below reaches the sink; the expected
            // list shows how each one is mapped.
            var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger();

            logger.Error(exception, "error {Code}", 1);
            logger.Error("error {Code}", 2);
            logger.Information("info {Code}", 3);
            logger.Warning("warning");
            logger.Fatal(exception, "fatal");
            logger.Fatal("fatal {Code}", 4);
            logger.Debug("debug");
            logger.Verbose("verbose");

            // Fatal arrives as Error, and Debug and Verbose arrive as Warn. Message templates are
            // rendered, for example "error {Code}" with 1 becomes "error 1". The exception is
            // passed through only when one was logged.
            Assert.Equal(new[]
            {
                ("Error", "error 1", exception),
                ("Error", "error 2", null),
                ("Info", "info 3", null),
                ("Warn", "warning", null),
                ("Error", "fatal", exception),
                ("Error", "fatal 4", null),
                ("Warn", "debug", null),
                ("Warn", "verbose", (Exception)null)
            }, log.Entries);
        }

        [Fact]
        public void WarningsReachSentryWithTheHostTags()
        {
            StartHost();
            var events = new List<SentryEvent>();
            var entryPoint = new EntryPoint();
            // Dropping each event here keeps it from being sent.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(sentryEvent =>
            {
                events.Add(sentryEvent);
                return null;
            }));

            // Only the Warning is expected to become an event; the Information line must not.
            Log.Information("no event");
            Log.Warning("an event");
            entryPoint.Dispose();

            var tags = Assert.Single(events).Tags;
            Assert.Equal("an event", events[0].Message.Message);
            Assert.Equal(AgentId.ToString(), tags["HostAgentId"]);
            Assert.Equal(TerminalId.ToString(), tags["TerminalId"]);
            Assert.Equal("Bar 2", tags["TerminalName"]);
            Assert.Equal("Cafe Central", tags["RestaurantName"]);
            Assert.Equal("D-17", tags["DepartmentCode"]);
            Assert.Equal("iiko-ixtano", tags["ProjectName"]);
            Assert.Equal("dev", tags["ReleaseType"]);
        }

        [Fact]
        public void StartFailureIsLoggedAndShutdownStillEnds()
        {
            var operations = new FailingOperations();
            var log = StartHost(operations);

            var entryPoint = new EntryPoint();

            // Start fails when GetHostTerminal throws, and the host log must get an Error entry
            // carrying that very exception.
            Assert.Contains(log.Entries, entry => entry.Level == "Error" && entry.Exception == operations.Failure);
            Assert.DoesNotContain(log.Entries, entry => entry.Message == "IxtanoPlugin started.");
            entryPoint.Dispose();
            // Even after a failed start, disposal still ends with the stop message.
            Assert.Equal("Plugin stopped.", log.Entries.Last().Message);
        }
    }
}
