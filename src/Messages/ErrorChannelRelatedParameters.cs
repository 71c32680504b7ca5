using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.Plugin.Messages
{
    /// <summary>
    /// Inform the user that a range calculation algorithm failed on channel level. The constraint string will be build from the costraint validation result.
    /// </summary>
    public class ErrorChannelRelatedParameters : BaseMessage
    {
        /// <summary>
        /// Five parameters in positional order, with the channel name placed before the module
        /// name.
        /// </summary>
        public ErrorChannelRelatedParameters(string parameter1, string parameter2, string channelName, string moduleName, string constraint)
            : base(torneTec.Common.MessageHandler.Severity.Error)
        {
            ModuleName = "Plugin";
            MainModuleNumber = 213;
            SubModuleNumber = 1;
            MessageCode = 4;

            // Shown as a simple dialog, unlike the module-level and XML messages.
            DialogFormat = DialogFormat.Simple;
            AddParameter(parameter1);
            AddParameter(parameter2);
            AddParameter(channelName);
            AddParameter(moduleName);
            AddParameter(constraint);
        }
    }
}
