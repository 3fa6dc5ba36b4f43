// Stands in for the track-circuit routing, station stops and passengers of the simulator core's trains
// (Physics.Train): a train's path as track-circuit sections with its wait points, its front and rear on them; each
// update it asks the signals ahead, reserves the free sections and runs no further than they and its next station
// stop allow, occupies the sections under it (from when it enters the track), frees those behind, exchanges
// passengers at its stops and calls the waypoint controllers where the simulator core calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.RollingStocks;
using Norvelin.Simulation.Signalling;
using Norvelin.Simulation.TALTAVAN;
using NORVELIN.Common;

namespace Norvelin.Simulation.Physics
{
    public partial class Train
    {
        public class TrainRouted
        {
            public Train Train;
            public int TrainRouteDirectionIndex;
        }

        public class TCRouteElement
        {
            public int TCSectionIndex;
            /// <summary>0 along the section's node, 1 against it.</summary>
            public int Direction;

            internal TCRouteElement(int section, int direction)
            {
                TCSectionIndex = section;
                Direction = direction;
            }

            public TCRouteElement(TCRouteElement copy) : this(copy.TCSectionIndex, copy.Direction) { }
        }

        public class TCSubpathRoute : List<TCRouteElement>
        {
            public TCSubpathRoute() { }

            public TCSubpathRoute(TCSubpathRoute copy) : base(copy) { }

            public int GetRouteIndex(int sectionIndex, int startIndex)
            {
                for (var i = Math.Max(0, startIndex); i < Count; i++)
                    if (this[i].TCSectionIndex == sectionIndex)
                        return i;
                return -1;
            }

            /// <summary>From startOffset before the end of element startIndex to endOffset into element endIndex; the stand-in's trains run forwards only.</summary>
            public float GetDistanceAlongRoute(int startIndex, float startOffset, int endIndex, float endOffset, bool forward, Signals signals)
            {
                var distance = startOffset + endOffset - signals.TrackCircuitList[this[startIndex].TCSectionIndex].Length;
                for (var i = startIndex; i < endIndex; i++)
                    distance += signals.TrackCircuitList[this[i].TCSectionIndex].Length;
                return distance;
            }
        }

        /// <summary>The path's route; the stand-in's paths have no reversals, so one subpath.</summary>
        public class TCRoutePath
        {
            public List<TCSubpathRoute> TCRouteSubpaths = new List<TCSubpathRoute>();
            /// <summary>Per wait point: subpath, section, wait or code, route index, direction, offset into the section (m).</summary>
            public List<int[]> WaitingPoints = new List<int[]>();
            public int activeSubpath;
        }

        public class TCPosition
        {
            public int TCSectionIndex = -1, RouteListIndex = -1, TCDirection;
            /// <summary>From the section's start in the way the train runs.</summary>
            public float TCOffset;
        }

        public class StationStop
        {
            public enum STOPTYPE { STATION_STOP }

            public STOPTYPE ActualStopType;
            public PlatformDetails PlatformItem;
            /// <summary>The section the front stops in, and the direction the train runs in there.</summary>
            public int TCSectionIndex, Direction;
            public int PlatformReference, SubrouteIndex, ActualArrival = -1, ActualDepart = -1;
            /// <summary>The booked departure.</summary>
            public int DepartTime;
            public bool Passed;
            public float DistanceToTrainM;
            // Where along the route the front stops: at the platform's far end.
            internal float StopM;

            public StationStop CreateCopy()
            {
                return (StationStop)MemberwiseClone();
            }
        }

        /// <summary>An action a train plans along its way; the stand-in's trains plan none.</summary>
        public class DistanceTravelledItem
        {
        }

        public TCRoutePath TCRoute;
        public TCSubpathRoute[] ValidRoute = new TCSubpathRoute[2];
        /// <summary>Front and rear.</summary>
        public TCPosition[] PresentPosition = { new TCPosition(), new TCPosition() };
        public Signals signalRef;
        public TrainRouted routedForward;
        public SignalObject[] NextSignalObject = new SignalObject[2];
        public SignalObject AllowedCallOnSignal;
        public int[] LastReservedSection = { -1, -1 };
        public TRAIN_CONTROL ControlMode;
        public float[] DistanceToEndNodeAuthorityM = new float[2];
        public List<DistanceTravelledItem> requiredActions = new List<DistanceTravelledItem>();
        public List<StationStop> StationStops = new List<StationStop>(), StationTasks = new List<StationStop>();
        /// <summary>Per station number, the passengers still to board there.</summary>
        public int[] StationsBoardingRestOfPaxes = new int[0];
        public int ActualStationNumber, ActualPassengerCountAtStation, TotalOnBoard;
        public bool AtStation, EndStation;
        public StationStop PreviousStop;
        public Train UncoupledFrom;
        // Where each route element and the path start, from the start of the first element, and the path's length.
        readonly List<float> Starts = new List<float>();
        float StartM, PathLength;
        Traveller PathStart;
        // The sections the train stands on.
        readonly List<TrackCircuitSection> Occupied = new List<TrackCircuitSection>();
        // An uncoupling train stands until this clock time.
        double HoldUntil;

        public float Length { get { return Cars.Sum(car => car.CarLengthM); } }
        float FrontM { get { return StartM + PathLength - PathLeftM; } }

        public TrainCar FindLeadLocomotive()
        {
            return Cars.OfType<MSTSLocomotive>().FirstOrDefault();
        }

        TrackCircuitSection Section(int i)
        {
            return signalRef.TrackCircuitList[ValidRoute[0][i].TCSectionIndex];
        }

        /// <summary>
        /// The route element at the distance: of the front the one it is in or leaves, of the rear the one it is in or enters.
        /// A front that float sums put up to a centimetre past its limit at a section's start still leaves the section before.
        /// </summary>
        int Index(float distance, bool rear)
        {
            return Math.Max(0, Starts.FindLastIndex(s => rear ? s <= distance : s < distance - 0.01f));
        }

        /// <summary>The path as track-circuit sections, from the start of the node the rear stands on to the path's end, and its wait points.</summary>
        void BuildRoute(PathFile path, Traveller rear, float length, int target)
        {
            signalRef = Simulator.Signals;
            routedForward = new TrainRouted { Train = this };
            PathStart = new Traveller(rear);
            PathLength = length;
            var t = new Traveller(rear, Traveller.TravellerDirection.Backward);
            do
            {
                var l = Traveller.Length(t.GetCurrentSection());
                StartM += l - t.MoveInSection(l);
            } while (t.NextVectorSection());
            t.ReverseDirection();
            var route = ValidRoute[0] = new TCSubpathRoute();
            TCRoute = new TCRoutePath();
            TCRoute.TCRouteSubpaths.Add(route);
            float d = 0;
            while (true)
            {
                var n = t.TrackNodeIndex;
                var v = Simulator.TDB.TrackDB.TrackNodes[n].TrVectorNode;
                // A node runs against its order when entered away from the start of its first section.
                var first = v == null ? null : v.TrVectorSections[0];
                var direction = first != null && WorldLocation.GetDistanceSquared(t.WorldLocation, new WorldLocation(first.TileX, first.TileZ, first.X, first.Y, first.Z)) > 1 ? 1 : 0;
                var sections = signalRef.NodeSections[n];
                foreach (var section in direction == 0 ? sections : Enumerable.Reverse(sections))
                {
                    route.Add(new TCRouteElement(section.Index, direction));
                    Starts.Add(d);
                    d += section.Length;
                }
                while (t.NextVectorSection()) { }
                if (n == target || !t.NextSection())
                    break;
            }
            foreach (var node in path.TrPathNodes)
            {
                var pdp = path.TrackPDPs[(int)node.FromPDP];
                var at = StartM + (node.WaitTimeS < 0 ? -1 : rear.DistanceTo(pdp.TileX, pdp.TileZ, pdp.X, pdp.Y, pdp.Z));
                if (at < StartM)
                    continue;
                var i = Index(at, false);
                TCRoute.WaitingPoints.Add(new[] { 0, route[i].TCSectionIndex, node.WaitTimeS, i, route[i].Direction, (int)Math.Round(at - Starts[i]) });
            }
            Locate(false);
        }

        /// <summary>A stop at the platform, if the path reaches it.</summary>
        internal void AddStop(StationStop stop)
        {
            var at = stop.PlatformItem.PlatformReference.Select(id => Simulator.TDB.TrackDB.TrItemTable[id]).Max(item => PathStart.DistanceTo(item.TileX, item.TileZ, item.X, item.Y, item.Z));
            if (at < 0)
                return;
            stop.StopM = StartM + at;
            var i = Index(stop.StopM, false);
            stop.TCSectionIndex = ValidRoute[0][i].TCSectionIndex;
            stop.Direction = ValidRoute[0][i].Direction;
            StationStops.Add(stop);
            StationTasks.Add(stop);
            StationsBoardingRestOfPaxes = new int[StationStops.Count];
        }

        /// <summary>Front and rear on the route; a train on the track occupies the sections between them and gives up its reservations behind.</summary>
        internal void Locate(bool running)
        {
            var front = PresentPosition[0];
            var back = PresentPosition[1];
            front.RouteListIndex = Index(FrontM, false);
            back.RouteListIndex = Index(FrontM - Length, true);
            front.TCOffset = FrontM - Starts[front.RouteListIndex];
            back.TCOffset = FrontM - Length - Starts[back.RouteListIndex];
            front.TCSectionIndex = ValidRoute[0][front.RouteListIndex].TCSectionIndex;
            back.TCSectionIndex = ValidRoute[0][back.RouteListIndex].TCSectionIndex;
            front.TCDirection = ValidRoute[0][front.RouteListIndex].Direction;
            back.TCDirection = ValidRoute[0][back.RouteListIndex].Direction;
            if (!running)
                return;
            for (var i = 0; i < back.RouteListIndex; i++)
                if (Section(i).CircuitState.TrainReserved != null && Section(i).CircuitState.TrainReserved.Train == this)
                    Section(i).UnreserveTrain();
            foreach (var section in Occupied)
                section.CircuitState.TrainOccupy.Remove(routedForward);
            Occupied.Clear();
            for (var i = back.RouteListIndex; i <= front.RouteListIndex; i++)
            {
                Occupied.Add(Section(i));
                Section(i).CircuitState.TrainOccupy[routedForward] = ValidRoute[0][i].Direction;
            }
        }

        /// <summary>Runs the waypoint controllers, asks the signals ahead and reserves the free sections; returns how far the front may run.</summary>
        float Authority()
        {
            var ai = this as AITrain;
            if (ai != null && ai.ForcedRouteWaypoints != null)
            {
                ai.ForcedRouteWaypoints.Update();
                ai.ForcedRouteWaypoints.DiagnosticTick();
            }
            if (ai != null && ai.PlayerSignalWaypoints != null)
                ai.PlayerSignalWaypoints.Update();
            if (AtStation)
                Exchange();
            if (ValidRoute[0] == null)
                return 0;
            var route = ValidRoute[0];
            var i = PresentPosition[0].RouteListIndex;
            var ahead = Starts[i] + Section(i).Length - FrontM;
            EndAuthorityType[0] = END_AUTHORITY.END_OF_PATH;
            NextSignalObject[0] = null;
            DistanceToSignal = null;
            while (true)
            {
                var signal = Section(i).EndSignals[route[i].Direction];
                if (signal != null && NextSignalObject[0] == null)
                {
                    NextSignalObject[0] = signal;
                    DistanceToSignal = ahead;
                }
                if (signal != null && !signal.Clear(this, i))
                {
                    EndAuthorityType[0] = END_AUTHORITY.SIGNAL;
                    break;
                }
                if (++i == route.Count)
                    break;
                if (!Section(i).IsAvailable(routedForward))
                {
                    EndAuthorityType[0] = END_AUTHORITY.TRAIN_AHEAD;
                    break;
                }
                Section(i).Reserve(routedForward, route);
                ahead += Section(i).Length;
            }
            DistanceToEndNodeAuthorityM[0] = ahead;
            foreach (var stop in StationStops)
                stop.DistanceToTrainM = stop.StopM - FrontM;
            if (AtStation || HoldUntil > Simulator.ClockTime)
                return 0;
            // It stops at its next station, or at an uncouple point when that takes the station's place.
            if (StationStops.Count > 0 && StopsAt(StationStops[0]))
                ahead = Math.Min(ahead, StationStops[0].StopM - FrontM);
            foreach (var point in TCRoute.WaitingPoints)
                if (Uncouples(point[2]) && Starts[point[3]] + point[5] > FrontM)
                    ahead = Math.Min(ahead, Starts[point[3]] + point[5] - FrontM);
            return Math.Max(0, ahead);
        }

        bool StopsAt(StationStop stop)
        {
            return IsActualPlayerTrain || !Simulator.PaxPlatformWaypoints.HasUpcomingAiUncoupleOnPlatform(this, stop);
        }

        static bool Uncouples(int code)
        {
            return code >= 40100 && code <= 48999 || code >= 50100 && code <= 58999;
        }

        /// <summary>After a move: the signals and wait points the front has passed, and the station it has reached.</summary>
        void Moved(float distance)
        {
            if (ValidRoute[0] == null)
                return;
            var was = PresentPosition[0].RouteListIndex;
            Locate(true);
            var ai = this as AITrain;
            for (var i = was; i < PresentPosition[0].RouteListIndex; i++)
            {
                var signal = Section(i).EndSignals[ValidRoute[0][i].Direction];
                if (signal == null)
                    continue;
                signal.Passed();
                if (ai != null && ai.PlayerSignalWaypoints != null)
                    ai.PlayerSignalWaypoints.NotifySignalPassed(signal);
            }
            foreach (var point in TCRoute.WaitingPoints)
            {
                var at = Starts[point[3]] + point[5];
                if (at <= FrontM - distance || at > FrontM || ai == null)
                    continue;
                if (AIForcedRouteWaypointController.IsForcedRouteCode(point[2]))
                {
                    if (point[2] == AIForcedRouteWaypointController.TargetCode && ai.ForcedRouteWaypoints != null)
                        ai.ForcedRouteWaypoints.CompleteAtTarget();
                }
                else if (Uncouples(point[2]) && !IsActualPlayerTrain)
                    Uncouple(point);
            }
            if (StationStops.Count > 0 && !AtStation && FrontM >= StationStops[0].StopM - 0.01f && StopsAt(StationStops[0]))
                Arrive();
        }

        /// <summary>The passengers waiting on the next stop's platform, made up for the stops after it before the train comes.</summary>
        internal void AwaitPassengers()
        {
            var platform = StationStops.Count > 1 ? StationStops[0].PlatformItem : null;
            if (platform != null && platform.PassengerList.Count == 0)
                for (var i = 0; i < platform.NumPassengersWaiting; i++)
                {
                    var to = Simulator.Random.Next(1, StationStops.Count);
                    platform.PassengerList.Add(new Passenger { DepartureStation = ActualStationNumber, DepartureStationName = platform.Name, ArrivalStation = ActualStationNumber + to,
                        StationOrderIndex = ActualStationNumber + to, ArrivalStationName = StationStops[to].PlatformItem.Name });
                }
        }

        /// <summary>At the station: its passengers counted, and a player train's platform rule set.</summary>
        void Arrive()
        {
            var stop = StationStops[0];
            var platform = stop.PlatformItem;
            AtStation = true;
            stop.ActualArrival = (int)Simulator.ClockTime;
            ActualPassengerCountAtStation = StationsBoardingRestOfPaxes[ActualStationNumber] = platform.PassengerList.OfType<Passenger>().Count(p => p.DepartureStation == ActualStationNumber);
            if (IsActualPlayerTrain)
            {
                Simulator.PaxPlatformWaypoints.TryAdoptAiTransferCars(this);
                Simulator.PaxPlatformWaypoints.EnsurePlayerStationActivated(this);
            }
        }

        /// <summary>
        /// Passengers for this station and those a platform rule sends off leave, unless an AI transfer car keeps them;
        /// the waiting ones board while boarding is not locked, as far as the cars have room. Past its booked
        /// departure and with boarding not locked the train leaves.
        /// </summary>
        void Exchange()
        {
            var pax = Simulator.PaxPlatformWaypoints;
            var stop = StationStops[0];
            var platform = stop.PlatformItem;
            foreach (MSTSWagon wagon in Cars)
                for (var j = wagon.PassengerList.Count - 1; j >= 0; j--)
                {
                    var passenger = wagon.PassengerList[j];
                    if (passenger.ArrivalStation == ActualStationNumber ? pax.ShouldKeepPassengerInAiTransferCar(this, wagon, passenger) : !pax.IsForcedPlayerExit(this, passenger))
                        continue;
                    wagon.PassengerList.RemoveAt(j);
                    TotalOnBoard--;
                    if (!pax.CompleteForcedPlayerExit(this, passenger))
                        passenger.Boarded = false;
                }
            var locked = pax.IsBoardingLockedForCurrentStop(this);
            if (!locked && (IsActualPlayerTrain || !pax.ShouldSuppressAiEntryDemand(this)))
                foreach (var passenger in platform.PassengerList.OfType<Passenger>().Where(p => p.DepartureStation == ActualStationNumber).ToList())
                {
                    var carIndex = Cars.FindIndex(c => c.PassengerList.Count < ((MSTSWagon)c).PassengerCapacity);
                    if (carIndex < 0)
                        break;
                    platform.PassengerList.Remove(passenger);
                    Cars[carIndex].PassengerList.Add(passenger);
                    passenger.Boarded = true;
                    passenger.WagonIndex = carIndex;
                    passenger.WagonName = Cars[carIndex].CarID;
                    TotalOnBoard++;
                    StationsBoardingRestOfPaxes[ActualStationNumber]--;
                    pax.CompleteForcedPlayerReboarding(this, passenger);
                }
            if (locked || Simulator.ClockTime < stop.DepartTime)
                return;
            stop.ActualDepart = (int)Simulator.ClockTime;
            stop.Passed = true;
            PreviousStop = stop.CreateCopy();
            if (!pax.ShouldPreservePlatformPassengerList(this, stop))
                platform.PassengerList.Clear();
            StationStops.RemoveAt(0);
            ActualStationNumber++;
            AtStation = false;
            AwaitPassengers();
        }

        /// <summary>
        /// At an uncouple point (code 40000 + N * 100 + S keeps the first N cars, 50000 + N * 100 + S the last N) an AI
        /// train leaves its other cars standing as a train of their own and waits S seconds.
        /// </summary>
        void Uncouple(int[] point)
        {
            var pax = Simulator.PaxPlatformWaypoints;
            var before = UncoupledFrom;
            pax.PrepareAiUncoupleStationTransfer(this, point[2], point[1], (int)Simulator.ClockTime);
            var keep = Math.Min(point[2] % 10000 / 100, Cars.Count - 1);
            if (keep < 1)
                return;
            var keepFront = point[2] < 50000;
            var cars = keepFront ? Cars.Skip(keep).ToList() : Cars.Take(Cars.Count - keep).ToList();
            var left = new Train { TrainType = TRAINTYPE.STATIC, Simulator = Simulator, Name = Name, Cars = cars, FrontTDBTraveller = new Traveller(FrontTDBTraveller) };
            left.routedForward = new TrainRouted { Train = left };
            Cars = Cars.Except(cars).ToList();
            // The left cars' front: behind the kept ones, or where the train's front was.
            var front = FrontM - (keepFront ? Length : 0);
            if (keepFront)
                left.FrontTDBTraveller.Move(-Length);
            else
            {
                FrontTDBTraveller.Move(-left.Length);
                PathLeftM += left.Length;
            }
            for (var i = Index(front - left.Length, true); i <= Index(front, false); i++)
                Section(i).CircuitState.TrainOccupy[left.routedForward] = ValidRoute[0][i].Direction;
            foreach (var car in cars)
                car.Train = left;
            Locate(true);
            PlaceCars();
            left.PlaceCars();
            Simulator.AddTrain(left);
            UncoupledFrom = left;
            pax.FinalizeAiUncoupleStationTransfer(this, before);
            HoldUntil = Simulator.ClockTime + point[2] % 100;
        }
    }
}
