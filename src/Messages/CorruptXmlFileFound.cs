using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.Plugin.Messages
{
    /// <summary>
    /// Inform the user that a XML file is not well formed.
    /// </summary>
    public class CorruptXmlFileFound : BaseMessage
    {
        /// <summary>
        /// The argument is passed on as the one message parameter.
        /// </summary>
        public CorruptXmlFileFound ( object DSNumber )
            : base( torneTec.Common.MessageHandler.Severity.Error )
        {
            ModuleName = "Plugin";
            MainModuleNumber = 213;
            SubModuleNumber = 1;
            // Message codes 1, 3 and 4 are used by the classes in this namespace, and each must
            // stay unique under module 213/1.
            MessageCode = 1;

            DialogFormat = DialogFormat.AdditionalInformation;

            AddParameter ( DSNumber );
        }
    }
}
