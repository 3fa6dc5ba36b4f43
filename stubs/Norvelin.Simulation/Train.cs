// Stands in for the trains of the simulator core (Physics.Train, AIs.AITrain, AIs.AI): a train keeps
// its cars on the track behind its front traveller and runs along its path, speeding up by its locomotives'
// traction force over its mass and braking at the same rate to stop where it is held.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.Signalling;
using NORVELIN.Common;

namespace Norvelin.Simulation.Physics
{
    public partial class Train
    {
        public enum TRAINTYPE { PLAYER, AI, STATIC, AI_PLAYERDRIVEN, AI_PLAYERHOSTING, INTENDED_PLAYER, REMOTE }
        public enum TRAIN_CONTROL { AUTO_SIGNAL, MANUAL, OUT_OF_CONTROL }
        public enum END_AUTHORITY { END_OF_PATH, TRAIN_AHEAD, SIGNAL, NO_PATH_RESERVED }
        public enum OUTOFCONTROL { SPAD }

        public TRAINTYPE TrainType;
        public Simulator Simulator;
        public string Name;
        public int Number;
        public float SpeedMpS;
        /// <summary>The consist's speed, which the stand-in's trains run up to.</summary>
        public float TrainMaxSpeedMpS, AllowedMaxSpeedMpS;
        /// <summary>The speed the train may have now: its allowed speed, or less where it must brake to stop where it is held.</summary>
        internal float RunSpeedMpS;
        public float DistanceTravelledM;
        public Direction MUDirection = Direction.Forward;
        public string RunMode = "";
        public bool IsFreight;
        public int PassengerCarsNumber;
        public bool LightDimFound;
        public List<TrainCar> Cars = new List<TrainCar>();
        public Traveller FrontTDBTraveller;
        public Traveller RearTDBTraveller;
        public END_AUTHORITY[] EndAuthorityType = { END_AUTHORITY.NO_PATH_RESERVED, END_AUTHORITY.NO_PATH_RESERVED };
        public float? DistanceToSignal;
        public List<TrainObjectItem>[] PlayerTrainSpeedposts;
        public bool ActivityNoPowerZoneAvailable, ActivityNoPowerZoneInside, ActivityNoPowerZoneControllerInside, ActivityNoPowerZonePowerOff;
        public float ActivityNoPowerZoneEntryDistanceM = -1, ActivityNoPowerZoneExitDistanceM = -1, ActivityNoPowerZoneWarningDistanceM = -1;

        public TrainCar FirstCar { get { return Cars.Count > 0 ? Cars[0] : null; } }
        public TrainCar LastCar { get { return Cars.Count > 0 ? Cars[Cars.Count - 1] : null; } }
        public TrainCar LeadLocomotive { get { return Cars.OfType<MSTSLocomotive>().FirstOrDefault(); } }
        public bool IsActualPlayerTrain { get { return Simulator != null && Simulator.PlayerLocomotive != null && Simulator.PlayerLocomotive.Train == this; } }
        public bool IsPlayerDriven { get { return TrainType == TRAINTYPE.PLAYER || TrainType == TRAINTYPE.AI_PLAYERDRIVEN; } }

        /// <summary>What lies ahead of and behind the train.</summary>
        public class TrainInfo
        {
            public int direction;
            public float allowedSpeedMpS;
            public List<TrainObjectItem> ObjectInfoForward = new List<TrainObjectItem>();
            public List<TrainObjectItem> ObjectInfoBackward = new List<TrainObjectItem>();
        }

        public class TrainObjectItem
        {
            public enum TRAINOBJECTTYPE { TUNNEL, MOVING_TABLE }

            public TRAINOBJECTTYPE ItemType;
            public float DistanceToTrainM;
            public float AllowedSpeedMpS;
            public string SpeedObjectType;
        }

        /// <summary>The stand-in tracks no signals, stations or tunnels along the way: both lists are empty.</summary>
        public TrainInfo GetTrainInfo()
        {
            return new TrainInfo { direction = MUDirection == Direction.Reverse ? 1 : 0, allowedSpeedMpS = AllowedMaxSpeedMpS };
        }

        public MstsSignalAspect GetNextSignalAspect(int direction)
        {
            return NextSignalObject[direction] != null ? NextSignalObject[direction].this_sig_lr(MstsSignalFunction.NORMAL) : MstsSignalAspect.UNKNOWN;
        }

        /// <summary>True while the train's front or rear stands on one of the platform's track circuit sections.</summary>
        public bool CheckStationPosition(PlatformDetails platform, int direction, int tcSectionIndex)
        {
            return platform.TCSectionIndex.Contains(PresentPosition[0].TCSectionIndex) || platform.TCSectionIndex.Contains(PresentPosition[1].TCSectionIndex);
        }

        /// <summary>Stops the train where it is.</summary>
        public void SetTrainOutOfControl(OUTOFCONTROL reason)
        {
            ControlMode = TRAIN_CONTROL.OUT_OF_CONTROL;
            SpeedMpS = 0;
            PathLeftM = 0;
        }
        // The junctions on the way to the end of the path and the routes they are set to.
        readonly Dictionary<int, int> Junctions = new Dictionary<int, int>();
        float PathLeftM;

        /// <summary>Puts the rear of the train on the start of its path, facing the path's end.</summary>
        internal void Place(PathFile path)
        {
            var nodes = Simulator.TDB.TrackDB.TrackNodes;
            var start = path.TrackPDPs[(int)path.TrPathNodes[0].FromPDP];
            var end = path.TrackPDPs[(int)path.TrPathNodes.First(n => n.NextMainNode == uint.MaxValue).FromPDP];
            var rear = new Traveller(Simulator.TSectionDat, nodes, start.TileX, start.TileZ, start.X, start.Z);
            var target = new Traveller(Simulator.TSectionDat, nodes, end.TileX, end.TileZ, end.X, end.Z).TrackNodeIndex;
            var from = rear.TrackNodeIndex;
            // The path leaves its first node by the out pin or else by the in pin.
            if (from != target && !FindRoute(from, 1, target, new HashSet<int>()))
                FindRoute(from, 0, target, new HashSet<int>());
            SetJunctions();
            var length = rear.DistanceTo(end.TileX, end.TileZ, end.X, end.Y, end.Z);
            if (length < 0)
            {
                rear.ReverseDirection();
                length = rear.DistanceTo(end.TileX, end.TileZ, end.X, end.Y, end.Z);
            }
            var trainLength = Cars.Sum(car => car.CarLengthM);
            FrontTDBTraveller = new Traveller(rear);
            FrontTDBTraveller.Move(trainLength);
            PathLeftM = Math.Max(0, length - trainLength);
            PlaceCars();
            BuildRoute(path, rear, length, target);
        }

        /// <summary>
        /// Finds the way from node <paramref name="from"/>, left by its pin <paramref name="pin"/>, to node
        /// <paramref name="target"/>, and notes the route of each junction it takes facing.
        /// </summary>
        bool FindRoute(int from, int pin, int target, HashSet<int> seen)
        {
            var next = Simulator.TDB.TrackDB.TrackNodes[from].TrPins[pin].Link;
            if (next == target)
                return true;
            if (!seen.Add(next))
                return false;
            var node = Simulator.TDB.TrackDB.TrackNodes[next];
            var entry = Array.FindIndex(node.TrPins, p => p.Link == from);
            if (node.TrJunctionNode == null)
                return node.TrPins.Length == 2 && FindRoute(next, 1 - entry, target, seen);
            // Entered at an out pin, a junction leads back to its in pin; entered at its in pin, out by a route.
            if (entry >= node.Inpins)
                return FindRoute(next, 0, target, seen);
            for (var i = (int)node.Inpins; i < node.TrPins.Length; i++)
                if (FindRoute(next, i, target, seen))
                {
                    Junctions[next] = i - (int)node.Inpins;
                    return true;
                }
            return false;
        }

        void SetJunctions()
        {
            foreach (var junction in Junctions)
                Simulator.TDB.TrackDB.TrackNodes[junction.Key].TrJunctionNode.SelectedRoute = junction.Value;
        }

        /// <summary>Lines the cars up behind the front, each facing the way the train runs, and notes the tunnel around each.</summary>
        void PlaceCars()
        {
            var traveller = new Traveller(FrontTDBTraveller);
            traveller.ReverseDirection();
            foreach (var car in Cars)
            {
                // Its front enters another track section over a rail joint, another track node over a switch.
                car.TrackSwitchSoundTriggered = car.FrontNode >= 0 && car.FrontNode != traveller.TrackNodeIndex ? 1 : 0;
                car.TrackJointSoundTriggered = car.FrontNode == traveller.TrackNodeIndex && car.FrontSection != traveller.TrackVectorSectionIndex ? 1 : 0;
                car.FrontNode = traveller.TrackNodeIndex;
                car.FrontSection = traveller.TrackVectorSectionIndex;
                var front = traveller.WorldLocation;
                car.CarTunnelData = new CarTunnelInfo(Simulator, traveller, car.CarLengthM);
                traveller.Move(car.CarLengthM);
                var rear = traveller.WorldLocation;
                var d = WorldLocation.GetDistance2D(rear, front);
                // XNA axes: Z is negated, and the car's front lies along its own -Z axis (Vector3.Forward); a flipped car faces back.
                var matrix = Matrix.CreateRotationY((float)(Math.Atan2(-d.X, d.Y) + (car.Flipped ? Math.PI : 0)));
                matrix.Translation = new Vector3(rear.Location.X + d.X / 2, (rear.Location.Y + front.Location.Y) / 2, -rear.Location.Z - d.Y / 2);
                // The car keeps its position object: viewer parts hold on to it.
                var position = car.WorldPosition ?? (car.WorldPosition = new WorldPosition());
                position.TileX = rear.TileX;
                position.TileZ = rear.TileZ;
                position.XNAMatrix = matrix;
            }
            RearTDBTraveller = new Traveller(traveller, Traveller.TravellerDirection.Backward);
        }

        /// <summary>
        /// Runs on as far as its signals, the track ahead and its stops let it, until its front reaches the end of the path:
        /// its locomotives' traction force over its mass speeds it up to its allowed speed, and it brakes at the rate of
        /// their full force in time to stop where it is held.
        /// </summary>
        internal void Update(float elapsedClockSeconds)
        {
            var limit = Math.Min(PathLeftM, Authority());
            var mass = Cars.OfType<MSTSWagon>().Sum(car => car.MassKG);
            var locomotives = Cars.OfType<MSTSLocomotive>().ToList();
            RunSpeedMpS = Math.Min(AllowedMaxSpeedMpS, (float)Math.Sqrt(2 * limit * locomotives.Sum(l => l.MaxForceN) / mass));
            foreach (var car in Cars)
                car.Update(elapsedClockSeconds);
            var speed = Math.Min(SpeedMpS + locomotives.Sum(l => l.MotiveForceN) / mass * elapsedClockSeconds, RunSpeedMpS);
            var distance = Math.Min(speed * elapsedClockSeconds, limit);
            // Where it reaches its limit, it stands.
            speed = distance < limit ? speed : 0;
            foreach (var car in Cars)
                car.AccelerationMpSS = (speed - SpeedMpS) / elapsedClockSeconds;
            SpeedMpS = speed;
            PathLeftM -= distance;
            DistanceTravelledM += distance;
            FrontTDBTraveller.Move(distance);
            PlaceCars();
            Moved(distance);
        }
    }
}

namespace Norvelin.Simulation.AIs
{
    public partial class AITrain : Train
    {
        public enum AI_MOVEMENT_STATE { STOPPED, RUNNING }

        /// <summary>Clock time the train's service starts at.</summary>
        internal double StartTime;

        public AI_MOVEMENT_STATE MovementState { get { return SpeedMpS > 0 ? AI_MOVEMENT_STATE.RUNNING : AI_MOVEMENT_STATE.STOPPED; } }

        /// <summary>Every train of the stand-in drives itself along its path already.</summary>
        public void SwitchToAutopilotControl()
        {
        }
    }

    public class AI
    {
        public List<AITrain> AITrains = new List<AITrain>();
    }
}
