/*
 * Builds a DS1234 module block with one channel and lets PluginDataManager fill its configuration
 * parameters from the plug-in's files, printing the resulting tree. It then prints the memory map
 * after the optimizer has merged it. Finally it gives the channel a port and versioned
 * Configuration nodes so the inversion, text and migrate-version updates have nodes to act on, and
 * prints the channel and the port. The steps depend on their order: the update calls only change
 * nodes that already exist when they run.
 */
namespace PluginExample
{
    using System;
    using System.Linq;
    using System.Resources;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.HWSystem.Plugin;
    using torneTec.HostCoreServer.SystemConfiguration;

    /// <summary>
    /// Plays a module plug-in over the host stand-in: attaches the parameters of DS1234Configuration.xml to a
    /// module, prints its memory map and sets the texts, inversion and migrate versions of a module block.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the example.
        /// </summary>
        public static void Main()
        {
            // The resource manager supplies the texts that UpdatePluginTextValues writes. The
            // tests show that a manager built without one leaves the text values as they are.
            PluginDataManager manager = new PluginDataManager("DS1234", new ResourceManager("PluginExample.Texts", typeof(Program).Assembly));

            ModuleBlock module = new ModuleBlock("DS1234");
            ModuleChannel channel = new ModuleChannel(1);
            module.Channels.Add(channel);
            // The Channel 1 node is added before AttachParameters, which keeps existing nodes and
            // only appends the channels and values still missing.
            module.ConfigData.Add(new ConsistentNode("Channel 1"));
            manager.AttachParameters(module.ConfigData, "Configuration", 1);
            Console.WriteLine("Parameters:");
            Print(module.ConfigData, "  ");

            Console.WriteLine("Memory map:");
            // Only read-writable parameters of variant 1 are mapped. The optimizer then joins
            // blocks that are contiguous within the same slot and region into one.
            RapidProMemoryBlock[] map = manager.GenerateMemoryMap("Configuration", ParameterAccessibility.ReadWritable, 1);
            foreach (RapidProMemoryBlock block in new RapidProMemoryOptimizer(map).GetOptimizedMemory())
            {
                Console.WriteLine("  slot {0} region {1} start {2}: {3}", block.Slot, block.Region, block.Start, Convert.ToHexString(block.Content));
            }

            ModulePort port = new ModulePort(PortType.Channel, SignalDirection.Input, 0, 1);
            port.Properties.Add(new ConsistentVersionNode("Configuration"));
            IConsistentNode portConfig;
            // The Boolean result is not checked. The node was added on the line before, so the
            // lookup finds it.
            port.Properties.TryGetNode("Configuration", out portConfig);
            portConfig.Add(new ConsistentNode("GlobalConfiguration"));
            channel.ModulePorts.Add(port);
            channel.ConfigData.Add(new ConsistentVersionNode("Configuration"));
            IConsistentNode channelConfig;
            channel.ConfigData.TryGetNode("Configuration", out channelConfig);
            channelConfig.Add(new ConsistentNode("GlobalConfiguration"));
            IConsistentNode global;
            channelConfig.TryGetNode("GlobalConfiguration", out global);
            // The value is "unnamed" and the unit is empty. UpdatePluginTextValues may replace the
            // value with a resource text for this channel.
            global.Add(new ConsistentValue("Name", "", "unnamed"));

            manager.UpdateInversionAccess(module, 1);
            manager.UpdatePluginTextValues(module, false);
            // The table entries are, in order: module, channel, module port, channel port and
            // mounting. Only Configuration nodes that are version nodes receive a version.
            PluginDataManager.UpdateConfigMigrateVersion(module, new PluginMigrateTable(new NodeMigrateInfo(1, "ModuleV1"),
                new NodeMigrateInfo(2, "ChannelV2"), new NodeMigrateInfo(1, "ModulePortV1"), new NodeMigrateInfo(3, "ChannelPortV3"), new NodeMigrateInfo(1, "MountingV1")));
            Console.WriteLine("Channel 1 after the updates:");
            Print(channel.ConfigData, "  ");
            Console.WriteLine("Its port:");
            Print(port.Properties, "  ");
        }

        /// <summary>
        /// Prints each child on its own line. Values get " = value unit" and version nodes get
        /// their version and migrate id, with the value check taking precedence. Every child that
        /// is itself a node is then printed recursively, two spaces deeper.
        /// </summary>
        private static void Print(IConsistentNode node, string indent)
        {
            foreach (IConsistentElement element in node)
            {
                IConsistentVersionNode version = element as IConsistentVersionNode;
                IConsistentValue value = element as IConsistentValue;
                Console.WriteLine("{0}{1}{2}", indent, element.Name, value != null ? " = " + value.Value + " " + value.Unit
                    : version != null ? " (version " + version.Version + ", " + version.MigrateId + ")" : "");
                if (element is IConsistentNode)
                {
                    Print((IConsistentNode)element, indent + "  ");
                }
            }
        }
    }
}
