namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    using System.Globalization;
    using System.Resources;
    using torneTec.HostCoreServer.SystemConfiguration;

    /// <summary>
    /// This class is used to support the HCS plug-in in handling of trick strings.
    /// </summary>
    /// <remarks>
    /// This class is for internal use only. Do not use it.
    /// </remarks>
    public class PluginDefaultText
    {
        /// <summary>
        /// Every lookup resolves through this resource manager, using the current UI culture.
        /// </summary>
        private ResourceManager resource;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="resourceManager">The resource manager.</param>
        public PluginDefaultText(ResourceManager resourceManager)
        {
            this.resource = resourceManager;
        }

        /// <summary>
        /// Returns the channel text.
        /// </summary>
        /// <param name="label">The <see cref="PluginStringLabel"/> of the channel.</param>
        /// <param name="index">The index of the channel.</param>
        /// <returns>The corresponding channel text.</returns>
        public string LookupChannel(PluginStringLabel label, uint index)
        {
            // Channel texts always use the Idle sense. Example key: "Channel_<label>_3_Idle".
            return LookupKey("Channel", label.ToString(), index, PluginSignalSense.Idle.ToString());
        }

        /// <summary>
        /// Returns the module front pin text.
        /// </summary>
        /// <param name="moduleSpec">Specifies whether the text is for <I>module specific</I> or <I>generic</I> feature.</param>
        /// <param name="label">The <see cref="PluginStringLabel"/> of the pin.</param>
        /// <param name="index">The index of the pin.</param>
        /// <returns>The corresponding pin text.</returns>
        public string LookupPinFront(bool moduleSpec, PluginStringLabel label, uint index)
        {
            // Module-specific texts use the "ModPinFront" key prefix, while generic texts use
            // "PinFront". Both use the Idle sense.
            if (moduleSpec)
            {
                return LookupKey("ModPinFront", label.ToString(), index, PluginSignalSense.Idle.ToString());
            }
            else
            {
                return LookupKey("PinFront", label.ToString(), index, PluginSignalSense.Idle.ToString());
            }
        }

        /// <summary>
        /// Returns the connector port text.
        /// </summary>
        /// <param name="moduleSpec">Specifies whether the text is for <I>module specific</I> or <I>generic</I> feature.</param>
        /// <param name="label">The <see cref="PluginStringLabel"/> of the port.</param>
        /// <param name="index">The index of the port.</param>
        /// <returns>The corresponding port text.</returns>
        public string LookupConnectorPort(bool moduleSpec, PluginStringLabel label, uint index)
        {
            // Connector ports have no keys of their own. They share the front pin texts, so the
            // same label and index give the same text.
            return LookupPinFront(moduleSpec, label, index);
        }

        /// <summary>
        /// Returns the rear pin text for a single or multi unit module.
        /// </summary>
        /// <param name="moduleSpec">Specifies whether the text is for <I>module specific</I> or <I>generic</I> feature.</param>
        /// <param name="label">The <see cref="PluginStringLabel"/> of the rear pin.</param>
        /// <param name="index">The index of the rear pin.</param>
        /// <param name="sense">The <see cref="PluginSignalSense"/> of the rear pin.</param>
        /// <param name="isSingleUnit">Specifies whether the module is multi unit (false) or single unit (true).</param>
        /// <returns>The corresponding pin text.</returns>
        public string LookupSigRear(bool moduleSpec, PluginStringLabel label, uint index, PluginSignalSense sense, bool isSingleUnit)
        {
            // Single-unit modules add "SU" to the key prefix. For example, "SigRear" becomes
            // "SigRearSU" and "ModSigRear" becomes "ModSigRearSU".
            string su = "";
            if (isSingleUnit)
            {
                su = "SU";
            }

            if (moduleSpec)
            {
                return LookupKey("ModSigRear" + su, label.ToString(), index, sense.ToString());
            }
            else
            {
                return LookupKey("SigRear" + su, label.ToString(), index, sense.ToString());
            }
        }

        /// <summary>
        /// Returns the text for the rear pin of a signal with the given <see cref="SignalDirection"/> and <see cref="PortType"/>.
        /// </summary>
        /// <param name="moduleSpec">Specifies whether the text is for <I>module specific</I> or <I>generic</I> feature.</param>
        /// <param name="label">The <see cref="PluginStringLabel"/> of the rear pin.</param>
        /// <param name="index">The index of the rear pin.</param>
        /// <param name="signalDirection">The <see cref="SignalDirection"/> of the signal.</param>
        /// <param name="portType">The <see cref="PortType"/> of the signal.</param>
        /// <param name="isSingleUnit">Specifies whether the module is multi unit (false) or single unit (true).</param>
        /// <returns>The corresponding pin text.</returns>
        public string LookupModuleSignal(bool moduleSpec, PluginStringLabel label, uint index, SignalDirection signalDirection, PortType portType, bool isSingleUnit)
        {
            // The signal direction matters only for digital bits. Analog signals always map to the
            // Analog sense.
            if (portType == PortType.DigitalBit)
            {
                if (signalDirection == SignalDirection.Input)
                {
                    return LookupSigRear(moduleSpec, label, index, PluginSignalSense.DigIn, isSingleUnit);
                }
                else
                {
                    return LookupSigRear(moduleSpec, label, index, PluginSignalSense.DigOut, isSingleUnit);
                }
            }
            else if (portType == PortType.Analog)
            {
                return LookupSigRear(moduleSpec, label, index, PluginSignalSense.Analog, isSingleUnit);
            }
            else
            {
                // Port types other than DigitalBit and Analog have no text, so callers must handle
                // null.
                return null;
            }
        }

        /// <summary>
        /// Returns the text for the given keyword.
        /// </summary>
        /// <param name="keyword">The full string.</param>
        /// <returns>The corresponding text.</returns>
        public string LookupKey(string keyword)
        {
            // ResourceManager.GetString returns null when the key is absent. A missing text
            // therefore comes back as null, not as an exception.
            return resource.GetString(keyword);
        }

        /// <summary>
        /// Returns the text for the given keyword. The keyword is contructed of optional type, label, index, and sense.
        /// </summary>
        /// <param name="type">The type of the text.</param>
        /// <param name="label">The label string.</param>
        /// <param name="index">The index of the instance.</param>
        /// <param name="sense">The sense terminology that is described by the text.</param>
        /// <returns>The corresponding text.</returns>
        public string LookupKey(string type, string label, uint index, string sense)
        {
             // The index is formatted with the invariant culture, so keys do not change with the
             // locale. Example: type "PinFront", label "X", index 2 and sense "Idle" give
             // "PinFront_X_2_Idle".
             return LookupKey(type + "_" + label + "_" + index.ToString(NumberFormatInfo.InvariantInfo) + "_" + sense);
        }
    }
}
