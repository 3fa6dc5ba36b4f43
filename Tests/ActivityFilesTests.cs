/*
 * Reads the test route's activity, service, consist, shape and sound files with the format
 * readers, and checks each group of fields against one expected string. J joins the values with
 * bars in the invariant culture, so a failed check shows every field of the group at once. P
 * flattens a tile position into four of those fields. The tests only read files, so they use
 * RouteFilesTests' static paths directly and need no copy of the install folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;
using Xunit;

namespace Tests
{
    /// <summary>Activity, service, traffic, consist, shape and sound files in the install folder Data/Route.</summary>
    public class ActivityFilesTests
    {
        /// <summary>
        /// The same install folder RouteFilesTests reads, beside the test assembly; nothing here
        /// writes into it.
        /// </summary>
        static readonly string Install = RouteFilesTests.Install;
        static readonly string Route = RouteFilesTests.RouteDir;
        /// <summary>
        /// The test car's folder, which holds the shape and sound definition files read below.
        /// </summary>
        static readonly string Car = Path.Combine(Install, "TRAINS", "TRAINSET", "TESTCAR");

        /// <summary>
        /// Each value goes through Convert.ToString with the invariant culture, so 265.6 stays
        /// "265.6" under any current culture and booleans print as True or False, and the results
        /// are joined with "|". For example, J(8, 15, "Winter") gives "8|15|Winter".
        /// </summary>
        static string J(params object[] values)
        {
            return string.Join("|", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Gives tile X, tile Z, X and Z in that order, so a zone's two positions fill the first
        /// eight fields of its expected string.
        /// </summary>
        static string P(TilePosition p)
        {
            return J(p.TileX, p.TileZ, p.X, p.Z);
        }

        [Fact]
        public void ActivityReadsEveryPart()
        {
            var act = new ActivityFile(Path.Combine(Route, "ACTIVITIES", "TESTACT.act")).Tr_Activity;
            var h = act.Tr_Activity_Header;
            // The start time is compared as hour, minute and second separately, and the duration
            // through FormattedDurationTime, so the expected string carries 8|15|30 and then
            // 02:30.
            Assert.Equal("TESTROUTE|Test activity|To Testville|Stop at platform 1|TESTPATH|8|15|30|02:30|Winter|Snow|4|Hard|5|50|10|90|80|70",
                J(h.RouteID, h.Name, h.Description, h.Briefing, h.PathID, h.StartTime.Hour, h.StartTime.Minute, h.StartTime.Second, h.Duration.FormattedDurationTime(),
                h.Season, h.Weather, h.ORTSANWeatherAdv, h.Difficulty, h.StartingSpeed, h.Animals, h.Workers, h.FuelWater, h.FuelCoal, h.FuelDiesel));
            // Without the token the editor takes the preset from Weather.
            Assert.Equal(-1, new ActivityFile(Path.Combine(Route, "ACTIVITIES", "FRCACT.act")).Tr_Activity.Tr_Activity_Header.ORTSANWeatherAdv);
            var f = act.Tr_Activity_File;
            var player = f.Player_Service_Definition.Player_Traffic_Definition.Player_Traffic_List.Single();
            // Arrival and departure are compared by TimeOfDay, so only the clock time is checked.
            // The waiting passengers are joined as id:count pairs, here platform 1 with 12.
            Assert.Equal("TESTSVC|08:16:00|08:16:30|265.6|1|32770|1:12", J(f.Player_Service_Definition.Name, player.ArrivalTime.TimeOfDay, player.DepartTime.TimeOfDay,
                player.DistanceDownPath, player.PlatformStartID, f.NextActivityObjectUID, string.Join(",", f.PlatformNumPassengersWaiting.PlatformDataList.Select(d => d.Id + ":" + d.PassengerCount))));
            var service = f.Traffic_Definition.ServiceDefinitionList.Single();
            var item = service.ServiceList.Single();
            // One string covers the traffic definition's name, its single service and that
            // service's single stop item.
            Assert.Equal("TESTTRF|TESTAI|30000|3|0.8|1|211.6|3", J(f.Traffic_Definition.Name, service.Name, service.Time, service.UiD, item.Efficiency, item.SkipCount, item.DistanceDownPath, item.PlatformStartID));
            var traffic = f.Traffic_Definition.TrafficFile.TrafficDefinition.TrafficItems.Single();
            var stop = traffic.TrafficDetails.Single();
            // The traffic file the activity names is read through it; its one traffic item has a
            // single stop detail.
            Assert.Equal("TESTAI|30000|30100|30160|1|211.6|3", J(traffic.Service_Definition, traffic.Time, stop.ArrivalTime, stop.DepartTime, stop.SkipCount, stop.DistanceDownPath, stop.PlatformStartID));

            var parked = f.ActivityObjects.ActivityObjectList.Single();
            var wagon = parked.Train_Config.TrainCfg.WagonList.Single();
            // Covers the direction, tile and position of the one parked object, then its consist
            // name and its single wagon, which is not an engine.
            Assert.Equal("32769|0|-1|2|8.5|191.8|Parked|TESTWAG|TESTCAR|7|False", J(parked.ID, parked.Direction, parked.TileX, parked.TileZ, parked.X, parked.Z,
                parked.Train_Config.TrainCfg.Name, wagon.Name, wagon.Folder, wagon.UiD, wagon.IsEngine));
            // Each failed-signal and failed-crossing list must hold exactly one id.
            Assert.Equal("5|6|4", J(f.ActivityFailedSignals.FailedSignalList.Single(), f.ActivityFailedSignals.InterlockingFailedSignalList.Single(), f.ActivityFailedLevelCrossings.FailedLevelCrossingList.Single()));
            var zone = f.ActivityRestrictedSpeedZones.ActivityRestrictedSpeedZoneList.Single();
            // P gives four fields for each end, so the string reads: start tile and position, end
            // tile and position, then speed, warning position and location name.
            Assert.Equal("-1|2|0|10|-1|2|0|40|25|600|Bridge", J(P(zone.StartPosition), P(zone.EndPosition), zone.RestrictedZoneSpeed, zone.RestrictedZoneWarningPosition, zone.RestrictedZoneLocation));
            var noPower = f.ActivityNoPowerZones.ActivityNoPowerZoneList.Single();
            Assert.Equal("-1|2|0|100|-1|2|0|150|400|True", J(P(noPower.StartPosition), P(noPower.EndPosition), noPower.WarningPosition, noPower.Bidirectional));

            // The casts require a time event first, a location event second and an action event
            // third.
            var time = (EventCategoryTime)f.Events.EventList[0];
            var o = time.Outcomes;
            var w = o.NORVELINWeatherChange;
            // Compares the time event's own fields, its four outcome lists (each with a single
            // entry), and the weather change's targets with their transition times.
            Assert.Equal(@"1|1|Start|600|30|SOUND\bell.wav|Cab|True|False|Hi|2|3|3|2|0.5|60|900|30|-1|-1|0.2|10", J(time.ID, time.Activation_Level, time.Name, time.Time, time.NORVELINContinue,
                time.NORVELINActSoundFile, time.NORVELINActSoundFileType, time.ShunterFullTestBrake, time.Shunter, o.DisplayMessage, o.ActivateList.Single(), o.RestoreActLevelList.Single(),
                o.DecActLevelList.Single(), o.IncActLevelList.Single(), w.NORVELINOvercast, w.NORVELINOvercastTransitionTimeS, w.NORVELINFog, w.NORVELINFogTransitionTimeS,
                w.NORVELINPrecipitationIntensity, w.NORVELINPrecipitationIntensityTransitionTimeS, w.NORVELINFogDensity, w.NORVELINFogDensityTransitionTimeS));
            // o is reused, so the outcome fields in the next string belong to the location event.
            var location = (EventCategoryLocation)f.Events.EventList[1];
            o = location.Outcomes;
            var sound = o.ActivitySound;
            // Covers the trigger area, the service it watches, its completion texts, the
            // waiting-train restart, and the sound with the position it plays at.
            Assert.Equal("0|Yard|True|-1|2|13.1|211.6|20|TESTAI|30000|True|In|Out|True|TESTAI|30000|60|5|horn.wav|Location|-1|2|1|2|3", J(location.Activation_Level, location.Name,
                location.TriggerOnStop, location.TileX, location.TileZ, location.X, location.Z, location.RadiusM, location.TrainService, location.TrainStartingTime, location.Reversible,
                location.TextToDisplayOnCompletionIfTriggered, location.TextToDisplayOnCompletionIfNotTriggered, o.ActivitySuccess, o.RestartWaitingTrain.WaitingTrainToRestart,
                o.RestartWaitingTrain.WaitingTrainStartingTime, o.RestartWaitingTrain.DelayToRestart, o.RestartWaitingTrain.MatchingWPDelay,
                sound.NORVELINActSoundFile, sound.NORVELINActSoundFileType, sound.TileX, sound.TileZ, sound.X, sound.Y, sound.Z));
            var action = (EventCategoryAction)f.Events.EventList[2];
            var order = action.WagonList.WorkOrderWagonList.Single();
            // The work order lists one wagon with its siding and description; the outcomes expect
            // the activity to fail, not succeed.
            Assert.Equal("3|DropOffWagonsAtLocation|2|10|7|3|Car|Late|False", J(action.ID, action.Type, action.SidingId, action.SpeedMpS, order.UID, order.SidingId, order.Description,
                action.Outcomes.ActivityFail, action.Outcomes.ActivitySuccess));
        }

        [Fact]
        public void ServiceAndConsistReadBack()
        {
            // The service and consist files are read through their own readers, apart from the
            // activity.
            var service = new ServiceFile(Path.Combine(Route, "SERVICES", "TESTSVC.srv"));
            var stop = service.TimeTable.StationStops.Single();
            Assert.Equal("Test service|TESTCON|TESTPATH|0.75|5|1|265.6|0", J(service.Name, service.Train_Config, service.PathID, service.Efficiency, service.TimeTable.InitialSpeed,
                stop.PlatformStartID, stop.DistanceDownPath, stop.SkipCount));
            // MaxVelocity's A and B are checked as read, and each wagon is flattened to name,
            // folder, engine flag, flip flag and uid.
            var consist = new ConsistFile(Path.Combine(Install, "TRAINS", "CONSISTS", "TESTCON.con"));
            Assert.Equal("Test train|33.3|0.5|TESTENG TESTCAR True False 0,TESTWAG TESTCAR False True 1", J(consist.Name, consist.Train.TrainCfg.MaxVelocity.A, consist.Train.TrainCfg.MaxVelocity.B,
                string.Join(",", consist.Train.TrainCfg.WagonList.Select(v => string.Join(" ", v.Name, v.Folder, v.IsEngine, v.Flip, v.UiD)))));
        }

        [Fact]
        public void ShapeReadsPointsPrimitivesAndImages()
        {
            var shape = new ShapeFile(Path.Combine(Car, "TESTCAR.s"), true).shape;
            // Points are formatted with J and the bars turned into spaces, so each point reads as
            // "x y z".
            Assert.Equal("0 0 0,1 0 0,0 2 -3", string.Join(",", shape.points.Select(p => J(p.X, p.Y, p.Z).Replace('|', ' '))));
            Assert.Equal("TESTCAR.ace", shape.images.Single());
            var level = shape.lod_controls.Single().distance_levels.Single();
            var sub = level.sub_objects.Single();
            var primitive = sub.primitives.Single();
            var triangle = primitive.indexed_trilist.vertex_idxs.Single();
            // A primitive refers to its state by index into prim_states, and that state in turn
            // indexes vtx_states and the textures.
            var state = shape.prim_states[primitive.prim_state_idx];
            // One string covers the single triangle's indices; the primitive state; its vertex
            // state's matrix and that matrix's name and DZ; the distance level's hierarchy and
            // selection distance; the third vertex's point and uv indices; the shader name; the
            // first texture; and the uv addressing mode.
            Assert.Equal("0|1|2|0|0|1|0|MAIN|5|-1|2000|2|0|TexDiff|0|4278190080|3", J(triangle.a, triangle.b, triangle.c, state.ishader, state.tex_idxs.Single(), state.alphatestmode,
                shape.vtx_states[state.ivtx_state].imatrix, shape.matrices[0].Name, shape.matrices[0].DZ, level.distance_level_header.hierarchy.Single(),
                level.distance_level_header.dlevel_selection, sub.vertices[2].ipoint, sub.vertices[2].vertex_uvs.Single(), shape.shader_names.Single(),
                shape.textures[0].iImage, shape.textures[0].BorderColor, shape.light_model_cfgs[0].uv_ops[0].TexAddrMode));
            var animation = shape.animations.Single();
            var node = animation.anim_nodes.Single();
            // Reads the single node's first controller and the second key frame in it, checking
            // that frame's number and W.
            Assert.Equal("2|30|MAIN|True|1|0.7071", J(animation.FrameCount, animation.FrameRate, node.Name, node.controllers[0].Rotation, node.controllers[0][1].Frame, node.controllers[0][1].W));
        }

        [Fact]
        public void SoundDefinitionReadsTriggersAndCommands()
        {
            // Single() requires the sound file to have exactly one scalability group.
            var streams = new SoundManagmentFile(Path.Combine(Car, "TESTCAR.sms")).ScalabiltyGroups.Single().Streams;
            // The Discrete_Trigger is none of the kinds read, so two triggers remain.
            var joint = (Joint_Trigger_4)streams[0].Triggers[0];
            // A cast fails the test if a trigger or its command is of another kind.
            var play = (PlayOneShot)joint.SoundCommand;
            var xover = (Xover_Trigger_2)streams[0].Triggers[1];
            // The second stream has one trigger, a wind gust whose command starts a loop over two
            // files.
            var gust = (StartLoop)((Wind_Gust)streams[1].Triggers.Single()).SoundCommand;
            // The Xover trigger's camera distance is expected to be float.MaxValue, which the
            // invariant culture prints as 3.402823E+38.
            Assert.Equal("2|50|joint.wav|SequentialSelection|3.402823E+38|1|gust1.wav,gust2.wav|RandomSelection", J(streams[0].Triggers.Count, joint.Car_Joint_Camera_DistM, play.Files.Single(),
                play.SelectionMethod, xover.Car_Xover_Camera_DistM, ((DisableTrigger)xover.SoundCommand).TriggerID, string.Join(",", gust.Files), gust.SelectionMethod));
        }
    }
}
