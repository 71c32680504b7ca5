// Stand-in for the HostCoreServer host: the module block of its system configuration, which the host
// hands to the plug-in, and plain classes that play the host's part.
namespace torneTec.HostCoreServer.SystemConfiguration
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The kind of a port.
    /// </summary>
    public enum PortType
    {
        /// <summary>
        /// A digital bit.
        /// </summary>
        DigitalBit,

        /// <summary>
        /// An analog signal.
        /// </summary>
        Analog,

        /// <summary>
        /// A channel.
        /// </summary>
        Channel,
    }

    /// <summary>
    /// The direction of a signal.
    /// </summary>
    public enum SignalDirection
    {
        /// <summary>
        /// An input.
        /// </summary>
        Input,

        /// <summary>
        /// An output.
        /// </summary>
        Output,
    }

    /// <summary>
    /// A block of the configuration with its data.
    /// </summary>
    public interface IGeneralConfigBlock
    {
        /// <summary>
        /// Gets the configuration data.
        /// </summary>
        IConsistentNode ConfigData { get; }
    }

    /// <summary>
    /// A sub block of a module.
    /// </summary>
    public interface ISubBlock
    {
        /// <summary>
        /// Gets the configuration data.
        /// </summary>
        IConsistentNode ConfigData { get; }
    }

    /// <summary>
    /// A port with its properties.
    /// </summary>
    public interface IPort
    {
        /// <summary>
        /// Gets the properties.
        /// </summary>
        IConsistentNode Properties { get; }
    }

    /// <summary>
    /// The place of a pin: its slot and its pin number in the slot.
    /// </summary>
    public class PinPosition
    {
        /// <summary>
        /// Gets or sets the slot.
        /// </summary>
        public uint Slot { get; set; }

        /// <summary>
        /// Gets or sets the pin number in the slot.
        /// </summary>
        public uint SlotPinNumber { get; set; }
    }

    /// <summary>
    /// The place and kind of a signal.
    /// </summary>
    public class SignalPosition : PinPosition
    {
        /// <summary>
        /// Gets or sets the kind of the port.
        /// </summary>
        public PortType PortType { get; set; }
    }

    /// <summary>
    /// A signal port of a module.
    /// </summary>
    public interface IModulePort : IPort
    {
        /// <summary>
        /// Gets the place and kind of the signal.
        /// </summary>
        SignalPosition SignalPosition { get; }

        /// <summary>
        /// Gets the direction of the signal.
        /// </summary>
        SignalDirection Direction { get; }
    }

    /// <summary>
    /// A port of a connector.
    /// </summary>
    public interface IConnectorPort : IPort
    {
        /// <summary>
        /// Gets the place of the pin.
        /// </summary>
        PinPosition Position { get; }
    }

    /// <summary>
    /// A channel of a module.
    /// </summary>
    public interface IModuleChannel : ISubBlock
    {
        /// <summary>
        /// Gets the channel number.
        /// </summary>
        uint ChannelNo { get; }

        /// <summary>
        /// Gets the signal ports of the channel.
        /// </summary>
        IList<IModulePort> ModulePorts { get; }

        /// <summary>
        /// Gets the connector ports of the channel.
        /// </summary>
        IList<IConnectorPort> ConnectorPorts { get; }
    }

    /// <summary>
    /// A module of the configuration.
    /// </summary>
    public interface IModuleBlock : IGeneralConfigBlock
    {
        /// <summary>
        /// Gets the module's own signal ports.
        /// </summary>
        IList<IModulePort> ModulePorts { get; }

        /// <summary>
        /// Gets the module's signal ports and those of every channel.
        /// </summary>
        IEnumerable<IModulePort> AllModulePorts { get; }

        /// <summary>
        /// Gets the module's own connector ports.
        /// </summary>
        IList<IConnectorPort> ConnectorPorts { get; }

        /// <summary>
        /// Gets the channels.
        /// </summary>
        IList<IModuleChannel> Channels { get; }
    }

    /// <summary>
    /// A signal port, filled by the host's caller.
    /// </summary>
    public class ModulePort : IModulePort
    {
        /// <summary>
        /// Creates a port with an empty properties node.
        /// </summary>
        /// <param name="portType">The kind of the port.</param>
        /// <param name="direction">The direction of the signal.</param>
        /// <param name="slot">The slot.</param>
        /// <param name="slotPinNumber">The pin number in the slot.</param>
        public ModulePort(PortType portType, SignalDirection direction, uint slot, uint slotPinNumber)
        {
            this.SignalPosition = new SignalPosition { PortType = portType, Slot = slot, SlotPinNumber = slotPinNumber };
            this.Direction = direction;
            this.Properties = new ConsistentNode("Properties");
        }

        /// <summary>
        /// Gets the place and kind of the signal.
        /// </summary>
        public SignalPosition SignalPosition { get; private set; }

        /// <summary>
        /// Gets the direction of the signal.
        /// </summary>
        public SignalDirection Direction { get; private set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        public IConsistentNode Properties { get; private set; }
    }

    /// <summary>
    /// A connector port, filled by the host's caller.
    /// </summary>
    public class ConnectorPort : IConnectorPort
    {
        /// <summary>
        /// Creates a port with an empty properties node.
        /// </summary>
        /// <param name="slot">The slot.</param>
        /// <param name="slotPinNumber">The pin number in the slot.</param>
        public ConnectorPort(uint slot, uint slotPinNumber)
        {
            this.Position = new PinPosition { Slot = slot, SlotPinNumber = slotPinNumber };
            this.Properties = new ConsistentNode("Properties");
        }

        /// <summary>
        /// Gets the place of the pin.
        /// </summary>
        public PinPosition Position { get; private set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        public IConsistentNode Properties { get; private set; }
    }

    /// <summary>
    /// A channel, filled by the host's caller.
    /// </summary>
    public class ModuleChannel : IModuleChannel
    {
        /// <summary>
        /// Creates a channel with an empty configuration node and no ports.
        /// </summary>
        /// <param name="channelNo">The channel number.</param>
        public ModuleChannel(uint channelNo)
        {
            this.ChannelNo = channelNo;
            this.ConfigData = new ConsistentNode("Channel " + channelNo);
            this.ModulePorts = new List<IModulePort>();
            this.ConnectorPorts = new List<IConnectorPort>();
        }

        /// <summary>
        /// Gets the channel number.
        /// </summary>
        public uint ChannelNo { get; private set; }

        /// <summary>
        /// Gets the configuration data.
        /// </summary>
        public IConsistentNode ConfigData { get; private set; }

        /// <summary>
        /// Gets the signal ports.
        /// </summary>
        public IList<IModulePort> ModulePorts { get; private set; }

        /// <summary>
        /// Gets the connector ports.
        /// </summary>
        public IList<IConnectorPort> ConnectorPorts { get; private set; }
    }

    /// <summary>
    /// A module, filled by the host's caller.
    /// </summary>
    public class ModuleBlock : IModuleBlock
    {
        /// <summary>
        /// Creates a module with an empty configuration node, no channels and no ports.
        /// </summary>
        /// <param name="name">The name of the configuration node.</param>
        public ModuleBlock(string name)
        {
            this.ConfigData = new ConsistentNode(name);
            this.ModulePorts = new List<IModulePort>();
            this.ConnectorPorts = new List<IConnectorPort>();
            this.Channels = new List<IModuleChannel>();
        }

        /// <summary>
        /// Gets the configuration data.
        /// </summary>
        public IConsistentNode ConfigData { get; private set; }

        /// <summary>
        /// Gets the module's own signal ports.
        /// </summary>
        public IList<IModulePort> ModulePorts { get; private set; }

        /// <summary>
        /// Gets the module's own connector ports.
        /// </summary>
        public IList<IConnectorPort> ConnectorPorts { get; private set; }

        /// <summary>
        /// Gets the channels.
        /// </summary>
        public IList<IModuleChannel> Channels { get; private set; }

        /// <summary>
        /// Gets the module's signal ports and those of every channel.
        /// </summary>
        public IEnumerable<IModulePort> AllModulePorts
        {
            get { return this.ModulePorts.Concat(this.Channels.SelectMany(c => c.ModulePorts)); }
        }
    }
}
