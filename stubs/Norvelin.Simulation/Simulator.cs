// Stands in for the simulator core: reads the activity (and its weather) and its route, builds the player train and the
// AI trains of the activity's services from their consists, puts them on their paths and moves each
// started train along its path, up to the speed its consist allows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Parsers.Msts;
using Norvelin.Simulation.AIs;
using Norvelin.Simulation.Physics;
using Norvelin.Simulation.RollingStocks;
using NORVELIN.Common;
using NORVELIN.Scripting.Api;
using NORVELIN.Settings;

namespace Norvelin.Simulation
{
    public partial class Simulator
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
        public RouteFile TRK;
        public string RouteName, RoutePathName;
        public string ActivityFileName;
        public ActivityFile Activity;
        public Activity ActivityRun;
        public Confirmer Confirmer = new Confirmer();
        public Weather Weather = new Weather();
        public WeatherType WeatherType;
        public SeasonType Season;
        public float GameSpeed = 1;
        public bool TimetableMode;
        public bool PlayerTrainInAutopilotMode;
        public bool PlayerLocomotiveChange;
        public bool PlayerCarIsInTunnel, CabInDarkTunnel, CarInDarkTunnel;
        public bool CabRadioOn;
        /// <summary>Height of the contact wire above the rail.</summary>
        public float WireHeigth = 6;
        /// <summary>Daylight and cloud factors on the ambient light, 0 to 1.</summary>
        public float DayTimeAmbientLightCoef = 1, OvercastAmbientLightCoef = 1;
        // The shunting duties of the activity and the state of the shunting run.
        public bool ShunterEnable, AutomaticShunterEnable, ShunterFullTestBrakeEnable, ShunterSimpleTestBrakeEnable;
        public bool ShunterProcessTrainActive_Start, ShunterProcessTrainActive_End, ShunterProcessSTPActive_Start, ShunterProcessSTPActive_End;
        public bool OtherTrainPositionTest, OtherTrainIsFront;
        public string ShunterDecideMarker;
        public float DistanceToOtherTrain, DistanceToReverse, DistanceToTriggerOnStop;
        // Counters and timings of the activity's no-power zones (the stand-in checks none).
        public long ANNoPowerDiagUpdateCalls, ANNoPowerDiagMovingCalls, ANNoPowerDiagUpdateTicks, ANNoPowerDiagUpdateMaxTicks;
        public long ANNoPowerDiagDistanceCalls, ANNoPowerDiagDistanceTicks, ANNoPowerDiagDistanceMaxTicks, ANNoPowerDiagPantographTicks;
        public long ANNoPowerDiagControllerTicks, ANNoPowerDiagWarningCalls, ANNoPowerDiagWarningTicks, ANNoPowerDiagWarningMaxTicks;
        public int ANNoPowerDiagLastZones, ANNoPowerDiagLastPantographs;
        public float ANNoPowerDiagLastSpeedMpS;
        // The passengers waiting on the platforms, placed by the activity and generated.
        public PassengerDataFile StaticPlatformPassengerList = new PassengerDataFile();
        public PassengerDataFile GeneratedPlatformPassengerList = new PassengerDataFile();

        /// <summary>Night while the sun is below the horizon: before 6:00 and from 18:00.</summary>
        public bool NightTime { get { var hour = ClockTime / 3600 % 24; return hour < 6 || hour >= 18; } }
        // AI trains wait here for their service's start time.
        readonly List<AITrain> Waiting = new List<AITrain>();
        // Every electric locomotive draws from this one station.
        readonly PowerSupplyStation PowerSupply = new PowerSupplyStation { IsDefault = true };
        // Per advanced weather (Clear, Cloudy, Overcast, Foggy day, Rain/snowing day, Heavy rain/snow, Storm): precipitation, fog distance (m), wind (m/s).
        static readonly float[] Precipitation = { 0, 0, 0, 0, 0.5f, 0.8f, 1 }, Fog = { 100000, 50000, 20000, 300, 5000, 2000, 1000 }, Wind = { 1, 3, 5, 1, 5, 9, 15 };

        /// <param name="option">Not read by the stand-in.</param>
        public Simulator(UserSettings settings, string activityPath, bool option)
        {
            Settings = settings;
            RoutePath = Path.GetDirectoryName(Path.GetDirectoryName(activityPath));
            var trk = TRK = new RouteFile(Directory.GetFiles(RoutePath, "*.trk")[0]);
            RouteName = trk.Tr_RouteFile.Name;
            RoutePathName = Path.GetFileName(RoutePath);
            TDB = new TrackDatabaseFile(Path.Combine(RoutePath, trk.Tr_RouteFile.FileName + ".tdb"));
            TSectionDat = RouteGlobal.LoadSections(RouteGlobal.GetTrackSectionsPath(RoutePath), RoutePath, trk);
            // A generated passenger for each shape beside the program, for every season.
            var passengers = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "GeneratedPassengers");
            if (Directory.Exists(passengers))
                foreach (var file in Directory.GetFiles(passengers, "*.s"))
                    GeneratedPlatformPassengerList.Models.Add(new PassengerModel { ShapeName = Path.GetFileName(file) });
        }

        public void SetActivity(string activityPath)
        {
            ActivityFileName = Path.GetFileNameWithoutExtension(activityPath);
            Activity = new ActivityFile(activityPath);
            var header = Activity.Tr_Activity.Tr_Activity_Header;
            ClockTime = header.StartTime.Hour * 3600 + header.StartTime.Minute * 60 + header.StartTime.Second;
            WeatherType = header.Weather;
            Season = header.Season;
            // The advanced weather, or where the activity gives none, clear or a rain/snowing day as its weather says.
            var weather = header.ORTSANWeatherAdv >= 0 ? Math.Min(header.ORTSANWeatherAdv, 6) : WeatherType == WeatherType.Clear ? 0 : 4;
            Weather.PricipitationIntensityPPSPM2 = Precipitation[weather];
            Weather.FogDistance = Fog[weather];
            Weather.WindAverageSpeedMpS = Weather.WindInstantaneousSpeedMpS = Wind[weather];
            ActivityRun = new Activity(Activity, ClockTime);
        }

        public void Start(CancellationToken cancellation)
        {
            StartSignals();
            var file = Activity.Tr_Activity.Tr_Activity_File;
            OriginalPlayerTrain = LoadTrain(file.Player_Service_Definition.Name, new AITrain { TrainType = Train.TRAINTYPE.PLAYER });
            PlayerLocomotive = OriginalPlayerTrain.Cars.OfType<MSTSLocomotive>().FirstOrDefault();
            Trains.Add(OriginalPlayerTrain);
            OriginalPlayerTrain.Locate(true);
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
            train.TrainMaxSpeedMpS = train.AllowedMaxSpeedMpS = consist.MaxVelocity.A;
            train.SpeedMpS = srv.TimeTable == null ? 0 : srv.TimeTable.InitialSpeed;
            train.signalRef = Signals;
            foreach (var wagon in consist.WagonList)
            {
                var car = LoadCar(Path.Combine(trains, "TRAINSET", wagon.Folder, wagon.Name + (wagon.IsEngine ? ".eng" : ".wag")));
                car.Train = train;
                car.Flipped = wagon.Flip;
                car.CarID = train.Number + " - " + wagon.UiD;
                car.CarOutsideTempC = Season == SeasonType.Winter && WeatherType == WeatherType.Snow ? -2 : 15;
                train.Cars.Add(car);
                if (car is MSTSElectricLocomotive electric)
                    PowerSupply.Consuptors.Add(electric);
            }
            train.Place(new PathFile(Path.Combine(RoutePath, "PATHS", srv.PathID + ".pat")));
            JoinWaypoints(train, srv);
            return train;
        }

        /// <summary>A car of the kind, size, mass, force, current, shape, sound and lights its .wag or .eng gives; an electric locomotive with the pantographs its shape names, raised.</summary>
        static TrainCar LoadCar(string path)
        {
            string type = null, wagonType = null, shape = null, sound = null;
            float width = 0, height = 0, length = 0, mass = 0, force = 0, current = 0;
            var capacity = 0;
            var lights = new List<Light>();
            using (var stf = new STFReader(path, false))
                stf.ParseFile(new[] {
                    new STFReader.TokenProcessor("wagon", () => stf.ParseBlock(new[] {
                        new STFReader.TokenProcessor("type", () => wagonType = stf.ReadStringBlock(null)),
                        new STFReader.TokenProcessor("wagonshape", () => shape = stf.ReadStringBlock(null)),
                        new STFReader.TokenProcessor("sound", () => sound = stf.ReadStringBlock(null)),
                        new STFReader.TokenProcessor("size", () =>
                        {
                            stf.MustMatch("(");
                            width = stf.ReadFloat(STFReader.UNITS.Distance, null);
                            height = stf.ReadFloat(STFReader.UNITS.Distance, null);
                            length = stf.ReadFloat(STFReader.UNITS.Distance, null);
                            stf.SkipRestOfBlock();
                        }),
                        new STFReader.TokenProcessor("mass", () => mass = stf.ReadFloatBlock(STFReader.UNITS.Mass, null)),
                        new STFReader.TokenProcessor("ortspassengercapacity", () => capacity = stf.ReadIntBlock(null)),
                        new STFReader.TokenProcessor("lights", () => lights = Light.Read(stf)) })),
                    new STFReader.TokenProcessor("engine", () => stf.ParseBlock(new[] {
                        new STFReader.TokenProcessor("type", () => type = stf.ReadStringBlock(null)),
                        new STFReader.TokenProcessor("maxforce", () => force = stf.ReadFloatBlock(STFReader.UNITS.Force, null)),
                        // MaxCurrent ( 700A ): the number before its unit.
                        new STFReader.TokenProcessor("maxcurrent", () => current = float.Parse(stf.ReadStringBlock("0").TrimEnd('A', 'a'), CultureInfo.InvariantCulture)) })) });
            var car = type == null ? new MSTSWagon()
                : type.Equals("Electric", StringComparison.OrdinalIgnoreCase) ? new MSTSElectricLocomotive { MaxForceN = force, MaxCurrentA = current }
                : type.Equals("ControlUnit", StringComparison.OrdinalIgnoreCase) ? new MSTSControlUnit { MaxForceN = force }
                : new MSTSLocomotive { MaxForceN = force };
            car.WagFilePath = path;
            car.CarWidthM = width;
            car.CarHeightM = height;
            car.CarLengthM = length;
            car.MassKG = mass;
            car.PassengerCapacity = capacity;
            car.HasPassengerCapacity = capacity > 0;
            car.MainShapeFileName = shape;
            car.MainSoundFileName = sound;
            car.Lights = lights;
            // Pantographs 1 to the highest number (1 where none) its shape's PANTO… matrices name, raised.
            var shapePath = Path.Combine(Path.GetDirectoryName(path), shape ?? "");
            if (car is MSTSElectricLocomotive && File.Exists(shapePath))
            {
                var pantographs = new ShapeFile(shapePath, false).shape.matrices.Select(m => (m.Name ?? "").ToUpperInvariant()).Where(n => n.StartsWith("PANTO"))
                    .Select(n => Math.Max(1, n.FirstOrDefault(c => c >= '1' && c <= '9') - '0')).DefaultIfEmpty().Max();
                for (var i = 0; i < pantographs; i++)
                    car.Pantographs.List.Add(new Pantograph { State = PantographState.Up });
            }
            TrainCar.WagonTypes kind;
            if (Enum.TryParse(wagonType, true, out kind))
                car.WagonType = kind;
            return car;
        }

        public void Update(float elapsedClockSeconds)
        {
            ClockTime += elapsedClockSeconds;
            GameTime += elapsedClockSeconds;
            foreach (var train in Waiting.Where(t => t.StartTime <= ClockTime).ToList())
            {
                Waiting.Remove(train);
                // It occupies its sections before any train moves.
                train.Locate(true);
                Trains.Add(train);
                AI.AITrains.Add(train);
            }
            foreach (var train in Trains)
                train.Update(elapsedClockSeconds);
            UpdateWaypoints();
            // The cab is in a tunnel while the player locomotive's front is, a car while either end of one of its train is.
            var player = PlayerLocomotive;
            PlayerCarIsInTunnel = CabInDarkTunnel = player != null && player.CarTunnelData.FrontPositionBeyondStartOfTunnel.HasValue;
            CarInDarkTunnel = player != null && player.Train.Cars.Any(c => c.CarTunnelData.FrontPositionBeyondStartOfTunnel.HasValue || c.CarTunnelData.LengthMOfTunnelBehindRear.HasValue);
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

        public void Stop()
        {
            RemoveTrains();
        }
    }

    public enum ConfirmLevel { Information, Warning }

    /// <summary>The messages for the player; the latest few are kept for showing.</summary>
    public class Confirmer
    {
        const int Kept = 5;
        public readonly List<string> Messages = new List<string>();

        public void Message(ConfirmLevel level, string message)
        {
            Messages.Add(level == ConfirmLevel.Information ? message : level + ": " + message);
            if (Messages.Count > Kept)
                Messages.RemoveAt(0);
        }

        public void Information(string message) { Message(ConfirmLevel.Information, message); }
        public void Warning(string message) { Message(ConfirmLevel.Warning, message); }
    }

    /// <summary>The weather now: the stand-in's stays as the activity starts it.</summary>
    public class Weather
    {
        public float FogDistance = 100000;
        public float PricipitationIntensityPPSPM2;
        public float WindAverageSpeedMpS, WindInstantaneousSpeedMpS;
    }

    /// <summary>The passenger models to show on platforms.</summary>
    public class PassengerDataFile
    {
        public readonly List<PassengerModel> Models = new List<PassengerModel>();

        /// <summary>Every model serves every season.</summary>
        public string GetRandomShape(Random random, bool winter)
        {
            return Models.Count > 0 ? Models[random.Next(Models.Count)].ShapeName : null;
        }
    }

    public class PassengerModel
    {
        public string ShapeName;
    }
}
