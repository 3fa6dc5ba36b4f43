using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;

namespace NORVELIN.Menu
{
    /// <summary>A path file of a route's PATHS folder.</summary>
    public class Path
    {
        public readonly string FilePath;
        public readonly string Name;
        public readonly string Start;
        public readonly string End;
        /// <summary>False for a path marked for other trains only.</summary>
        public readonly bool IsPlayerPath;
        /// <summary>A path without nodes or with a node on a point the file lacks.</summary>
        readonly bool IsInvalid;

        Path(string filePath)
        {
            var file = new PathFile(filePath);
            FilePath = filePath;
            Name = file.Name;
            Start = file.Start;
            End = file.End;
            IsPlayerPath = (file.Flags & PathFlags.NotPlayerPath) == 0;
            IsInvalid = file.TrPathNodes.Count == 0 || file.TrPathNodes.Any(n => n.FromPDP >= file.TrackPDPs.Count);
        }

        /// <summary>The route's paths by name; a file that cannot be read is left out.</summary>
        public static List<Path> GetPaths(Route route, bool includeInvalidPaths)
        {
            var paths = new List<Path>();
            var directory = System.IO.Path.Combine(route.Path, "PATHS");
            if (Directory.Exists(directory))
                foreach (var file in Directory.GetFiles(directory).Where(f => System.IO.Path.GetExtension(f).Equals(".pat", StringComparison.OrdinalIgnoreCase)))
                    try
                    {
                        var path = new Path(file);
                        if (includeInvalidPaths || !path.IsInvalid)
                            paths.Add(path);
                    }
                    catch (Exception error) { Trace.TraceWarning("Path {0} skipped: {1}", file, error.Message); }
            return paths.OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        /// <summary>The path whose file is named pathId (any case), or null; a non-player path only when allowed.</summary>
        public static Path GetPath(Route route, string pathId, bool allowNonPlayerPath)
        {
            var path = GetPaths(route, true).FirstOrDefault(p => System.IO.Path.GetFileNameWithoutExtension(p.FilePath).Equals(pathId, StringComparison.OrdinalIgnoreCase));
            return path != null && (allowNonPlayerPath || path.IsPlayerPath) ? path : null;
        }
    }
}
