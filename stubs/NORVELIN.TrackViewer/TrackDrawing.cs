// Stand-in for the track viewer's route data and track drawing: it reads the route's .tdb and
// tsection.dat, draws the track and its signals and crossings, and finds what is near the mouse.
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using NORVELIN.Common;
using NORVELIN.TrackViewer.Drawing;

namespace NORVELIN.TrackViewer.Drawing
{
    /// <summary>The route's track database and track sections.</summary>
    public class RouteData
    {
        public TrackDB TrackDB;
        public TrackSectionsFile TsectionDat;

        public RouteData(string routePath, string installPath)
        {
            var trk = new RouteFile(MSTS.MSTSPath.GetTRKFileName(routePath)).Tr_RouteFile;
            TrackDB = new TrackDatabaseFile(Path.Combine(routePath, trk.FileName + ".tdb")).TrackDB;
            TsectionDat = new TrackSectionsFile(Path.Combine(installPath, "GLOBAL", "TSECTION.DAT"));
            if (File.Exists(Path.Combine(routePath, "TSECTION.DAT")))
                TsectionDat.AddRouteTSectionDatFile(Path.Combine(routePath, "TSECTION.DAT"));
        }

        /// <summary>The world point (metres) s metres along a vector section, and the heading there.</summary>
        internal static void Point(TrVectorSection v, TrackSection ts, double s, out double x, out double z, out double heading)
        {
            Traveller.SectionPoint(v, ts, s, out x, out z, out heading);
            x += v.TileX * 2048.0 + v.X;
            z += v.TileZ * 2048.0 + v.Z;
        }

        /// <summary>Distance of the world point (metres) off the section, and how far along it its nearest point lies.</summary>
        internal static double Project(TrVectorSection v, TrackSection ts, double wx, double wz, out double along)
        {
            double length = Traveller.Length(ts), best = double.MaxValue;
            along = 0;
            // Coarse steps, then a fine search around the best one.
            for (int pass = 0, steps = 32; pass < 2; pass++)
            {
                double from = pass == 0 ? 0 : Math.Max(0, along - length / 32), to = pass == 0 ? length : Math.Min(length, along + length / 32);
                for (int i = 0; i <= steps; i++)
                {
                    double s = from + (to - from) * i / steps, x, z, h;
                    Point(v, ts, s, out x, out z, out h);
                    double d = (x - wx) * (x - wx) + (z - wz) * (z - wz);
                    if (d < best) { best = d; along = s; }
                }
            }
            return Math.Sqrt(best);
        }
    }

    /// <summary>The track nearest to the mouse.</summary>
    public class CloseToMouseTrack
    {
        public TrackNode TrackNode;
        public int TrackVectorSectionIndex;
        public float DistanceAlongTrack;
        public float ClosestMouseDistanceSquared;
    }

    /// <summary>The track item nearest to the mouse.</summary>
    public class CloseToMouseItem
    {
        internal DrawableTrackItem DrawableTrackItem;
        public float ClosestMouseDistanceSquared;
        public string Description { get { return DrawableTrackItem.Description; } }
        public uint Index { get { return DrawableTrackItem.Index; } }
    }

    /// <summary>A track item drawn on the map: signals in red, level crossings in grey.</summary>
    internal class DrawableTrackItem
    {
        public string Description;
        public WorldLocation WorldLocation;
        public uint Index;

        public DrawableTrackItem(TrItem originalTrItem)
        {
            Index = originalTrItem.TrItemId;
            WorldLocation = new WorldLocation(originalTrItem.TileX, originalTrItem.TileZ, originalTrItem.X, originalTrItem.Y, originalTrItem.Z);
            Description = originalTrItem is SignalItem ? "signal" : originalTrItem is LevelCrItem ? "crossing" : "item";
        }

        internal virtual bool Draw(DrawArea drawArea, ColorScheme colors, bool drawAlways)
        {
            drawArea.DrawTexture(WorldLocation, "disc", 3, 7, Description == "signal" ? Color.Red : new Color(150, 150, 150));
            return true;
        }
    }
}

namespace NORVELIN.TrackViewer.Track
{
    /// <summary>Draws the route's track and finds the track and item nearest to the mouse.</summary>
    public class DrawTrackDB
    {
        readonly RouteData routeData;
        readonly DrawArea drawArea;
        readonly DrawableTrackItem[] items;

        public DrawTrackDB(RouteData routeData, DrawArea drawArea)
        {
            this.routeData = routeData;
            this.drawArea = drawArea;
            // This stub keeps only signals and level crossings, so no other track item is ever
            // drawn or found near the mouse.
            items = routeData.TrackDB.TrItemTable.Where(i => i is SignalItem || i is LevelCrItem).Select(i => new DrawableTrackItem(i)).ToArray();
        }

        bool Shown(DrawableTrackItem item)
        {
            return item.Description == "signal" ? Properties.Settings.Default.showSignals : Properties.Settings.Default.showCrossings;
        }

        public void Draw(DrawArea drawArea)
        {
            var colors = DrawColors.colorsNormal;
            foreach (var node in routeData.TrackDB.TrackNodes)
                if (node != null && node.TrVectorNode != null)
                    foreach (var v in node.TrVectorNode.TrVectorSections)
                    {
                        var ts = routeData.TsectionDat.TrackSections.Get(v.SectionIndex);
                        var start = new WorldLocation(v.TileX, v.TileZ, v.X, v.Y, v.Z);
                        if (ts == null) continue;
                        if (ts.SectionCurve == null)
                            drawArea.DrawLine(1.5f, colors.TrackStraight, start, ts.SectionSize.Length, v.AY, 0);
                        else
                            drawArea.DrawArc(1.5f, colors.TrackCurved, start, ts.SectionCurve.Radius, v.AY, ts.SectionCurve.Angle, 0);
                    }
            foreach (var item in items.Where(Shown))
                item.Draw(drawArea, colors, false);
        }

        public CloseToMouseTrack ClosestRailTrack
        {
            get
            {
                var mouse = drawArea.MouseLocation;
                double wx = mouse.TileX * 2048.0 + mouse.Location.X, wz = mouse.TileZ * 2048.0 + mouse.Location.Z;
                CloseToMouseTrack best = null;
                foreach (var node in routeData.TrackDB.TrackNodes)
                    if (node != null && node.TrVectorNode != null)
                        for (int i = 0; i < node.TrVectorNode.TrVectorSections.Length; i++)
                        {
                            var ts = routeData.TsectionDat.TrackSections.Get(node.TrVectorNode.TrVectorSections[i].SectionIndex);
                            double along = 0, d = ts == null ? double.MaxValue : RouteData.Project(node.TrVectorNode.TrVectorSections[i], ts, wx, wz, out along);
                            if (ts != null && (best == null || d * d < best.ClosestMouseDistanceSquared))
                                best = new CloseToMouseTrack { TrackNode = node, TrackVectorSectionIndex = i, DistanceAlongTrack = (float)along, ClosestMouseDistanceSquared = (float)(d * d) };
                        }
                return best;
            }
        }

        public CloseToMouseItem ClosestTrackItem
        {
            get
            {
                var mouse = drawArea.MouseLocation;
                return items.Where(Shown).Select(i => new CloseToMouseItem { DrawableTrackItem = i, ClosestMouseDistanceSquared = WorldLocation.GetDistanceSquared2D(ref i.WorldLocation, ref mouse) })
                    .OrderBy(c => c.ClosestMouseDistanceSquared).FirstOrDefault();
            }
        }

        /// <summary>The point distanceAlongSection metres along the vector section of the track node; None when there is no such section.</summary>
        public WorldLocation FindLocation(uint trackNodeIndex, int trackVectorSectionIndex, float distanceAlongSection, bool onTrack)
        {
            var node = trackNodeIndex < routeData.TrackDB.TrackNodes.Length ? routeData.TrackDB.TrackNodes[trackNodeIndex] : null;
            if (node == null || node.TrVectorNode == null || trackVectorSectionIndex < 0 || trackVectorSectionIndex >= node.TrVectorNode.TrVectorSections.Length)
                return WorldLocation.None;
            var v = node.TrVectorNode.TrVectorSections[trackVectorSectionIndex];
            var ts = routeData.TsectionDat.TrackSections.Get(v.SectionIndex);
            if (ts == null)
                return WorldLocation.None;
            double x, z, h;
            RouteData.Point(v, ts, distanceAlongSection, out x, out z, out h);
            var location = new WorldLocation(v.TileX, v.TileZ, (float)(x - v.TileX * 2048.0), v.Y, (float)(z - v.TileZ * 2048.0));
            location.Normalize();
            return location;
        }
    }
}
