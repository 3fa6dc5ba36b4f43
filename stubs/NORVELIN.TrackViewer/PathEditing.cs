// Stand-in for the track viewer's path editor: a train path read from a .pat and linked to the
// route's track nodes, made on the map click by click along the track, and written back as a .pat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using NORVELIN.Common;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Track;

namespace NORVELIN.TrackViewer.Editing
{
    public enum TrainpathNodeType { Other, Start, End, Reverse, Stop, Temporary, SidingStart, SidingEnd }

    /// <summary>A point of a path: at a junction or end of track, or somewhere on a vector node.</summary>
    public abstract class TrainpathNode
    {
        public WorldLocation Location;
        public TrainpathNodeType NodeType;
        public TrainpathNode NextMainNode, NextSidingNode;
        public int NextMainTvnIndex = -1, NextSidingTvnIndex = -1;
        public bool IsBroken, IsBrokenOffTrack;
        /// <summary>The heading of the track at the node, radians clockwise from north.</summary>
        public float TrackAngle;
    }

    public class TrainpathJunctionNode : TrainpathNode
    {
        public int JunctionIndex;
    }

    public class TrainpathVectorNode : TrainpathNode
    {
        public int TvnIndex, TrackVectorSectionIndex;
        public float TrackSectionOffset;
        public int WaitTimeS;
        /// <summary>The junction or end of track at the end of the vector node.</summary>
        internal int EndLink;

        internal TrainpathVectorNode()
        {
        }

        /// <summary>A node the distance along the section of the track node.</summary>
        internal TrainpathVectorNode(TrackSectionsFile tsectionDat, TrackNode node, int section, float along, WorldLocation location)
        {
            double x, z, h;
            var v = node.TrVectorNode.TrVectorSections[section];
            RouteData.Point(v, tsectionDat.TrackSections.Get(v.SectionIndex), along, out x, out z, out h);
            TvnIndex = (int)node.Index;
            TrackVectorSectionIndex = section;
            TrackSectionOffset = along;
            Location = location;
            TrackAngle = (float)h;
            EndLink = node.TrPins.Length > 1 ? node.TrPins[1].Link : -1;
        }

        /// <summary>Whether this node lies before the other along the direction of its vector node.</summary>
        public bool IsEarlierOnTrackThan(TrainpathNode other)
        {
            var v = other as TrainpathVectorNode;
            if (v == null)
                return EndLink == ((TrainpathJunctionNode)other).JunctionIndex;
            return TrackVectorSectionIndex < v.TrackVectorSectionIndex || TrackVectorSectionIndex == v.TrackVectorSectionIndex && TrackSectionOffset < v.TrackSectionOffset;
        }
    }

    /// <summary>A train path: its names, flags and first node, linked to the route's track nodes.</summary>
    public class Trainpath
    {
        public string PathId, PathName, PathStart, PathEnd, FilePath;
        public PathFlags PathFlags;
        public TrainpathNode FirstNode;
        /// <summary>Edited since it was read or last written.</summary>
        internal bool IsModified;

        public Trainpath()
        {
        }

        public Trainpath(TrackDB trackDB, TrackSectionsFile tsectionDat, string filePath)
        {
            var file = new PathFile(filePath);
            FilePath = filePath;
            PathId = Path.GetFileNameWithoutExtension(filePath);
            PathName = file.Name;
            PathStart = file.Start;
            PathEnd = file.End;
            PathFlags = file.Flags;
            var nodes = file.TrPathNodes.Select(n =>
            {
                var pdp = file.TrackPDPs[(int)n.FromPDP];
                var node = Place(trackDB, tsectionDat, new WorldLocation(pdp.TileX, pdp.TileZ, pdp.X, pdp.Y, pdp.Z), pdp.IsJunction);
                node.NodeType = (n.PathFlags & 0xffff) == 1 ? TrainpathNodeType.Reverse : (n.PathFlags & 0xffff) == 2 ? TrainpathNodeType.Stop : TrainpathNodeType.Other;
                if (node is TrainpathVectorNode && node.NodeType == TrainpathNodeType.Stop)
                    ((TrainpathVectorNode)node).WaitTimeS = (int)(n.PathFlags >> 16);
                return node;
            }).ToList();
            for (int i = 0; i < nodes.Count; i++)
            {
                var n = file.TrPathNodes[i];
                if (n.NextMainNode < nodes.Count)
                    Link(trackDB, nodes[i], nodes[(int)n.NextMainNode], false);
                if (n.NextSidingNode < nodes.Count)
                {
                    Link(trackDB, nodes[i], nodes[(int)n.NextSidingNode], true);
                    nodes[i].NodeType = TrainpathNodeType.SidingStart;
                    nodes[(int)n.NextSidingNode].NodeType = TrainpathNodeType.SidingEnd;
                }
            }
            FirstNode = nodes.FirstOrDefault();
            if (FirstNode != null)
            {
                FirstNode.NodeType = TrainpathNodeType.Start;
                var last = FirstNode;
                for (int guard = 0; last.NextMainNode != null && guard < nodes.Count; guard++)
                    last = last.NextMainNode;
                if (last != FirstNode)
                    last.NodeType = TrainpathNodeType.End;
            }
        }

        /// <summary>A node at the location: at the nearest junction or end of track, or on the nearest vector section within 2 m.</summary>
        internal static TrainpathNode Place(TrackDB trackDB, TrackSectionsFile tsectionDat, WorldLocation location, bool atJunction)
        {
            double wx = location.TileX * 2048.0 + location.Location.X, wz = location.TileZ * 2048.0 + location.Location.Z, best = 2;
            if (atJunction)
            {
                foreach (var n in trackDB.TrackNodes)
                    if (n != null && n.UiD != null && Math.Abs(n.UiD.TileX * 2048.0 + n.UiD.X - wx) + Math.Abs(n.UiD.TileZ * 2048.0 + n.UiD.Z - wz) < best)
                        return new TrainpathJunctionNode { JunctionIndex = (int)n.Index, Location = location, TrackAngle = n.UiD.AY };
            }
            TrainpathVectorNode node = null;
            foreach (var n in trackDB.TrackNodes)
                if (n != null && n.TrVectorNode != null)
                    for (int i = 0; i < n.TrVectorNode.TrVectorSections.Length; i++)
                    {
                        var ts = tsectionDat.TrackSections.Get(n.TrVectorNode.TrVectorSections[i].SectionIndex);
                        double along = 0, d = ts == null ? double.MaxValue : RouteData.Project(n.TrVectorNode.TrVectorSections[i], ts, wx, wz, out along);
                        if (d < best)
                        {
                            best = d;
                            node = new TrainpathVectorNode(tsectionDat, n, i, (float)along, location);
                        }
                    }
            return node ?? (TrainpathNode)new TrainpathVectorNode { Location = location, IsBrokenOffTrack = true, IsBroken = true };
        }

        /// <summary>Links the nodes along the vector node they share; a broken link (-1) when they share none.</summary>
        internal static void Link(TrackDB trackDB, TrainpathNode from, TrainpathNode to, bool siding)
        {
            int tvn = -1;
            var a = from as TrainpathVectorNode;
            var b = to as TrainpathVectorNode;
            int ja = a == null ? ((TrainpathJunctionNode)from).JunctionIndex : -1, jb = b == null ? ((TrainpathJunctionNode)to).JunctionIndex : -1;
            Func<int, int, bool> ends = (t, j) => t > 0 && trackDB.TrackNodes[t].TrPins.Any(p => p.Link == j);
            if (a != null && b != null)
                tvn = a.TvnIndex == b.TvnIndex && !a.IsBrokenOffTrack ? a.TvnIndex : -1;
            else if (a != null)
                tvn = ends(a.TvnIndex, jb) ? a.TvnIndex : -1;
            else if (b != null)
                tvn = ends(b.TvnIndex, ja) ? b.TvnIndex : -1;
            else
                tvn = trackDB.TrackNodes.Where(n => n != null && n.TrVectorNode != null && ends((int)n.Index, ja) && ends((int)n.Index, jb)).Select(n => (int)n.Index).DefaultIfEmpty(-1).First();
            if (siding)
            {
                from.NextSidingNode = to;
                from.NextSidingTvnIndex = tvn;
            }
            else
            {
                from.NextMainNode = to;
                from.NextMainTvnIndex = tvn;
            }
            if (tvn < 0)
                from.IsBroken = true;
        }

        internal IEnumerable<TrainpathNode> Nodes()
        {
            var seen = new List<TrainpathNode>();
            var todo = new Stack<TrainpathNode>();
            if (FirstNode != null) todo.Push(FirstNode);
            while (todo.Count > 0)
            {
                var n = todo.Pop();
                if (n == null || seen.Contains(n)) continue;
                seen.Add(n);
                todo.Push(n.NextSidingNode);
                todo.Push(n.NextMainNode);
            }
            return seen;
        }
    }

    /// <summary>
    /// Holds the path being edited. A click sets the start on the nearest track, each further click extends
    /// the path along the track to the clicked point, and EndPath ends it there.
    /// </summary>
    public class PathEditor
    {
        readonly RouteData routeData;
        readonly DrawTrackDB drawTrackDB;
        readonly DrawArea drawArea;

        public Trainpath CurrentTrainPath { get; private set; }
        public bool EditingIsActive { get; set; }
        public bool HasModifiedPath { get { return CurrentTrainPath.IsModified; } }
        public event Action ChangedPath;

        public PathEditor(RouteData routeData, DrawTrackDB drawTrackDB, DrawArea drawArea, Trainpath path)
        {
            this.routeData = routeData;
            this.drawTrackDB = drawTrackDB;
            this.drawArea = drawArea;
            CurrentTrainPath = path;
        }

        public bool HasValidPath { get { return CurrentTrainPath.FirstNode != null; } }
        public bool HasEndingPath { get { return CurrentTrainPath.Nodes().Any(n => n.NodeType == TrainpathNodeType.End); } }
        public bool HasBrokenPath { get { return CurrentTrainPath.Nodes().Any(n => n.IsBroken || n.IsBrokenOffTrack); } }

        TrainpathNode LastNode
        {
            get
            {
                var n = CurrentTrainPath.FirstNode;
                while (n != null && n.NextMainNode != null) n = n.NextMainNode;
                return n;
            }
        }

        TrainpathNode Hovered
        {
            get
            {
                var mouse = drawArea.MouseLocation;
                double limit = 8 / Math.Max(0.001, drawArea.Scale);
                return CurrentTrainPath.Nodes().Where(n => WorldLocation.GetDistanceSquared2D(ref n.Location, ref mouse) < limit * limit)
                    .OrderBy(n => WorldLocation.GetDistanceSquared2D(ref n.Location, ref mouse)).FirstOrDefault();
            }
        }

        public string HoveredSpecialNodeDescription { get { return WaitPointDescriptionFormatter.DescribeNode(Hovered); } }

        /// <summary>A vector node on the track nearest to the mouse, or null when the mouse is over 50 m off the track.</summary>
        TrainpathVectorNode NodeAtMouse()
        {
            var track = drawTrackDB.ClosestRailTrack;
            if (track == null || track.ClosestMouseDistanceSquared > 50 * 50)
                return null;
            return new TrainpathVectorNode(routeData.TsectionDat, track.TrackNode, track.TrackVectorSectionIndex, track.DistanceAlongTrack,
                drawTrackDB.FindLocation(track.TrackNode.Index, track.TrackVectorSectionIndex, track.DistanceAlongTrack, true));
        }

        void Changed()
        {
            CurrentTrainPath.IsModified = true;
            ChangedPath?.Invoke();
        }

        /// <summary>Starts the path at the mouse, or extends it along the track to the mouse through the junctions on the way.</summary>
        public void MouseClick()
        {
            var target = NodeAtMouse();
            var last = LastNode;
            if (!EditingIsActive || target == null || last != null && last.NodeType == TrainpathNodeType.End)
                return;
            if (last == null)
            {
                target.NodeType = TrainpathNodeType.Start;
                CurrentTrainPath.FirstNode = target;
            }
            else
            {
                var route = Route(last, target.TvnIndex);
                if (route == null)
                    return;
                foreach (var j in route.Select(i => new TrainpathJunctionNode { JunctionIndex = i, Location = UiDLocation(i), TrackAngle = routeData.TrackDB.TrackNodes[i].UiD.AY }).Concat(new TrainpathNode[] { target }))
                {
                    Trainpath.Link(routeData.TrackDB, last, j, false);
                    last = j;
                }
            }
            Changed();
        }

        WorldLocation UiDLocation(int node)
        {
            var u = routeData.TrackDB.TrackNodes[node].UiD;
            return new WorldLocation(u.TileX, u.TileZ, u.X, u.Y, u.Z);
        }

        /// <summary>The junctions to pass from the node to the vector node, entering each by one side and leaving by the other; null when there is no way.</summary>
        List<int> Route(TrainpathNode from, int targetTvn)
        {
            var nodes = routeData.TrackDB.TrackNodes;
            var v = from as TrainpathVectorNode;
            if (v != null && v.TvnIndex == targetTvn)
                return new List<int>();
            // A search over (junction, vector node it is entered from).
            var parent = new Dictionary<Tuple<int, int>, Tuple<int, int>>();
            var queue = new Queue<Tuple<int, int>>();
            if (v != null)
                foreach (var p in nodes[v.TvnIndex].TrPins)
                    queue.Enqueue(Tuple.Create(p.Link, v.TvnIndex));
            else
                queue.Enqueue(Tuple.Create(((TrainpathJunctionNode)from).JunctionIndex, 0));
            foreach (var q in queue) parent[q] = null;
            while (queue.Count > 0)
            {
                var state = queue.Dequeue();
                var junction = nodes[state.Item1];
                int pin = Array.FindIndex(junction.TrPins, p => p.Link == state.Item2);
                var exits = pin < 0 ? junction.TrPins : pin < junction.Inpins ? junction.TrPins.Skip((int)junction.Inpins) : junction.TrPins.Take((int)junction.Inpins);
                foreach (var exit in exits)
                {
                    if (exit.Link == targetTvn)
                    {
                        var result = new List<int>();
                        for (var s = state; s != null; s = parent[s]) result.Insert(0, s.Item1);
                        return result;
                    }
                    var tvn = nodes[exit.Link];
                    if (tvn == null || tvn.TrVectorNode == null) continue;
                    var next = Tuple.Create(tvn.TrPins.Select(p => p.Link).FirstOrDefault(l => l != state.Item1), exit.Link);
                    if (next.Item1 > 0 && !parent.ContainsKey(next))
                    {
                        parent[next] = state;
                        queue.Enqueue(next);
                    }
                }
            }
            return null;
        }

        /// <summary>Makes the last node the end of the path.</summary>
        public void EndPath()
        {
            var last = LastNode;
            if (EditingIsActive && last != null && last != CurrentTrainPath.FirstNode && last.NodeType != TrainpathNodeType.End)
            {
                last.NodeType = TrainpathNodeType.End;
                Changed();
            }
        }

        /// <summary>Puts a wait point with the wait code on the path where the mouse is; false when the mouse is not on a part of the path.</summary>
        public bool PlaceWaitPoint(int waitTimeS)
        {
            var point = NodeAtMouse();
            if (point == null)
                return false;
            foreach (var n in CurrentTrainPath.Nodes().ToList())
                if (n.NextMainNode != null && n.NextMainTvnIndex == point.TvnIndex)
                {
                    point.NodeType = TrainpathNodeType.Stop;
                    point.WaitTimeS = waitTimeS;
                    var next = n.NextMainNode;
                    Trainpath.Link(routeData.TrackDB, n, point, false);
                    Trainpath.Link(routeData.TrackDB, point, next, false);
                    Changed();
                    return true;
                }
            return false;
        }

        public void Draw(DrawArea drawArea)
        {
            var color = new Color(255, 120, 0);
            foreach (var n in CurrentTrainPath.Nodes())
            {
                if (n.NextMainNode != null)
                    drawArea.DrawLine(1.5f, n.NextMainTvnIndex < 0 ? Color.Red : color, n.Location, n.NextMainNode.Location);
                if (n.NextSidingNode != null)
                    drawArea.DrawLine(1.5f, n.NextSidingTvnIndex < 0 ? Color.Red : color, n.Location, n.NextSidingNode.Location);
                drawArea.DrawTexture(n.Location, n.NodeType == TrainpathNodeType.Start ? "pathStart" : n.NodeType == TrainpathNodeType.End ? "pathEnd" : n.NodeType == TrainpathNodeType.Stop ? "pathWait" : "pathNormal", 4, 7, 16, color, n.TrackAngle);
            }
        }
    }

    /// <summary>Writes a path as a .pat: its points, then its names, flags and nodes.</summary>
    public static class SavePatFile
    {
        public static void WritePatFileDirect(Trainpath path)
        {
            var nodes = path.Nodes().ToList();
            var sb = new StringBuilder("SIMISA@@@@@@@@@@JINX0P0t______\r\n\r\nSerial ( 1 )\r\nTrackPDPs (\r\n");
            foreach (var n in nodes)
                sb.AppendFormat(CultureInfo.InvariantCulture, "\tTrackPDP ( {0} {1} {2} {3} {4} {5} 1 )\r\n", n.Location.TileX, n.Location.TileZ, n.Location.Location.X, n.Location.Location.Y, n.Location.Location.Z, n is TrainpathJunctionNode ? 2 : 1);
            sb.AppendFormat("){0}TrackPath ({0}\tTrPathName ( \"{1}\" ){0}\tName ( \"{2}\" ){0}\tTrPathStart ( \"{3}\" ){0}\tTrPathEnd ( \"{4}\" ){0}\tTrPathFlags ( {5:x8} ){0}\tTrPathNodes ( {6}{0}",
                "\r\n", path.PathId, path.PathName, path.PathStart, path.PathEnd, (uint)path.PathFlags, nodes.Count);
            for (int i = 0; i < nodes.Count; i++)
            {
                var n = nodes[i];
                uint flags = n.NodeType == TrainpathNodeType.Reverse ? 1u : n.NodeType == TrainpathNodeType.Stop ? (uint)((TrainpathVectorNode)n).WaitTimeS << 16 | 2u : 0u;
                sb.AppendFormat("\t\tTrPathNode ( {0:x8} {1} {2} {3} )\r\n", flags, n.NextMainNode == null ? uint.MaxValue : (uint)nodes.IndexOf(n.NextMainNode),
                    n.NextSidingNode == null ? uint.MaxValue : (uint)nodes.IndexOf(n.NextSidingNode), i);
            }
            sb.Append("\t)\r\n)\r\n");
            File.WriteAllText(path.FilePath, sb.ToString(), Encoding.Unicode);
            path.IsModified = false;
        }
    }

    /// <summary>Asks for the wait code of a wait point.</summary>
    public class WaitPointDialog : Form
    {
        readonly NumericUpDown value = new NumericUpDown { Maximum = 65535, Dock = DockStyle.Top };

        public WaitPointDialog(int waitTime)
        {
            Text = TrackViewer.catalog.GetString("Wait point");
            value.Value = waitTime;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(value);
            Controls.Add(ok);
            AcceptButton = ok;
            ClientSize = new System.Drawing.Size(220, 60);
        }

        /// <summary>
        /// Returns only true or false, never null, though it is typed bool? like a WPF
        /// Window.ShowDialog.
        /// </summary>
        public new bool? ShowDialog()
        {
            return base.ShowDialog() == DialogResult.OK;
        }

        public int GetWaitTime()
        {
            return (int)value.Value;
        }
    }
}
