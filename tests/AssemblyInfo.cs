using Xunit;

// The program keeps its folders and preferences in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
