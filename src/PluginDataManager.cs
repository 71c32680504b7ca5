using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using torneTec.HostCoreServer;
using torneTec.HostCoreServer.SystemConfiguration;
using torneTec.HostCoreServer.HWSystem.Plugin.Messages;


namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    ///<internalonly/>
    public class PluginDataManager
    {
        private PluginDefaultText defaultText;
        private string identifier;

        #region ReleaseApril_2012

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginDataManager"/> class.
        /// The resource manager provides the default texts of the plugin.
        /// </summary>
        /// <param name="dsNumber">The plugin identifier that matches the content of the 'dsNumber' attribute in the plugin's '.dscconfig' file.</param>
        /// <param name="resourceManager">The resource manager.</param>
        public PluginDataManager( string dsNumber, ResourceManager resourceManager )
        {
            this.identifier = dsNumber;
            this.defaultText = new PluginDefaultText( resourceManager );
        }


        /// <summary>
        ///  Initializes a new instance of the <see cref="PluginDataManager"/> class.
        ///  Use this if the module plugin does not need to change texts at runtime.
        /// </summary>
        /// <param name="dsNumber">The plugin identifier that matches the content of the 'dsNumber' attribute in the plugin's '.dscconfig' file.</param>
        public PluginDataManager(string dsNumber)
        {
            this.identifier = dsNumber;
        }


        /// <summary>
        /// This method generates a parameter tree for a given parameter scope.
        /// The parameter tree is specified in an XML file. The name of the XML file
        /// is composed from the plugin identifier and the variant number.
        /// </summary>
        /// <param name="parameterScope">A string that defines the parameter tree that should
        /// be generated.</param>
        /// <param name="owner">The owner of the parameters.</param>
        /// <param name="variantNo">The variant number.</param>
        /// <returns>The generated parameter tree or null if no default parameters could be found.</returns>
        public IConsistentNode GenerateParameters(string parameterScope, ParameterOwner owner, uint variantNo)
        {
            IConsistentNode rootNode;
            IConsistentNode ownerNode, resultNode;

            // GenerateRootNode will check and handle null-parameters. Therefore, it must be tested first.
            rootNode = this.GenerateRootNode(parameterScope, variantNo);  

            // If neither a parameter scope was commited, nor a plugin file provides default data, we
            // can't do anything anyway.
            if(parameterScope == null || rootNode == null)
            {
                return null;
            }


            ParameterScope param = new ParameterScope(parameterScope);
            resultNode = new ConsistentNode(param.Name);

            // If the file has no node for this owner, an empty node named after the scope is
            // returned, not null.
            if (rootNode.TryGetNode(owner.ToString(), out ownerNode))
            {
                // Duplicate checks.
                foreach (ICheck check in ownerNode.Checks)
                {
                    // Checks are cloned with the new node as their owner, so they validate the
                    // result tree rather than the source tree.
                    resultNode.AddCheck(((CheckBase)check).Clone(resultNode));
                }

                // Duplicate memory allocation elements.
                if (owner == ParameterOwner.Module)
                {
                    // The owner node only contains memory allocations that are meant
                    // to be duplicated as they are.

                    foreach (IConsistentElement elem in (IEnumerable<IConsistentElement>)ownerNode)
                    {
                        ICoreMemoryAllocation alloc = elem as ICoreMemoryAllocation;
                        if (alloc != null)
                        {
                            resultNode.Add(alloc.Duplicate());
                        }
                    }
                }
                else
                {
                    IConsistentNode map;
                    IConsistentNode style;
                    // Channel parameters need both a "Map" and a "Styles" node. If either is
                    // missing, the result keeps only the duplicated checks.
                    if(owner == ParameterOwner.Channels
                        && ownerNode.TryGetNode("Map", out map)
                        && ownerNode.TryGetNode("Styles", out style))
                    {
                        StyleImplementations styleImplementations = new StyleImplementations();
                        // Each map entry becomes one channel node named after its Channel, built
                        // from its style template. Entries whose style is not found are skipped.
                        foreach(IConsistentElement mapEntry in (IEnumerable<IConsistentElement>)map)
                        {
                            IConsistentMapEntry entry = mapEntry as IConsistentMapEntry;
                            if(entry != null)
                            {
                                if(entry.AutoGenerate)
                                {
                                    // This is registered before the alignment below is computed,
                                    // so the count already includes the current channel. That is
                                    // why one is subtracted there.
                                    styleImplementations.Add(entry.Style, entry.Channel);
                                }
                                IConsistentNode styleNode;
                                if(style.TryGetNode(entry.Style, out styleNode))
                                {
                                    IConsistentNode channelNode = new ConsistentNode(entry.Channel);
                                    foreach(ICheck check in styleNode.Checks)
                                    {
                                        channelNode.AddCheck(((CheckBase)check).Clone(channelNode));
                                    }
                                    foreach(IConsistentElement elem in (IEnumerable<IConsistentElement>)styleNode)
                                    {
                                        ICoreMemoryAllocation alloc = elem as ICoreMemoryAllocation;
                                        if(alloc != null)
                                        {
                                            int align = 0;
                                            if(entry.AutoGenerate)
                                            {
                                                align = styleImplementations.Count(entry.Style) - 1;
                                            }
                                            ICoreMemoryAllocation allocNew = alloc.Duplicate(align);
                                            // A cell batch of 0 in the source is stored as 1 on
                                            // the copy. The source allocation itself is left
                                            // unchanged.
                                            if(alloc.CellBatch == 0)
                                            {
                                                allocNew.CellBatch = 1;
                                            }
                                            channelNode.Add(allocNew);
                                        }
                                    }
                                    resultNode.Add(channelNode);
                                }
                            }
                        }
                    }
                }
            }   
            return resultNode;
        }


        /// <summary>
        /// Generates the channel and the module parameters. If channel parameters
        /// exist, the module parameters are merged into them.
        /// </summary>
        /// <param name="parameterScope">The parameter scope.</param>
        /// <param name="variantNo">The variant number.</param>
        /// <returns>The merged parameters, the module parameters or null.</returns>
        public IConsistentNode GenerateParameters(string parameterScope, uint variantNo)
        {
            IConsistentNode ch = GenerateParameters(parameterScope, ParameterOwner.Channels, variantNo);
            IConsistentNode md = GenerateParameters(parameterScope, ParameterOwner.Module, variantNo);
            if (ch != null)
            {
                // The module parameters are merged into the channel tree and then the channel tree
                // is returned. If there are no channels, the module tree is returned on its own.
                PluginDataManager.ReallocateParameters(ch, md);
                return ch;
            }
            if(md != null)
            {
                return md;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Generates the parameters for specific channel based on given channel number.
        /// </summary>
        /// <param name="parameterScope">The parameter scope.</param>
        /// <param name="channelNo">The channel no.</param>
        /// <param name="variantNo">The variant no.</param>
        /// <returns></returns>
        public IConsistentNode GenerateParametersOfChannel(string parameterScope, uint channelNo, uint variantNo)
        {
            IConsistentNode ch = GenerateParameters(parameterScope, ParameterOwner.Channels, variantNo);
            IConsistentNode cc;
            // The invariant culture keeps the name in the form "Channel 12" regardless of the
            // user's locale.
            string channelName = "Channel " + channelNo.ToString(CultureInfo.InvariantCulture.NumberFormat);
            if (ch != null && ch.TryGetNode(channelName, out cc))
            {
                return cc;
            }
            return null;
        }


        /// <summary>
        /// Attaches all parameters of one owner to the specified configuration node.
        /// </summary>
        /// <param name="moduleNode">The node of the module to attach the parameters to.</param>
        /// <param name="parameterNode">The node that contains the consistent data model for the parameters.</param>
        public static void ReallocateParameters(IConsistentNode moduleNode, IConsistentNode parameterNode)
        {
            // Either argument may be null. In that case, nothing is merged.
            if(moduleNode == null || parameterNode == null)
            {
                return;
            }
            // Duplicate checks.
            foreach (ICheck check in parameterNode.Checks)
            {
                moduleNode.AddCheck(((CheckBase)check).Clone(moduleNode));
            }

            // Merge module memory. Leaf items are only added if they are missing.
            // Channel nodes are merged.
            List<IConsistentElement> items = new List<IConsistentElement>(parameterNode);
            for(int i = 0; i < items.Count; i++)
            {
                // The match is case-insensitive, so "channel 3" and "CHANNEL 3" are merged as
                // channel nodes too. Nodes with any other name are never merged.
                bool isMergeNode = items[i].Name.StartsWith("Channel", true, CultureInfo.InvariantCulture);
                // Existing module values win: a value is added only when its name is not already
                // present, so calling this repeatedly does not overwrite user data.
                if(items[i] is IConsistentValue && !moduleNode.Contains(items[i].Name))
                {
                    moduleNode.Add(items[i]);
                }
                // Sub nodes are allocated in module space 1:1 and need special treatment if they
                // have common elements (besides the node itself).
                else if(items[i] is IConsistentNode && isMergeNode)
                {
                    // The channel elements are copied for the same reason as the module elements
                    // above.
                    List<IConsistentElement> channelItems = new List<IConsistentElement>((IConsistentNode)items[i]);
                    IConsistentNode moduleChannelNode = PluginDataManager.EnsureSubNode(moduleNode, items[i].Name);
                    foreach(ICheck check in ((IConsistentNode)items[i]).Checks)
                    {
                        moduleChannelNode.AddCheck(((CheckBase)check).Clone(moduleChannelNode));
                    }
                    for(int k = 0; k < channelItems.Count; k++)
                    {
                        if(channelItems[k] is IConsistentValue && !moduleChannelNode.Contains(channelItems[k].Name))
                        {
                            moduleChannelNode.Add(channelItems[k]);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Generates module and channel parameters for specific parameter scope and attaches them to the given module node (i.e. the
        /// configuration node of the module that could be queried out of a <see cref="IModuleBlock"/>).
        /// </summary>
        /// <param name="moduleNode">The module node to which the generated parameters should be attached.</param>
        /// <param name="parameterScope">The parameter scope. Must not be an empty string.</param>
        /// <param name="variantNo">The variant number.</param>
        public void AttachParameters(IConsistentNode moduleNode, string parameterScope, uint variantNo)
        {
            if(moduleNode == null)
            {
                return;
            }

            IConsistentNode prm = this.GenerateParameters(parameterScope, variantNo);
            PluginDataManager.ReallocateParameters(moduleNode, prm);
        }


        public void AttachParameters(IConsistentNode moduleNode, string subNodePath, string parameterScope, uint variantNo)
        {
            if(moduleNode == null)
            {
                return;
            }

            IConsistentNode prm = this.GenerateParameters(parameterScope, ParameterOwner.Module, variantNo);
            // An empty module result is not attached, so no empty sub node is created for it.
            if(prm != null && prm.Count > 0)
            {
                PluginDataManager.ReallocateParameters(PluginDataManager.EnsureSubNode(moduleNode, subNodePath), prm);
            }
            prm = this.GenerateParameters(parameterScope, ParameterOwner.Channels, variantNo);
            if(prm != null)
            {
                // Channel parameters are attached only to channels that already exist under the
                // module node. Unknown channel names are skipped.
                foreach(IConsistentNode channel in prm)
                {
                    IConsistentNode modCh;
                    if(moduleNode.TryGetNode(channel.Name, out modCh))
                    {
                        PluginDataManager.ReallocateParameters(PluginDataManager.EnsureSubNode(modCh, subNodePath), channel);
                    }
                }
            }
        }


        /// <summary>
        /// Generates a dual setup structure based on the specified parameter scope.
        /// </summary>
        /// <param name="parameterScope">The parameter scope.</param>
        /// <param name="variantNo">The variant number.</param>
        /// <param name="name">The name of te root element.</param>
        /// <returns>A node that contains an empty node for every element in the scope 'Channels\Map'.</returns>
        private IConsistentNode GenerateSetupStructure(string parameterScope, uint variantNo, string name)
        {
            // An empty name is rejected as well, because it becomes the name of the root node.
            if(parameterScope == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            IConsistentNode src = GenerateRootNode(parameterScope, variantNo);
            if(src == null)
            {
                return null;
            }
            IConsistentNode result = new ConsistentNode(name);
            IConsistentNode map;
            // Only the names of the map entries are taken over. The nodes created for them are
            // empty.
            if(src.TryGetNode(@"Channels\Map", out map))
            {
                foreach(IConsistentElement node in (IEnumerable<IConsistentElement>)map)
                {
                    IConsistentNode n = new ConsistentNode(node.Name);
                    result.Add(n);
                }
            }
            return result;
        }


        public IConsistentNode EnsureSetupStructure(IConsistentNode moduleProperties, string subNodePath, string parameterScope, uint variantNo)
        {
            if(moduleProperties == null)
            {
                return null;
            }
            IConsistentNode node = PluginDataManager.EnsureSubNode(moduleProperties, subNodePath);
            // The scope string also serves as the name of the root of the setup structure.
            IConsistentNode par = this.GenerateSetupStructure(parameterScope, variantNo, parameterScope);
            PluginDataManager.ReallocateParameters(node, par);
            
            return node;
        }

        public IConsistentNode EnsureVersionSetupStructure(IConsistentNode moduleProperties, string subNodePath, string parameterScope, uint variantNo, NodeMigrateInfo nodeMigrateInfo)
        {
            if(moduleProperties == null)
            {
                return null;
            }
            // nodeMigrateInfo is dereferenced here and must not be null.
            IConsistentNode node = PluginDataManager.EnsureVersionSubNode(moduleProperties, subNodePath,nodeMigrateInfo.MigrateID, nodeMigrateInfo.Version);
            IConsistentNode par = this.GenerateSetupStructure(parameterScope, variantNo, parameterScope);
            PluginDataManager.ReallocateParameters(node, par);

            return node;
        }

        /// <summary>
        /// Generates a memory map for a given access level from a given parameter scope.
        /// </summary>
        /// <param name="parameterScope"></param>
        /// <param name="access"></param>
        /// <param name="variantNo"></param>
        /// <returns></returns>
        public RapidProMemoryBlock[] GenerateMemoryMap(string parameterScope, ParameterAccessibility access, uint variantNo)
        {
            ParameterScope param = new ParameterScope(parameterScope);
            IConsistentNode resultNode = new ConsistentNode(param.Name);

            IConsistentNode mod = this.GenerateParameters(parameterScope, ParameterOwner.Module, variantNo);
            IConsistentNode ch = this.GenerateParameters(parameterScope, ParameterOwner.Channels, variantNo);
            if (mod != null)
            {
                // Module elements are added before channel elements, so cumulation sees module
                // memory first.
                List<IConsistentElement> items = new List<IConsistentElement>(mod);
                for (int i = 0; i < items.Count; i++)
                {
                    resultNode.Add(items[i]);
                }
            }
            if (ch != null)
            {
                List<IConsistentElement> items = new List<IConsistentElement>(ch);
                for (int i = 0; i < items.Count; i++)
                {
                    resultNode.Add(items[i]);
                }
            }
 
            return PluginAssistance.CumulateMemory(resultNode, false, access);
        }


        public void UpdateInversionAccess(IModuleBlock module, uint variant)
        {
            if (module == null)
            {
                return;
            }

            // The inversion table is looked up under this fixed scope name in the configuration
            // file of the variant. Without it, no port is touched.
            IConsistentNode invAccessTable = this.GenerateRootNode("Signal Inversion Access Table", variant);

            if (invAccessTable == null)
            {
                return;
            }

           // Only channel-type ports are considered.
           foreach(IModulePort p in module.AllModulePorts)
           {
                if(p.SignalPosition.PortType == PortType.Channel)
                {
                    // The first table entry matching both slot and pin wins. Ports without an
                    // entry are left unchanged.
                    IConsistentSignalInversionAccess value = PluginDataManager.FindSignalInversionAccessValue(invAccessTable, p.SignalPosition.Slot, p.SignalPosition.SlotPinNumber);
                    IConsistentNode inversion;
                    if(value != null && p.Properties.TryGetNode(@"Configuration\GlobalConfiguration", out inversion))
                    {
                        // A false access entry removes the "Inverted" value. A true entry adds it
                        // with the value false only when it is missing, so an existing user
                        // setting is kept.
                        if(!(bool)((IConsistentValue)value).Value)
                        {
                            inversion.Remove("Inverted");
                        }
                        else if(!inversion.Contains("Inverted"))
                        {
                            inversion.Add(new ConsistentValue("Inverted", "", false));
                        }
                    }
                }
           }

        }


        /// <summary>
        /// Updates a module block's texts from XML resources.
        /// </summary>
        /// <param name="moduleBlock"></param>
        /// <param name="isSingleUnit"></param>
        public void UpdatePluginTextValues(IModuleBlock moduleBlock, bool isSingleUnit)
        {
            uint relSlotPinNo;

            // Texts can only be updated when the constructor that receives a resource manager was
            // used.
            if(moduleBlock == null || this.defaultText == null)
                return;

            foreach (IModulePort p in moduleBlock.ModulePorts)
            {
                // The relative pin number combines slot and pin, for example slot 2, pin 3 gives 3
                // + 8 * 2 = 19. Connector ports below use 9 instead of 8.
                relSlotPinNo = p.SignalPosition.SlotPinNumber + 8 * p.SignalPosition.Slot;
                PluginDataManager.UpdateTextValue(p, "Name", this.defaultText.LookupModuleSignal(true, PluginStringLabel.Name, relSlotPinNo, p.Direction, p.SignalPosition.PortType, isSingleUnit));
                PluginDataManager.UpdateTextValue(p, "Description", this.defaultText.LookupModuleSignal(true, PluginStringLabel.Desc, relSlotPinNo, p.Direction, p.SignalPosition.PortType, isSingleUnit));
                PluginDataManager.UpdateTextValue(p, "HwtType", this.defaultText.LookupModuleSignal(true, PluginStringLabel.HWT, relSlotPinNo, p.Direction, p.SignalPosition.PortType, isSingleUnit));
            }

            foreach (IConnectorPort p in moduleBlock.ConnectorPorts)
            {
                // For connector ports, slot 2, pin 3 gives 3 + 9 * 2 = 21.
                relSlotPinNo = p.Position.SlotPinNumber + 9 * p.Position.Slot;
                PluginDataManager.UpdateTextValue(p, "Name", this.defaultText.LookupConnectorPort(true, PluginStringLabel.Name, relSlotPinNo));
                PluginDataManager.UpdateTextValue(p, "Description", this.defaultText.LookupConnectorPort(true, PluginStringLabel.Desc, relSlotPinNo));
            }

            foreach (IModuleChannel ch in moduleBlock.Channels)
            {
                foreach (IModulePort p in ch.ModulePorts)
                {
                    relSlotPinNo = p.SignalPosition.SlotPinNumber + 8 * p.SignalPosition.Slot;

                    // Passing false instead of true for ports within a channel selects the
                    // channel-level texts, as opposed to the module-level texts.
                    PluginDataManager.UpdateTextValue(p, "Name", this.defaultText.LookupModuleSignal(false, PluginStringLabel.Name, relSlotPinNo, p.Direction, p.SignalPosition.PortType, isSingleUnit));
                    PluginDataManager.UpdateTextValue(p, "Description", this.defaultText.LookupModuleSignal(false, PluginStringLabel.Desc, relSlotPinNo, p.Direction, p.SignalPosition.PortType, isSingleUnit));
                    PluginDataManager.UpdateTextValue(p, "HwtType", this.defaultText.LookupModuleSignal(false, PluginStringLabel.HWT, relSlotPinNo, p.Direction, p.SignalPosition.PortType, isSingleUnit));
                }
                foreach (IConnectorPort p in ch.ConnectorPorts)
                {
                    relSlotPinNo = p.Position.SlotPinNumber + 9 * p.Position.Slot;
                    PluginDataManager.UpdateTextValue(p, "Name", this.defaultText.LookupConnectorPort(false, PluginStringLabel.Name, relSlotPinNo));
                    PluginDataManager.UpdateTextValue(p, "Description", this.defaultText.LookupConnectorPort(false, PluginStringLabel.Desc, relSlotPinNo));
                }
                // The channel's configured name and its default name both get the same looked-up
                // text.
                PluginDataManager.UpdateTextValue(ch, @"Configuration\GlobalConfiguration\Name", this.defaultText.LookupChannel(PluginStringLabel.Name, ch.ChannelNo));
                PluginDataManager.UpdateTextValue(ch, @"Info\DefaultName", this.defaultText.LookupChannel(PluginStringLabel.Name, ch.ChannelNo));
                PluginDataManager.UpdateTextValue(ch, @"Info\Description", this.defaultText.LookupChannel(PluginStringLabel.Desc, ch.ChannelNo));
            }
        }



        private static bool UpdateTextValue(ISubBlock block, string valueName, string targetText)
        {
            IConsistentValue val;
            // Only values that already exist and currently hold a string are overwritten. A null
            // lookup result leaves the value as it is.
            if(block != null && valueName != null && targetText != null
                && block.ConfigData.TryGetValue(valueName, out val) && val.Value is string)
            {
                ((IConsistentValueInternal)val).SetValue(targetText);
                return true;
            }
            return false;
        }


        private static bool UpdateTextValue(IPort port, string valueName, string targetText)
        {
            IConsistentValue val;
            if(port != null && valueName != null && targetText != null
                && port.Properties.TryGetValue(valueName, out val) && val.Value is string)
            {
                ((IConsistentValueInternal)val).SetValue(targetText);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extracts the type of the file from the parameter scope. Configuration
        /// and folder structures are stored in other files.
        /// </summary>
        /// <param name="parameterScope">The parameter scope.</param>
        /// <returns></returns>
        private static FileType ExtractFileType(string parameterScope)
        {
            // The exact, case-sensitive scope "Mounting" is read from the InOutCircuit file. Every
            // other scope is read from the Configuration file.
            if(parameterScope == "Mounting")
            {
                return FileType.InOutCircuit;
            }

            return FileType.Configuration;
        }


        /// <summary>
        /// Composes the file path.
        /// </summary>
        /// <param name="fileType">Type of the file.</param>
        /// <param name="variantNo">The variant no.</param>
        /// <returns></returns>
        private string ComposeXmlFilePath(FileType fileType, uint variantNo)
        {
            // The file name is built from the identifier given to the constructor, so it must
            // match the file names shipped with the plugin.
            string filePath = this.identifier + fileType.ToString();

            // Default variant don't have the 'variant' prefix.
            if(variantNo == 1)
            {
                filePath = filePath + ".xml";
            }
            else
            {
                filePath = filePath + "Variant" + variantNo.ToString(CultureInfo.InvariantCulture.NumberFormat) + ".xml";
            }

            return AssemblyLoader.GetFullPathForFilename(filePath);

        }


        /// <summary>
        /// Generates a parameter tree based on the plugin's XML file representation.
        /// </summary>
        /// <param name="parameterScope">The parameter scope.</param>
        /// <param name="variantNo">The variant no.</param>
        /// <returns></returns>
        private IConsistentNode GenerateRootNode(string parameterScope, uint variantNo)
        {
            if (parameterScope == null)
            {
                return null;
            }

            FileType ft = PluginDataManager.ExtractFileType(parameterScope);
            string filePath = this.ComposeXmlFilePath(ft, variantNo);

            if (filePath == null)
            {
                return null;
            }

            // If reading the file throws a DataModelFactoryException, a message is submitted and
            // the empty array remains. The lookup below then finds nothing and null is returned,
            // instead of the exception propagating.
            IConsistentElement[] items = new IConsistentElement[0];
            try
            {
                items = DataFileCache.ProvideFileContent(filePath);
            }
            catch (DataModelFactoryException)
            {
                using (torneTec.Common.MessageHandler.MessageWrapper.MessageWrapper msgWrp = new torneTec.Common.MessageHandler.MessageWrapper.MessageWrapper(MessageHandlerConstants.mainModuleNo, MessageHandlerConstants.subModuleNo, MessageHandlerConstants.moduleString))
                {
                    torneTec.HostCoreServer.HWSystem.Plugin.Messages.CorruptXmlFileFound msg = new torneTec.HostCoreServer.HWSystem.Plugin.Messages.CorruptXmlFileFound(identifier);
                    msgWrp.Submit(msg);
                }
            }

            if (items == null)
            {
                return null;
            }

            IConsistentNode result = PluginDataManager.FindConsistentElement<IConsistentNode>(items, parameterScope);

            if (result == null)
            {
                return null;
            }

            return result;
        }


        /// <summary>
        /// Searches for a element with a specific name in a collection of elements.
        /// Child nodes are checked for the element, too.
        /// </summary>
        /// <typeparam name="InterfaceType">The interface of the searched element.</typeparam>
        /// <param name="elements">The elements.</param>
        /// <param name="path">The path that specifies the name of the element.</param>
        /// <returns>The element.</returns>
        private static InterfaceType FindConsistentElement<InterfaceType>(ICollection<IConsistentElement> elements, string path)
        {
            // A null collection or an empty path yields the default value, which is null for
            // interface types.
            if (elements == null || string.IsNullOrEmpty(path))
            {
                return default(InterfaceType);
            }

            ParameterScope scope = new ParameterScope(path);
            foreach (IConsistentElement elem in elements)
            {
                // Direct hit?
                if (elem.Name == scope.FullPath && elem is InterfaceType)
                {
                    return (InterfaceType)elem;
                }
                // Maybe it is in this node...
                IConsistentNode subNode = elem as IConsistentNode;
                IConsistentElement subElem;
                if (elem.Name == scope.Root && subNode != null && subNode.TryGetElement(scope.RelativePath, out subElem))
                {
                    if (subElem is InterfaceType)
                    {
                        return (InterfaceType)subElem;
                    }
                }
            }

            return default(InterfaceType);
        }

        #endregion


        public static void UpdateConfigMigrateVersion(IGeneralConfigBlock generalConfigBlock, PluginMigrateTable pluginMigrateTable)
        {
            if (generalConfigBlock == null)
            {
                return;
            }

            // pluginMigrateTable is dereferenced without a check and must not be null.
            SetDataModelVersion(pluginMigrateTable.ConfigOfModule, generalConfigBlock.ConfigData, "Configuration");
            IModuleBlock mod = generalConfigBlock as IModuleBlock;
            if(mod != null)
            {
                foreach (IModuleChannel ch in mod.Channels)
                {
                    SetDataModelVersion(pluginMigrateTable.ConfigOfChannel, ch.ConfigData, "Configuration");

                    foreach(IModulePort port in ch.ModulePorts)
                    {
                        SetDataModelVersion(pluginMigrateTable.ModulePortConfigOfChannel, port.Properties, "Configuration");
                    }
                }
            }

        }


        private static void SetDataModelVersion(NodeMigrateInfo nodeMigrateInfo, IConsistentNode rootNode, string nodeName)
        {
            IConsistentNode configNode;
            if (rootNode.TryGetNode(nodeName, out configNode))
            {
                // Nodes that are not version nodes keep their data and receive no version.
                IConsistentVersionNode cfg = configNode as IConsistentVersionNode;
                if (cfg != null)
                {
                    cfg.Version = nodeMigrateInfo.Version;
                    cfg.MigrateId = nodeMigrateInfo.MigrateID;                      
                }
            }
        }


        private static IConsistentSignalInversionAccess FindSignalInversionAccessValue(ICollection<IConsistentElement> elements, uint slot, uint slotPinNumber)
        {
            if(elements == null)
            {
                return null;
            }

            foreach(IConsistentElement elem in elements)
            {
                IConsistentSignalInversionAccess val = elem as IConsistentSignalInversionAccess;
                if(val != null && val.Slot == slot && val.SlotPinNumber == slotPinNumber)
                {
                    return val;
                }
            }
            return null;
        }

        private static IConsistentNode EnsureSubNode(IConsistentNode rootNode, string subNodePath)
        {
            // Empty path segments are dropped, so "A\\B" and "\A\B\" both yield the segments A and
            // B. An empty path returns the root itself.
            string[] pathComps = subNodePath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            int length = pathComps.Length;
            IConsistentNode node = rootNode;
            if(length > 0)
            {
                if(!rootNode.TryGetNode(pathComps[0], out node))
                {
                    node = new ConsistentNode(pathComps[0]);
                    rootNode.Add(node);
                }
                if(length > 1)
                {
                    node = EnsureSubNode(node, string.Join(@"\", pathComps, 1, length - 1));
                }
            }

            return node;
        }

        private static IConsistentNode EnsureVersionSubNode(IConsistentNode rootNode, string subNodePath, string migrateId, int version)
        {
            string[] pathComps = subNodePath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            int length = pathComps.Length;
            IConsistentNode node = rootNode;
            if (length > 0)
            {
                if (!rootNode.TryGetNode(pathComps[0], out node))
                {
                    // A new node is created as a version node only when the path has a single
                    // segment.
                    if (length == 1)
                    {
                        node = new ConsistentVersionNode(pathComps[0]);
                    }
                    else
                    {
                        node = new ConsistentNode(pathComps[0]);
                    }
                    rootNode.Add(node);
                }
                if (length > 1)
                {
                    node = EnsureVersionSubNode(node, string.Join(@"\", pathComps, 1, length - 1), migrateId, version);
                }
            }
            // With a single segment, the node always ends up carrying the given migrate id and
            // version. A plain node is replaced in its parent by a version node built from it.
            if (length == 1 && node != null)
            {
                IConsistentNode parent = node.Parent as IConsistentNode;
                IConsistentVersionNode focus = node as IConsistentVersionNode;
                if (focus != null)
                {
                    focus.MigrateId = migrateId;
                    focus.Version = version;
                }
                else
                {
                    // The existing node is wrapped, and the parent swaps the old node for the new
                    // one, so the caller gets the node that is now in the tree.
                    focus = new ConsistentVersionNode((ConsistentNode)node, version, migrateId);
                    if (parent != null)
                    {
                        parent.Remove(node);
                        parent.Add(focus);
                    }
                }
                node = focus;
            }

            return node;
        }
    }
}
