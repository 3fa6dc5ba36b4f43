// Stands in for the simulator core's events and command log (Norvelin.Common): a command is logged
// and applied to the player locomotive's circuit breaker as it is made.
using System.Collections.Generic;
using Norvelin.Simulation;
using Norvelin.Simulation.RollingStocks.SubSystems.PowerSupplies;

namespace Norvelin.Common
{
    public enum Event
    {
        EffectsOn,
        EnginePowerOn,
        Pantograph1Up,
        Pantograph2Up,
        Pantograph3Up,
        Pantograph4Up,
        PantographArcing,
        PantographSparking,
        PowerKeyOn,
    }

    public class CommandLog
    {
        public readonly Simulator Simulator;
        public readonly List<Command> CommandList = new List<Command>();

        public CommandLog(Simulator simulator) { Simulator = simulator; }
    }

    public abstract class Command
    {
        public readonly bool ToState;

        protected Command(CommandLog log, bool toState)
        {
            ToState = toState;
            log.CommandList.Add(this);
            // This stub applies a command only to the player locomotive's circuit breaker. With no
            // player locomotive or no breaker, the command is only logged.
            var supply = log.Simulator.PlayerLocomotive != null ? log.Simulator.PlayerLocomotive.PowerSupply : null;
            if (supply != null && supply.CircuitBreaker != null)
                Redo(supply.CircuitBreaker);
        }

        protected abstract void Redo(CircuitBreaker circuitBreaker);
    }

    public class CircuitBreakerClosingOrderCommand : Command
    {
        public CircuitBreakerClosingOrderCommand(CommandLog log, bool toState) : base(log, toState) { }
        protected override void Redo(CircuitBreaker circuitBreaker) { circuitBreaker.DriverClosingOrder = ToState; }
    }

    public class CircuitBreakerClosingOrderButtonCommand : Command
    {
        public CircuitBreakerClosingOrderButtonCommand(CommandLog log, bool toState) : base(log, toState) { }
        protected override void Redo(CircuitBreaker circuitBreaker) { circuitBreaker.DriverClosingButton = ToState; }
    }

    public class CircuitBreakerOpeningOrderButtonCommand : Command
    {
        public CircuitBreakerOpeningOrderButtonCommand(CommandLog log, bool toState) : base(log, toState) { }
        protected override void Redo(CircuitBreaker circuitBreaker) { circuitBreaker.DriverOpeningOrder = ToState; }
    }

    public class CircuitBreakerClosingAuthorizationCommand : Command
    {
        public CircuitBreakerClosingAuthorizationCommand(CommandLog log, bool toState) : base(log, toState) { }
        protected override void Redo(CircuitBreaker circuitBreaker) { circuitBreaker.DriverClosingAuthorization = ToState; }
    }
}
