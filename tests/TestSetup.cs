using Xunit;

// The engine's state is static (the stage, the game thread, the activity), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
