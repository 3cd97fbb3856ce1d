// Stand-in for the library that hosts the plug-in's windows on the host's UI (WPF does not run
// here): it only opens and closes the session.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static bool IsOpen { get; private set; }

        public static void Initialize()
        {
            IsOpen = true;
        }

        public static void Shutdown()
        {
            IsOpen = false;
        }
    }
}
