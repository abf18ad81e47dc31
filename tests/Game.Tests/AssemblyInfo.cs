// The engine stand-in keeps one world (objects, frames, time): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
