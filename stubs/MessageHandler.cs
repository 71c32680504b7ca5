// Stand-in for the HostCoreServer host: its message handler, which writes each submitted message as
// one line to standard error, as the host's message window would show it.
namespace torneTec.Common.MessageHandler
{
    using System.Collections.Generic;

    /// <summary>
    /// The severity of a message.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// An error.
        /// </summary>
        Error,
    }

    /// <summary>
    /// How a message is shown.
    /// </summary>
    public enum DialogFormat
    {
        /// <summary>
        /// The message alone.
        /// </summary>
        Simple,

        /// <summary>
        /// The message with additional information.
        /// </summary>
        AdditionalInformation,
    }

    /// <summary>
    /// The base of all messages.
    /// </summary>
    public class BaseMessage
    {
        private List<object> parameters = new List<object>();

        /// <summary>
        /// Creates a message of a severity.
        /// </summary>
        /// <param name="severity">The severity.</param>
        public BaseMessage(Severity severity)
        {
            this.Severity = severity;
        }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets or sets the name of the module that sends the message.
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Gets or sets the main module number.
        /// </summary>
        public int MainModuleNumber { get; set; }

        /// <summary>
        /// Gets or sets the sub module number.
        /// </summary>
        public int SubModuleNumber { get; set; }

        /// <summary>
        /// Gets or sets the message code.
        /// </summary>
        public int MessageCode { get; set; }

        /// <summary>
        /// Gets or sets how the message is shown.
        /// </summary>
        public DialogFormat DialogFormat { get; set; }

        /// <summary>
        /// Gets the parameters in the order they were added.
        /// </summary>
        public IList<object> Parameters
        {
            get { return this.parameters; }
        }

        /// <summary>
        /// Adds a parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected void AddParameter(object parameter)
        {
            this.parameters.Add(parameter);
        }
    }
}

namespace torneTec.Common.MessageHandler.MessageWrapper
{
    using System;

    /// <summary>
    /// Submits messages for a module.
    /// </summary>
    public class MessageWrapper : IDisposable
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="mainModuleNumber">The main module number of the sender.</param>
        /// <param name="subModuleNumber">The sub module number of the sender.</param>
        /// <param name="moduleName">The module name of the sender.</param>
        public MessageWrapper(int mainModuleNumber, int subModuleNumber, string moduleName)
        {
        }

        /// <summary>
        /// Writes the message as one line to standard error.
        /// </summary>
        /// <param name="message">The message.</param>
        public void Submit(BaseMessage message)
        {
            Console.Error.WriteLine("{0} {1} {2}/{3} code {4}: {5}", message.Severity, message.ModuleName,
                message.MainModuleNumber, message.SubModuleNumber, message.MessageCode, string.Join(" | ", message.Parameters));
        }

        /// <summary>
        /// Ends the submission.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
