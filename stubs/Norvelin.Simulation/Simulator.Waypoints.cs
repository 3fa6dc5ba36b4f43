// Stands in for the simulator core's signalling start and waypoint joins (Simulator): the signals and platforms of
// the route, the train's station stops from its service's timetable and the activity's times, its waypoint
// controllers, the trains uncoupled on the way, and the PAX platform controller's update.
using System;
using System.Collections.Generic;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.Signalling;
using Norvelin.Simulation.TALTAVAN;

namespace Norvelin.Simulation
{
    public partial class Simulator
    {
        public Signals Signals;
        public PaxPlatformWaypointController PaxPlatformWaypoints;
        /// <summary>The stand-in never pauses.</summary>
        public bool Paused;
        // Trains uncoupled during an update; they join the others after it.
        readonly List<Train> Uncoupled = new List<Train>();

        void StartSignals()
        {
            Signals = new Signals(this, Activity);
            PaxPlatformWaypoints = new PaxPlatformWaypointController(this);
        }

        /// <summary>The train's stops at the platforms its service's timetable names, and its waypoint controllers.</summary>
        void JoinWaypoints(Train train, ServiceFile service)
        {
            var file = Activity.Tr_Activity.Tr_Activity_File;
            var ai = (AITrain)train;
            if (train.TrainType == Train.TRAINTYPE.PLAYER)
                ai.PlayerSignalWaypoints = new PlayerSignalPermissionWaypointController(ai);
            else
                ai.ForcedRouteWaypoints = new AIForcedRouteWaypointController(ai);
            var traffic = file.Traffic_Definition == null || file.Traffic_Definition.TrafficFile == null ? null
                : file.Traffic_Definition.TrafficFile.TrafficDefinition.TrafficItems.FirstOrDefault(s => s.Service_Definition == train.Name && s.Time == ai.StartTime);
            foreach (var item in service.TimeTable != null ? service.TimeTable.StationStops : new List<Traffic_Item>())
            {
                var platform = Signals.PlatformDetailsList.FirstOrDefault(p => p.PlatformReference.Contains(item.PlatformStartID));
                if (platform == null)
                    continue;
                // The booked departure: the player's from the activity, an AI train's from its traffic file.
                var booked = train.TrainType == Train.TRAINTYPE.PLAYER
                    ? file.Player_Service_Definition.Player_Traffic_Definition.Player_Traffic_List.Where(i => i.PlatformStartID == item.PlatformStartID).Select(i => (int)(i.DepartTime - new DateTime()).TotalSeconds)
                    : traffic == null ? Enumerable.Empty<int>() : traffic.TrafficDetails.Where(i => i.PlatformStartID == item.PlatformStartID).Select(i => i.DepartTime);
                train.AddStop(new Train.StationStop { PlatformItem = platform, PlatformReference = item.PlatformStartID, DepartTime = booked.FirstOrDefault() });
            }
            train.AwaitPassengers();
        }

        internal void AddTrain(Train train)
        {
            train.Number = Trains.Count + Waiting.Count + Uncoupled.Count;
            Uncoupled.Add(train);
        }

        void UpdateWaypoints()
        {
            Trains.AddRange(Uncoupled);
            Uncoupled.Clear();
            PaxPlatformWaypoints.UpdateAiDetachedBoarding();
        }

        /// <summary>Removing the trains takes back what their controllers set on the signals.</summary>
        void RemoveTrains()
        {
            foreach (var train in Trains.OfType<AITrain>())
            {
                if (train.ForcedRouteWaypoints != null)
                    train.ForcedRouteWaypoints.ClearAllSignalOverrides();
                if (train.PlayerSignalWaypoints != null)
                    train.PlayerSignalWaypoints.ClearAllSignalOverrides();
            }
            Trains.Clear();
            AI.AITrains.Clear();
        }
    }
}
