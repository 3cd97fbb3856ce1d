using System;
using System.Collections.Generic;

namespace Plugin.Ixtano
{
    /// <summary>
    /// The plugin's work, started and stopped by EntryPoint.
    /// </summary>
    public static class Main
    {
        /// <summary>
        /// Subscriptions pushed into <paramref name="subscriptions"/> are disposed by EntryPoint;
        /// none is made yet.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions)
        {
            PluginContext.Log.Information("{PluginName:l} started.");
        }

        public static void Stop()
        {
            PluginContext.Log.Information("{PluginName:l} stopped.");
        }
    }
}
