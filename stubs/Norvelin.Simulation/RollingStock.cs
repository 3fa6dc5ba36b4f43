// Stands in for the rolling stock of the simulator core (TrainCar, MSTSWagon, MSTSLocomotive,
// MSTSElectricLocomotive, MSTSControlUnit, lights, pantographs, cruise control): cars have the size, mass,
// shape and sound their .wag or .eng gives, and a locomotive's traction step runs through Vectron
// control.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Norvelin.Common;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks.SubSystems;
using Norvelin.Simulation.RollingStocks.SubSystems.PowerSupplies;
using NORVELIN.Common;
using NORVELIN.Scripting.Api;

namespace Norvelin.Simulation.RollingStocks
{
    public class TrainCar
    {
        public enum WagonTypes { Unknown, Engine, Tender, Passenger, Freight }

        public Train Train;
        public WorldPosition WorldPosition;
        public string CarID = "";
        public string WagFilePath;
        public WagonTypes WagonType;
        public float CarLengthM;
        public float CarWidthM;
        public float CarHeightM;
        public int SoundAxleCount = 4;
        public bool Flipped;
        public bool HasPassengerCapacity;
        public float AccelerationMpSS;
        public float CarOutsideTempC = 15;
        /// <summary>Distance from the camera, set by the car's viewer.</summary>
        public float CarTrackControlledDistanceM;
        /// <summary>Above 0.5 while the car passes a rail joint or a switch.</summary>
        public float TrackJointSoundTriggered;
        public float TrackSwitchSoundTriggered;
        internal int FrontNode = -1, FrontSection = -1;
        public CarTunnelInfo CarTunnelData = new CarTunnelInfo();
        public Matrix VibrationInverseMatrix = Matrix.Identity;
        public Vector3 VibrationHeadRotRad;
        public Vector2 VibrationHeadTransM;
        /// <summary>Headlight setting per cab station (0 and 1 front, 2 rear).</summary>
        public int[] Headlight = new int[3];
        public bool FrontHeadLight, RearHeadLight;
        public bool CarIsShunting, CarIsWaiting;
        public bool NoUnitSideCar, ConeUnitSideCar;
        public bool LightFrontLW, LightFrontRW, LightRearLW, LightRearRW, LightFrontLR, LightFrontRR, LightRearLR, LightRearRR;
        public readonly List<CarEventHandler> EventHandlers = new List<CarEventHandler>();
        public List<Passenger> PassengerList = new List<Passenger>();

        public Simulator Simulator { get { return Train != null ? Train.Simulator : null; } }
        public float SpeedMpS { get { return Train != null ? Train.SpeedMpS : 0; } }
        public float AbsSpeedMpS { get { return Math.Abs(SpeedMpS); } }
        public Direction Direction { get { return Train != null ? Train.MUDirection : Direction.N; } }

        public void SignalEvent(Event evt)
        {
            foreach (var handler in EventHandlers)
                handler.HandleEvent(evt);
        }

        public virtual void Update(float elapsedClockSeconds)
        {
        }
    }

    public interface CarEventHandler
    {
        void HandleEvent(Event evt);
    }

    /// <summary>The tunnel lengths around the car; null where there is no tunnel.</summary>
    public class CarTunnelInfo
    {
        public float? FrontPositionBeyondStartOfTunnel;
        public float? LengthMOfTunnelAheadFront;
        public float? LengthMOfTunnelBehindRear;
    }

    public class MSTSWagon : TrainCar
    {
        public string MainShapeFileName;
        public string MainSoundFileName;
        public Pantographs Pantographs = new Pantographs();
        public float MassKG;
        public int PassengerCapacity;
        public bool NoPaxsMode, FreightDoors;
        public float FirstPaxActionDelay;

        public bool HasPhysicalPantograph { get { return Pantographs.List.Count > 0; } }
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
        public LocomotivePowerSupply PowerSupply = new LocomotivePowerSupply();
        public BrakeController TrainBrakeController = new BrakeController();
        public float ThrottlePercent;
        public int LocoStation;
        public bool UsingRearCab;
        public bool HeadLight2Enable;
        public bool OtherTrainFlash, OtherTrainFlashOn;
        public bool PowerOn = true;
        internal float MotiveForceN;

        /// <summary>The combined handle: 0.5 is neutral, the throttle takes it up to 1.</summary>
        public float GetCombinedHandleValue(bool selfOnly)
        {
            return 0.5f + ThrottlePercent / 200f;
        }

        public bool IsLeadLocomotive()
        {
            return Train != null && Train.LeadLocomotive == this;
        }

        public string GetTrainBrakeStatus()
        {
            return TrainBrakeController.EmergencyBraking ? "Emergency" : "Release";
        }

        /// <summary>Traction step: the engine pulls with its MaxForce while its train is below the speed it may have, as far as Vectron control lets it.</summary>
        public override void Update(float elapsedClockSeconds)
        {
            VectronControl.ReleaseTractionBlock(this);
            VectronControl.ReleaseDynamicBrakeWhileAccelerating(this);
            MotiveForceN = VectronControl.LimitPositiveTraction(Train.SpeedMpS < Train.RunSpeedMpS ? MaxForceN : 0, TractionBlocked, ControllerVolts);
            PowerSupply.Update();
        }
    }

    public class MSTSElectricLocomotive : MSTSLocomotive
    {
        /// <summary>Current drawn from the power supply station.</summary>
        public float Amps;
        public float MaxCurrentA;
        public int PowerOffZoneArcEventCounter;
        public int PowerOffZoneArcPantographMask;
        // The train's approach to a power-off zone, as the driver display's controller sees it.
        public string DpsPowerOffZoneState = "";
        public float DpsPowerOffZoneDistanceM = -1, DpsPowerOffZoneStartDistanceM = -1, DpsPowerOffZoneEndDistanceM = -1;
        public float DpsPowerOffZoneSectionLengthM = -1, DpsPowerOffZoneRaiseClearanceRemainingM;
        public bool DpsPowerOffZoneController;

        public MSTSElectricLocomotive() { PowerSupply.CircuitBreaker = new CircuitBreaker(); }

        public LocomotivePowerSupply ElectricPowerSupply { get { return PowerSupply; } }
        public float PowerCurrent1 { get { return Amps; } }
    }

    /// <summary>A powered car without a cab of its own.</summary>
    public class MSTSControlUnit : MSTSLocomotive
    {
        public MSTSControlUnit() { PowerSupply.CircuitBreaker = new CircuitBreaker(); }
    }

    public class BrakeController
    {
        public bool EmergencyBraking;
    }

    public class Pantographs
    {
        public readonly List<Pantograph> List = new List<Pantograph>();

        /// <summary>Pantograph 1 to n.</summary>
        public Pantograph this[int pantograph] { get { return List[pantograph - 1]; } }
    }

    public class Pantograph
    {
        public PantographState State;
    }

    public enum LightType { Glow, Cone }
    public enum LightHandleCondition { Always, Headlight, Lamps, ConeLwFront, ConeRwFront, ConeLwRear, ConeRwRear, ConeCustom1, ConeCustom2, ConeCustom3, ConeCustom4 }
    public enum LightControlCondition { None }

    public class Light
    {
        public LightType Type;
        public LightHandleCondition UnitSide;
        public List<LightState> States;

        public Light(int index, LightType type, LightHandleCondition unitSide, LightControlCondition control, List<LightState> states)
        {
            Type = type;
            UnitSide = unitSide;
            States = states;
        }
    }

    public class LightState
    {
        public uint Color;
        public Vector3 Position;
        public Vector3 Azimuth;
        public Vector3 Elevation;

        public LightState(uint color, Vector3 position, Vector3 azimuth, float transition, float radius)
        {
            Color = color;
            Position = position;
            Azimuth = azimuth;
        }
    }
}

namespace Norvelin.Simulation.RollingStocks.SubSystems
{
    public class CruiseControl
    {
        public float controllerVolts;
    }
}
