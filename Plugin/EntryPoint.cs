/*
 * Starts and stops a plugin for the Resto.Front.Api host. The constructor sets up Serilog logging
 * with a Sentry sink and a host sink, initializes Ixtano.PluginContext and ViewSession, and then
 * hands a shared stack of disposables to Main.Run. Dispose undoes this in reverse order: it stops
 * Main, pops and disposes each stacked item, shuts down ViewSession, and flushes Serilog.
 */
#pragma warning disable S125
#pragma warning disable S1135

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Ixtano;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Serilog.Events;
using PluginContext = Resto.Front.Api.PluginContext;

 namespace Plugin
{
    /// <summary>
    /// Плагин
    /// </summary>
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        #region Fields

        /// <summary>
        /// A stack releases disposables last-in first-out, which is the reverse of the order they
        /// were pushed.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        #endregion

        #region Constructors

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // If any step throws, the later steps are skipped, but the constructor itself still
            // completes. For example, if logger setup fails, neither ViewSession nor Main is
            // started.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                // Main receives the shared stack, and whatever it holds is disposed in Dispose.
                Main.Run(subscriptions);
                ShowStartInfo();
            }
            catch (System.Exception exception)
            {
                // The host log is used here because the Serilog logger may not have been
                // configured yet.
                PluginContext.Log.Error(exception.Message, exception);
            }
        }

        #endregion

        private void ShowStartInfo()
        {
            try {
                // Warning is the level used so that this message reaches Sentry as an event, since
                // MinimumEventLevel is set to Warning.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                   Consts.ReleaseType);
            }
            catch (System.Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            } 
        }

        #region Internal members

        #region Init

        private void InitializeComponents()
        {
            InitializeLogger();

            // This runs after InitializeLogger, so the global Serilog logger is already set.
            Ixtano.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // Assigning Log.Logger sets the global logger that the static Log calls in this class
            // write to.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    //настраиваем кофигурацию Sentry-Serilog
                    item.Dsn = "https://public_key@sentry.example/1";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    // Up to 300 breadcrumbs are kept and attached to the next event sent.
                    item.MaxBreadcrumbs = 300;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    // Information and Debug-free entries below Warning are recorded only as
                    // breadcrumbs. Warning and above are sent to Sentry as separate events.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Adds host agent, terminal and restaurant identifiers to every Sentry event.
        /// DefaultTags.Add rejects a key that is already present, so these keys must stay distinct
        /// from the four tags added above.
        /// </summary>
        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            var agentId = PluginContext.Operations.GetHostAgentId();
            item.DefaultTags.Add("HostAgentId", agentId.ToString());

            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        #endregion

        #endregion

        #region IDisposable members

        public void Dispose()
        {
            try
            {
                // Main is stopped first, before the subscriptions it was given are released.
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                // это нормально, что объект отключен в этот момент
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Each Pop is wrapped in its own try block, so one failing disposable does not prevent
            // the rest from being disposed. The loop ends once the stack is empty.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // это нормально, что объект отключен в этот момент
                }
                catch (Exception exception)
                {
                    PluginContext.Log.Error(exception.Message, exception);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Flushes buffered events, including those queued for Sentry. After this call, static
            // Log calls no longer reach any sink.
            Log.CloseAndFlush();
            
            // The host log is used here because Serilog has already been closed.
            PluginContext.Log.Info("Plugin stopped.");
        }

        #endregion
    }
}
