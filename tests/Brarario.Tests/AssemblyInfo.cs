global using Assert = Xunit.Assert;
using Xunit;

// The Unity stand-in keeps its scene, input and preferences in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
