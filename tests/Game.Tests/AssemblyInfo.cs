// The engine stand-in's player loop is one static world: test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
