using Xunit;

// The engine's statics (GameApplication.Instance, FlashEngine's active stage) are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
