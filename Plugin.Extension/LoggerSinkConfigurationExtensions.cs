/*
 * Lets a Serilog configuration attach the iiko sink through the fluent WriteTo syntax, returning
 * the configuration so further calls can be chained.
 */
using System;
using Plugin.Extension.LogEventSinks;
using Serilog;
using Serilog.Configuration;

namespace Plugin.Extension
{
    /// <summary>
    /// IikoSink extension for writing logs to iiko
    /// </summary>
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            // A null formatProvider is passed unchanged to the sink, which uses it when rendering
            // each message.
            return loggerConfiguration.Sink(new IikoSink(formatProvider));
        }
    }
}
