using Xunit;

// The game keeps its state in static singletons and one engine loop, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
