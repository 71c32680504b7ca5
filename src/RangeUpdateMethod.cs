namespace torneTec.HostCoreServer.HWSystem.Plugin
{
    /// <summary>
    /// A method to update the range of a parameter when a range dependent value changes.
    /// </summary>
    /// <param name="parameter">The parameter to be updated, with its set indices, value and range.</param>
    /// <param name="workingParameter">The working parameter of the parameter to be updated.</param>
    /// <param name="newRange">The new range.</param>
    /// <param name="dependencies">The parameters that are depended on to be used when calculating the new range.</param>
    public delegate void RangeUpdateMethod(IConsistentValue parameter, IWorkingValue workingParameter, IRange newRange,
        object[] dependencies);
}
