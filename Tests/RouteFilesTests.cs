/*
 * Runs the STF reader and the route file readers on the test route in the install folder. It
 * covers the track database, track sections, route, world and path files, the menu's route and
 * path lists, and the errors a damaged file gives. Temp writes inline STF text to a new file, so
 * each parsing test feeds the reader exactly the tokens it needs and deletes the file afterwards.
 * CopyInstall gives tests that change files a private copy of the install folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;
using Norvelin.Parsers.Msts;
using Xunit;

namespace Tests
{
    /// <summary>The readers on the test route in Data/Route, an install folder with GLOBAL and ROUTES/TESTROUTE.</summary>
    public class RouteFilesTests
    {
        /// <summary>
        /// Data/Route is found beside the test assembly, so it does not depend on the runner's
        /// working folder.
        /// </summary>
        public static readonly string Install = Path.Combine(Path.GetDirectoryName(typeof(RouteFilesTests).Assembly.Location), "Data", "Route");
        public static readonly string RouteDir = Path.Combine(Install, "ROUTES", "TESTROUTE");

        /// <summary>A copy of the install folder in the temp folder, for tests that write into it.</summary>
        public static string CopyInstall()
        {
            // A new folder name from a Guid on each call keeps copies made by different tests
            // apart.
            var target = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(Install, "*", SearchOption.AllDirectories))
            {
                // The part of each path after the install folder is kept, so the copy has the same
                // subfolders.
                var to = target + file.Substring(Install.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            return target;
        }

        static string Temp(string text)
        {
            // Each call writes a new file with a unique name; the caller deletes it.
            var file = Path.Combine(Path.GetTempPath(), "stf-" + Guid.NewGuid().ToString("N") + ".dat");
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void StfReaderReadsUnitsStringsAndTree()
        {
            // After the header, the text holds a comment block to skip, a string with an escaped
            // quote joined to another by +, values with units, and an empty bool block.
            var file = Temp("SIMISA@@@@@@@@@@JINX0D0t______\r\n\r\nWagon ( comment ( \"( skipped\" )\n Name ( \"a\\\"b\" + \"c\" )\n Size ( 10ft 2 ) Mass ( 40t ) MaxVelocity ( 72km/h ) B ( ) )");
            var seen = new List<string>();
            using (var stf = new STFReader(file, true))
            {
                while (!stf.Eof)
                {
                    stf.ReadItem();
                    // Tree is the lower-case path of block names joined by "(", so the Name block
                    // inside Wagon reads as "wagon(name".
                    if (stf.Tree == "wagon(name") seen.Add(stf.ReadStringBlock(null));
                    else if (stf.Tree == "wagon(size")
                    {
                        // Size holds several values, so its opening bracket is matched by hand and
                        // each value is read on its own.
                        stf.MustMatch("(");
                        // Distances are read in metres, so 10ft becomes 3.048.
                        seen.Add(stf.ReadFloat(STFReader.UNITS.Distance, null).ToString("0.000"));
                        // A number with no unit is taken as it stands.
                        seen.Add(stf.ReadFloat(STFReader.UNITS.Distance, null).ToString());
                        // The block has no third value, so the default 7 is returned.
                        seen.Add(stf.ReadFloat(STFReader.UNITS.Distance, 7f).ToString());
                        // Skips to the block's close so the loop goes on with the next block.
                        stf.SkipRestOfBlock();
                    }
                    else if (stf.Tree == "wagon(mass") seen.Add(stf.ReadFloatBlock(STFReader.UNITS.Mass, null).ToString());
                    else if (stf.Tree == "wagon(maxvelocity") seen.Add(stf.ReadFloatBlock(STFReader.UNITS.Speed, null).ToString());
                    else if (stf.Tree == "wagon(b") seen.Add(stf.ReadBoolBlock(true).ToString());
                }
            }
            File.Delete(file);
            // 40t reads as 40000 kg, 72km/h as 20 m/s, and the empty B block gives the default
            // true.
            Assert.Equal(new[] { "a\"bc", "3.048", "2", "7", "40000", "20", "True" }, seen);
        }

        [Fact]
        public void TrackDatabaseReadsNodesAndItems()
        {
            var db = new TrackDatabaseFile(Path.Combine(RouteDir, "TESTROUTE.tdb")).TrackDB;
            Assert.Equal(8, db.TrackNodes.Length);
            var junction = db.TrackNodes[3];
            Assert.Equal(3u, junction.TrJunctionNode.ShapeIndex);
            // The junction's pins link to nodes 2, 4 and 5, and two of them are out pins.
            Assert.Equal(new[] { 2, 4, 5 }, junction.TrPins.Select(p => p.Link));
            Assert.Equal(2u, junction.Outpins);
            // Node 6 is an end node.
            Assert.True(db.TrackNodes[6].TrEndNode);
            var curve = db.TrackNodes[2].TrVectorNode.TrVectorSections[1];
            // Comparing object arrays needs each boxed type to match: 2u for the uint fields, -1
            // and 2 for ints, and 100f for the float.
            Assert.Equal(new object[] { 2u, 2u, -1, 2, 100f }, new object[] { curve.SectionIndex, curve.ShapeIndex, curve.TileX, curve.TileZ, curve.Z });
            Assert.Equal(0.174533f, db.TrackNodes[4].TrVectorNode.TrVectorSections[0].AY);
            // Node 4's item refs are indices into TrItemTable.
            Assert.Equal(new[] { 0, 1, 10, 11 }, db.TrackNodes[4].TrVectorNode.TrItemRefs);
            var platform = (PlatformItem)db.TrItemTable[0];
            Assert.Equal(new object[] { "Platform 1", "Testville", 12u, 1u, 11.069f, 206.52f, -1 }, new object[] { platform.ItemName, platform.Station, platform.PlatformNumPassengersWaiting, platform.LinkedPlatformItemId, platform.X, platform.Z, platform.TileX });
            var siding = (SidingItem)db.TrItemTable[3];
            Assert.Equal(new object[] { "Yard", 2u }, new object[] { siding.ItemName, siding.LinkedSidingId });
            // Items are cast to their kinds, so an item of the wrong kind fails with a cast
            // exception.
            Assert.Equal(TrItem.trItemType.trXING, ((LevelCrItem)db.TrItemTable[4]).ItemType);
            Assert.IsType<SignalItem>(db.TrItemTable[5]);
        }

        [Fact]
        public void TrackSectionsReadGlobalAndRouteFiles()
        {
            var sections = new TrackSectionsFile(Path.Combine(Install, "GLOBAL", "TSECTION.DAT"));
            sections.AddRouteTSectionDatFile(Path.Combine(RouteDir, "TSECTION.DAT"));
            Assert.Equal(100f, sections.TrackSections.Get(1).SectionSize.Length);
            Assert.Null(sections.TrackSections[1].SectionCurve);
            // Section 3 is curved with radius 300 and angle -5, while section 1 has no curve.
            Assert.Equal(new[] { 300f, -5f }, new[] { sections.TrackSections[3].SectionCurve.Radius, sections.TrackSections[3].SectionCurve.Angle });
            Assert.Equal(50f, sections.TrackSections[40000].SectionSize.Length);
            Assert.Equal(new uint[] { 1, 3 }, sections.TrackShapes[3].SectionIdxs.Select(s => s.TrackSections[0]));
            // int.MaxValue goes into a uint array, so shape 1's MainRoute must equal 2147483647.
            Assert.Equal(new uint[] { 0, int.MaxValue }, new[] { sections.TrackShapes[3].MainRoute, sections.TrackShapes[1].MainRoute });
            Assert.Equal(new[] { true, false }, new[] { sections.TrackShapes[4].TunnelShape, sections.TrackShapes[1].TunnelShape });
            Assert.Equal(40000u, sections.TrackShapes[40000].SectionIdxs[0].TrackSections[0]);
            // The missing-section count is static and is read first, so the test checks that
            // Get(99) adds exactly one warning while returning null.
            var warnings = TrackSections.MissingTrackSectionWarnings;
            Assert.Null(sections.TrackSections.Get(99));
            Assert.Equal(warnings + 1, TrackSections.MissingTrackSectionWarnings);
        }

        [Fact]
        public void RouteFileReadsUtf16Trk()
        {
            // GetTRKFileName gives the trk file in the route folder, and that file is UTF-16.
            var trk = new RouteFile(MSTS.MSTSPath.GetTRKFileName(RouteDir)).Tr_RouteFile;
            Assert.Equal(new[] { "TESTROUTE", "Test Route", "TESTROUTE" }, new[] { trk.RouteID, trk.Name, trk.FileName });
            Assert.False(trk.ChangeTrackGauge);
        }

        [Fact]
        public void WorldFileReadsObjectsOfTheKindsAsked()
        {
            var file = Path.Combine(RouteDir, "WORLD", "w-000001+000002.w");
            // The token list chooses which object kinds are read; with Tr_Worldfile, the three
            // objects below are all read.
            var world = new WorldFile(file, new List<TokenID> { TokenID.Tr_Worldfile });
            Assert.Equal(new[] { -1, 2 }, new[] { world.TileX, world.TileZ });
            Assert.Equal(new[] { typeof(StaticObj), typeof(PlatformObj), typeof(LevelCrossingObj) }, world.Tr_Worldfile.Select(o => o.GetType()));
            Assert.Equal(0.9961947f, world.Tr_Worldfile[0].QDirection.D);
            var platform = (PlatformObj)world.Tr_Worldfile[1];
            // Index 2 is past the platform's two item ids, so it gives -1.
            Assert.Equal(new[] { 0, 1, -1 }, new[] { platform.getTrItemID(0), platform.getTrItemID(1), platform.getTrItemID(2) });
            Assert.Equal(new[] { 16f, 236f, 1f }, new[] { platform.Position.X, platform.Position.Z, platform.Matrix3x3.CZ });
            var crossing = (LevelCrossingObj)world.Tr_Worldfile[2];
            // Each crossing item id is shown as database:id.
            Assert.Equal(new[] { "1:0", "0:4" }, crossing.trItemIDList.Select(i => i.db + ":" + i.dbID));
            // Asking only for LevelCr leaves just the crossing, with uid 12.
            Assert.Equal(new[] { 12u }, new WorldFile(file, new List<TokenID> { TokenID.LevelCr }).Tr_Worldfile.Select(o => o.UID));
        }

        [Fact]
        public void PathFileReadsNamesFlagsAndNodes()
        {
            var path = new PathFile(Path.Combine(RouteDir, "PATHS", "TESTAI.pat"));
            Assert.Equal(new[] { "To the yard", "End A", "Yard" }, new[] { path.Name, path.Start, path.End });
            Assert.Equal(PathFlags.NotPlayerPath, path.Flags);
            // The last node's next main node is uint.MaxValue.
            Assert.Equal(new[] { 1u, uint.MaxValue }, path.TrPathNodes.Select(n => n.NextMainNode));
            // FromPDP is an index into TrackPDPs.
            Assert.Equal(10.907f, path.TrackPDPs[(int)path.TrPathNodes[1].FromPDP].X);
        }

        [Fact]
        public void MenuListsRoutesAndPaths()
        {
            var route = NORVELIN.Menu.Route.GetRoutes(new NORVELIN.Menu.Folder(Install)).Single();
            Assert.Equal(new[] { "Test Route", "TESTROUTE" }, new[] { route.Name, route.RouteID });
            // With false, Broken is left out; both lists are expected in name order.
            Assert.Equal(new[] { "Ahead", "Blocker", "Forced route", "Into the tunnel", "Main line", "To the yard", "Waypoints" }, NORVELIN.Menu.Path.GetPaths(route, false).Select(p => p.Name));
            Assert.Equal(new[] { "Ahead", "Blocker", "Broken", "Forced route", "Into the tunnel", "Main line", "To the yard", "Waypoints" }, NORVELIN.Menu.Path.GetPaths(route, true).Select(p => p.Name));
            // The lower-case name still finds the path.
            Assert.Equal("Testville", NORVELIN.Menu.Path.GetPath(route, "testpath", false).End);
            // TESTAI is not a player path, so it is returned only when the second argument is
            // true.
            Assert.Null(NORVELIN.Menu.Path.GetPath(route, "TESTAI", false));
            Assert.False(NORVELIN.Menu.Path.GetPath(route, "TESTAI", true).IsPlayerPath);
        }

        [Fact]
        public void DamagedFileFailsNamingFileAndLine()
        {
            // One number in the track database is replaced by x.
            var file = Temp(File.ReadAllText(Path.Combine(RouteDir, "TESTROUTE.tdb")).Replace("TrItemRData ( 0 0 50", "TrItemRData ( 0 x 50"));
            var error = Assert.Throws<STFException>(() => new TrackDatabaseFile(file));
            File.Delete(file);
            Assert.Equal(file + " line 45: not a number: x", error.Message);
            // A file whose string is never closed.
            file = Temp("TrackPath ( Name ( \"open )");
            error = Assert.Throws<STFException>(() => new PathFile(file));
            File.Delete(file);
            Assert.Contains(file + " line 1: a string is not closed", error.Message);
        }
    }
}
