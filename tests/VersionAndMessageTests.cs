/*
 * Checks the required-version lookup and the error messages for range failures. Each message is
 * checked through the single line it writes to standard error, captured by a helper that
 * PluginDataManagerTests also uses.
 */
namespace torneTec.HostCoreServer.HWSystem.Plugin.Tests
{
    using System;
    using System.IO;
    using torneTec.Common.MessageHandler.MessageWrapper;
    using torneTec.HostCoreServer.HWSystem.Plugin.Messages;
    using Xunit;

    /// <summary>
    /// J11 and J14: required firmware versions and range failure messages.
    /// </summary>
    public class VersionAndMessageTests
    {
        [Fact]
        public void VersionInfoJoinsTheEntriesOfAKnownFamily()
        {
            // Entries are key=value pairs joined with "|". An unknown family returns an empty
            // string.
            Assert.Equal(@"Version\PICVer=1.3|Version\IoPlFwVer=1.3", RequiredVersionTable.GetVersionInfo("DS1601"));
            Assert.Equal("", RequiredVersionTable.GetVersionInfo("DS9999"));
        }

        [Fact]
        public void RangeFailuresShowTheirParametersInOrder()
        {
            string[] lines = CaptureError(() =>
            {
                // Each submitted message writes one line with its code, followed by its
                // constructor arguments joined with " | " in order.
                using (MessageWrapper wrapper = new MessageWrapper(MessageHandlerConstants.mainModuleNo, MessageHandlerConstants.subModuleNo, MessageHandlerConstants.moduleString))
                {
                    wrapper.Submit(new ErrorModuleRelatedParameters("Gain", "Offset", "DS9001", "Gain < Offset"));
                    wrapper.Submit(new ErrorChannelRelatedParameters("Gain", "Offset", "Channel 1", "DS9001", "Gain < Offset"));
                }
            });
            Assert.Equal(new[]
            {
                "Error Plugin 213/1 code 3: Gain | Offset | DS9001 | Gain < Offset",
                "Error Plugin 213/1 code 4: Gain | Offset | Channel 1 | DS9001 | Gain < Offset",
            }, lines);
        }

        /// <summary>
        /// Runs an action and returns the lines that it wrote to standard error.
        /// </summary>
        internal static string[] CaptureError(Action action)
        {
            TextWriter error = Console.Error;
            StringWriter captured = new StringWriter();
            Console.SetError(captured);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally puts standard error back even if the action throws.
                Console.SetError(error);
            }
            // Trim removes the trailing newline so the split does not produce an empty last entry.
            return captured.ToString().Trim().Split(Environment.NewLine);
        }
    }
}
