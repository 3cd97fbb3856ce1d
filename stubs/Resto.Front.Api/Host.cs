// Stand-in for the host's side of Resto.Front.Api: its log on the console and its operations
// answering the agent, terminal and restaurant the host was started with.
using System;

namespace Resto.Front.Api
{
    /// <summary>
    /// Host log that writes each entry with its level to the console.
    /// </summary>
    public class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine($"[Info] {message}");

        public void Warn(string message) => Console.WriteLine($"[Warn] {message}");

        public void Error(string message) => Console.WriteLine($"[Error] {message}");

        public void Error(string message, Exception exception) => Console.WriteLine($"[Error] {message}{Environment.NewLine}{exception}");
    }

    /// <summary>
    /// Host operations that answer what the host was started with.
    /// </summary>
    public class HostOperations : IOperationService
    {
        private readonly Guid _agentId;
        private readonly Terminal _terminal;
        private readonly Restaurant _restaurant;

        public HostOperations(Guid agentId, Terminal terminal, Restaurant restaurant)
        {
            _agentId = agentId;
            _terminal = terminal;
            _restaurant = restaurant;
        }

        public Guid GetHostAgentId() => _agentId;

        public Terminal GetHostTerminal() => _terminal;

        public Restaurant GetHostRestaurant() => _restaurant;
    }
}
