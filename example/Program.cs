using System;
using Resto.Front.Api;

namespace Example
{
    /// <summary>
    /// Does the host's part: hands the plug-in its log and operations, starts it, and stops it
    /// after Enter or the end of input.
    /// </summary>
    public static class Program
    {
        /// <param name="args">Terminal name, restaurant name and department code.</param>
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new HostOperations(
                Guid.NewGuid(),
                new Terminal(Guid.NewGuid(), args[0]),
                new Restaurant(args[1], args[2]));

            var plugin = new Plugin.EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }
    }
}
