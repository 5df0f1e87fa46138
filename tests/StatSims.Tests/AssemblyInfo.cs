using Xunit;

// The engine stand-in is one process-wide player loop: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
