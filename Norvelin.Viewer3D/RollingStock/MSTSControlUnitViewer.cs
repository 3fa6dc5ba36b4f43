/*
 * Viewer for a control unit, built on the locomotive viewer. When it is created for an AI train,
 * or for a player-type train that has a direction set and power on, it replays sound events for
 * each raised pantograph and for power-on, so that the sounds match a unit already running. It
 * registers circuit breaker commands when a circuit breaker exists and then adds the base
 * locomotive commands. Input handling and frame preparation defer to the base class.
 */
using Norvelin.Common;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using NORVELIN.Common;
using NORVELIN.Common.Input;
using NORVELIN.Scripting.Api;
using System;

namespace Norvelin.Viewer3D.RollingStock
{    public class MSTSControlUnitViewer : MSTSLocomotiveViewer
    {
        MSTSControlUnit ControlUnit;

        public MSTSControlUnitViewer(Viewer viewer, MSTSControlUnit car) : base(viewer, car)
        {
            ControlUnit = car;
            if (ControlUnit.Train != null)
            {
                // Because && binds tighter than ||, AI trains qualify without any condition, while
                // the three player types also need MUDirection not equal to N and PowerOn.
                if (car.Train.TrainType == Train.TRAINTYPE.AI || (car.Train.TrainType == Train.TRAINTYPE.PLAYER || car.Train.TrainType == Train.TRAINTYPE.AI_PLAYERDRIVEN || car.Train.TrainType == Train.TRAINTYPE.AI_PLAYERHOSTING) && car.Train.MUDirection != Direction.N && ControlUnit.PowerOn)
                {
                    int i = 0;
                    foreach (var pantograph in ControlUnit.Pantographs.List)
                    {
                        if (pantograph.State == PantographState.Up)
                        {
                            // The position of the pantograph in the list selects its event. A
                            // fifth or later raised pantograph signals Pantograph1Up.
                            switch (i)
                            {
                                case 0:
                                    ControlUnit.SignalEvent(Event.Pantograph1Up);
                                    break;
                                case 1:
                                    ControlUnit.SignalEvent(Event.Pantograph2Up);
                                    break;
                                case 2:
                                    ControlUnit.SignalEvent(Event.Pantograph3Up);
                                    break;
                                case 3:
                                    ControlUnit.SignalEvent(Event.Pantograph4Up);
                                    break;
                                default:
                                    ControlUnit.SignalEvent(Event.Pantograph1Up);
                                    break;
                            }
                        }
                        // The counter advances for every pantograph, lowered ones too, so the
                        // index matches list position.
                        i++;
                    }
                    ControlUnit.SignalEvent(Event.EffectsOn);
                    ControlUnit.SignalEvent(Event.PowerKeyOn);
                    ControlUnit.SignalEvent(Event.EnginePowerOn);
                }

            }
        }

        public override void HandleUserInput(ElapsedTime elapsedTime)
        {
            base.HandleUserInput(elapsedTime);
        }

        public override void InitializeUserInputCommands()
        {
            // Circuit breaker commands are registered only when the power supply has a circuit
            // breaker.
            if (ControlUnit != null && ControlUnit.PowerSupply.CircuitBreaker != null)
            {
                // Each command maps to two actions. The second sets the driver's closing order to
                // the opposite of its current value and sends the button command with true; the
                // first sends it with false.
                UserInputCommands.Add(UserCommand.ControlCircuitBreakerClosingOrderToggle, new System.Action[] { () => { new CircuitBreakerClosingOrderButtonCommand(Viewer.Log, false); }, () => { new CircuitBreakerClosingOrderCommand(Viewer.Log, !ControlUnit.PowerSupply.CircuitBreaker.DriverClosingOrder); new CircuitBreakerClosingOrderButtonCommand(Viewer.Log, true); } });
                UserInputCommands.Add(UserCommand.ControlCircuitBreakerOpeningOrderToggle, new System.Action[] { () => { new CircuitBreakerOpeningOrderButtonCommand(Viewer.Log, false); }, () => { new CircuitBreakerOpeningOrderButtonCommand(Viewer.Log,  true); } });
                // The first action is a no-op, so only the second toggles the closing
                // authorization.
                UserInputCommands.Add(UserCommand.ControlCircuitBreakerClosingAuthorizationToggle, new System.Action[] { MSTSWagonViewer.Noop, () => { new CircuitBreakerClosingAuthorizationCommand(Viewer.Log, !ControlUnit.PowerSupply.CircuitBreaker.DriverClosingAuthorization); } });
            }
            base.InitializeUserInputCommands();
        }

        public override void PrepareFrame(RenderFrame frame, ElapsedTime elapsedTime)
        {
           base.PrepareFrame(frame, elapsedTime);
        }
    }
}
