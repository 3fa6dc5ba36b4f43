/*
 * Draws each static consist as a chain of outlined thick lines along the track, one per vehicle,
 * and caches the computed geometry per item. Geometry is built by placing a Traveller on the track
 * database at the stored position, turning it for the direction, and stepping it by each vehicle's
 * length. The cached entry is reused while the item's position, direction, consist reference and
 * vehicle count still match, and is rebuilt otherwise. Clear empties the cache so every item is
 * rebuilt on the next Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using NORVELIN.Common;
using NORVELIN.TrackViewer.Drawing;
using Norvelin.Simulation;

// Draws placed static consists along their track length. Direction 0 means reversed.

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityStaticConsistRenderer
    {
        readonly RouteData routeData;
        /// <summary>
        /// Keyed by the item object itself; entries for items no longer passed to Draw stay until
        /// Clear.
        /// </summary>
        readonly Dictionary<ActivityStaticConsistInfo, CachedStaticGeometry> cache = new Dictionary<ActivityStaticConsistInfo, CachedStaticGeometry>();

        public ActivityStaticConsistRenderer(RouteData routeData)
        {
            this.routeData = routeData;
        }

        /// <summary>
        /// selectedIndex indexes into statics; a value matching no index highlights nothing.
        /// </summary>
        public void Draw(DrawArea drawArea, IList<ActivityStaticConsistInfo> statics, int selectedIndex)
        {
            if (drawArea == null || routeData == null || routeData.TrackDB == null || routeData.TsectionDat == null || statics == null)
                return;

            for (int index = 0; index < statics.Count; index++)
            {
                ActivityStaticConsistInfo item = statics[index];
                // Items with no position, consist or vehicles are not drawn.
                if (item == null || item.Position == null || item.Consist == null || item.Consist.Vehicles == null || item.Consist.Vehicles.Count == 0)
                    continue;
                CachedStaticGeometry geometry;
                // Matches compares only position, direction, consist reference and vehicle count;
                // other vehicle changes inside the same consist object do not trigger a rebuild.
                if (!cache.TryGetValue(item, out geometry) || geometry == null || !geometry.Matches(item))
                {
                    geometry = BuildGeometry(item);
                    // A failed build is not cached, so it is tried again on every Draw.
                    if (geometry == null)
                        continue;
                    cache[item] = geometry;
                }
                DrawGeometry(drawArea, geometry, index == selectedIndex);
            }
        }

        public void Clear()
        {
            cache.Clear();
        }

        CachedStaticGeometry BuildGeometry(ActivityStaticConsistInfo item)
        {
            Traveller traveller;
            // If placing the traveller at the position throws any exception, the item is not
            // drawn.
            try
            {
                traveller = new Traveller(routeData.TsectionDat, routeData.TrackDB.TrackNodes,
                    item.Position.TileX, item.Position.TileZ, item.Position.X, item.Position.Z);
            }
            catch
            {
                return null;
            }

            if (item.Direction == 0)
                traveller.ReverseDirection();

            // The last vehicle in the list is the front of the chain.
            ActivityVehicleInfo firstVehicle = item.Consist.Vehicles[item.Consist.Vehicles.Count - 1];
            if (firstVehicle != null && firstVehicle.HasDimensions)
            {
                // Place the clicked point at the middle of the last (front) wagon.
                traveller.ReverseDirection();
                traveller.Move(firstVehicle.LengthM / 2f);
                traveller.ReverseDirection();
            }

            CachedStaticGeometry geometry = new CachedStaticGeometry();
            geometry.TileX = item.Position.TileX;
            geometry.TileZ = item.Position.TileZ;
            geometry.X = item.Position.X;
            geometry.Z = item.Position.Z;
            geometry.Direction = item.Direction;
            geometry.Consist = item.Consist;
            geometry.VehicleCount = item.Consist.Vehicles.Count;

            // Each vehicle takes the next LengthM of track in turn; vehicles without dimensions
            // are skipped and take up no length.
            for (int index = item.Consist.Vehicles.Count - 1; index >= 0; index--)
            {
                ActivityVehicleInfo vehicle = item.Consist.Vehicles[index];
                if (vehicle == null || !vehicle.HasDimensions)
                    continue;
                WorldLocation rear = CloneLocation(traveller.WorldLocation);
                float moved = traveller.Move(vehicle.LengthM);
                // A return value above 0.05 in magnitude stops the walk, so this vehicle and all
                // remaining ones get no segment.
                if (Math.Abs(moved) > 0.05f)
                    break;
                WorldLocation front = CloneLocation(traveller.WorldLocation);
                VehicleSegment segment = new VehicleSegment();
                segment.Rear = rear;
                segment.Front = front;
                segment.BoundaryLocation = CloneLocation(front);
                // The cross line sits at the vehicle's front end and takes the traveller's heading
                // there.
                segment.BoundaryAngle = traveller.RotY;
                segment.Width = vehicle.WidthM;
                geometry.Segments.Add(segment);
            }

            return geometry;
        }

        static void DrawGeometry(DrawArea drawArea, CachedStaticGeometry geometry, bool selected)
        {
            // The selected consist gets a brighter fill and a white edge.
            Color fill = selected ? new Color(80, 225, 255, 225) : new Color(70, 180, 235, 190);
            Color edge = selected ? Color.White : new Color(25, 25, 25, 220);
            for (int index = 0; index < geometry.Segments.Count; index++)
            {
                VehicleSegment segment = geometry.Segments[index];
                // The wider edge line is drawn first and the fill on top of it, leaving an outline
                // 0.175 wide on each side.
                drawArea.DrawLine(segment.Width + 0.35f, edge, segment.Rear, segment.Front);
                drawArea.DrawLine(segment.Width, fill, segment.Rear, segment.Front);
                DrawBoundary(drawArea, segment.BoundaryLocation, segment.BoundaryAngle, segment.Width + 0.35f, edge);
            }
        }

        static WorldLocation CloneLocation(WorldLocation location)
        {
            // A new WorldLocation is built from the fields, so the stored points are separate
            // objects from the traveller's location; None stays None.
            if (location == WorldLocation.None)
                return WorldLocation.None;
            return new WorldLocation(location.TileX, location.TileZ,
                location.Location.X, location.Location.Y, location.Location.Z);
        }

        static void DrawBoundary(DrawArea drawArea, WorldLocation location, float angle, float width, Color color)
        {
            if (location == WorldLocation.None)
                return;
            // A quarter turn from the track heading makes this line cross the track at the vehicle
            // boundary.
            drawArea.DrawLine(0.15f, color, location, width, angle + MathHelper.PiOver2, -width / 2f);
        }

        /// <summary>
        /// The two end points of one vehicle on the track, plus where and at what angle its cross
        /// line is drawn.
        /// </summary>
        sealed class VehicleSegment
        {
            public WorldLocation Rear;
            public WorldLocation Front;
            public WorldLocation BoundaryLocation;
            public float BoundaryAngle;
            public float Width;
        }

        /// <summary>
        /// Holds the input values the geometry was built from, so Matches can tell when it is out
        /// of date.
        /// </summary>
        sealed class CachedStaticGeometry
        {
            public int TileX;
            public int TileZ;
            public float X;
            public float Z;
            public int Direction;
            public ActivityConsistInfo Consist;
            public int VehicleCount;
            public readonly List<VehicleSegment> Segments = new List<VehicleSegment>();

            public bool Matches(ActivityStaticConsistInfo item)
            {
                if (item == null || item.Position == null || item.Consist == null)
                    return false;
                int vehicleCount = item.Consist.Vehicles == null ? 0 : item.Consist.Vehicles.Count;
                // X and Z match within 0.0001; the consist must be the very same object, not just
                // an equal one.
                return TileX == item.Position.TileX && TileZ == item.Position.TileZ &&
                    Math.Abs(X - item.Position.X) < 0.0001f && Math.Abs(Z - item.Position.Z) < 0.0001f &&
                    Direction == item.Direction && ReferenceEquals(Consist, item.Consist) && VehicleCount == vehicleCount;
            }
        }
    }
}
