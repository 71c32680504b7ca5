namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// Defines the method type to transform values with a given modifier method.
    /// </summary>
    /// <typeparam name="InputType">The input value to be provided to the modifier.</typeparam>
    /// <typeparam name="OutputType">The output type to appear in the out argument of the modifier.</typeparam>
    /// <param name="input">The value to be transformed.</param>
    /// <param name="output">The modified value.</param>
    /// <param name="actualValue">The current parameter value.</param>
    public delegate void ModifyMethod<InputType, OutputType>(InputType input, ref OutputType output,
        IConsistentValue actualValue);
}
