// Stand-in for the host's API (Resto.Front.Api): only the members the plug-in calls. The host
// program is not rebuilt; its side is in Host.cs.
using System;

namespace Resto.Front.Api
{
    /// <summary>
    /// A plug-in the host loads; the host disposes it when it stops the plug-in.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// The host's log.
    /// </summary>
    public interface ILog
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Error(string message, Exception exception);
    }

    /// <summary>
    /// The host's operations that answer who and where the host is.
    /// </summary>
    public interface IOperationService
    {
        Guid GetHostAgentId();

        Terminal GetHostTerminal();

        Restaurant GetHostRestaurant();
    }

    /// <summary>
    /// What the host hands to its plug-ins; set by the host before a plug-in is created.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperationService Operations { get; set; }
    }

    public class Terminal
    {
        public Terminal(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }

        public string Name { get; }
    }

    public class Restaurant
    {
        public Restaurant(string name, string departmentCode)
        {
            Name = name;
            DepartmentCode = departmentCode;
        }

        public string Name { get; }

        public string DepartmentCode { get; }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Carries the licence module id of a plug-in; nothing in this stand-in checks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
