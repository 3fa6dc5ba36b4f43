/*
 * Reads an MSTS activity file into a tree of objects through STFReader. Each constructor receives
 * the reader at its block and passes it a Token for each lower-case keyword; the Token's action
 * reads the value or constructs the child object. A field whose token never appears keeps its
 * initializer, which can be null, 0, 100 or -1. Blocks that start with bare values are read by
 * position after MustMatch("("), and the rest is handed to ParseRestOfBlock or SkipRestOfBlock.
 * Flat lists of stops and wagons are grouped by letting one token create a new item while the
 * other tokens write into the latest one through a closure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvelin.Parsers.Msts;
using Token = Norvelin.Parsers.Msts.STFReader.TokenProcessor;

namespace Norvelin.Formats.Msts
{
    /// <summary>
    /// Read by casting the file's integer, so the member order is the file's numbering: 0 is Spring
    /// and 3 is Winter. Reordering the members would change the meaning of existing files.
    /// </summary>
    public enum SeasonType { Spring, Summer, Autumn, Winter }

    /// <summary>
    /// Cast from the file's integer like SeasonType, so 0 is Clear, 1 Snow and 2 Rain.
    /// </summary>
    public enum WeatherType { Clear, Snow, Rain }

    /// <summary>
    /// Cast from the file's integer: 0 is Easy, 1 Medium, 2 Hard.
    /// </summary>
    public enum Difficulty { Easy, Medium, Hard }

    /// <summary>Action events; the file names them "EventType&lt;name&gt; ( )".</summary>
    public enum EventType { AllStops, AssembleTrain, AssembleTrainAtLocation, DropOffWagonsAtLocation, PickUpPassengers, PickUpWagons, ReachSpeed }

    /// <summary>
    /// Parsed by name, ignoring case, in ActivitySound.ReadFile, so the names matter here, not the
    /// order.
    /// </summary>
    public enum NORVELINActSoundFileTypes { None, Everywhere, Cab, Pass, Ground, Location }

    /// <summary>
    /// An activity (.act): Tr_Activity ( Tr_Activity_Header (...) Tr_Activity_File (...) ). Tokens
    /// beyond the original format, the activity editor's among them, carry the prefix ORTS.
    /// </summary>
    public class ActivityFile
    {
        /// <summary>
        /// Stays null if the file has no tr_activity block.
        /// </summary>
        public Tr_Activity Tr_Activity;

        public ActivityFile(string filenamewithpath)
        {
            // The reader is disposed once ParseFile returns or throws.
            using (var stf = new STFReader(filenamewithpath, false))
                stf.ParseFile(new[] { new Token("tr_activity", () => Tr_Activity = new Tr_Activity(stf)) });
        }
    }

    public class Tr_Activity
    {
        public Tr_Activity_Header Tr_Activity_Header;
        public Tr_Activity_File Tr_Activity_File;

        public Tr_Activity(STFReader stf)
        {
            // Either block may be missing, leaving its field null.
            stf.ParseBlock(new[] {
                new Token("tr_activity_header", () => Tr_Activity_Header = new Tr_Activity_Header(stf)),
                new Token("tr_activity_file", () => Tr_Activity_File = new Tr_Activity_File(stf)) });
        }
    }

    public class Tr_Activity_Header
    {
        /// <summary>
        /// Each string stays null when its token is absent.
        /// </summary>
        public string RouteID, Name, Description, Briefing, PathID;
        public StartTime StartTime;
        public Duration Duration;
        /// <summary>
        /// Summer is used when there is no season token. Weather and Difficulty fall back to their
        /// first members, Clear and Easy.
        /// </summary>
        public SeasonType Season = SeasonType.Summer;
        public WeatherType Weather;
        // The editor's advanced weather preset; -1 when the header has none.
        public int ORTSANWeatherAdv = -1;
        public Difficulty Difficulty;
        /// <summary>
        /// Animals and the three fuel levels default to 100 when absent. StartingSpeed and Workers
        /// default to 0.
        /// </summary>
        public int StartingSpeed, Workers, Animals = 100, FuelWater = 100, FuelCoal = 100, FuelDiesel = 100;

        public Tr_Activity_Header(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("routeid", () => RouteID = stf.ReadStringBlock(null)),
                new Token("name", () => Name = stf.ReadStringBlock(null)),
                new Token("description", () => Description = stf.ReadStringBlock(null)),
                new Token("briefing", () => Briefing = stf.ReadStringBlock(null)),
                new Token("pathid", () => PathID = stf.ReadStringBlock(null)),
                new Token("starttime", () => StartTime = new StartTime(stf)),
                new Token("duration", () => Duration = new Duration(stf)),
                new Token("season", () => Season = (SeasonType)stf.ReadIntBlock(null)),
                new Token("weather", () => Weather = (WeatherType)stf.ReadIntBlock(null)),
                new Token("ortsanweatheradv", () => ORTSANWeatherAdv = stf.ReadIntBlock(null)),
                new Token("difficulty", () => Difficulty = (Difficulty)stf.ReadIntBlock(null)),
                new Token("startingspeed", () => StartingSpeed = stf.ReadIntBlock(null)),
                new Token("animals", () => Animals = stf.ReadIntBlock(null)),
                new Token("workers", () => Workers = stf.ReadIntBlock(null)),
                new Token("fuelwater", () => FuelWater = stf.ReadIntBlock(null)),
                new Token("fuelcoal", () => FuelCoal = stf.ReadIntBlock(null)),
                new Token("fueldiesel", () => FuelDiesel = stf.ReadIntBlock(null)) });
        }
    }

    /// <summary>StartTime ( hour minute second ).</summary>
    public class StartTime
    {
        public int Hour, Minute, Second;

        public StartTime(STFReader stf)
        {
            // The three numbers follow the opening bracket by position: hour, minute, second.
            stf.MustMatch("(");
            Hour = stf.ReadInt(null);
            Minute = stf.ReadInt(null);
            // Second is the only one read with 0 as its default value.
            Second = stf.ReadInt(0);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>Duration ( hours minutes ).</summary>
    public class Duration
    {
        public int Hour, Minute;

        public Duration(STFReader stf)
        {
            stf.MustMatch("(");
            Hour = stf.ReadInt(null);
            Minute = stf.ReadInt(null);
            stf.SkipRestOfBlock();
        }

        /// <summary>"hh:mm", e.g. "02:30".</summary>
        public string FormattedDurationTime()
        {
            // Each part is padded to two digits: Hour 2 and Minute 5 give "02:05". Larger values
            // print in full, so 120 hours gives "120:05".
            return Hour.ToString("00") + ":" + Minute.ToString("00");
        }
    }

    public class Tr_Activity_File
    {
        public Player_Service_Definition Player_Service_Definition;
        /// <summary>
        /// Keeps 32768 when the file does not give this value.
        /// </summary>
        public int NextActivityObjectUID = 32768;
        public Traffic_Definition Traffic_Definition;
        public Events Events;
        public ActivityObjects ActivityObjects;
        public PlatformNumPassengersWaiting PlatformNumPassengersWaiting;
        public ActivityFailedSignals ActivityFailedSignals;
        public ActivityFailedLevelCrossings ActivityFailedLevelCrossings;
        public ActivityRestrictedSpeedZones ActivityRestrictedSpeedZones;
        public ActivityNoPowerZones ActivityNoPowerZones;

        public Tr_Activity_File(STFReader stf)
        {
            // Sub-blocks that are absent leave their fields null. Two of the keywords carry the
            // ORTS prefix, but their field names do not.
            stf.ParseBlock(new[] {
                new Token("player_service_definition", () => Player_Service_Definition = new Player_Service_Definition(stf)),
                new Token("nextactivityobjectuid", () => NextActivityObjectUID = stf.ReadIntBlock(null)),
                new Token("traffic_definition", () => Traffic_Definition = new Traffic_Definition(stf)),
                new Token("events", () => Events = new Events(stf)),
                new Token("activityobjects", () => ActivityObjects = new ActivityObjects(stf)),
                new Token("platformnumpassengerswaiting", () => PlatformNumPassengersWaiting = new PlatformNumPassengersWaiting(stf)),
                new Token("activityfailedsignals", () => ActivityFailedSignals = new ActivityFailedSignals(stf)),
                new Token("ortsactivityfailedlevelcrossings", () => ActivityFailedLevelCrossings = new ActivityFailedLevelCrossings(stf)),
                new Token("activityrestrictedspeedzones", () => ActivityRestrictedSpeedZones = new ActivityRestrictedSpeedZones(stf)),
                new Token("ortsactivitynopowerzones", () => ActivityNoPowerZones = new ActivityNoPowerZones(stf)) });
        }
    }

    /// <summary>
    /// A stop of a service: PlatformStartID, DistanceDownPath and SkipCount. In a flat list of stops
    /// the first token of each kind of list starts the next stop.
    /// </summary>
    public class Traffic_Item
    {
        public int PlatformStartID, SkipCount;
        public float DistanceDownPath;

        /// <summary>The tokens of a stop of item, then more.</summary>
        internal static Token[] Tokens(STFReader stf, Func<Traffic_Item> item, params Token[] more)
        {
            // Each action calls item() when its token is met, so it writes into the stop the
            // caller created most recently, not the one that existed when the tokens were built. A
            // stop token that comes before the caller's first starting token finds item() null,
            // and the assignment throws.
            return new[] {
                new Token("platformstartid", () => item().PlatformStartID = stf.ReadIntBlock(null)),
                new Token("skipcount", () => item().SkipCount = stf.ReadIntBlock(null)),
                new Token("distancedownpath", () => item().DistanceDownPath = stf.ReadFloatBlock(STFReader.UNITS.Distance, null)) }.Concat(more).ToArray();
        }
    }

    /// <summary>Player_Service_Definition ( name Player_Traffic_Definition (...) … ).</summary>
    public class Player_Service_Definition
    {
        public string Name;
        public Player_Traffic_Definition Player_Traffic_Definition;

        public Player_Service_Definition(STFReader stf)
        {
            stf.MustMatch("(");
            // The service name is read by position, before any keyword.
            Name = stf.ReadString();
            stf.ParseRestOfBlock(new[] { new Token("player_traffic_definition", () => Player_Traffic_Definition = new Player_Traffic_Definition(stf)) });
        }
    }

    /// <summary>Player_Traffic_Definition ( time ArrivalTime (...) DepartTime (...) stop … ), times in seconds.</summary>
    public class Player_Traffic_Definition
    {
        public List<Player_Traffic_Item> Player_Traffic_List = new List<Player_Traffic_Item>();

        public Player_Traffic_Definition(STFReader stf)
        {
            stf.MustMatch("(");
            stf.ReadInt(null);
            // Each arrivaltime adds a new Player_Traffic_Item and makes it current, so arrivaltime
            // starts each stop. The departtime and stop tokens after it fill that same item.
            Player_Traffic_Item item = null;
            stf.ParseRestOfBlock(Traffic_Item.Tokens(stf, () => item,
                new Token("arrivaltime", () => Player_Traffic_List.Add(item = new Player_Traffic_Item { ArrivalTime = Clock(stf) })),
                new Token("departtime", () => item.DepartTime = Clock(stf))));
        }

        static DateTime Clock(STFReader stf)
        {
            // The seconds are added to a default DateTime, so only the time of day is meaningful:
            // 3723 gives 01:02:03. 86400 seconds or more roll over into the next day.
            return new DateTime().AddSeconds(stf.ReadFloatBlock(STFReader.UNITS.None, null));
        }
    }

    public class Player_Traffic_Item : Traffic_Item
    {
        public DateTime ArrivalTime, DepartTime;
    }

    /// <summary>
    /// Traffic_Definition ( name Service_Definition (...) … ) of an activity; its .trf is read from
    /// the route's TRAFFIC folder when it is there.
    /// </summary>
    public class Traffic_Definition
    {
        /// <summary>
        /// Also the base name of the .trf that is looked for.
        /// </summary>
        public string Name;
        public List<Service_Definition> ServiceDefinitionList = new List<Service_Definition>();
        public TrafficFile TrafficFile;

        public Traffic_Definition(STFReader stf)
        {
            stf.MustMatch("(");
            Name = stf.ReadString();
            // Service definitions are collected in file order.
            stf.ParseRestOfBlock(new[] { new Token("service_definition", () => ServiceDefinitionList.Add(new Service_Definition(stf))) });
            // The activity lies in ROUTES\<route>\ACTIVITIES, so going up two folders reaches the
            // route. For example, C:\M\ROUTES\R1\ACTIVITIES\a.act with Name "T1" gives
            // C:\M\ROUTES\R1\TRAFFIC\T1.trf.
            var trafficFile = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(stf.FileName)), "TRAFFIC", Name + ".trf");
            // TrafficFile stays null when the .trf is not there.
            if (File.Exists(trafficFile)) TrafficFile = new TrafficFile(trafficFile);
        }
    }

    /// <summary>Service_Definition ( name time UiD (...) Efficiency (...) stop … ) of an activity's traffic.</summary>
    public class Service_Definition
    {
        public string Name;
        public int Time, UiD;
        public List<Service_Item> ServiceList = new List<Service_Item>();

        public Service_Definition(STFReader stf)
        {
            stf.MustMatch("(");
            Name = stf.ReadString();
            // The name and then the time are read by position, before the keyworded part.
            Time = stf.ReadInt(null);
            // Here efficiency starts each stop, as arrivaltime does in the player's list. The uid
            // token writes to the definition itself, not to a stop.
            Service_Item item = null;
            stf.ParseRestOfBlock(Traffic_Item.Tokens(stf, () => item,
                new Token("uid", () => UiD = stf.ReadIntBlock(null)),
                new Token("efficiency", () => ServiceList.Add(item = new Service_Item { Efficiency = stf.ReadFloatBlock(STFReader.UNITS.None, null) }))));
        }
    }

    public class Service_Item : Traffic_Item
    {
        public float Efficiency;
    }

    /// <summary>PlatformNumPassengersWaiting ( PlatformData ( platformId count ) … ).</summary>
    public class PlatformNumPassengersWaiting
    {
        public List<PlatformData> PlatformDataList = new List<PlatformData>();

        public PlatformNumPassengersWaiting(STFReader stf)
        {
            // Each PlatformData block holds two numbers by position, the platform id and then the
            // waiting count. Repeated blocks are all kept.
            stf.ParseBlock(new[] { new Token("platformdata", () => {
                stf.MustMatch("(");
                PlatformDataList.Add(new PlatformData { Id = stf.ReadInt(null), PassengerCount = stf.ReadInt(null) });
                stf.SkipRestOfBlock();
            }) });
        }
    }

    public class PlatformData
    {
        public int Id, PassengerCount;
    }

    /// <summary>ActivityObjects ( ActivityObject (...) … ), the static consists.</summary>
    public class ActivityObjects
    {
        public List<ActivityObject> ActivityObjectList = new List<ActivityObject>();

        public ActivityObjects(STFReader stf)
        {
            // Every activityobject block adds one entry, in file order.
            stf.ParseBlock(new[] { new Token("activityobject", () => ActivityObjectList.Add(new ActivityObject(stf))) });
        }
    }

    /// <summary>ActivityObject ( Train_Config (...) Direction ( 0|1 ) ID ( n ) Tile ( tileX tileZ x z ) ).</summary>
    public class ActivityObject
    {
        public Train_Config Train_Config;
        public int Direction, ID, TileX, TileZ;
        public float X, Z;

        public ActivityObject(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("train_config", () => Train_Config = new Train_Config(stf)),
                new Token("direction", () => Direction = stf.ReadIntBlock(null)),
                new Token("id", () => ID = stf.ReadIntBlock(null)),
                new Token("tile", () => {
                    // The tile block is read as a whole and then copied into this object's flat
                    // fields.
                    var tile = new TilePosition(stf);
                    TileX = tile.TileX; TileZ = tile.TileZ; X = tile.X; Z = tile.Z;
                }) });
        }
    }

    /// <summary>( tileX tileZ x z ).</summary>
    public class TilePosition
    {
        public int TileX, TileZ;
        public float X, Z;

        public TilePosition(STFReader stf)
        {
            stf.MustMatch("(");
            // The order is fixed: tile X, tile Z, then x and z within the tile. The coordinates
            // are read with no units.
            TileX = stf.ReadInt(null);
            TileZ = stf.ReadInt(null);
            X = stf.ReadFloat(STFReader.UNITS.None, null);
            Z = stf.ReadFloat(STFReader.UNITS.None, null);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>ActivityFailedSignals ( ActivityFailedSignal ( id ) ORTSInterlockingFailedSignal ( id ) … ).</summary>
    public class ActivityFailedSignals
    {
        /// <summary>
        /// The two kinds of failure are kept in separate lists, each in file order, and repeated
        /// ids are kept.
        /// </summary>
        public List<int> FailedSignalList = new List<int>();
        public List<int> InterlockingFailedSignalList = new List<int>();

        public ActivityFailedSignals(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("activityfailedsignal", () => FailedSignalList.Add(stf.ReadIntBlock(null))),
                new Token("ortsinterlockingfailedsignal", () => InterlockingFailedSignalList.Add(stf.ReadIntBlock(null))) });
        }
    }

    /// <summary>ORTSActivityFailedLevelCrossings ( ORTSFailedLevelCrossing ( id ) … ).</summary>
    public class ActivityFailedLevelCrossings
    {
        public List<int> FailedLevelCrossingList = new List<int>();

        public ActivityFailedLevelCrossings(STFReader stf)
        {
            // Each ORTSFailedLevelCrossing adds its id.
            stf.ParseBlock(new[] { new Token("ortsfailedlevelcrossing", () => FailedLevelCrossingList.Add(stf.ReadIntBlock(null))) });
        }
    }

    public class ActivityRestrictedSpeedZones
    {
        public List<ActivityRestrictedSpeedZone> ActivityRestrictedSpeedZoneList = new List<ActivityRestrictedSpeedZone>();

        public ActivityRestrictedSpeedZones(STFReader stf)
        {
            // Each restricted zone adds one entry, in file order.
            stf.ParseBlock(new[] { new Token("activityrestrictedspeedzone", () => ActivityRestrictedSpeedZoneList.Add(new ActivityRestrictedSpeedZone(stf))) });
        }
    }

    /// <summary>
    /// ActivityRestrictedSpeedZone ( StartPosition (...) EndPosition (...) ORTSRestrictedZoneSpeed ( m/s )
    /// ORTSRestrictedZoneWarningPosition ( m ) ORTSRestrictedZoneLocation ( name ) ).
    /// </summary>
    public class ActivityRestrictedSpeedZone
    {
        public TilePosition StartPosition, EndPosition;
        public float RestrictedZoneSpeed, RestrictedZoneWarningPosition;
        public string RestrictedZoneLocation;

        public ActivityRestrictedSpeedZone(STFReader stf)
        {
            // The speed is read with Speed units and the warning position with Distance units. Any
            // absent token leaves null for a position, 0 for a number and null for the location.
            stf.ParseBlock(new[] {
                new Token("startposition", () => StartPosition = new TilePosition(stf)),
                new Token("endposition", () => EndPosition = new TilePosition(stf)),
                new Token("ortsrestrictedzonespeed", () => RestrictedZoneSpeed = stf.ReadFloatBlock(STFReader.UNITS.Speed, null)),
                new Token("ortsrestrictedzonewarningposition", () => RestrictedZoneWarningPosition = stf.ReadFloatBlock(STFReader.UNITS.Distance, null)),
                new Token("ortsrestrictedzonelocation", () => RestrictedZoneLocation = stf.ReadStringBlock(null)) });
        }
    }

    /// <summary>ORTSActivityNoPowerZones ( ORTSActivityNoPowerZone (...) … ).</summary>
    public class ActivityNoPowerZones
    {
        public List<ActivityNoPowerZone> ActivityNoPowerZoneList = new List<ActivityNoPowerZone>();

        public ActivityNoPowerZones(STFReader stf)
        {
            // Each ORTSActivityNoPowerZone adds one entry.
            stf.ParseBlock(new[] { new Token("ortsactivitynopowerzone", () => ActivityNoPowerZoneList.Add(new ActivityNoPowerZone(stf))) });
        }
    }

    /// <summary>
    /// ORTSActivityNoPowerZone ( StartPosition (...) EndPosition (...) ORTSWarningPosition ( m )
    /// ORTSBidirectional ( 0|1 ) ); no warning position means no warning sign.
    /// </summary>
    public class ActivityNoPowerZone
    {
        public TilePosition StartPosition, EndPosition;
        /// <summary>
        /// 0 when the ORTSWarningPosition token is absent.
        /// </summary>
        public float WarningPosition;
        public bool Bidirectional;

        public ActivityNoPowerZone(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("startposition", () => StartPosition = new TilePosition(stf)),
                new Token("endposition", () => EndPosition = new TilePosition(stf)),
                new Token("ortswarningposition", () => WarningPosition = stf.ReadFloatBlock(STFReader.UNITS.Distance, null)),
                new Token("ortsbidirectional", () => Bidirectional = stf.ReadBoolBlock(true)) });
        }
    }

    /// <summary>Events ( EventCategoryTime (...) EventCategoryLocation (...) EventCategoryAction (...) … ).</summary>
    public class Events
    {
        public List<Event> EventList = new List<Event>();

        public Events(STFReader stf)
        {
            // One list keeps all three categories in file order, and each entry is the subclass
            // for its category.
            stf.ParseBlock(new[] {
                new Token("eventcategorytime", () => EventList.Add(new EventCategoryTime(stf))),
                new Token("eventcategorylocation", () => EventList.Add(new EventCategoryLocation(stf))),
                new Token("eventcategoryaction", () => EventList.Add(new EventCategoryAction(stf))) });
        }
    }

    /// <summary>
    /// Each subclass constructor calls Read once, passing only its own tokens.
    /// </summary>
    public abstract class Event
    {
        public int ID, Activation_Level;
        public string Name;
        public Outcomes Outcomes;
        /// <summary>
        /// Both texts default to empty rather than null.
        /// </summary>
        public string TextToDisplayOnCompletionIfTriggered = "", TextToDisplayOnCompletionIfNotTriggered = "";
        public bool Reversible;
        /// <summary>
        /// -1 when the event has no ORTSContinue token.
        /// </summary>
        public int NORVELINContinue = -1;
        public string NORVELINActSoundFile;
        public NORVELINActSoundFileTypes NORVELINActSoundFileType;
        public NORVELINWeatherChange NORVELINWeatherChange;
        // The train an event watches; none (the player) when TrainService is empty.
        public string TrainService = "";
        /// <summary>
        /// -1 when absent, as in RestartWaitingTrain.
        /// </summary>
        public int TrainStartingTime = -1;
        // The shunting duties of the editor: toggle shunter, automatic shunter, brake tests.
        public bool Shunter, AutomaticShunter, ShunterFullTestBrake, ShunterSimpleTestBrake;

        /// <summary>Reads the event block with the tokens of every category and those of its own.</summary>
        private protected void Read(STFReader stf, params Token[] tokens)
        {
            // One list holds the tokens common to every category followed by the subclass's own.
            // Both spellings of the reversible keyword set Reversible, and the contents of that
            // block are skipped.
            stf.ParseBlock(new[] {
                new Token("id", () => ID = stf.ReadIntBlock(null)),
                new Token("activation_level", () => Activation_Level = stf.ReadIntBlock(null)),
                new Token("name", () => Name = stf.ReadStringBlock(null)),
                new Token("outcomes", () => Outcomes = new Outcomes(stf)),
                new Token("texttodisplayoncompletioniftriggered", () => TextToDisplayOnCompletionIfTriggered = stf.ReadStringBlock("")),
                new Token("texttodisplayoncompletionifnottriggered", () => TextToDisplayOnCompletionIfNotTriggered = stf.ReadStringBlock("")),
                new Token("reversable_event", () => { Reversible = true; stf.SkipBlock(); }),
                new Token("reversible_event", () => { Reversible = true; stf.SkipBlock(); }),
                new Token("ortscontinue", () => NORVELINContinue = stf.ReadIntBlock(null)),
                new Token("ortsactsoundfile", () => ActivitySound.ReadFile(stf, ref NORVELINActSoundFile, ref NORVELINActSoundFileType)),
                new Token("ortsweatherchange", () => NORVELINWeatherChange = new NORVELINWeatherChange(stf)),
                new Token("trainservice", () => TrainService = stf.ReadStringBlock("")),
                new Token("trainstartingtime", () => TrainStartingTime = stf.ReadIntBlock(null)),
                new Token("ortsshunter", () => Shunter = stf.ReadBoolBlock(true)),
                new Token("ortsautomaticshunter", () => AutomaticShunter = stf.ReadBoolBlock(true)),
                new Token("ortsshunterfulltestbrake", () => ShunterFullTestBrake = stf.ReadBoolBlock(true)),
                new Token("ortsshuntersimpletestbrake", () => ShunterSimpleTestBrake = stf.ReadBoolBlock(true)) }.Concat(tokens).ToArray());
        }
    }

    /// <summary>An event at a time (seconds after the start): Time ( s ).</summary>
    public class EventCategoryTime : Event
    {
        /// <summary>
        /// 0 when the Time token is absent.
        /// </summary>
        public int Time;

        public EventCategoryTime(STFReader stf)
        {
            Read(stf, new Token("time", () => Time = stf.ReadIntBlock(null)));
        }
    }

    /// <summary>An event at a place: Location ( tileX tileZ x z radius ) TriggerOnStop ( 0|1 ).</summary>
    public class EventCategoryLocation : Event
    {
        public bool TriggerOnStop;
        public int TileX, TileZ;
        public float X, Z, RadiusM;

        public EventCategoryLocation(STFReader stf)
        {
            // The location block holds five numbers by position: tile X, tile Z, x and z with no
            // units, then the radius with Distance units.
            Read(stf, new[] {
                new Token("triggeronstop", () => TriggerOnStop = stf.ReadBoolBlock(true)),
                new Token("location", () => {
                    stf.MustMatch("(");
                    TileX = stf.ReadInt(null);
                    TileZ = stf.ReadInt(null);
                    X = stf.ReadFloat(STFReader.UNITS.None, null);
                    Z = stf.ReadFloat(STFReader.UNITS.None, null);
                    RadiusM = stf.ReadFloat(STFReader.UNITS.Distance, null);
                    stf.SkipRestOfBlock();
                }) });
        }
    }

    /// <summary>An event on an action: EventType… ( ), SpeedMpS, SidingItem and the work order's Wagon_List.</summary>
    public class EventCategoryAction : Event
    {
        /// <summary>
        /// AllStops, the first member, when the event has no EventType token.
        /// </summary>
        public EventType Type;
        public float SpeedMpS;
        /// <summary>
        /// Null when there is no SidingItem token.
        /// </summary>
        public uint? SidingId;
        public WorkOrderWagons WagonList;

        public EventCategoryAction(STFReader stf)
        {
            // One keyword is built for each EventType member, "eventtype" plus its name:
            // PickUpWagons gives "eventtypePickUpWagons". Renaming a member changes the keyword it
            // accepts. The matched member becomes Type, and the block's contents are skipped.
            Read(stf, Enum.GetValues(typeof(EventType)).Cast<EventType>()
                .Select(t => new Token("eventtype" + t, () => { Type = t; stf.SkipBlock(); }))
                .Concat(new[] {
                    new Token("speedmps", () => SpeedMpS = stf.ReadFloatBlock(STFReader.UNITS.Speed, null)),
                    new Token("sidingitem", () => SidingId = stf.ReadUIntBlock(null)),
                    new Token("wagon_list", () => WagonList = new WorkOrderWagons(stf)) }).ToArray());
        }
    }

    /// <summary>Wagon_List ( UiD ( n ) SidingItem ( n ) Description ( text ) … ), each UiD starting a wagon.</summary>
    public class WorkOrderWagons
    {
        public List<WorkOrderWagon> WorkOrderWagonList = new List<WorkOrderWagon>();

        public WorkOrderWagons(STFReader stf)
        {
            // Each uid starts a new wagon. The sidingitem and description tokens that follow fill
            // that wagon, and one that comes before the first uid finds wagon null and throws.
            WorkOrderWagon wagon = null;
            stf.ParseBlock(new[] {
                new Token("uid", () => WorkOrderWagonList.Add(wagon = new WorkOrderWagon { UID = stf.ReadUIntBlock(null) })),
                new Token("sidingitem", () => wagon.SidingId = stf.ReadUIntBlock(null)),
                new Token("description", () => wagon.Description = stf.ReadStringBlock("")) });
        }
    }

    public class WorkOrderWagon
    {
        public uint? UID, SidingId;
        public string Description;
    }

    /// <summary>What happens when an event triggers.</summary>
    public class Outcomes
    {
        /// <summary>
        /// Set by the mere presence of the token; the block's contents are skipped.
        /// </summary>
        public bool ActivitySuccess;
        public string ActivityFail, DisplayMessage;
        /// <summary>
        /// Each of the four lists gets one entry per matching token in file order, so two
        /// ActivateEvent blocks with 3 and 5 give [3, 5].
        /// </summary>
        public List<int> ActivateList = new List<int>();
        public List<int> RestoreActLevelList = new List<int>();
        public List<int> DecActLevelList = new List<int>();
        public List<int> IncActLevelList = new List<int>();
        public RestartWaitingTrain RestartWaitingTrain;
        public NORVELINWeatherChange NORVELINWeatherChange;
        public ActivitySound ActivitySound;

        public Outcomes(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("activitysuccess", () => { ActivitySuccess = true; stf.SkipBlock(); }),
                new Token("activityfail", () => ActivityFail = stf.ReadStringBlock("")),
                new Token("displaymessage", () => DisplayMessage = stf.ReadStringBlock("")),
                new Token("activateevent", () => ActivateList.Add(stf.ReadIntBlock(null))),
                new Token("restoreactlevel", () => RestoreActLevelList.Add(stf.ReadIntBlock(null))),
                new Token("decactlevel", () => DecActLevelList.Add(stf.ReadIntBlock(null))),
                new Token("incactlevel", () => IncActLevelList.Add(stf.ReadIntBlock(null))),
                new Token("ortsrestartwaitingtrain", () => RestartWaitingTrain = new RestartWaitingTrain(stf)),
                new Token("ortsweatherchange", () => NORVELINWeatherChange = new NORVELINWeatherChange(stf)),
                new Token("ortsactivitysound", () => ActivitySound = new ActivitySound(stf)) });
        }
    }

    public class RestartWaitingTrain
    {
        public string WaitingTrainToRestart = "";
        /// <summary>
        /// The starting time defaults to -1. The restart delay and the matching delay default to 0.
        /// </summary>
        public int WaitingTrainStartingTime = -1, DelayToRestart, MatchingWPDelay;

        public RestartWaitingTrain(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("ortswaitingtraintorestart", () => WaitingTrainToRestart = stf.ReadStringBlock("")),
                new Token("ortswaitingtrainstartingtime", () => WaitingTrainStartingTime = stf.ReadIntBlock(null)),
                new Token("ortsdelaytorestart", () => DelayToRestart = stf.ReadIntBlock(null)),
                new Token("ortsmatchingwpdelay", () => MatchingWPDelay = stf.ReadIntBlock(null)) });
        }
    }

    /// <summary>
    /// ORTSWeatherChange ( ORTSOvercast ( value seconds ) ORTSFog (...) ORTSPrecipitationIntensity (...)
    /// ORTSPrecipitationLiquidity (...) ORTSFogDensity (...) ORTSFogGroundLevel (...) ): each target
    /// with its transition time; -1 where the file leaves it out.
    /// </summary>
    public class NORVELINWeatherChange
    {
        public float NORVELINOvercast = -1, NORVELINFog = -1, NORVELINPrecipitationIntensity = -1, NORVELINPrecipitationLiquidity = -1, NORVELINFogDensity = -1, NORVELINFogGroundLevel = -1;
        public int NORVELINOvercastTransitionTimeS = -1, NORVELINFogTransitionTimeS = -1, NORVELINPrecipitationIntensityTransitionTimeS = -1,
            NORVELINPrecipitationLiquidityTransitionTimeS = -1, NORVELINFogDensityTransitionTimeS = -1, NORVELINFogGroundLevelTransitionTimeS = -1;

        public NORVELINWeatherChange(STFReader stf)
        {
            // Each keyword fills its own value and transition time pair through the shared Read
            // below.
            stf.ParseBlock(new[] {
                new Token("ortsovercast", () => Read(stf, ref NORVELINOvercast, ref NORVELINOvercastTransitionTimeS)),
                new Token("ortsfog", () => Read(stf, ref NORVELINFog, ref NORVELINFogTransitionTimeS)),
                new Token("ortsprecipitationintensity", () => Read(stf, ref NORVELINPrecipitationIntensity, ref NORVELINPrecipitationIntensityTransitionTimeS)),
                new Token("ortsprecipitationliquidity", () => Read(stf, ref NORVELINPrecipitationLiquidity, ref NORVELINPrecipitationLiquidityTransitionTimeS)),
                new Token("ortsfogdensity", () => Read(stf, ref NORVELINFogDensity, ref NORVELINFogDensityTransitionTimeS)),
                new Token("ortsfoggroundlevel", () => Read(stf, ref NORVELINFogGroundLevel, ref NORVELINFogGroundLevelTransitionTimeS)) });
        }

        /// <summary>
        /// Reads a value and then a time in seconds, by position: ORTSOvercast ( 0.8 60 ) sets
        /// NORVELINOvercast to 0.8 and NORVELINOvercastTransitionTimeS to 60.
        /// </summary>
        static void Read(STFReader stf, ref float value, ref int transitionTimeS)
        {
            stf.MustMatch("(");
            value = stf.ReadFloat(STFReader.UNITS.None, null);
            transitionTimeS = stf.ReadInt(null);
            stf.SkipRestOfBlock();
        }
    }

    /// <summary>ORTSActivitySound ( ORTSActSoundFile ( file type ) ORTSSoundLocation ( tileX tileZ x y z ) ).</summary>
    public class ActivitySound
    {
        public string NORVELINActSoundFile;
        public NORVELINActSoundFileTypes NORVELINActSoundFileType;
        /// <summary>
        /// The tile and position stay 0 when there is no sound location.
        /// </summary>
        public int TileX, TileZ;
        public float X, Y, Z;

        public ActivitySound(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("ortsactsoundfile", () => ReadFile(stf, ref NORVELINActSoundFile, ref NORVELINActSoundFileType)),
                new Token("ortssoundlocation", () => {
                    // Five numbers by position: tile X, tile Z, then x, y and z, all read with no
                    // units.
                    stf.MustMatch("(");
                    TileX = stf.ReadInt(null);
                    TileZ = stf.ReadInt(null);
                    X = stf.ReadFloat(STFReader.UNITS.None, null);
                    Y = stf.ReadFloat(STFReader.UNITS.None, null);
                    Z = stf.ReadFloat(STFReader.UNITS.None, null);
                    stf.SkipRestOfBlock();
                }) });
        }

        /// <summary>( file type ), the type one of NORVELINActSoundFileTypes.</summary>
        internal static void ReadFile(STFReader stf, ref string file, ref NORVELINActSoundFileTypes type)
        {
            // Shared with Event.Read, which passes its own fields by ref, so the same "( file type
            // )" layout fills either object.
            stf.MustMatch("(");
            file = stf.ReadString();
            // Case is ignored, so "cab" gives Cab. Enum.TryParse also accepts a number, so "2"
            // gives Cab, and a number outside the members is accepted as it stands. Any other text
            // throws an STFException.
            if (!Enum.TryParse(stf.ReadString(), true, out type)) throw new STFException(stf, "unknown sound type");
            stf.SkipRestOfBlock();
        }
    }
}
