using Xunit;

// The parts keep their state in singletons (session, shortcuts, engine records): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
