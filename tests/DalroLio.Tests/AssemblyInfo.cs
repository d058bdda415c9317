using Xunit;

// ApiRequest and the device hold static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
