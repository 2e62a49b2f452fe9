using Xunit;

// Tests that run the player loop share its static state: keep them from running in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
