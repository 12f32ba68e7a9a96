using Xunit;

// The tests share one database: run them one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
