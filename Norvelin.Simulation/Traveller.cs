using System;
using System.IO;
using System.Linq;
using NORVELIN.Common;
using Norvelin.Formats.Msts;

namespace Norvelin.Simulation
{
    /// <summary>
    /// A point moving along the route's track: on a vector section of a track node, or in the junction or end of track it
    /// has stepped into. Positions are in the route files' axes (Z north); a heading (AY, RotY) and a curve's angle turn
    /// clockwise seen from above.
    /// </summary>
    public class Traveller
    {
        /// <summary>Along a track node in the order of its sections, or against it.</summary>
        public enum TravellerDirection : byte { Backward, Forward }

        /// <summary>No track node lies where the traveller was asked to start.</summary>
        public class MissingTrackNodeException : Exception
        {
            public MissingTrackNodeException() : base("No track node at this place") { }
        }

        // How far off a section, and past its ends, a point still counts as on it.
        const float OnTrack = 2, PastEnd = 0.1f;

        readonly TrackSectionsFile tsection;
        readonly TrackNode[] nodes;
        TravellerDirection direction = TravellerDirection.Forward;
        int node, section = -1;     // section is -1 in a junction or end node
        float offset;               // from the start of the section
        int pinIn = -1, pinOut = -1;  // in a junction or end node: the pins it came in and leaves by
        WorldLocation location;
        float rotY;

        public int TrackNodeIndex { get { return node; } }
        public int TrackVectorSectionIndex { get { return section; } }
        public bool IsEnd { get { return nodes[node].TrEndNode; } }
        public WorldLocation WorldLocation { get { return location; } }
        /// <summary>The heading of travel in radians.</summary>
        public float RotY { get { return rotY; } }
        public int TileX { get { return location.TileX; } }
        public int TileZ { get { return location.TileZ; } }
        public float X { get { return location.Location.X; } }
        public float Y { get { return location.Location.Y; } }
        public float Z { get { return location.Location.Z; } }

        Traveller(TrackSectionsFile tSectionDat, TrackNode[] trackNodes)
        {
            tsection = tSectionDat;
            nodes = trackNodes;
        }

        /// <summary>At the start of the node's first section, facing along it.</summary>
        public Traveller(TrackSectionsFile tSectionDat, TrackNode[] trackNodes, TrackNode startTrackNode)
            : this(tSectionDat, trackNodes)
        {
            if (startTrackNode == null || startTrackNode.TrVectorNode == null || startTrackNode.TrVectorNode.TrVectorSections.Length == 0)
                throw new ArgumentException("Not a track node with vector sections", "startTrackNode");
            if (startTrackNode.Index >= trackNodes.Length || trackNodes[startTrackNode.Index] != startTrackNode)
                throw new ArgumentException("Track node " + startTrackNode.Index + " is not in the track database", "startTrackNode");
            if (!Place(startTrackNode, 0, TravellerDirection.Forward))
                throw new InvalidDataException("Track section " + startTrackNode.TrVectorNode.TrVectorSections[0].SectionIndex + " is missing from tsection.dat");
        }

        public Traveller(TrackSectionsFile tSectionDat, TrackNode[] trackNodes, int tileX, int tileZ, float x, float z)
            : this(tSectionDat, trackNodes, null, tileX, tileZ, x, z, TravellerDirection.Forward)
        {
        }

        public Traveller(TrackSectionsFile tSectionDat, TrackNode[] trackNodes, int tileX, int tileZ, float x, float z, TravellerDirection direction)
            : this(tSectionDat, trackNodes, null, tileX, tileZ, x, z, direction)
        {
        }

        /// <summary>On the track nearest to the point, on the given node only when one is given.</summary>
        public Traveller(TrackSectionsFile tSectionDat, TrackNode[] trackNodes, TrackNode startTrackNode, int tileX, int tileZ, float x, float z, TravellerDirection direction)
            : this(tSectionDat, trackNodes)
        {
            var best = OnTrack;
            foreach (var n in startTrackNode != null ? new[] { startTrackNode } : trackNodes)
                if (n != null && n.TrVectorNode != null)
                    for (var i = 0; i < n.TrVectorNode.TrVectorSections.Length; i++)
                    {
                        float s, off = Project(n, i, tileX, tileZ, x, z, out s);
                        if (off <= best) { best = off; node = (int)n.Index; section = i; offset = s; }
                    }
            if (section < 0)
                throw new MissingTrackNodeException();
            this.direction = direction;
            Locate();
        }

        public Traveller(Traveller copy)
            : this(copy.tsection, copy.nodes)
        {
            direction = copy.direction;
            node = copy.node;
            section = copy.section;
            offset = copy.offset;
            pinIn = copy.pinIn;
            pinOut = copy.pinOut;
            location = copy.location;
            rotY = copy.rotY;
        }

        /// <summary>A copy facing the same way (Forward) or the other way (Backward).</summary>
        public Traveller(Traveller copy, TravellerDirection direction)
            : this(copy)
        {
            if (direction == TravellerDirection.Backward)
                ReverseDirection();
        }

        public void ReverseDirection()
        {
            direction = direction == TravellerDirection.Forward ? TravellerDirection.Backward : TravellerDirection.Forward;
            var pin = pinIn;
            pinIn = pinOut;
            pinOut = pin;
            if (section >= 0)
                Locate();
            else
                rotY += (float)Math.PI;
        }

        public TrackSection GetCurrentSection()
        {
            return section < 0 ? null : Section(nodes[node], section);
        }

        /// <summary>Moves on along the track, backwards for a negative distance, and returns the part it could not cover.</summary>
        public float Move(float distance)
        {
            if (distance < 0)
            {
                ReverseDirection();
                distance = -Move(-distance);
                ReverseDirection();
                return distance;
            }
            while ((distance = MoveInSection(distance)) > 0 && NextSection()) { }
            return distance;
        }

        /// <summary>Moves on, no further than the end of the section, and returns the part it could not cover.</summary>
        public float MoveInSection(float distance)
        {
            if (section < 0)
                return distance;
            var moved = Math.Min(distance, direction == TravellerDirection.Forward ? Length(GetCurrentSection()) - offset : offset);
            offset += direction == TravellerDirection.Forward ? moved : -moved;
            Locate();
            return distance - moved;
        }

        /// <summary>Steps to the start of the next vector section of this node; false at its last one.</summary>
        public bool NextVectorSection()
        {
            return section >= 0 && Place(nodes[node], section + (direction == TravellerDirection.Forward ? 1 : -1), direction);
        }

        /// <summary>
        /// Steps to the start of the next section: the next vector section, the junction or end node the track node leads
        /// into, or out of a junction along its selected route. False at the end of the track.
        /// </summary>
        public bool NextSection()
        {
            var n = nodes[node];
            if (section < 0)
            {
                var exit = pinOut >= 0 && pinOut < n.TrPins.Length ? n.TrPins[pinOut] : null;
                var to = exit == null ? null : Node(exit.Link);
                return to != null && to.TrVectorNode != null && Enter(to, (TravellerDirection)exit.Direction);
            }
            if (NextVectorSection())
                return true;
            var p = direction == TravellerDirection.Forward ? 1 : 0;
            var last = section == (p == 1 ? n.TrVectorNode.TrVectorSections.Length - 1 : 0);
            var next = last && p < n.TrPins.Length ? Node(n.TrPins[p].Link) : null;
            if (next == null)
                return false;
            if (next.TrVectorNode != null)
                return Enter(next, (TravellerDirection)n.TrPins[p].Direction);
            pinIn = Array.FindIndex(next.TrPins, pin => pin.Link == node);
            if (pinIn < 0)
                return false;
            // A junction is left by its selected route when entered from its in pin, and by the in pin otherwise.
            pinOut = next.TrJunctionNode == null ? -1 : pinIn < next.Inpins ? (int)next.Inpins + next.TrJunctionNode.SelectedRoute : 0;
            node = (int)next.Index;
            section = -1;
            return true;
        }

        public float DistanceTo(int tileX, int tileZ, float x, float y, float z)
        {
            return DistanceTo(null, tileX, tileZ, x, y, z, float.MaxValue);
        }

        public float DistanceTo(int tileX, int tileZ, float x, float y, float z, float maxDistance)
        {
            return DistanceTo(null, tileX, tileZ, x, y, z, maxDistance);
        }

        public float DistanceTo(TrackNode trackNode, int tileX, int tileZ, float x, float y, float z)
        {
            return DistanceTo(trackNode, tileX, tileZ, x, y, z, float.MaxValue);
        }

        /// <summary>
        /// How far ahead along the track the point lies, not leaving the given node when one is given; -1 when it is not
        /// found within maxDistance. Heights are not compared.
        /// </summary>
        public float DistanceTo(TrackNode trackNode, int tileX, int tileZ, float x, float y, float z, float maxDistance)
        {
            var t = new Traveller(this);
            var distance = 0f;
            // Past this many steps the walk goes round a loop.
            var steps = 2 * nodes.Sum(n => n == null ? 0 : n.TrPins.Length + (n.TrVectorNode == null ? 0 : n.TrVectorNode.TrVectorSections.Length));
            while (distance <= maxDistance && steps-- > 0 && (trackNode == null || t.node == trackNode.Index))
            {
                if (t.section >= 0)
                {
                    float s;
                    var forward = t.direction == TravellerDirection.Forward;
                    if (Project(nodes[t.node], t.section, tileX, tileZ, x, z, out s) <= OnTrack && (forward ? s >= t.offset - PastEnd : s <= t.offset + PastEnd))
                    {
                        distance += Math.Max(0, forward ? s - t.offset : t.offset - s);
                        return distance <= maxDistance ? distance : -1;
                    }
                    distance += forward ? Length(t.GetCurrentSection()) - t.offset : t.offset;
                }
                if (!t.NextSection())
                    break;
            }
            return -1;
        }

        TrackNode Node(int index)
        {
            return index > 0 && index < nodes.Length ? nodes[index] : null;
        }

        TrackSection Section(TrackNode n, int i)
        {
            return tsection.TrackSections.Get(n.TrVectorNode.TrVectorSections[i].SectionIndex);
        }

        /// <summary>The point s metres along a vector section, from its start, and the heading there.</summary>
        public static void SectionPoint(TrVectorSection v, TrackSection ts, double s, out double px, out double pz, out double heading)
        {
            heading = v.AY;
            if (ts.SectionCurve == null)
            {
                px = s * Math.Sin(heading);
                pz = s * Math.Cos(heading);
            }
            else
            {
                // Round the centre of the curve, which lies to the right of a right-hand curve.
                double sign = Math.Sign(ts.SectionCurve.Angle), r = ts.SectionCurve.Radius, b = heading + sign * s / r;
                px = sign * r * (Math.Cos(heading) - Math.Cos(b));
                pz = sign * r * (Math.Sin(b) - Math.Sin(heading));
                heading = b;
            }
        }

        public static float Length(TrackSection ts)
        {
            return ts.SectionCurve != null ? ts.SectionCurve.Radius * Math.Abs(ts.SectionCurve.Angle) * (float)Math.PI / 180 : ts.SectionSize != null ? ts.SectionSize.Length : 0;
        }

        bool Enter(TrackNode to, TravellerDirection dir)
        {
            return Place(to, dir == TravellerDirection.Forward ? 0 : to.TrVectorNode.TrVectorSections.Length - 1, dir);
        }

        /// <summary>At the start of section i of the node in the given direction; false when there is none or tsection.dat lacks it.</summary>
        bool Place(TrackNode n, int i, TravellerDirection dir)
        {
            var ts = i < 0 || i >= n.TrVectorNode.TrVectorSections.Length ? null : Section(n, i);
            if (ts == null)
                return false;
            node = (int)n.Index;
            section = i;
            direction = dir;
            offset = dir == TravellerDirection.Forward ? 0 : Length(ts);
            Locate();
            return true;
        }

        void Locate()
        {
            var n = nodes[node];
            var vectors = n.TrVectorNode.TrVectorSections;
            var v = vectors[section];
            var ts = Section(n, section);
            var length = Length(ts);
            SectionPoint(v, ts, offset, out double px, out double pz, out double a);
            // The height runs evenly to the start of the next section, or to the node the last one leads into.
            var next = section + 1 < vectors.Length ? null : n.TrPins.Length > 1 ? Node(n.TrPins[1].Link) : null;
            var endY = section + 1 < vectors.Length ? vectors[section + 1].Y : next != null && next.UiD != null ? next.UiD.Y : v.Y;
            location = new WorldLocation(v.TileX, v.TileZ, v.X + (float)px, length > 0 ? v.Y + (endY - v.Y) * offset / length : v.Y, v.Z + (float)pz);
            location.Normalize();
            rotY = (float)(direction == TravellerDirection.Forward ? a : a + Math.PI);
        }

        /// <summary>How far the point lies off section i of the node, MaxValue past its ends or when tsection.dat lacks it; s is how far along.</summary>
        float Project(TrackNode n, int i, int tileX, int tileZ, float x, float z, out float s)
        {
            var v = n.TrVectorNode.TrVectorSections[i];
            var ts = Section(n, i);
            s = 0;
            if (ts == null)
                return float.MaxValue;
            double dx = (tileX - v.TileX) * 2048.0 + x - v.X, dz = (tileZ - v.TileZ) * 2048.0 + z - v.Z, a = v.AY, along, off;
            if (ts.SectionCurve == null)
            {
                along = dx * Math.Sin(a) + dz * Math.Cos(a);
                off = Math.Abs(dx * Math.Cos(a) - dz * Math.Sin(a));
            }
            else
            {
                double sign = Math.Sign(ts.SectionCurve.Angle), r = ts.SectionCurve.Radius;
                dx -= sign * r * Math.Cos(a);
                dz += sign * r * Math.Sin(a);
                along = Math.IEEERemainder(sign * (Math.Atan2(sign * dz, -sign * dx) - a), 2 * Math.PI) * r;
                off = Math.Abs(Math.Sqrt(dx * dx + dz * dz) - r);
            }
            var length = Length(ts);
            s = (float)Math.Max(0, Math.Min(length, along));
            return along < -PastEnd || along > length + PastEnd ? float.MaxValue : (float)off;
        }
    }
}
