/*
 * Holds the main and sub module numbers and a module name string.
 */
namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    public static class MessageHandlerConstants
    {
        public static int mainModuleNo = 213;
        public static int subModuleNo = 1;
        public static string moduleString = "TopologyPlugins";
    }
}
