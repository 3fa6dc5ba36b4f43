using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;

namespace NORVELIN.Menu
{
    /// <summary>A route folder, named and identified by its .trk file.</summary>
    public class Route
    {
        public readonly string Name;
        public readonly string RouteID;
        public readonly string Path;

        public Route(string path)
        {
            var trk = new RouteFile(MSTS.MSTSPath.GetTRKFileName(path)).Tr_RouteFile;
            Name = trk.Name;
            RouteID = trk.RouteID;
            Path = path;
        }

        /// <summary>The routes in the folder's ROUTES, by name; a folder whose .trk is missing or cannot be read is left out.</summary>
        public static List<Route> GetRoutes(Folder folder)
        {
            var routes = new List<Route>();
            var directory = System.IO.Path.Combine(folder.Path, "ROUTES");
            if (Directory.Exists(directory))
                foreach (var routeDirectory in Directory.GetDirectories(directory))
                    try { routes.Add(new Route(routeDirectory)); }
                    catch (Exception error) { Trace.TraceWarning("Route {0} skipped: {1}", routeDirectory, error.Message); }
            return routes.OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
        }
    }
}
