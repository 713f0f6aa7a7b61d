// The engine stand-in keeps its state in statics, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
