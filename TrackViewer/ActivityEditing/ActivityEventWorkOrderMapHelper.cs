/*
 * Lays out the activity's vehicles as rear-to-front segments on the map, hit-tests and highlights
 * them, and does the same for siding markers read from the track item table. Nothing is cached:
 * every vehicle query rebuilds the list through GetVehicles, so hit-testing, drawing and UID
 * lookup see the same layout for the same inputs. The player train is laid out by a nested
 * PathCursor that walks the current train path from its first node. Static consists are laid out
 * by a Traveller that starts at each consist's stored position. Selections come in as UIDs or
 * siding ids from the caller; the class keeps no selection state of its own.
 */
using Microsoft.Xna.Framework;
using NORVELIN.Common;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;
using System;
using System.Collections.Generic;
using System.Resources;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Helps event work-orders interact with vehicles that are placed on the track by the
    /// activity: either the player train or static consists. Each vehicle is identified by an
    /// event UID that combines the 16 bit consist id and the 16 bit vehicle UID.
    /// </summary>
    internal sealed class ActivityEventWorkOrderMapHelper
    {
        /// <summary>
        /// May be null; the methods that read it check for null and then return null, an empty
        /// result or nothing.
        /// </summary>
        private readonly RouteData routeData;

        public ActivityEventWorkOrderMapHelper(RouteData routeData)
        {
            this.routeData = routeData;
        }

        /// <summary>
        /// Player train vehicles are added before static ones, so on an exact tie in
        /// FindClosestVehicle, and in FindVehicleByUid, a player vehicle is found first.
        /// </summary>
        public List<ActivityEventMapVehicle> GetVehicles(PathEditor pathEditor, ActivityConsistInfo playerConsist,
            IList<ActivityStaticConsistInfo> staticConsists)
        {
            List<ActivityEventMapVehicle> result = new List<ActivityEventMapVehicle>();
            AddPlayerVehicles(result, pathEditor, playerConsist);
            AddStaticVehicles(result, staticConsists);
            return result;
        }

        public ActivityEventMapVehicle FindClosestVehicle(DrawArea drawArea, PathEditor pathEditor,
            ActivityConsistInfo playerConsist, IList<ActivityStaticConsistInfo> staticConsists)
        {
            if (drawArea == null) return null;
            WorldLocation mouse = drawArea.MouseLocation;
            var vehicles = GetVehicles(pathEditor, playerConsist, staticConsists);
            ActivityEventMapVehicle best = null;
            double bestDistance = double.MaxValue;
            // Scale is floored at 0.02 to avoid dividing by zero, which caps this margin at 500 m
            // before the 60 m limit below applies.
            double marginMetres = 10.0 / Math.Max(0.02, drawArea.Scale);
            foreach (var vehicle in vehicles)
            {
                if (vehicle == null) continue;
                // Distance is measured on the ground plane from the mouse to the vehicle's
                // rear-front segment, so clicks anywhere along its length count.
                double distance = DistancePointToSegment(mouse, vehicle.Rear, vehicle.Front);
                // Example: Scale 0.5 gives a margin of 20 m, and a 3 m wide vehicle adds 1.5 m, so
                // allowed is 21.5 m; at Scale 5 the margin of 2 m is raised to 4 m, giving 5.5 m.
                double allowed = Math.Min(60.0, Math.Max(4.0, marginMetres) + Math.Max(1.0, vehicle.WidthM / 2.0));
                // The strict comparison keeps the earlier vehicle when two are equally close.
                if (distance <= allowed && distance < bestDistance)
                {
                    bestDistance = distance;
                    best = vehicle;
                }
            }
            return best;
        }

        public void DrawVehicleSelection(DrawArea drawArea, PathEditor pathEditor,
            ActivityConsistInfo playerConsist, IList<ActivityStaticConsistInfo> staticConsists,
            ICollection<uint> selectedUids)
        {
            if (drawArea == null) return;
            // The selection is copied into a set for constant-time lookups; a null collection
            // means nothing is selected.
            HashSet<uint> selected = selectedUids == null ? new HashSet<uint>() : new HashSet<uint>(selectedUids);
            var vehicles = GetVehicles(pathEditor, playerConsist, staticConsists);
            foreach (var vehicle in vehicles)
            {
                if (vehicle == null) continue;
                bool isSelected = selected.Contains(vehicle.EventUid);
                Color color = isSelected ? Color.Yellow : new Color(230, 70, 220, 210);
                // Example: a 3 m wide vehicle is drawn 4.4 wide when selected and 3.7 otherwise; a
                // vehicle with zero width is raised to the 1.5 floor either way.
                float width = Math.Max(1.5f, vehicle.WidthM + (isSelected ? 1.4f : 0.7f));
                drawArea.DrawLine(width, color, vehicle.Rear, vehicle.Front);
            }
        }

        public SidingItem FindClosestSiding(DrawArea drawArea)
        {
            if (drawArea == null || routeData == null || routeData.TrackDB == null || routeData.TrackDB.TrItemTable == null)
                return null;

            SidingItem best = null;
            double bestDistance = double.MaxValue;
            // Example: Scale 1 gives 12 m; Scale 0.05 gives 240 m, capped at 100; Scale 10 gives
            // 1.2 m, raised to the 6 m floor.
            double marginMetres = Math.Min(100.0, Math.Max(6.0, 12.0 / Math.Max(0.02, drawArea.Scale)));

            foreach (TrItem item in routeData.TrackDB.TrItemTable)
            {
                SidingItem siding = item as SidingItem;
                if (siding == null) continue;
                WorldLocation location = new WorldLocation(siding.TileX, siding.TileZ, siding.X, siding.Y, siding.Z);
                WorldLocation mouse = drawArea.MouseLocation;
                // Only horizontal distance counts, so a siding's height has no effect on picking.
                double distance = Math.Sqrt(WorldLocation.GetDistanceSquared2D(ref location, ref mouse));
                if (distance <= marginMetres && distance < bestDistance)
                {
                    bestDistance = distance;
                    best = siding;
                }
            }

            return best;
        }

        public void DrawSidingSelection(DrawArea drawArea, uint? selectedSidingId)
        {
            if (drawArea == null || routeData == null || routeData.TrackDB == null || routeData.TrackDB.TrItemTable == null)
                return;

            // Stays uint.MaxValue when no siding is selected or the selected id does not resolve
            // to a siding.
            uint selectedLinkedId = uint.MaxValue;
            if (selectedSidingId.HasValue)
            {
                SidingItem selected = GetSiding(selectedSidingId.Value);
                if (selected != null)
                    selectedLinkedId = selected.LinkedSidingId;
            }

            foreach (TrItem item in routeData.TrackDB.TrItemTable)
            {
                SidingItem siding = item as SidingItem;
                if (siding == null) continue;
                // A siding is highlighted when it is the selected one or the one linked to it, so
                // both ends of a linked pair light up together.
                bool isSelected = selectedSidingId.HasValue &&
                    (siding.TrItemId == selectedSidingId.Value || siding.TrItemId == selectedLinkedId);
                Color color = isSelected ? Color.Yellow : new Color(220, 70, 220, 220);
                WorldLocation location = new WorldLocation(siding.TileX, siding.TileZ, siding.X, siding.Y, siding.Z);
                // Selected sidings are drawn with a larger disc, size 8 instead of 6.
                drawArea.DrawTexture(location, "disc", isSelected ? 8.0f : 6.0f, 6, 14, color);
            }
        }

        public string GetSidingDisplayName(uint sidingId)
        {
            SidingItem siding = GetSiding(sidingId);
            // An id that does not resolve to a siding gets a placeholder name instead of null, and
            // a siding with a blank name gets a generic one.
            if (siding == null) return TrackViewer.catalog.GetString("Unknown siding");
            if (!String.IsNullOrWhiteSpace(siding.ItemName)) return siding.ItemName;
            return TrackViewer.catalog.GetString("Siding");
        }

        public ActivityEventMapVehicle FindVehicleByUid(uint uid, PathEditor pathEditor,
            ActivityConsistInfo playerConsist, IList<ActivityStaticConsistInfo> staticConsists)
        {
            // A linear search over a freshly rebuilt list; the first vehicle with a matching UID
            // is returned.
            foreach (var vehicle in GetVehicles(pathEditor, playerConsist, staticConsists))
            {
                if (vehicle != null && vehicle.EventUid == uid)
                    return vehicle;
            }
            return null;
        }

        public static uint EncodeVehicleUid(int objectId, int vehicleUid)
        {
            // Only the low 16 bits of each part are kept. Example: objectId 3 and vehicleUid 5
            // give 0x00030005; objectId 0x12345 is cut to 0x2345. The player train uses objectId
            // 0.
            return (uint)(((objectId & 0xFFFF) << 16) | (vehicleUid & 0xFFFF));
        }

        private SidingItem GetSiding(uint id)
        {
            if (routeData == null || routeData.TrackDB == null || routeData.TrackDB.TrItemTable == null) return null;
            // The id is used directly as an index into the table; an id past its end, or an entry
            // that is not a siding, gives null.
            if (id >= routeData.TrackDB.TrItemTable.Length) return null;
            return routeData.TrackDB.TrItemTable[id] as SidingItem;
        }

        private void AddPlayerVehicles(List<ActivityEventMapVehicle> result, PathEditor pathEditor, ActivityConsistInfo consist)
        {
            // Requires a non-empty consist and a valid path with a first node; otherwise nothing
            // is added.
            if (result == null || pathEditor == null || consist == null || consist.Vehicles == null || consist.Vehicles.Count == 0)
                return;
            if (!pathEditor.HasValidPath || pathEditor.CurrentTrainPath == null || pathEditor.CurrentTrainPath.FirstNode == null)
                return;

            PathCursor cursor = new PathCursor(routeData, pathEditor.CurrentTrainPath.FirstNode);
            if (!cursor.IsValid) return;

            // The last vehicle in the list is placed at the start of the path, so the first
            // vehicle ends furthest along it.
            for (int reverseIndex = consist.Vehicles.Count - 1; reverseIndex >= 0; reverseIndex--)
            {
                ActivityVehicleInfo vehicle = consist.Vehicles[reverseIndex];
                // Vehicles without dimensions are skipped and take up no track length.
                if (vehicle == null || !vehicle.HasDimensions) continue;

                // Each vehicle's rear is the cursor position before advancing by its length, and
                // its front is the position after.
                WorldLocation rear = CloneLocation(cursor.Location);
                // When the path runs out, this vehicle and every one still to be placed are left
                // off the map.
                if (!cursor.Advance(vehicle.LengthM)) break;
                WorldLocation front = CloneLocation(cursor.Location);

                result.Add(new ActivityEventMapVehicle
                {
                    EventUid = EncodeVehicleUid(0, vehicle.UiD),
                    SourceName = TrackViewer.catalog.GetString("Player train"),
                    VehicleName = String.IsNullOrWhiteSpace(vehicle.Name) ? TrackViewer.catalog.GetString("Vehicle") : vehicle.Name,
                    Rear = rear,
                    Front = front,
                    WidthM = vehicle.WidthM
                });
            }
        }

        private void AddStaticVehicles(List<ActivityEventMapVehicle> result, IList<ActivityStaticConsistInfo> statics)
        {
            // Static consists need the track database and section data to build a Traveller; if
            // either is missing, no static vehicles are added.
            if (result == null || statics == null || routeData == null || routeData.TrackDB == null || routeData.TsectionDat == null)
                return;

            foreach (ActivityStaticConsistInfo staticConsist in statics)
            {
                if (staticConsist == null || staticConsist.Position == null || staticConsist.Consist == null ||
                    staticConsist.Consist.Vehicles == null || staticConsist.Consist.Vehicles.Count == 0)
                    continue;

                Traveller traveller;
                // If building the Traveller throws, that consist is skipped and the remaining ones
                // are still laid out.
                try
                {
                    traveller = new Traveller(routeData.TsectionDat, routeData.TrackDB.TrackNodes,
                        staticConsist.Position.TileX, staticConsist.Position.TileZ,
                        staticConsist.Position.X, staticConsist.Position.Z);
                }
                catch
                {
                    continue;
                }

                // A Direction of 0 turns the walk around before any vehicle is placed.
                if (staticConsist.Direction == 0) traveller.ReverseDirection();

                ActivityVehicleInfo lastVehicle = staticConsist.Consist.Vehicles[staticConsist.Consist.Vehicles.Count - 1];
                // Steps back by half the last vehicle's length and then restores the direction, so
                // the walk starts that far behind the stored position. Example: a 20 m last
                // vehicle moves the start 10 m back.
                if (lastVehicle != null && lastVehicle.HasDimensions)
                {
                    traveller.ReverseDirection();
                    traveller.Move(lastVehicle.LengthM / 2.0f);
                    traveller.ReverseDirection();
                }

                string consistName = String.IsNullOrWhiteSpace(staticConsist.Consist.Name) ?
                    TrackViewer.catalog.GetString("Static consist") :
                    staticConsist.Consist.Name;
                // Example: a consist named "Yard" is listed as "Static consist - Yard"; an unnamed
                // one repeats the generic label.
                string sourceName = TrackViewer.catalog.GetString("Static consist") + " - " + consistName;

                for (int reverseIndex = staticConsist.Consist.Vehicles.Count - 1; reverseIndex >= 0; reverseIndex--)
                {
                    ActivityVehicleInfo vehicle = staticConsist.Consist.Vehicles[reverseIndex];
                    if (vehicle == null || !vehicle.HasDimensions) continue;

                    WorldLocation rear = CloneLocation(traveller.WorldLocation);
                    // Any Move result with a magnitude over 0.05 ends the layout of this consist,
                    // and the remaining vehicles are dropped.
                    if (Math.Abs(traveller.Move(vehicle.LengthM)) > 0.05f) break;
                    WorldLocation front = CloneLocation(traveller.WorldLocation);

                    result.Add(new ActivityEventMapVehicle
                    {
                        EventUid = EncodeVehicleUid(staticConsist.Id, vehicle.UiD),
                        SourceName = sourceName,
                        VehicleName = String.IsNullOrWhiteSpace(vehicle.Name) ? TrackViewer.catalog.GetString("Vehicle") : vehicle.Name,
                        Rear = rear,
                        Front = front,
                        WidthM = vehicle.WidthM
                    });
                }
            }
        }

        private static WorldLocation CloneLocation(WorldLocation location)
        {
            // A fresh WorldLocation is built from the parts so each vehicle end keeps its own
            // value; WorldLocation.None is returned as is.
            if (location == WorldLocation.None) return WorldLocation.None;
            return new WorldLocation(location.TileX, location.TileZ, location.Location.X,
                location.Location.Y, location.Location.Z);
        }

        private static double DistancePointToSegment(WorldLocation point, WorldLocation a, WorldLocation b)
        {
            // Tile coordinates are flattened to metres at 2048 per tile, and height is ignored.
            double px = point.TileX * 2048.0 + point.Location.X;
            double pz = point.TileZ * 2048.0 + point.Location.Z;
            double ax = a.TileX * 2048.0 + a.Location.X;
            double az = a.TileZ * 2048.0 + a.Location.Z;
            double bx = b.TileX * 2048.0 + b.Location.X;
            double bz = b.TileZ * 2048.0 + b.Location.Z;
            double dx = bx - ax;
            double dz = bz - az;
            double lengthSq = dx * dx + dz * dz;
            // A segment shorter than about 0.01 m is treated as a single point.
            if (lengthSq < 0.0001)
                return Math.Sqrt((px - ax) * (px - ax) + (pz - az) * (pz - az));
            double t = ((px - ax) * dx + (pz - az) * dz) / lengthSq;
            // Clamping t keeps the nearest point within the segment. Example: a=(0,0), b=(10,0),
            // p=(15,3) gives t=1.5, clamped to 1, so q=(10,0) and the distance is about 5.83.
            if (t < 0.0) t = 0.0;
            else if (t > 1.0) t = 1.0;
            double qx = ax + t * dx;
            double qz = az + t * dz;
            return Math.Sqrt((px - qx) * (px - qx) + (pz - qz) * (pz - qz));
        }

        /// <summary>
        /// Walks the path's main line node by node, keeping one Traveller per segment between
        /// fromNode and toNode.
        /// </summary>
        private sealed class PathCursor
        {
            private readonly RouteData routeData;
            private TrainpathNode fromNode;
            private TrainpathNode toNode;
            private Traveller traveller;
            /// <summary>
            /// Metres left before toNode on the current segment.
            /// </summary>
            private float remainingInSegment;

            public bool IsValid { get; private set; }
            public WorldLocation Location
            {
                get { return traveller == null ? WorldLocation.None : traveller.WorldLocation; }
            }

            public PathCursor(RouteData routeData, TrainpathNode startNode)
            {
                this.routeData = routeData;
                fromNode = startNode;
                // The cursor is invalid when the first segment cannot be prepared, and Advance
                // then always fails.
                IsValid = PrepareSegment();
            }

            public bool Advance(float distanceM)
            {
                // A negative distance is rejected; a zero distance skips the loop and succeeds.
                if (!IsValid || traveller == null || distanceM < 0f) return false;
                float requested = distanceM;
                int guard = 0;
                while (requested > 0.001f && guard++ < 1000)
                {
                    // A 0.02 m tolerance lets a request that ends just past the node finish on the
                    // current segment instead of crossing into the next one.
                    if (requested <= remainingInSegment + 0.02f)
                    {
                        if (Math.Abs(traveller.Move(requested)) > 0.05f) return false;
                        remainingInSegment = Math.Max(0f, remainingInSegment - requested);
                        return true;
                    }
                    // Example: with 30 m remaining and 50 m requested, this moves 30 m and carries
                    // 20 m into the next segment.
                    if (remainingInSegment > 0.001f)
                    {
                        if (Math.Abs(traveller.Move(remainingInSegment)) > 0.05f) return false;
                        requested -= remainingInSegment;
                    }
                    // The next segment starts at the node just reached; if it cannot be prepared,
                    // the cursor becomes invalid for good.
                    fromNode = toNode;
                    if (!PrepareSegment())
                    {
                        IsValid = false;
                        return false;
                    }
                }
                // If the 1000-segment guard stops the loop, the request still has length left and
                // this returns false.
                return requested <= 0.001f;
            }

            private bool PrepareSegment()
            {
                traveller = null;
                remainingInSegment = 0f;
                // Clearing the traveller and remaining distance first means a failed preparation
                // leaves no stale segment behind.
                if (routeData == null || routeData.TrackDB == null || routeData.TsectionDat == null || fromNode == null)
                    return false;
                toNode = fromNode.NextMainNode;
                // An index of 0 or one past the end of the node table is rejected.
                if (toNode == null || fromNode.NextMainTvnIndex <= 0 || fromNode.NextMainTvnIndex >= routeData.TrackDB.TrackNodes.Length)
                    return false;
                TrackNode node = routeData.TrackDB.TrackNodes[fromNode.NextMainTvnIndex];
                if (node == null || node.TrVectorNode == null) return false;
                try
                {
                    Traveller forwards = new Traveller(routeData.TsectionDat, routeData.TrackDB.TrackNodes, node,
                        fromNode.Location.TileX, fromNode.Location.TileZ,
                        fromNode.Location.Location.X, fromNode.Location.Location.Z,
                        Traveller.TravellerDirection.Forward);
                    // A negative distance from DistanceTo is treated as no route in that
                    // direction.
                    float forwardDistance = forwards.DistanceTo(node, toNode.Location.TileX, toNode.Location.TileZ,
                        toNode.Location.Location.X, toNode.Location.Location.Y, toNode.Location.Location.Z);
                    Traveller backwards = new Traveller(forwards, Traveller.TravellerDirection.Backward);
                    float backwardDistance = backwards.DistanceTo(node, toNode.Location.TileX, toNode.Location.TileZ,
                        toNode.Location.Location.X, toNode.Location.Location.Y, toNode.Location.Location.Z);
                    // The shorter non-negative distance is used. Example: forward 120 and backward
                    // -1 choose forwards; forward 200 and backward 80 choose backwards.
                    if (forwardDistance >= 0f && (backwardDistance < 0f || forwardDistance <= backwardDistance))
                    {
                        traveller = forwards; remainingInSegment = forwardDistance;
                    }
                    else if (backwardDistance >= 0f)
                    {
                        traveller = backwards; remainingInSegment = backwardDistance;
                    }
                    else return false;
                    return remainingInSegment >= 0f;
                }
                catch { return false; }
            }
        }
    }
}
