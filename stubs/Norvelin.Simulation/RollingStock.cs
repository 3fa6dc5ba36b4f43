// Stands in for the rolling stock of the simulator core (TrainCar, MSTSWagon, MSTSLocomotive,
// MSTSElectricLocomotive, cruise control): cars have the size their .wag or .eng gives, and a
// locomotive's traction step runs through Vectron control.
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks.SubSystems;
using NORVELIN.Common;

namespace Norvelin.Simulation.RollingStocks
{
    public class TrainCar
    {
        public Train Train;
        public WorldPosition WorldPosition;
        public float CarLengthM;
        public float CarWidthM;

        public virtual void Update(float elapsedClockSeconds)
        {
        }
    }

    public class MSTSWagon : TrainCar
    {
    }

    public class MSTSLocomotive : MSTSWagon
    {
        public bool ANGreetingDecisionMade;
        public bool ANGreetingAccepted;
        public bool ManualHorn;
        public bool TractionBlocked;
        public float ControllerVolts;
        public float DynamicBrakeForceN;
        public float MaxForceN;
        public CruiseControl CruiseControl;
        internal float MotiveForceN;

        /// <summary>The stand-in has no handles: they stand at neutral, halfway between brake and throttle.</summary>
        public float GetCombinedHandleValue(bool selfOnly)
        {
            return 0.5f;
        }

        /// <summary>Traction step: the engine pulls with its MaxForce while its train moves, as far as Vectron control lets it.</summary>
        public override void Update(float elapsedClockSeconds)
        {
            VectronControl.ReleaseTractionBlock(this);
            VectronControl.ReleaseDynamicBrakeWhileAccelerating(this);
            MotiveForceN = VectronControl.LimitPositiveTraction(Train.SpeedMpS > 0 ? MaxForceN : 0, TractionBlocked, ControllerVolts);
        }
    }

    public class MSTSElectricLocomotive : MSTSLocomotive
    {
        /// <summary>Current drawn from the power supply station.</summary>
        public float Amps;
    }
}

namespace Norvelin.Simulation.RollingStocks.SubSystems
{
    public class CruiseControl
    {
        public float controllerVolts;
    }
}
