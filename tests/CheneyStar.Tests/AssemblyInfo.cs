using Xunit;

// The engine keeps its state in statics (events, screens, pads): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
