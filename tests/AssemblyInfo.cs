using Xunit;

// The program's managers, clocks and rule tables are static, as in the game: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
