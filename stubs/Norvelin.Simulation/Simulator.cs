// Stands in for the simulator core: reads the activity and its route, builds the player train and the
// AI trains of the activity's services from their consists, puts them on their paths and moves each
// started train along its path at the constant speed its consist allows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Parsers.Msts;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using NORVELIN.Common;
using NORVELIN.Settings;

namespace Norvelin.Simulation
{
    public class Simulator
    {
        public static Random Random = new Random();
        public UserSettings Settings;
        public string RoutePath;
        public TrackDatabaseFile TDB;
        public TrackSectionsFile TSectionDat;
        /// <summary>Seconds since midnight.</summary>
        public double ClockTime;
        /// <summary>Seconds since the start.</summary>
        public float GameTime;
        public List<Train> Trains = new List<Train>();
        public AI AI = new AI();
        public Train OriginalPlayerTrain;
        public MSTSLocomotive PlayerLocomotive;
        /// <summary>The route files have no voltage-change items yet, so there are no markers.</summary>
        public List<VoltageChangeMarker> voltageChangeMarkers = new List<VoltageChangeMarker>();

        ActivityFile Activity;
        // AI trains wait here for their service's start time.
        readonly List<AITrain> Waiting = new List<AITrain>();
        // Every electric locomotive draws from this one station.
        readonly PowerSupplyStation PowerSupply = new PowerSupplyStation { IsDefault = true };

        /// <param name="option">Not read by the stand-in.</param>
        public Simulator(UserSettings settings, string activityPath, bool option)
        {
            Settings = settings;
            RoutePath = Path.GetDirectoryName(Path.GetDirectoryName(activityPath));
            var trk = new RouteFile(Directory.GetFiles(RoutePath, "*.trk")[0]);
            TDB = new TrackDatabaseFile(Path.Combine(RoutePath, trk.Tr_RouteFile.FileName + ".tdb"));
            TSectionDat = RouteGlobal.LoadSections(RouteGlobal.GetTrackSectionsPath(RoutePath), RoutePath, trk);
        }

        public void SetActivity(string activityPath)
        {
            Activity = new ActivityFile(activityPath);
            var start = Activity.Tr_Activity.Tr_Activity_Header.StartTime;
            ClockTime = start.Hour * 3600 + start.Minute * 60 + start.Second;
        }

        public void Start(CancellationToken cancellation)
        {
            var file = Activity.Tr_Activity.Tr_Activity_File;
            OriginalPlayerTrain = LoadTrain(file.Player_Service_Definition.Name, new Train { TrainType = Train.TRAINTYPE.PLAYER });
            PlayerLocomotive = OriginalPlayerTrain.Cars.OfType<MSTSLocomotive>().FirstOrDefault();
            Trains.Add(OriginalPlayerTrain);
            if (file.Traffic_Definition != null)
                foreach (var service in file.Traffic_Definition.ServiceDefinitionList)
                    Waiting.Add((AITrain)LoadTrain(service.Name, new AITrain { TrainType = Train.TRAINTYPE.AI, StartTime = service.Time }));
        }

        /// <summary>Builds a service's train from its consist and puts it on the service's path.</summary>
        Train LoadTrain(string service, Train train)
        {
            var srv = new ServiceFile(Path.Combine(RoutePath, "SERVICES", service + ".srv"));
            var trains = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(RoutePath)), "TRAINS");
            var consist = new ConsistFile(Path.Combine(trains, "CONSISTS", srv.Train_Config + ".con")).Train.TrainCfg;
            train.Simulator = this;
            train.Name = service;
            train.Number = Trains.Count + Waiting.Count;
            train.SpeedMpS = consist.MaxVelocity.A;
            foreach (var wagon in consist.WagonList)
            {
                var car = LoadCar(Path.Combine(trains, "TRAINSET", wagon.Folder, wagon.Name + (wagon.IsEngine ? ".eng" : ".wag")));
                car.Train = train;
                train.Cars.Add(car);
                if (car is MSTSElectricLocomotive electric)
                    PowerSupply.Consuptors.Add(electric);
            }
            train.Place(new PathFile(Path.Combine(RoutePath, "PATHS", srv.PathID + ".pat")));
            return train;
        }

        /// <summary>A car of the kind, size and force its .wag or .eng gives.</summary>
        static TrainCar LoadCar(string path)
        {
            string type = null;
            float width = 0, length = 0, force = 0;
            using (var stf = new STFReader(path, false))
                stf.ParseFile(new[] {
                    new STFReader.TokenProcessor("wagon", () => stf.ParseBlock(new[] {
                        new STFReader.TokenProcessor("size", () =>
                        {
                            stf.MustMatch("(");
                            width = stf.ReadFloat(STFReader.UNITS.Distance, null);
                            stf.ReadFloat(STFReader.UNITS.Distance, null);
                            length = stf.ReadFloat(STFReader.UNITS.Distance, null);
                            stf.SkipRestOfBlock();
                        }) })),
                    new STFReader.TokenProcessor("engine", () => stf.ParseBlock(new[] {
                        new STFReader.TokenProcessor("type", () => type = stf.ReadStringBlock(null)),
                        new STFReader.TokenProcessor("maxforce", () => force = stf.ReadFloatBlock(STFReader.UNITS.Force, null)) })) });
            var car = type == null ? new MSTSWagon() : type.Equals("Electric", StringComparison.OrdinalIgnoreCase) ? new MSTSElectricLocomotive { MaxForceN = force } : new MSTSLocomotive { MaxForceN = force };
            car.CarWidthM = width;
            car.CarLengthM = length;
            return car;
        }

        public void Update(float elapsedClockSeconds)
        {
            ClockTime += elapsedClockSeconds;
            GameTime += elapsedClockSeconds;
            foreach (var train in Waiting.Where(t => t.StartTime <= ClockTime).ToList())
            {
                Waiting.Remove(train);
                Trains.Add(train);
                AI.AITrains.Add(train);
            }
            foreach (var train in Trains)
                train.Update(elapsedClockSeconds);
            PowerSupply.Update();
            // Two trains meet while their fronts are within 200 m; a leading locomotive greets with its horn or not, once a meeting.
            foreach (var train in Trains)
            {
                var lead = train.Cars.OfType<MSTSLocomotive>().FirstOrDefault();
                if (lead == null)
                    continue;
                if (Trains.Any(other => other != train && WorldLocation.GetDistanceSquared(other.FrontTDBTraveller.WorldLocation, train.FrontTDBTraveller.WorldLocation) < 200 * 200))
                    lead.ManualHorn = ANTrainGreetingController.ShouldGreet(lead);
                else if (lead.ANGreetingDecisionMade)
                {
                    ANTrainGreetingController.ResetEncounter(lead);
                    lead.ManualHorn = false;
                }
            }
        }

        /// <summary>The stand-in holds nothing that needs stopping.</summary>
        public void Stop()
        {
        }
    }
}
