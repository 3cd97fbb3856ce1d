using Plugin.Extension;
using Serilog;

namespace Plugin.Ixtano
{
    /// <summary>
    /// The plugin's own context.
    /// </summary>
    public static class PluginContext
    {
        #region Properties

        /// <summary>
        /// The plugin's logger, carrying its name as PluginName.
        /// </summary>
        public static ILogger Log { get; private set; }

        #endregion

        #region Init

        /// <summary>
        /// Wraps the logger that EntryPoint has just built, so it must run after that logger is set.
        /// </summary>
        public static void Initialize()
        {
            Log = Serilog.Log.ForContext("PluginName", Consts.PluginName);
        }

        #endregion
    }
}
