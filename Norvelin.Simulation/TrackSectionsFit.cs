using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NORVELIN.Common;
using Norvelin.Formats.Msts;

namespace Norvelin.Simulation
{
    /// <summary>How well a TSECTION.DAT lines a route's track up end to end: how many joints it manages, how many of those it cannot
    /// join, and whether the whole route was checked or only a sample of it.</summary>
    public sealed class TrackSectionsFit
    {
        /// <param name="joints">Joints walked between two sections of a track node.</param>
        /// <param name="broken">Joints where the sections do not line up, or where the walk had to give up.</param>
        /// <param name="sections">How many track sections the checked nodes name.</param>
        /// <param name="missing">Of those, how many the candidate file has no entry for.</param>
        /// <param name="wholeRoute">Whether the check covered the whole route rather than a sample of it.</param>
        public TrackSectionsFit(int joints, int broken, int sections, int missing, bool wholeRoute)
        {
            Joints = joints;
            Broken = broken;
            Sections = sections;
            Missing = missing;
            WholeRoute = wholeRoute;
        }

        /// <summary>
        /// Joints and Sections together make up ConnectedRatio's denominator. For example, 90
        /// joints, 10 sections, 3 broken and 2 missing give 1 - 5/100 = 0.95. With neither joints
        /// nor sections the ratio is 1.
        /// </summary>
        public int Joints { get; private set; }
        public int Broken { get; private set; }
        public int Sections { get; private set; }
        public int Missing { get; private set; }
        public bool WholeRoute { get; private set; }

        /// <summary>True only when the whole route checks: a sample that looks fine says nothing about the rest of it.</summary>
        public bool Fits { get { return Broken == 0 && Missing == 0 && WholeRoute; } }

        /// <summary>How much of the route still joins up, as the fraction of joints and sections that are neither broken nor missing.</summary>
        public double ConnectedRatio { get { return Joints + Sections == 0 ? 1 : 1 - (double)(Broken + Missing) / (Joints + Sections); } }
    }

    /// <summary>What the global folder copy has got through, passed on while it runs.</summary>
    public sealed class GlobalCopyProgress
    {
        public GlobalCopyProgress(int done, int total, string file) { Done = done; Total = total; File = file; }
        public readonly int Done;
        public readonly int Total;
        public readonly string File;
    }

    /// <summary>Where a route's GLOBAL folder lives, and how to tell the one belonging to a route from the shared one.</summary>
    public static class RouteGlobal
    {
        public static string GetFolder(string routePath)
        {
            return Path.Combine(routePath, "GLOBAL");
        }

        /// <summary>The route's own GLOBAL folder when it has one, otherwise the shared one.</summary>
        public static string GetGlobalPath(string routePath)
        {
            var route = GetFolder(routePath);
            // The route's own folder wins only when it holds a TSECTION.DAT; a GLOBAL folder
            // without one falls back to the shared folder.
            if (File.Exists(Path.Combine(route, "TSECTION.DAT")))
                return route;
            // The shared GLOBAL folder sits beside the folder two levels above the route, the
            // route's grandparent.
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(routePath)), "GLOBAL");
        }

        public static string GetTrackSectionsPath(string routePath)
        {
            return Path.Combine(GetGlobalPath(routePath), "TSECTION.DAT");
        }

        public static bool IsRouteGlobal(string trackSectionsPath, string routePath)
        {
            // Both sides are made full paths and compared ignoring case, so relative or
            // differently cased spellings of the same folder still match.
            return String.Equals(Path.GetFullPath(Path.GetDirectoryName(trackSectionsPath)), Path.GetFullPath(GetFolder(routePath)), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Every on-disk TSECTION.DAT that could be this route's: the route's own GLOBAL folder, the shared GLOBAL folder, and every
        /// GLOBAL* folder beside it, both directly and in a GLOBAL folder inside it.
        /// </summary>
        public static List<string> FindCandidates(string routePath)
        {
            var installFolder = Path.GetDirectoryName(Path.GetDirectoryName(routePath));
            var candidates = new List<string>
            {
                Path.Combine(GetFolder(routePath), "TSECTION.DAT"),
                Path.Combine(installFolder, "GLOBAL", "TSECTION.DAT"),
            };
            if (Directory.Exists(installFolder))
                foreach (var folder in Directory.EnumerateDirectories(installFolder, "GLOBAL*"))
                {
                    candidates.Add(Path.Combine(folder, "TSECTION.DAT"));
                    candidates.Add(Path.Combine(folder, "GLOBAL", "TSECTION.DAT"));
                }
            // Only existing files are kept, normalised and deduplicated ignoring case, so the
            // shared GLOBAL folder, also matched by GLOBAL*, appears once. The first occurrence
            // keeps its place, so the route's own file stays first.
            return candidates.Where(File.Exists).Select(Path.GetFullPath).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// Loads TSECTION.DAT with the route's own TSECTION.DAT added on top of it, so the check sees the sections the route really uses.
        /// </summary>
        public static TrackSectionsFile LoadSections(string sectionsPath, string routePath, RouteFile routeFile)
        {
            var sections = new TrackSectionsFile(sectionsPath);
            var routeSections = Path.Combine(routePath, "TSECTION.DAT");
            if (File.Exists(routeSections))
                sections.AddRouteTSectionDatFile(routeSections);
            // Unless the route changes its track gauge, shapes without a main route fall back to the first one.
            if (!routeFile.Tr_RouteFile.ChangeTrackGauge)
            {
                foreach (var shape in sections.TrackShapes)
                    if (shape.Value.MainRoute == (uint)int.MaxValue)
                        shape.Value.MainRoute = 0;
            }
            return sections;
        }

        /// <summary>How well a candidate TSECTION.DAT lines the route's track up.</summary>
        /// <remarks>
        /// A sample is checked first; a sample that finds a fault is answer enough, and one that finds none is followed by a walk of the
        /// whole route.
        /// </remarks>
        public static TrackSectionsFit Measure(string sectionsPath, string routePath, RouteFile routeFile, TrackNode[] nodes)
        {
            var sections = LoadSections(sectionsPath, routePath, routeFile);

            // If the route has 4000 or fewer multi-section nodes, this sample already walks all of
            // them and comes back with WholeRoute set.
            var sampled = Check(sections, nodes, sampleNodes: 4000);
            // A fault in the sample settles the answer, and a sample that covered every node needs
            // no second walk.
            if (sampled.Broken != 0 || sampled.Missing != 0 || sampled.WholeRoute)
                return sampled;
            return Check(sections, nodes);
        }

        public static TrackSectionsFit Check(TrackSectionsFile sections, TrackNode[] nodes, int sampleNodes = int.MaxValue)
        {
            // The missing section warning count is put back when the walk ends.
            var savedWarningCount = TrackSections.MissingTrackSectionWarnings;
            try
            {
                // Null entries and nodes without vector sections have nothing to line up.
                var vectorNodes = nodes.Where(n => n != null && n.TrVectorNode != null && n.TrVectorNode.TrVectorSections != null && n.TrVectorNode.TrVectorSections.Length > 0).ToList();

                int sectionCount = 0, missing = 0;
                foreach (var node in vectorNodes)
                    foreach (var vector in node.TrVectorNode.TrVectorSections)
                    {
                        // Every vector section is counted, so a section index used by several
                        // nodes counts once per use.
                        sectionCount += 1;
                        if (!sections.TrackSections.ContainsKey(vector.SectionIndex))
                            missing += 1;
                    }

                // Only nodes with at least two sections have a joint to walk.
                var multi = vectorNodes.Where(n => n.TrVectorNode.TrVectorSections.Length > 1).ToList();
                // Integer division decides the sampling. 10000 nodes give step 2 and walk 5000 of
                // them, while 7999 nodes give 7999/4000 = 1 and walk the whole route.
                var step = sampleNodes >= multi.Count ? 1 : Math.Max(1, multi.Count / sampleNodes);

                var joints = 0;
                var broken = 0;
                for (var i = 0; i < multi.Count; i += step)
                    FollowTrackNode(sections, nodes, multi[i], ref joints, ref broken);

                // The result counts as the whole route exactly when no node was skipped.
                return new TrackSectionsFit(joints, broken, sectionCount, missing, step == 1);
            }
            finally
            {
                TrackSections.MissingTrackSectionWarnings = savedWarningCount;
            }
        }

        /// <summary>
        /// Walks one track node from its first piece to its last and counts the joints, and those where the end of one piece does not
        /// meet the start of the next.
        /// </summary>
        private static void FollowTrackNode(TrackSectionsFile sections, TrackNode[] nodes, TrackNode node, ref int joints, ref int broken)
        {
            var vectors = node.TrVectorNode.TrVectorSections;
            Traveller traveller;
            try { traveller = new Traveller(sections, nodes, node); }
            catch (Exception e) when (e is InvalidDataException || e is Traveller.MissingTrackNodeException || e is ArgumentException)
            {
                // A node the traveller cannot start from counts as wholly broken.
                joints += Math.Max(1, vectors.Length - 1);
                // Only multi-section nodes reach here, so a node of 5 sections adds 4 joints, all
                // of them broken.
                broken += Math.Max(1, vectors.Length - 1);
                return;
            }

            while (true)
            {
                // The traveller runs to the end of its section.
                traveller.MoveInSection(float.MaxValue);
                var index = traveller.TrackVectorSectionIndex;
                // The last section has no following joint to check.
                if (index >= vectors.Length - 1)
                    break;

                // The end point must be taken before NextVectorSection moves the traveller on.
                var end = traveller.WorldLocation;
                joints += 1;
                if (!traveller.NextVectorSection())
                {
                    // Every later vector is one the walk never reached.
                    broken += vectors.Length - 1 - index;
                    // For example, with 5 vectors and index 1, this joint was already counted.
                    // Adding 5-2-1 = 2 more gives the 3 remaining joints, and broken gains 5-1-1 =
                    // 3, so all of them count as broken.
                    joints += vectors.Length - 2 - index;
                    break;
                }

                // Compare where the traveller came out with the stored start of the next section.
                var linkStart = vectors[index + 1];
                // Tiles are 2048 m across, so the tile difference is scaled to metres before the
                // in-tile offsets are added.
                var dx = (linkStart.TileX - end.TileX) * 2048f + linkStart.X - end.Location.X;
                var dz = (linkStart.TileZ - end.TileZ) * 2048f + linkStart.Z - end.Location.Z;
                // Squared distance against 1 means a gap of more than 1 m in the horizontal plane;
                // height is not compared.
                if (dx * dx + dz * dz > 1f)
                    broken += 1;
            }
        }

        /// <summary>True when this route was already checked against these same files, as recorded in the cache file.</summary>
        public static bool IsAlreadyChecked(string cacheFile, string route, string tdb, string sections)
        {
            // The whole line must match, so a change in size or write time of any stamped file
            // misses the cache and forces a new check.
            try { return File.Exists(cacheFile) && File.ReadAllLines(cacheFile).Contains(CacheKey(route, tdb, sections)); }
            catch (IOException) { return false; }   // the cache cannot be read right now: go ahead with the check
            catch (UnauthorizedAccessException) { return false; }
        }

        public static void RememberChecked(string cacheFile, string route, string tdb, string sections)
        {
            try
            {
                // A route keeps a single line in the cache.
                var prefix = Path.GetFullPath(route) + "|";
                // The trailing "|" in the prefix keeps a route whose path is a prefix of another
                // from wiping that other route's line.
                var lines = File.Exists(cacheFile) ? File.ReadAllLines(cacheFile).Where(s => !s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList() : new List<string>();
                lines.Add(CacheKey(route, tdb, sections));
                // The cache folder may not exist yet on first use.
                Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                File.WriteAllLines(cacheFile, lines);
            }
            catch (IOException) { }              // another loader writing the same cache is not an error
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>Drops this route's line from the cache, so the next load checks it again.</summary>
        public static void ForgetChecked(string cacheFile, string route)
        {
            try
            {
                if (!File.Exists(cacheFile))
                    return;
                var prefix = Path.GetFullPath(route) + "|";
                var lines = File.ReadAllLines(cacheFile).Where(s => !s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToArray();
                File.WriteAllLines(cacheFile, lines);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        private static string CacheKey(string route, string tdb, string sections)
        {
            // There is one line per route: the full route path, then stamps of the TDB, the
            // candidate sections file, and both route-level TSECTION.DAT files.
            return Path.GetFullPath(route) + "|" + Stamp(tdb) + "|" + Stamp(sections) + "|" +
                Stamp(Path.Combine(route, "TSECTION.DAT")) + "|" + Stamp(Path.Combine(route, "OpenRails", "TSECTION.DAT"));
        }

        private static string Stamp(string path)
        {
            var info = new FileInfo(path);
            // A missing file stamps as ":-", so a file appearing or vanishing also changes the
            // key.
            return info.Exists ? path + ":" + info.Length + ":" + info.LastWriteTimeUtc.Ticks : path + ":-";
        }

        /// <summary>
        /// Copies the folder holding the chosen sections file into the route's own GLOBAL folder, keeping a backup of any folder already
        /// there, and returns the path of the copied TSECTION.DAT.
        /// </summary>
        public static string InstallIntoRoute(string route, string sectionsPath, IProgress<GlobalCopyProgress> progress)
        {
            var sourceFolder = Path.GetFullPath(Path.GetDirectoryName(sectionsPath));
            var routeFolder = Path.GetFullPath(GetFolder(route));
            if (String.Equals(sourceFolder, routeFolder, StringComparison.OrdinalIgnoreCase))
                return sectionsPath;     // TSECTION.DAT is already in place, nothing to move

            // The copy is kept out of the folder's name so a run that stops underway cannot leave a route pointing at half of a global folder.
            var staging = routeFolder + ".copying";
            // A staging folder left by an earlier stopped run would make File.Copy fail, since it
            // does not overwrite.
            if (Directory.Exists(staging))
                Directory.Delete(staging, recursive: true);
            try
            {
                var files = new List<string>();
                CollectFiles(sourceFolder, files);
                var timer = Stopwatch.StartNew();
                if (progress != null)
                    progress.Report(new GlobalCopyProgress(0, files.Count, ""));
                for (var i = 0; i < files.Count; i++)
                {
                    // GetFiles returns paths that start with the full source folder, so cutting
                    // that prefix off leaves the path inside the folder.
                    var relative = files[i].Substring(sourceFolder.Length).TrimStart(Path.DirectorySeparatorChar);
                    var destination = Path.Combine(staging, relative);
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    File.Copy(files[i], destination);
                    if (i + 1 == files.Count || timer.ElapsedMilliseconds >= 100)   // report at most every 100 ms, and at the end
                    {
                        if (progress != null)
                            progress.Report(new GlobalCopyProgress(i + 1, files.Count, relative));
                        timer.Restart();
                    }
                }

                if (Directory.Exists(routeFolder))
                {
                    // The millisecond timestamp keeps installs run close together from colliding
                    // on the backup name.
                    var backup = routeFolder + ".backup-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
                    Directory.Move(routeFolder, backup);
                    // If the new folder cannot take the old one's place, the old folder is put
                    // back before the error goes on, so the route never loses its GLOBAL folder.
                    try { Directory.Move(staging, routeFolder); }
                    catch { Directory.Move(backup, routeFolder); throw; }
                }
                else
                    Directory.Move(staging, routeFolder);
                return Path.Combine(routeFolder, "TSECTION.DAT");
            }
            finally
            {
                if (Directory.Exists(staging))
                    Directory.Delete(staging, recursive: true);  // a no-op after the move, a cleanup of our own failures before it
            }
        }

        private static void CollectFiles(string directory, List<string> files)
        {
            // This folder's files come first, then each subfolder's in turn.
            files.AddRange(Directory.GetFiles(directory));
            foreach (var sub in Directory.GetDirectories(directory))
            {
                if (Path.GetFileName(sub).Equals("ROUTES", StringComparison.OrdinalIgnoreCase))
                    continue;                // route data, not global content
                CollectFiles(sub, files);
            }
        }
    }
}
