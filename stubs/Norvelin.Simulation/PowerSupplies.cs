// Stands in for the locomotive power supply of the simulator core: the circuit breaker opens on the
// driver's opening order or without closing authorization, and closes (over one update) on a closing
// order.
using NORVELIN.Scripting.Api;

namespace Norvelin.Simulation.RollingStocks.SubSystems.PowerSupplies
{
    public class LocomotivePowerSupply
    {
        /// <summary>Null for a locomotive without one.</summary>
        public CircuitBreaker CircuitBreaker;

        public void Update()
        {
            if (CircuitBreaker != null)
                CircuitBreaker.Update();
        }
    }

    public class CircuitBreaker
    {
        /// <summary>A locomotive starts powered, its breaker closed.</summary>
        public CircuitBreakerState State = CircuitBreakerState.Closed;
        public bool DriverClosingOrder;
        public bool DriverClosingButton;
        public bool DriverOpeningOrder;
        public bool DriverClosingAuthorization = true;

        public void Update()
        {
            if (DriverOpeningOrder || !DriverClosingAuthorization)
                State = CircuitBreakerState.Open;
            else if (DriverClosingOrder || DriverClosingButton)
                State = State == CircuitBreakerState.Open ? CircuitBreakerState.Closing : CircuitBreakerState.Closed;
        }
    }
}

// Named by using directives only; nothing in it is called.
namespace Norvelin.Simulation.RollingStocks.SubSystems.Controllers
{
    internal class Controller
    {
    }
}
