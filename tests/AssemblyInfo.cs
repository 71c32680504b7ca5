// The tests that capture standard error must not run beside each other.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
