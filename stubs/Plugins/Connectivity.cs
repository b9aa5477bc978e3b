// Stand-in for Xam.Plugin.Connectivity, the phone's network state, which no registry reachable
// here serves. On by default; the phone switches it.
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        public bool IsConnected { get; set; } = true;
    }
}
