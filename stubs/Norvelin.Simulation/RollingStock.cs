// Stands in for the rolling stock of the simulator core (TrainCar, MSTSWagon, MSTSLocomotive,
// MSTSElectricLocomotive, MSTSControlUnit, lights, pantographs, cruise control): cars have the size, mass,
// shape, sound and lights their .wag or .eng gives and the tunnel lengths around them, and a
// locomotive's traction step runs through Vectron control.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Norvelin.Common;
using Norvelin.Parsers.Msts;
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
        public List<Light> Lights = new List<Light>();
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

        public CarTunnelInfo() { }

        /// <summary>Of a car whose front the traveller stands at, facing its rear: the tunnel behind and ahead of the front and behind the rear.</summary>
        internal CarTunnelInfo(Simulator simulator, Traveller front, float lengthM)
        {
            var rear = new Traveller(front);
            rear.Move(lengthM);
            FrontPositionBeyondStartOfTunnel = Tunnel(simulator, front);
            LengthMOfTunnelAheadFront = Tunnel(simulator, new Traveller(front, Traveller.TravellerDirection.Backward));
            LengthMOfTunnelBehindRear = Tunnel(simulator, rear);
        }

        /// <summary>How far the track sections of tunnel shapes run on the way the traveller faces; null where it stands on none.</summary>
        static float? Tunnel(Simulator simulator, Traveller traveller)
        {
            float? length = null;
            var t = new Traveller(traveller);
            Norvelin.Formats.Msts.TrackShape shape;
            while (t.TrackVectorSectionIndex >= 0 && simulator.TSectionDat.TrackShapes.TryGetValue(simulator.TDB.TrackDB.TrackNodes[t.TrackNodeIndex].TrVectorNode.TrVectorSections[t.TrackVectorSectionIndex].ShapeIndex, out shape) && shape.TunnelShape)
            {
                var section = Traveller.Length(t.GetCurrentSection());
                length = (length ?? 0) + section - t.MoveInSection(section);
                if (!t.NextSection())
                    break;
            }
            return length;
        }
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

        /// <summary>
        /// Traction step: the engine pulls with its MaxForce while its train is below the speed it may have, as far as Vectron control lets it;
        /// an electric one draws the share of its MaxCurrent that it pulls with.
        /// </summary>
        public override void Update(float elapsedClockSeconds)
        {
            VectronControl.ReleaseTractionBlock(this);
            VectronControl.ReleaseDynamicBrakeWhileAccelerating(this);
            MotiveForceN = VectronControl.LimitPositiveTraction(Train.SpeedMpS < Train.RunSpeedMpS ? MaxForceN : 0, TractionBlocked, ControllerVolts);
            if (this is MSTSElectricLocomotive electric)
                electric.Amps = MotiveForceN > 0 ? electric.MaxCurrentA * MotiveForceN / MaxForceN : 0;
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

        /// <summary>
        /// The lights of a .wag/.eng Lights ( n Light ( Type ( 0 glow, 1 cone ) Conditions ( Headlight ( n ) Unit ( n ) ) States ( n State (…) … ) ) … ):
        /// a light with a headlight condition is a headlight, one with only a unit condition a lamp, one with neither always lit.
        /// </summary>
        internal static List<Light> Read(STFReader stf)
        {
            var lights = new List<Light>();
            stf.ParseBlock(new[] { new STFReader.TokenProcessor("light", () =>
            {
                int type = 0, headlight = 0, unit = 0;
                var states = new List<LightState>();
                stf.ParseBlock(new[] {
                    new STFReader.TokenProcessor("type", () => type = stf.ReadIntBlock(null)),
                    new STFReader.TokenProcessor("conditions", () => stf.ParseBlock(new[] {
                        new STFReader.TokenProcessor("headlight", () => headlight = stf.ReadIntBlock(null)),
                        new STFReader.TokenProcessor("unit", () => unit = stf.ReadIntBlock(null)) })),
                    new STFReader.TokenProcessor("states", () => stf.ParseBlock(new[] { new STFReader.TokenProcessor("state", () => states.Add(LightState.Read(stf))) })) });
                lights.Add(new Light(lights.Count, (LightType)type, headlight != 0 ? LightHandleCondition.Headlight : unit != 0 ? LightHandleCondition.Lamps : LightHandleCondition.Always,
                    LightControlCondition.None, states));
            }) });
            return lights;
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

        /// <summary>State ( LightColour ( aarrggbb ) Position ( x y z ) Azimuth ( a b c ) Radius ( m ) ), its colour packed as the viewer's (aabbggrr).</summary>
        internal static LightState Read(STFReader stf)
        {
            uint color = 0;
            float radius = 0;
            Vector3 position = Vector3.Zero, azimuth = Vector3.Zero;
            Func<Vector3> vector = () =>
            {
                stf.MustMatch("(");
                var v = new Vector3(stf.ReadFloat(STFReader.UNITS.None, null), stf.ReadFloat(STFReader.UNITS.None, null), stf.ReadFloat(STFReader.UNITS.None, null));
                stf.SkipRestOfBlock();
                return v;
            };
            stf.ParseBlock(new[] {
                new STFReader.TokenProcessor("lightcolour", () =>
                {
                    stf.MustMatch("(");
                    var argb = stf.ReadHex(null);
                    stf.SkipRestOfBlock();
                    color = argb & 0xff00ff00 | (argb & 0xff) << 16 | argb >> 16 & 0xff;
                }),
                new STFReader.TokenProcessor("position", () => position = vector()),
                new STFReader.TokenProcessor("azimuth", () => azimuth = vector()),
                new STFReader.TokenProcessor("radius", () => radius = stf.ReadFloatBlock(STFReader.UNITS.Distance, null)) });
            return new LightState(color, position, azimuth, 0, radius);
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
