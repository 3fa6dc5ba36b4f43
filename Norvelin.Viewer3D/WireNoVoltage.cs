using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Norvelin.Common;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using NORVELIN.Common;

namespace Norvelin.Viewer3D
{
    /// <summary>
    /// Decides at run time whether an overhead-wire span lies in a dead (0 V) section.
    /// The voltage change markers are grouped by track node, and a wire span is judged
    /// against the markers of the track nodes it belongs to, together with the markers
    /// that are not assigned to any node.
    ///
    /// The track nodes of a span are found through its world object key "tileX tileZ uid",
    /// choosing the track sections that lie closest to the span's ends.
    ///
    /// Any error disables the detection, leaving every wire in place.
    /// </summary>
    internal static class WireNoVoltage
    {
        #region Track section -> track node index
        /// <summary>Per world object key "tileX tileZ uid", its track sections with their track node.</summary>
        static readonly Dictionary<string, List<NodeSection>> NodesByObject = new Dictionary<string, List<NodeSection>>();

        /// <summary>
        /// Location height is always 0; markers are compared only in 2D.
        /// </summary>
        struct Marker
        {
            public WorldLocation Location;
            public int Voltage;
        }

        /// <summary>Squared 2D distance (m²) beyond which a live voltage marker is ignored.</summary>
        const float MaxLiveGapSquaredM = 90000f;
        #endregion

        #region Voltage marker index
        /// <summary>Guards the marker loading.</summary>
        static readonly object Sync = new object();
        static bool built;

        /// <summary>True once any marker reports 0 V; without one no wire is dead.</summary>
        static bool anyZero;

        /// <summary>Markers keyed by their track node index.</summary>
        static readonly Dictionary<int, List<Marker>> MarkersByNode = new Dictionary<int, List<Marker>>();

        /// <summary>Markers not assigned to a node.</summary>
        static readonly List<Marker> MarkersAnyNode = new List<Marker>();
        #endregion

        #region Node index
        static void Build(Viewer viewer)
        {
            List<VoltageChangeMarker> markers;
            lock (Sync)
            {
                // Checked again inside the lock, because IsDead reads built without it.
                if (built)
                    return;
                markers = viewer.Simulator.voltageChangeMarkers;
                // With no markers, built stays false so a later call retries.
                if (markers == null || markers.Count == 0)
                    return;
                built = true;
                foreach (var marker in markers)
                    if (marker.WireVoltage == 0)
                        anyZero = true;
                // Without a 0 V marker nothing is indexed, and IsDead returns false through
                // anyZero.
                if (!anyZero)
                    return;

                var conversion = new WorldLatLon();
                int tileX = 0, tileZ = 0; float x = 0, z = 0;
                foreach (var marker in markers)
                {
                    conversion.ConvertCTW(marker.Longitude, marker.Latitude, ref tileX, ref tileZ, ref x, ref z);
                    var entry = new Marker { Location = new WorldLocation(tileX, tileZ, x, 0, z), Voltage = marker.WireVoltage };
                    // A node index of 0 or below is treated as unassigned.
                    if (marker.TrackNodeIndex > 0)
                    {
                        List<Marker> list;
                        if (!MarkersByNode.TryGetValue(marker.TrackNodeIndex, out list))
                            MarkersByNode.Add(marker.TrackNodeIndex, list = new List<Marker>());
                        list.Add(entry);
                    }
                    else MarkersAnyNode.Add(entry);
                }

                // Index the track sections by track node, under the same "tileX tileZ uid"
                // key form that IsDead looks them up with.
                TrackNode[] nodes = viewer.Simulator.TDB.TrackDB.TrackNodes;
                for (int i = 0; i < nodes.Length; i++)
                {
                    TrackNode node = nodes[i];
                    if (node == null || node.TrVectorNode == null || node.TrVectorNode.TrVectorSections == null)
                        continue;

                    foreach (TrVectorSection section in node.TrVectorNode.TrVectorSections)
                    {
                        string key = "" + section.WFNameX + " " + section.WFNameZ + " " + section.WorldFileUiD;
                        List<NodeSection> sections;
                        if (!NodesByObject.TryGetValue(key, out sections))
                            NodesByObject.Add(key, sections = new List<NodeSection>());
                        sections.Add(new NodeSection { Node = i, Location = new WorldLocation(section.TileX, section.TileZ, section.X, section.Y, section.Z) });
                    }
                }
            }
        }

        /// <summary>A track section's track node and world position.</summary>
        private struct NodeSection
        {
            public int Node;
            public WorldLocation Location;
        }

        /// <summary>
        /// The track nodes the wire span may belong to. When a section lies within 3 m of
        /// either end, only the sections within 0.5 m of the closest one are kept.
        /// </summary>
        static List<int> PickNodes(List<NodeSection> sections, WorldLocation a, WorldLocation b)
        {
            // A null result leaves only the unassigned markers for the point checks.
            if (sections == null || sections.Count == 0)
                return null;

            float best = float.MaxValue;
            float[] distance = new float[sections.Count];
            for (int i = 0; i < sections.Count; i++)
            {
                Vector2 da = WorldLocation.GetDistance2D(a, sections[i].Location);
                Vector2 db = WorldLocation.GetDistance2D(b, sections[i].Location);
                distance[i] = Math.Min(da.Length(), db.Length());
                if (distance[i] < best)
                    best = distance[i];
            }

            var result = new List<int>(sections.Count);
            // When no section lies within 3 m, every node of the object is kept. Example: nearest
            // sections at 1.2, 1.5 and 2.0 m keep only the nodes at 1.2 and 1.5 m.
            bool overlap = best < 3f;
            for (int i = 0; i < sections.Count; i++)
                if (!overlap || distance[i] <= best + 0.5f)
                    if (!result.Contains(sections[i].Node))
                        result.Add(sections[i].Node);
            return result;
        }
        #endregion

        #region Dead point detection
        /// <summary>
        /// True where the nearest voltage marker reports 0 V and no live marker qualifies
        /// through <see cref="HasLiveMarkerAhead"/>.
        /// </summary>
        static bool PointIsDead(WorldLocation point, List<int> nodes)
        {
            // best holds squared distances, so best < 1 means within 1 m.
            float best = float.MaxValue;
            Marker nearest = new Marker();
            bool found = false;

            // Unassigned markers are searched first and win ties, because FindNearest replaces a
            // marker only on a strictly smaller distance.
            FindNearest(point, MarkersAnyNode, ref best, ref nearest, ref found);
            if (nodes != null)
                foreach (int node in nodes)
                {
                    List<Marker> markers;
                    if (MarkersByNode.TryGetValue(node, out markers))
                        FindNearest(point, markers, ref best, ref nearest, ref found);
                }

            // If no marker is found, or the nearest one is live, the point is not dead.
            if (!found || nearest.Voltage != 0)
                return false;
            // A 0 V marker within a metre of the point is decisive; otherwise a qualifying
            // live marker keeps the point live.
            if (best < 1f)
                return true;
            if (HasLiveMarkerAhead(point, nearest.Location, MarkersAnyNode))
                return false;
            if (nodes != null)
                foreach (int node in nodes)
                {
                    List<Marker> markers;
                    if (MarkersByNode.TryGetValue(node, out markers) && HasLiveMarkerAhead(point, nearest.Location, markers))
                        return false;
                }
            return true;
        }

        /// <summary>
        /// True when a live (> 0 V) marker within <see cref="MaxLiveGapSquaredM"/> of the
        /// point lies in the point's direction as seen from the nearest 0 V marker.
        /// </summary>
        static bool HasLiveMarkerAhead(WorldLocation point, WorldLocation nearestZero, List<Marker> markers)
        {
            // A non-negative dot product puts the live marker within 90° of the point's direction
            // from the 0 V marker. A live marker behind the 0 V marker is ignored.
            Vector2 away = WorldLocation.GetDistance2D(nearestZero, point);
            foreach (Marker marker in markers)
            {
                if (marker.Voltage <= 0)
                    continue;
                if (WorldLocation.GetDistance2D(point, marker.Location).LengthSquared() > MaxLiveGapSquaredM)
                    continue;
                Vector2 beyond = WorldLocation.GetDistance2D(nearestZero, marker.Location);
                if (Vector2.Dot(away, beyond) >= 0)
                    return true;
            }
            return false;
        }

        static void FindNearest(WorldLocation point, List<Marker> markers, ref float best, ref Marker nearest, ref bool found)
        {
            foreach (Marker marker in markers)
            {
                float distance = WorldLocation.GetDistance2D(point, marker.Location).LengthSquared();
                if (distance < best)
                {
                    best = distance;
                    nearest = marker;
                    found = true;
                }
            }
        }
        #endregion

        #region Public API
        /// <summary>
        /// True when automatic dead-wire removal is on and the contact wire from
        /// <paramref name="a"/> to <paramref name="b"/> is dead, so it should not be displayed.
        /// </summary>
        internal static bool IsDead(Viewer viewer, int tileX, int tileZ, long uid, WorldLocation a, WorldLocation b)
        {
            if (!viewer.Settings.AutoRemoveDeadWire)
                return false;
            try
            {
                // built is read without the lock; Build checks it again under the lock.
                if (!built)
                    Build(viewer);
                if (!anyZero)
                    return false;
                List<NodeSection> sections;
                // A missing key leaves sections null, which PickNodes turns into null.
                NodesByObject.TryGetValue(tileX + " " + tileZ + " " + uid, out sections);
                var nodes = PickNodes(sections, a, b);

                Vector2 d = WorldLocation.GetDistance2D(a, b);
                // Tests whether adding d to a lands within 1 m of b. If it does not, d points the
                // other way, and the midpoint offset is negated.
                float sign = WorldLocation.GetDistance2D(new WorldLocation(a.TileX, a.TileZ, a.Location.X + d.X, 0, a.Location.Z + d.Y), b).LengthSquared() < 1f ? 1f : -1f;
                var mid = new WorldLocation(a.TileX, a.TileZ, a.Location.X + sign * d.X * 0.5f, 0, a.Location.Z + sign * d.Y * 0.5f);

                bool ad = PointIsDead(a, nodes);
                bool md = PointIsDead(mid, nodes);
                bool bd = PointIsDead(b, nodes);
                // Dead when the midpoint and at least one end are dead.
                return md && (ad || bd);
            }
            catch (Exception)
            {
                // Any failure switches detection off for good. With anyZero false and built true,
                // IsDead returns false without retrying.
                lock (Sync)
                {
                    anyZero = false;
                    built = true;
                }
                return false;
            }
        }
        #endregion
    }
}
