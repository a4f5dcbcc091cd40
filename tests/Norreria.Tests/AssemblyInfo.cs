using Xunit;

// The controllers share one ManagingClient and its port: the tests that talk to a service run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
