/*
 * Checks what PluginDataManager builds from the plug-in's XML files: parameter trees by scope,
 * owner and variant; their merging into existing trees; setup structures; memory maps; and the
 * inversion, text and migrate-version updates on module blocks built inside the tests. Small
 * helpers read child names in order, look elements up by backslash path, and build nested node
 * chains, so the assertions can compare order and structure directly.
 */
namespace torneTec.HostCoreServer.HWSystem.Plugin.Tests
{
    using System;
    using System.Linq;
    using System.Resources;
    using torneTec.HostCoreServer;
    using torneTec.HostCoreServer.SystemConfiguration;
    using Xunit;

    /// <summary>
    /// J4 to J10: what PluginDataManager makes of the plug-in's XML files.
    /// </summary>
    public class PluginDataManagerTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so this manager is not shared between
        /// tests.
        /// </summary>
        private readonly PluginDataManager manager = new PluginDataManager("DS9001");

        /// <summary>
        /// Returns the names of the direct children in order; the assertions depend on that order.
        /// </summary>
        private static string[] Names(IConsistentNode node)
        {
            return node.Select(e => e.Name).ToArray();
        }

        /// <summary>
        /// The Boolean result is ignored. The tests rely on getting null for a missing path or a
        /// different type.
        /// </summary>
        private static T Get<T>(IConsistentNode node, string path) where T : class
        {
            IConsistentElement element;
            node.TryGetElement(path, out element);
            return element as T;
        }

        /// <summary>
        /// Builds a chain from a backslash path and puts the children in the leaf. For "Channel
        /// 3\Configuration\GlobalConfiguration", the returned Channel 3 node holds Configuration,
        /// which holds GlobalConfiguration with the children.
        /// </summary>
        private static ConsistentNode Node(string path, params IConsistentElement[] children)
        {
            string[] names = path.Split('\\');
            ConsistentNode leaf = new ConsistentNode(names[names.Length - 1]);
            foreach (IConsistentElement child in children)
            {
                leaf.Add(child);
            }
            ConsistentNode top = leaf;
            for (int i = names.Length - 2; i >= 0; i--)
            {
                ConsistentNode parent = new ConsistentNode(names[i]);
                parent.Add(top);
                top = parent;
            }
            return top;
        }

        [Fact]
        public void ModuleParametersAreCopiesOfTheFilesCoreValues()
        {
            IConsistentNode first = this.manager.GenerateParameters("Configuration", ParameterOwner.Module, 1);
            IConsistentNode second = this.manager.GenerateParameters("Configuration", ParameterOwner.Module, 1);
            // Names come back in file order. Each call returns new value instances.
            Assert.Equal(new[] { "OutputVoltage", "Frequency" }, Names(first));
            Assert.Equal(5.0, Get<IConsistentValue>(first, "OutputVoltage").Value);
            Assert.NotSame(Get<object>(first, "OutputVoltage"), Get<object>(second, "OutputVoltage"));
        }

        [Fact]
        public void ChannelParametersFollowTheMapAndStyles()
        {
            // One node is created per channel in the map. Each Enable gets its own start, 16 and
            // 17.
            IConsistentNode channels = this.manager.GenerateParameters("Configuration", ParameterOwner.Channels, 1);
            Assert.Equal(new[] { "Channel 1", "Channel 2", "Channel 3" }, Names(channels));
            Assert.Equal(16u, Get<ICoreMemoryAllocation>(channels, @"Channel 1\Enable").Location.Start);
            Assert.Equal(17u, Get<ICoreMemoryAllocation>(channels, @"Channel 2\Enable").Location.Start);
            Assert.Equal(1u, Get<ICoreMemoryAllocation>(channels, @"Channel 3\Mode").CellBatch);

            // Without an owner, the channels come first, followed by the module values.
            IConsistentNode merged = this.manager.GenerateParameters("Configuration", 1);
            Assert.Equal(new[] { "Channel 1", "Channel 2", "Channel 3", "OutputVoltage", "Frequency" }, Names(merged));
            Assert.Equal("Channel 2", this.manager.GenerateParametersOfChannel("Configuration", 2, 1).Name);
            // A channel number that is not in the map returns null.
            Assert.Null(this.manager.GenerateParametersOfChannel("Configuration", 9, 1));
        }

        [Fact]
        public void VariantAndScopeChooseTheFile()
        {
            // Variant 2 and the Mounting scope select other files. An unknown variant or scope
            // returns null.
            Assert.Equal(new[] { "Variant2Voltage" }, Names(this.manager.GenerateParameters("Configuration", ParameterOwner.Module, 2)));
            Assert.Equal(new[] { "MountingVoltage" }, Names(this.manager.GenerateParameters("Mounting", ParameterOwner.Module, 1)));
            Assert.Null(this.manager.GenerateParameters("Configuration", ParameterOwner.Module, 3));
            Assert.Null(this.manager.GenerateParameters("Unknown", ParameterOwner.Module, 1));
        }

        [Fact]
        public void CorruptFileGivesNullAndSubmitsAMessage()
        {
            IConsistentNode result = null;
            // Plug-in DS9002 has a corrupt file. The result is null, with exactly one error line
            // that names the plug-in.
            string[] lines = VersionAndMessageTests.CaptureError(() => result = new PluginDataManager("DS9002").GenerateParameters("Configuration", ParameterOwner.Module, 1));
            Assert.Null(result);
            Assert.Equal(new[] { "Error Plugin 213/1 code 1: DS9002" }, lines);
        }

        [Fact]
        public void AttachParametersKeepsValuesAndMergesChannels()
        {
            ConsistentNode module = Node("Module", new ConsistentValue("OutputVoltage", "V", 12.0), new ConsistentNode("Channel 1"));
            // The existing OutputVoltage keeps 12.0 and its first place. The existing Channel 1
            // node is kept and receives Enable, and the missing nodes are appended after it.
            this.manager.AttachParameters(module, "Configuration", 1);
            Assert.Equal(new[] { "OutputVoltage", "Channel 1", "Channel 2", "Channel 3", "Frequency" }, Names(module));
            Assert.Equal(12.0, Get<IConsistentValue>(module, "OutputVoltage").Value);
            Assert.NotNull(Get<IConsistentValue>(module, @"Channel 1\Enable"));
        }

        [Fact]
        public void AttachParametersUnderAPathSkipsMissingChannels()
        {
            ConsistentNode module = Node("Module", Node(@"Channel 3\Configuration\GlobalConfiguration", new ConsistentValue("Mode", "", "Low")));
            // Module values go under the given path, created at the root. Channel values reach
            // only the existing Channel 3, whose Mode keeps "Low"; no other channels are created.
            this.manager.AttachParameters(module, @"Configuration\GlobalConfiguration", "Configuration", 1);
            Assert.Equal(new[] { "OutputVoltage", "Frequency" }, Names(Get<IConsistentNode>(module, @"Configuration\GlobalConfiguration")));
            Assert.Equal("Low", Get<IConsistentValue>(module, @"Channel 3\Configuration\GlobalConfiguration\Mode").Value);
            Assert.Equal(new[] { "Channel 3", "Configuration" }, Names(module));
        }

        [Fact]
        public void SetupStructuresHoldOneNodePerMapEntry()
        {
            ConsistentNode properties = new ConsistentNode("Properties");
            // Creates the path and returns its last node, with one empty node for each channel in
            // the map.
            IConsistentNode setup = this.manager.EnsureSetupStructure(properties, @"Setup\Channels", "Configuration", 1);
            Assert.Same(Get<object>(properties, @"Setup\Channels"), setup);
            Assert.Equal(new[] { "Channel 1", "Channel 2", "Channel 3" }, Names(setup));
            Assert.Empty(Get<IConsistentNode>(setup, "Channel 1"));

            properties.Add(Node(@"Versioned\Configuration", new ConsistentValue("Kept", "", 1)));
            // The plain node at the path is replaced by a version node in the same place. It keeps
            // its existing children first, gains the channel nodes, and takes version 3 and the
            // migrate id.
            IConsistentVersionNode version = (IConsistentVersionNode)this.manager.EnsureVersionSetupStructure(
                properties, @"Versioned\Configuration", "Configuration", 1, new NodeMigrateInfo(3, "Migrate3"));
            Assert.Same(Get<object>(properties, @"Versioned\Configuration"), version);
            Assert.Equal(new[] { "Kept", "Channel 1", "Channel 2", "Channel 3" }, Names(version));
            Assert.Equal(3, version.Version);
            Assert.Equal("Migrate3", version.MigrateId);
        }

        [Fact]
        public void MemoryMapHoldsThePackedValues()
        {
            // Formats each block as slot/region/start followed by its content in hex.
            Func<RapidProMemoryBlock[], string[]> show = blocks => blocks.Select(b => b.Slot + "/" + b.Region + "/" + b.Start + ":" + Convert.ToHexString(b.Content)).ToArray();
            RapidProMemoryBlock[] map = this.manager.GenerateMemoryMap("Configuration", ParameterAccessibility.ReadWritable, 1);
            Assert.Equal(new[] { "1/0/0:8813", "1/0/2:E803", "1/1/16:01", "1/1/17:01", "1/2/0:01" }, show(map));
            // Readable keeps only two of the five read-writable blocks.
            Assert.Equal(new[] { "1/0/2:E803", "1/2/0:01" }, show(this.manager.GenerateMemoryMap("Configuration", ParameterAccessibility.Readable, 1)));
            // The two-byte blocks at 0 and 2 join into one four-byte block at 0, and the blocks at
            // 16 and 17 join into one. The lone block in region 2 stays as it is.
            Assert.Equal(new[] { "1/0/0:8813E803", "1/1/16:0101", "1/2/0:01" }, show(new RapidProMemoryOptimizer(map).GetOptimizedMemory()));
        }

        [Fact]
        public void InversionAccessAddsAndRemovesInverted()
        {
            ModuleBlock module = new ModuleBlock("Module");
            ModuleChannel channel = new ModuleChannel(1);
            module.Channels.Add(channel);
            ModulePort added = new ModulePort(PortType.Channel, SignalDirection.Input, 0, 1);
            ModulePort kept = new ModulePort(PortType.Channel, SignalDirection.Input, 0, 1);
            ModulePort removed = new ModulePort(PortType.Channel, SignalDirection.Input, 0, 2);
            ModulePort digital = new ModulePort(PortType.DigitalBit, SignalDirection.Input, 0, 2);
            ModulePort unlisted = new ModulePort(PortType.Channel, SignalDirection.Input, 0, 5);
            foreach (ModulePort port in new[] { added, kept, removed, digital, unlisted })
            {
                port.Properties.Add(port == added ? Node(@"Configuration\GlobalConfiguration")
                    : Node(@"Configuration\GlobalConfiguration", new ConsistentValue("Inverted", "", true)));
            }
            channel.ModulePorts.Add(added);
            module.ModulePorts.Add(kept);
            module.ModulePorts.Add(removed);
            module.ModulePorts.Add(digital);
            module.ModulePorts.Add(unlisted);
            // Only the channel's port lacks Inverted and receives it with false. The module port
            // with last argument 1 keeps true, and the one with 2 loses it. The DigitalBit port
            // and the port with 5 are left alone.
            this.manager.UpdateInversionAccess(module, 1);
            Assert.Equal(false, Get<IConsistentValue>(added.Properties, @"Configuration\GlobalConfiguration\Inverted").Value);
            Assert.Equal(true, Get<IConsistentValue>(kept.Properties, @"Configuration\GlobalConfiguration\Inverted").Value);
            Assert.Null(Get<object>(removed.Properties, @"Configuration\GlobalConfiguration\Inverted"));
            Assert.NotNull(Get<object>(digital.Properties, @"Configuration\GlobalConfiguration\Inverted"));
            Assert.NotNull(Get<object>(unlisted.Properties, @"Configuration\GlobalConfiguration\Inverted"));
        }

        /// <summary>
        /// Every port starts with placeholder Name, Description and HwtType texts. The channel's
        /// Info\Description holds the integer 5.
        /// </summary>
        private static ModuleBlock TextModule()
        {
            ModuleBlock module = new ModuleBlock("Module");
            ModuleChannel channel = new ModuleChannel(1);
            module.Channels.Add(channel);
            module.ModulePorts.Add(new ModulePort(PortType.DigitalBit, SignalDirection.Input, 1, 2));
            module.ConnectorPorts.Add(new ConnectorPort(1, 2));
            channel.ModulePorts.Add(new ModulePort(PortType.Analog, SignalDirection.Output, 0, 3));
            foreach (IPort port in module.ModulePorts.Concat<IPort>(module.ConnectorPorts).Concat(channel.ModulePorts))
            {
                port.Properties.Add(new ConsistentValue("Name", "", "name"));
                port.Properties.Add(new ConsistentValue("Description", "", "description"));
                port.Properties.Add(new ConsistentValue("HwtType", "", "type"));
            }
            channel.ConfigData.Add(Node(@"Configuration\GlobalConfiguration", new ConsistentValue("Name", "", "name")));
            channel.ConfigData.Add(Node("Info", new ConsistentValue("DefaultName", "", "name"), new ConsistentValue("Description", "", 5)));
            return module;
        }

        [Fact]
        public void TextValuesComeFromTheResources()
        {
            ModuleBlock module = TextModule();
            // Names and descriptions are replaced for each port. HwtType changes only on the
            // channel's analog port.
            new PluginDataManager("DS9001", new ResourceManager("torneTec.HostCoreServer.HWSystem.Plugin.Tests.TextResources", typeof(PluginDataManagerTests).Assembly))
                .UpdatePluginTextValues(module, false);
            Func<IPort, string[]> texts = p => p.Properties.Select(v => (string)((IConsistentValue)v).Value).ToArray();
            Assert.Equal(new[] { "Module input 10", "Module input 10 description", "type" }, texts(module.ModulePorts[0]));
            Assert.Equal(new[] { "Front pin 11", "Front pin 11 description", "type" }, texts(module.ConnectorPorts[0]));
            Assert.Equal(new[] { "Analog 3", "Analog 3 description", "Analog type" }, texts(module.Channels[0].ModulePorts[0]));
            IConsistentNode channel = module.Channels[0].ConfigData;
            Assert.Equal("First channel", Get<IConsistentValue>(channel, @"Configuration\GlobalConfiguration\Name").Value);
            Assert.Equal("First channel", Get<IConsistentValue>(channel, @"Info\DefaultName").Value);
            // The integer description is left unchanged.
            Assert.Equal(5, Get<IConsistentValue>(channel, @"Info\Description").Value);

            ModuleBlock untouched = TextModule();
            // The shared manager has no resources, so the texts stay as they are.
            this.manager.UpdatePluginTextValues(untouched, false);
            Assert.Equal("name", untouched.ModulePorts[0].Properties.Cast<IConsistentValue>().First().Value);
        }

        [Fact]
        public void MigrateVersionsGoToModuleChannelsAndChannelPorts()
        {
            ModuleBlock module = new ModuleBlock("Module");
            module.ConfigData.Add(new ConsistentVersionNode("Configuration"));
            ModuleChannel channel = new ModuleChannel(1);
            channel.ConfigData.Add(new ConsistentVersionNode("Configuration"));
            ModulePort port = new ModulePort(PortType.Channel, SignalDirection.Input, 0, 1);
            port.Properties.Add(new ConsistentVersionNode("Configuration"));
            channel.ModulePorts.Add(port);
            ModuleChannel plain = new ModuleChannel(2);
            plain.ConfigData.Add(new ConsistentNode("Configuration"));
            module.Channels.Add(channel);
            module.Channels.Add(plain);

            // The module, the channel and the channel's port take their own entries. The plain
            // channel's Configuration is not a version node and is not converted into one.
            PluginDataManager.UpdateConfigMigrateVersion(module, new PluginMigrateTable(new NodeMigrateInfo(1, "Module"),
                new NodeMigrateInfo(2, "Channel"), new NodeMigrateInfo(3, "ModulePort"), new NodeMigrateInfo(4, "ChannelPort"), new NodeMigrateInfo(5, "Mounting")));
            Func<IConsistentNode, string> version = n => { IConsistentVersionNode v = Get<IConsistentVersionNode>(n, "Configuration"); return v.Version + v.MigrateId; };
            Assert.Equal("1Module", version(module.ConfigData));
            Assert.Equal("2Channel", version(channel.ConfigData));
            Assert.Equal("4ChannelPort", version(port.Properties));
            Assert.IsNotAssignableFrom<IConsistentVersionNode>(Get<object>(plain.ConfigData, "Configuration"));
        }
    }
}
