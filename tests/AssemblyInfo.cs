using Xunit;

// The parts share static state (the log file, the listener, the product file), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
