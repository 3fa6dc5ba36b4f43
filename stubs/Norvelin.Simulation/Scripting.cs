// Stands in for the scripting interface of the simulator core (NORVELIN.Scripting.Api): the states
// its scripts read.
namespace NORVELIN.Scripting.Api
{
    public enum PantographState { Down, Lowering, Up }

    public enum CircuitBreakerState { Open, Closing, Closed }
}

// Named by using directives only; nothing in it is called.
namespace NORVELIN.Scripting.Script
{
    internal class Script
    {
    }
}
