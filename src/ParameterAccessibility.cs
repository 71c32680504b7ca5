namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Indicates if a read register contains readable and writable information; for example can a parameterCapture be stopped.
    /// </summary>
    /// 
    public enum ParameterAccessibility
        {
            /// <summary>
            /// The read register is only for reading. It's status is the result from a write operation.
            /// </summary>
        Readable,

            /// <summary>
            /// The read register is also writeable and can overwrite the status of the write register.
            /// </summary>
        ReadWritable
        }
}
