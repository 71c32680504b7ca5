using torneTec.Common.MessageHandler;

namespace torneTec.HostCoreServer.HWSystem.Plugin.Messages
{
    /// <summary>
    /// Inform the user that a range calculation algorithm failed on module level. The constraint string will be build from the costraint validation result.
    /// </summary>
    public class ErrorModuleRelatedParameters : BaseMessage
    {
        /// <summary>
        /// Parameters are added in this order and fill the message text positionally, so the
        /// argument order must stay fixed.
        /// </summary>
        public ErrorModuleRelatedParameters(string parameter1, string parameter2, string moduleName, string constraint)
            : base(torneTec.Common.MessageHandler.Severity.Error)
        {
            ModuleName = "Plugin";
            MainModuleNumber = 213;
            SubModuleNumber = 1;
            // Code 3 belongs to module-level failures and code 4 to channel-level ones.
            MessageCode = 3;

            DialogFormat = DialogFormat.AdditionalInformation;
            AddParameter(parameter1);
            AddParameter(parameter2);
            AddParameter(moduleName);
            AddParameter(constraint);
        }
    }
}
