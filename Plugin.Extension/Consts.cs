/*
 * Compile-time constants shared by the plugin: a license module number, a user PIN, remote error
 * and log endpoints, and release and project labels.
 */
namespace Plugin.Extension
{
    public static class Consts
    {
        #region License and vault
        /// <summary>
        /// Const values are copied into referencing assemblies at compile time, so changing one
        /// requires rebuilding those assemblies.
        /// </summary>
        public const int PluginLicenseModuleId = 21016318;
        public const string IikoUserPin = "USER_PIN_PLACEHOLDER";
        public const string SentryDsn =
            "https://SENTRY_KEY_PLACEHOLDER@sentry.example/49";
        public const string ElkUrl = "https://logs.example";
        #endregion

        #region Logging
        public const string ReleaseVersion = "0.5.42";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-ixtano";
        public const string SourceName = "plugin";

        public const string PluginName = "IxtanoPlugin";
        #endregion
    }
}
