/*
 * Draws an activity's player path and its AI traffic paths over the track viewer map. It can also
 * draw each consist as a row of vehicle rectangles laid along the start of its path, and it finds
 * the path node nearest the mouse that has a description. Draw and the hover lookup both first
 * refresh a snapshot of the document's traffic services, which holds the distinct AI path ids and
 * one colour per id. Parsed paths and consists are cached by file name. Each cache entry rechecks
 * its file's write time after a short per-key delay and reloads if the file changed. Path
 * geometry, and consist geometry per path, is built once per loaded file and reused on later
 * frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NORVELIN.Menu;
using NORVELIN.TrackViewer.Drawing;
using Norvelin.Simulation;
using NORVELIN.TrackViewer.Editing;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using NORVELIN.Common;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Keeps the path and consist caches and the per-document traffic snapshot between frames;
    /// Clear drops them all.
    /// </summary>
    internal sealed class ActivityTrafficOverlayRenderer
    {
        private readonly RouteData routeData;
        /// <summary>
        /// Keyed by full .pat file path, compared case-insensitively; each entry also caches the
        /// consist geometry built on that path.
        /// </summary>
        private readonly Dictionary<string, CachedPath> pathCache = new Dictionary<string, CachedPath>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Keyed by full .con file path, compared case-insensitively.
        /// </summary>
        private readonly Dictionary<string, CachedConsistInfo> consistCache = new Dictionary<string, CachedConsistInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The document the snapshot below was built from, compared by reference only.
        /// </summary>
        private ActivityDocument snapshotDocument;
        /// <summary>
        /// The document's TrafficServices entries, in order and including nulls, so
        /// EnsureTrafficSnapshot can detect a changed list by comparing references element by
        /// element.
        /// </summary>
        private readonly List<ActivityTrafficService> snapshotServices = new List<ActivityTrafficService>();
        /// <summary>
        /// Distinct AI path ids in first-seen order, compared case-insensitively; the index of an
        /// id picks its colour shade.
        /// </summary>
        private readonly List<string> snapshotPathIds = new List<string>();
        private readonly Dictionary<string, ColorScheme> snapshotColors = new Dictionary<string, ColorScheme>(StringComparer.OrdinalIgnoreCase);

        public ActivityTrafficOverlayRenderer(RouteData routeData)
        {
            this.routeData = routeData;
        }

        /// <summary>
        /// Draws in a fixed order: the player path first, then the player consist, then each AI
        /// path, then each AI consist, so later layers draw on top. The editing traffic path is
        /// skipped in both AI passes. The active path is skipped among the AI paths only; an AI
        /// consist on the active path is still drawn. Paths resolve to
        /// routePath/PATHS/&lt;id&gt;.pat and consists to
        /// installFolder/TRAINS/CONSISTS/&lt;name&gt;.con.
        /// </summary>
        public void Draw(DrawArea drawArea, string routePath, Folder installFolder, ActivityDocument document, string editingTrafficPathId, string activePathId, bool drawConsists)
        {
            if (drawArea == null || routeData == null || document == null || string.IsNullOrWhiteSpace(routePath)) return;

            EnsureTrafficSnapshot(document);

            // Shade 0 of a palette of 1 gives the player path its own reference colour, apart from
            // the AI palette built in the snapshot.
            ColorScheme playerReferenceColor = DrawColors.ShadeColor(DrawColors.otherPathsReferenceColor, 0, 1);

            // If the player path is the active path, its consist is not drawn here. The path line
            // itself is still drawn.
            bool playerPathIsActivePath = !string.IsNullOrWhiteSpace(document.PathId) && string.Equals(document.PathId, activePathId, StringComparison.OrdinalIgnoreCase);
            if (!string.IsNullOrWhiteSpace(document.PathId))
            {
                DrawPath(drawArea, routePath, document.PathId, playerReferenceColor);
            }

            if (drawConsists && !playerPathIsActivePath && !string.IsNullOrWhiteSpace(document.PathId) && !string.IsNullOrWhiteSpace(document.ConsistName))
            {
                var playerPath = GetOrLoadPath(System.IO.Path.Combine(routePath, "PATHS", document.PathId + ".pat"));
                var playerConsist = GetOrLoadConsist(installFolder, document.ConsistName);
                // A consist is drawn only when its path parsed with a first node and the consist
                // has at least one vehicle.
                if (playerPath?.Trainpath?.FirstNode != null && playerConsist != null && playerConsist.Vehicles != null && playerConsist.Vehicles.Count > 0)
                {
                    DrawConsist(drawArea, playerPath, playerConsist, playerReferenceColor.TrackStraight);
                }
            }

            // The snapshot holds each path id once, so an AI path shared by several services is
            // drawn once.
            for (int p = 0; p < snapshotPathIds.Count; p++)
            {
                string pathId = snapshotPathIds[p];
                if (string.Equals(pathId, editingTrafficPathId, StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(pathId, activePathId, StringComparison.OrdinalIgnoreCase)) continue;
                if (!snapshotColors.TryGetValue(pathId, out ColorScheme scheme)) continue;
                DrawPath(drawArea, routePath, pathId, scheme);
            }

            // Path lines are drawn even when consists are off; only the consist pass below depends
            // on the flag.
            if (!drawConsists) return;

            for (int i = 0; i < snapshotServices.Count; i++)
            {
                var service = snapshotServices[i];
                if (service == null) continue;
                if (string.IsNullOrWhiteSpace(service.PathId)) continue;
                if (string.Equals(service.PathId, editingTrafficPathId, StringComparison.OrdinalIgnoreCase)) continue;
                // A service whose path id is not in the colour map, for example a blank id, gets
                // no consist.
                if (!snapshotColors.TryGetValue(service.PathId, out ColorScheme scheme)) continue;

                var pathInfo = GetOrLoadPath(System.IO.Path.Combine(routePath, "PATHS", service.PathId + ".pat"));
                if (pathInfo?.Trainpath?.FirstNode == null) continue;

                var consist = GetOrLoadConsist(installFolder, service.ConsistName);
                if (consist == null || consist.Vehicles == null || consist.Vehicles.Count == 0) continue;

                DrawConsist(drawArea, pathInfo, consist, scheme.TrackStraight);
            }
        }

        /// <summary>
        /// Returns the description of the nearest described node within 14 screen pixels of the
        /// mouse, searching the player path and every AI service path except the active path.
        /// Returns null when no such node is found or the scale is not positive.
        /// </summary>
        public string GetHoveredSpecialNodeDescription(DrawArea drawArea, string routePath, ActivityDocument document, string activePathId)
        {
            if (drawArea == null || document == null || string.IsNullOrWhiteSpace(routePath) || drawArea.Scale <= 0) return null;
            EnsureTrafficSnapshot(document);

            double radiusPixels = 14.0;
            // Converts the pixel radius to world metres. At a scale of 2 pixels per metre, the
            // radius is 7 m, so best starts at 49 m squared.
            double radiusWorld = radiusPixels / drawArea.Scale;
            float best = (float)(radiusWorld * radiusWorld);
            string bestText = null;

            // Scans one path's node markers and lowers best each time a nearer described node is
            // found. The test rejects only strictly greater distances, so on a tie the later
            // scanned node wins.
            Action<string, string> scan = (pathId, label) =>
            {
                if (string.IsNullOrWhiteSpace(pathId) || string.Equals(pathId, activePathId, StringComparison.OrdinalIgnoreCase)) return;
                var cached = GetOrLoadPath(System.IO.Path.Combine(routePath, "PATHS", pathId + ".pat"));
                if (cached == null || cached.Geometry == null) return;
                for (int n = 0; n < cached.Geometry.Nodes.Count; n++)
                {
                    TrainpathNode node = cached.Geometry.Nodes[n].Node;
                    string description = WaitPointDescriptionFormatter.DescribeNode(node);
                    // Nodes with no description, such as plain path nodes, and nodes without a
                    // location are never candidates.
                    if (string.IsNullOrWhiteSpace(description) || node.Location == WorldLocation.None) continue;
                    WorldLocation mouseLocation = drawArea.MouseLocation;
                    WorldLocation nodeLocation = node.Location;
                    float dist2 = WorldLocation.GetDistanceSquared2D(ref mouseLocation, ref nodeLocation);
                    if (dist2 > best) continue;
                    best = dist2;
                    // Prefixes the node text with the label on its own line, so the tooltip shows
                    // which path owns the node.
                    bestText = (string.IsNullOrWhiteSpace(label) ? string.Empty : label + "\n") + description;
                }
            };

            scan(document.PathId, TrackViewer.catalog.GetString("PLAYER path"));
            // Walks the live service list rather than the snapshot. A path shared by several
            // services is therefore scanned once per service, and through the tie rule its label
            // ends up naming the last of those services.
            if (document.TrafficServices != null)
            {
                for (int i = 0; i < document.TrafficServices.Count; i++)
                {
                    var service = document.TrafficServices[i];
                    if (service == null) continue;
                    scan(service.PathId, TrackViewer.catalog.GetString("AI path") + ": " + service.ServiceId);
                }
            }

            return bestText;
        }

        /// <summary>
        /// Rebuilds the snapshot unless the same document object still has a list of the same
        /// length holding the same service objects in the same order. A change made inside an
        /// existing service object, such as a new PathId, does not trigger a rebuild. When
        /// TrafficServices is null the check always fails, so the snapshot is rebuilt on every
        /// call.
        /// </summary>
        private void EnsureTrafficSnapshot(ActivityDocument document)
        {
            bool sameSnapshot = ReferenceEquals(snapshotDocument, document)
                && document.TrafficServices != null
                && snapshotServices.Count == document.TrafficServices.Count;
            if (sameSnapshot)
            {
                for (int i = 0; i < snapshotServices.Count; i++)
                {
                    if (!ReferenceEquals(snapshotServices[i], document.TrafficServices[i])) { sameSnapshot = false; break; }
                }
            }
            if (sameSnapshot) return;

            snapshotDocument = document;
            snapshotServices.Clear();
            snapshotPathIds.Clear();
            snapshotColors.Clear();

            if (document.TrafficServices != null)
            {
                for (int i = 0; i < document.TrafficServices.Count; i++)
                {
                    var service = document.TrafficServices[i];
                    // Every entry, including a null one, is recorded so the next reference
                    // comparison lines up index for index.
                    snapshotServices.Add(service);
                    if (service == null || string.IsNullOrWhiteSpace(service.PathId)) continue;
                    bool exists = false;
                    // A linear search keeps the first spelling of each id and its first-seen
                    // position, which decides its colour.
                    for (int p = 0; p < snapshotPathIds.Count; p++)
                    {
                        if (string.Equals(snapshotPathIds[p], service.PathId, StringComparison.OrdinalIgnoreCase)) { exists = true; break; }
                    }
                    if (!exists) snapshotPathIds.Add(service.PathId);
                }
            }

            // The Max only keeps the divisor at 1 or more. With 3 distinct paths, they get shades
            // 0, 1 and 2 of a palette of 3.
            int paletteCount = Math.Max(1, snapshotPathIds.Count);
            for (int i = 0; i < snapshotPathIds.Count; i++)
            {
                snapshotColors[snapshotPathIds[i]] = DrawColors.ShadeColor(DrawColors.otherPathsReferenceColor, i, paletteCount);
            }
        }

        /// <summary>
        /// Draws a path's cached geometry in one colour scheme. It does nothing when the file is
        /// missing or fails to parse.
        /// </summary>
        private void DrawPath(DrawArea drawArea, string routePath, string pathId, ColorScheme color)
        {
            if (string.IsNullOrWhiteSpace(pathId) || color == null) return;
            var cached = GetOrLoadPath(System.IO.Path.Combine(routePath, "PATHS", pathId + ".pat"));
            if (cached == null || cached.Geometry == null) return;
            cached.Geometry.Draw(drawArea, color);
        }

        /// <summary>
        /// Draws each vehicle as a thick line with a dark rim 0.35 wider drawn first underneath. A
        /// thin cross line marks the front of each vehicle, and a 4 m cross line marks the path's
        /// first node.
        /// </summary>
        private void DrawConsist(DrawArea drawArea, CachedPath path, ActivityConsistInfo consist, Color pathColor)
        {
            if (drawArea == null || path == null || path.Trainpath == null || path.Trainpath.FirstNode == null || consist == null) return;

            // Geometry is cached per path under the consist id, or under its name when the id is
            // blank; a null key becomes the empty string.
            string key = string.IsNullOrWhiteSpace(consist.Id) ? consist.Name : consist.Id;
            // Rebuilds when the cached geometry came from a different consist object, as happens
            // after GetOrLoadConsist reloads a changed .con file.
            if (!path.Consists.TryGetValue(key ?? string.Empty, out CachedConsistGeometry geometry) || geometry == null || geometry.SourceConsist != consist)
            {
                geometry = BuildConsistGeometry(path.Trainpath.FirstNode, consist);
                if (geometry == null) return;
                path.Consists[key ?? string.Empty] = geometry;
            }

            // Keeps the path colour's RGB but makes it slightly transparent (alpha 210).
            var vehicleColor = new Color(pathColor.R, pathColor.G, pathColor.B, (byte)210);
            var outlineColor = new Color(25, 25, 25, 220);

            for (int v = 0; v < geometry.Segments.Count; v++)
            {
                var seg = geometry.Segments[v];
                drawArea.DrawLine(seg.Width + 0.35f, outlineColor, seg.Rear, seg.Front);
                drawArea.DrawLine(seg.Width, vehicleColor, seg.Rear, seg.Front);
                DrawBoundary(drawArea, seg.BoundaryLocation, seg.BoundaryAngle, seg.Width + 0.35f, outlineColor);
            }

            DrawBoundary(drawArea, geometry.StartBoundaryLocation, geometry.StartBoundaryAngle, 4.0f, outlineColor);
        }

        /// <summary>
        /// Lays the vehicles end to end from the path's first node forward along the main route.
        /// The list is walked from last to first, so the last vehicle sits at the path start and
        /// the first vehicle is furthest along. With listed lengths 20 m and 15 m, the 15 m vehicle
        /// covers 0–15 m and the 20 m vehicle covers 15–35 m.
        /// </summary>
        private CachedConsistGeometry BuildConsistGeometry(TrainpathNode firstNode, ActivityConsistInfo consist)
        {
            if (firstNode == null || consist == null || consist.Vehicles == null) return null;
            var cursor = new PathCursor(routeData, firstNode);
            // Returns null when the first main segment cannot be located, so nothing is drawn or
            // cached.
            if (!cursor.IsValid) return null;

            var result = new CachedConsistGeometry
            {
                SourceConsist = consist,
                StartBoundaryLocation = CloneLocation(firstNode.Location),
                StartBoundaryAngle = firstNode.TrackAngle,
            };

            for (int i = consist.Vehicles.Count - 1; i >= 0; i--)
            {
                var vehicle = consist.Vehicles[i];
                // A vehicle without dimensions takes no track space, so the next vehicle starts
                // where the previous one ended.
                if (vehicle == null || !vehicle.HasDimensions) continue;

                WorldLocation rear = CloneLocation(cursor.Location);
                // If the path runs out or the traveller cannot move, the vehicles placed so far
                // are kept and the rest are dropped.
                if (!cursor.Advance(vehicle.LengthM)) break;
                WorldLocation front = CloneLocation(cursor.Location);
                result.Segments.Add(new VehicleSegment
                {
                    Rear = rear,
                    Front = front,
                    BoundaryLocation = CloneLocation(front),
                    BoundaryAngle = cursor.Angle,
                    Width = vehicle.WidthM,
                });
            }

            return result;
        }

        /// <summary>
        /// Returns the parsed consist, rechecking the file's write time at most once per validation
        /// window. Between rechecks, and whenever the file has vanished or its time cannot be read,
        /// the cached consist is returned. A changed write time triggers a reload through
        /// ActivityConsistInfo.TryLoad.
        /// </summary>
        private ActivityConsistInfo GetOrLoadConsist(Folder folder, string consistId)
        {
            if (folder == null || string.IsNullOrWhiteSpace(folder.Path) || string.IsNullOrWhiteSpace(consistId)) return null;
            string path = System.IO.Path.Combine(folder.Path, "TRAINS", "CONSISTS", consistId + ".con");
            string key = path;
            DateTime now = DateTime.UtcNow;

            if (consistCache.TryGetValue(key, out CachedConsistInfo cached) && cached != null)
            {
                if (now < cached.NextValidationUtc) return cached.Consist;
                // The next recheck is scheduled before the file is touched, so a missing or
                // unreadable file is not retried every frame.
                cached.NextValidationUtc = GetNextValidationUtc(now, key);

                if (!File.Exists(path)) return cached.Consist;
                DateTime writeTime;
                try { writeTime = File.GetLastWriteTimeUtc(path); }
                catch { return cached.Consist; }
                if (writeTime == cached.LastWriteUtc) return cached.Consist;
            }
            else if (!File.Exists(path)) return null;

            var loaded = ActivityConsistInfo.TryLoad(folder, consistId);
            // A failed load returns null, and the old entry, if any, stays in the cache.
            if (loaded == null) return null;
            DateTime loadedWriteTime = DateTime.MinValue;
            // If the write time cannot be read, MinValue is stored, so the next recheck sees a
            // different time and reloads.
            try { loadedWriteTime = File.GetLastWriteTimeUtc(path); } catch { }
            consistCache[key] = new CachedConsistInfo { LastWriteUtc = loadedWriteTime, NextValidationUtc = GetNextValidationUtc(now, key), Consist = loaded };
            return loaded;
        }

        /// <summary>
        /// Gives a recheck delay of 2000 to 4999 ms that depends on the key, which spreads file
        /// checks for many paths across frames. For example, a masked hash of 7001 gives 7001 %
        /// 3000 = 1001, so the delay is 3001 ms.
        /// </summary>
        private static DateTime GetNextValidationUtc(DateTime now, string key)
        {
            // Masking with int.MaxValue clears the sign bit, so the remainder is never negative.
            int hash = StringComparer.OrdinalIgnoreCase.GetHashCode(key ?? string.Empty) & int.MaxValue;
            return now.AddMilliseconds(2000 + (hash % 3000));
        }

        /// <summary>
        /// Forgets every cached path, consist and snapshot, so the next Draw reloads everything
        /// from disk.
        /// </summary>
        public void Clear()
        {
            pathCache.Clear();
            consistCache.Clear();
            snapshotDocument = null;
            snapshotServices.Clear();
            snapshotPathIds.Clear();
            snapshotColors.Clear();
        }

        /// <summary>
        /// Follows the same recheck scheme as GetOrLoadConsist, but for .pat files. A reload parses
        /// a fresh Trainpath and rebuilds its geometry, and the new entry starts with an empty
        /// consist-geometry cache.
        /// </summary>
        private CachedPath GetOrLoadPath(string file)
        {
            if (string.IsNullOrWhiteSpace(file)) return null;
            DateTime now = DateTime.UtcNow;

            if (pathCache.TryGetValue(file, out CachedPath cached) && cached != null)
            {
                if (now < cached.NextValidationUtc) return cached;
                cached.NextValidationUtc = GetNextValidationUtc(now, file);

                if (!File.Exists(file)) return cached;
                DateTime currentWriteTime;
                try { currentWriteTime = File.GetLastWriteTimeUtc(file); }
                catch { return cached; }
                if (cached.LastWriteUtc == currentWriteTime) return cached;
            }
            else if (!File.Exists(file)) return null;

            // The write time is read before parsing, so a file rewritten during the parse still
            // differs at the next recheck.
            DateTime writeTime;
            try { writeTime = File.GetLastWriteTimeUtc(file); }
            catch { return null; }

            try
            {
                var tp = new Trainpath(routeData.TrackDB, routeData.TsectionDat, file);
                cached = new CachedPath
                {
                    LastWriteUtc = writeTime,
                    NextValidationUtc = GetNextValidationUtc(now, file),
                    Trainpath = tp,
                    Geometry = BuildPathGeometry(tp?.FirstNode),
                };
                pathCache[file] = cached;
                return cached;
            }
            catch { pathCache.Remove(file); return null; }
        }

        /// <summary>
        /// Walks the main chain from the first node and turns each main step and siding step into
        /// drawable primitives. Every visited node is collected for its marker. The guards stop the
        /// walk after 100000 steps, so a cyclic node chain cannot hang the loop.
        /// </summary>
        private CachedPathGeometry BuildPathGeometry(TrainpathNode firstNode)
        {
            var result = new CachedPathGeometry();
            if (firstNode == null || routeData == null || routeData.TrackDB == null || routeData.TsectionDat == null) return result;

            var nodes = new List<TrainpathNode>();
            var n = firstNode;
            TrainpathNode sidingNode = null;
            TrainpathNode prevMainNode = null;
            TrainpathNode currentMainNode = null;
            int prevMainTvnIndex = 0;
            nodes.Add(n);
            int guard = 0;

            while (n != null && guard++ < 100000)
            {
                // Once a siding has started, the siding chain advances one step for each main
                // step. When the main walk reaches the siding end, it drains the siding chain to
                // its end.
                if (sidingNode != null)
                {
                    int sidingStepsLeft = n.NodeType == TrainpathNodeType.SidingEnd ? int.MaxValue : 1;
                    int sidingGuard = 0;
                    while (sidingStepsLeft >= 1 && sidingNode != null && sidingGuard++ < 100000)
                    {
                        TrainpathNode next = sidingNode.NextSidingNode;
                        if (next == null) { sidingNode = null; break; }
                        AddPathOnVectorNode(result.Primitives, PathColorRole.Siding, sidingNode, next, sidingNode.NextSidingTvnIndex);
                        nodes.Add(next);
                        sidingNode = next;
                        sidingStepsLeft--;
                    }
                }

                // A node that opens a siding draws that siding's first step right away and
                // remembers where the siding has reached.
                var nextSiding = n.NextSidingNode;
                if (nextSiding != null)
                {
                    AddPathOnVectorNode(result.Primitives, PathColorRole.Siding, n, nextSiding, n.NextSidingTvnIndex);
                    nodes.Add(nextSiding);
                    sidingNode = nextSiding;
                }

                var nextMain = n.NextMainNode;
                if (nextMain == null) break;
                AddPathOnVectorNode(result.Primitives, PathColorRole.Main, n, nextMain, n.NextMainTvnIndex);
                prevMainNode = n;
                currentMainNode = nextMain;
                prevMainTvnIndex = n.NextMainTvnIndex;
                nodes.Add(nextMain);
                n = nextMain;
            }

            // The final main step is also stored separately, so it can be drawn again as the
            // highlighted last section.
            if (prevMainNode != null)
            {
                AddPathOnVectorNode(result.LastPrimitives, PathColorRole.Last, prevMainNode, currentMainNode, prevMainTvnIndex);
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                result.Nodes.Add(new PathNodeMarker { Node = nodes[i] });
            }
            return result;
        }

        /// <summary>
        /// Turns one path step between two nodes into primitives over the sections of the track
        /// vector node tvnIndex. A step that is broken, or whose index is -1, becomes a straight
        /// broken line between the two node locations. Any other index of 0 or less, or outside the
        /// track database, adds nothing.
        /// </summary>
        private void AddPathOnVectorNode(List<PathPrimitive> target, PathColorRole role, TrainpathNode currentNode, TrainpathNode nextNode, int tvnIndex)
        {
            if (target == null || currentNode == null || nextNode == null) return;
            if (currentNode.IsBrokenOffTrack || nextNode.IsBrokenOffTrack || tvnIndex == -1)
            {
                target.Add(new PathPrimitive { Kind = PathPrimitiveKind.Broken, ColorRole = role, Width = 1.0f, Location = CloneLocation(currentNode.Location), EndLocation = CloneLocation(nextNode.Location) });
                return;
            }
            if (tvnIndex <= 0 || routeData.TrackDB.TrackNodes == null || tvnIndex >= routeData.TrackDB.TrackNodes.Length) return;

            TrackNode trackNode = routeData.TrackDB.TrackNodes[tvnIndex];
            if (trackNode == null || trackNode.TrVectorNode == null || trackNode.TrVectorNode.TrVectorSections == null || trackNode.TrVectorNode.TrVectorSections.Length == 0) return;

            TrainpathJunctionNode nextAsJunction = nextNode as TrainpathJunctionNode;
            TrainpathVectorNode nextAsVector = nextNode as TrainpathVectorNode;
            // The defaults cover the whole vector node, from the start of section 0 to the end of
            // the last section. A junction-to-junction step keeps these defaults.
            int startIndex = 0;
            int endIndex = trackNode.TrVectorNode.TrVectorSections.Length - 1;
            float startOffset = 0f;
            float endOffset = -1f;

            // A vector node clips the range at its own section and offset. It clips the start if
            // it lies earlier on the track than the other node, and the end otherwise.
            if (currentNode is TrainpathJunctionNode)
            {
                if (nextAsVector != null)
                {
                    if (nextAsVector.IsEarlierOnTrackThan(currentNode)) { startIndex = nextAsVector.TrackVectorSectionIndex; startOffset = nextAsVector.TrackSectionOffset; }
                    else { endIndex = nextAsVector.TrackVectorSectionIndex; endOffset = nextAsVector.TrackSectionOffset; }
                }
            }
            else
            {
                TrainpathVectorNode currentAsVector = currentNode as TrainpathVectorNode;
                if (currentAsVector == null) return;
                if (nextAsJunction != null)
                {
                    if (currentAsVector.IsEarlierOnTrackThan(nextNode)) { startIndex = currentAsVector.TrackVectorSectionIndex; startOffset = currentAsVector.TrackSectionOffset; }
                    else { endIndex = currentAsVector.TrackVectorSectionIndex; endOffset = currentAsVector.TrackSectionOffset; }
                }
                // Between two vector nodes, the earlier one sets the start and the later one the
                // end, whichever way the path travels.
                if (nextAsVector != null)
                {
                    if (currentAsVector.IsEarlierOnTrackThan(nextAsVector))
                    {
                        startIndex = currentAsVector.TrackVectorSectionIndex;
                        endIndex = nextAsVector.TrackVectorSectionIndex;
                        startOffset = currentAsVector.TrackSectionOffset;
                        endOffset = nextAsVector.TrackSectionOffset;
                    }
                    else
                    {
                        startIndex = nextAsVector.TrackVectorSectionIndex;
                        endIndex = currentAsVector.TrackVectorSectionIndex;
                        startOffset = nextAsVector.TrackSectionOffset;
                        endOffset = currentAsVector.TrackSectionOffset;
                    }
                }
            }

            // An empty or reversed range adds nothing.
            if (startIndex < 0 || endIndex < 0 || startIndex >= trackNode.TrVectorNode.TrVectorSections.Length || endIndex >= trackNode.TrVectorNode.TrVectorSections.Length || startIndex > endIndex) return;
            AddVectorNode(target, role, trackNode, startIndex, endIndex, startOffset, endOffset);
        }

        /// <summary>
        /// Splits a section range into primitives: a partial first section from its start offset,
        /// full middle sections, and a last section up to its stop offset. When start and stop are
        /// the same section, a single primitive runs between the two offsets.
        /// </summary>
        private void AddVectorNode(List<PathPrimitive> target, PathColorRole role, TrackNode tn, int tvsiStart, int tvsiStop, float sectionOffsetStart, float sectionOffsetStop)
        {
            if (tvsiStart == tvsiStop)
            {
                AddTrackSection(target, role, tn.TrVectorNode.TrVectorSections[tvsiStart], sectionOffsetStart, sectionOffsetStop);
                return;
            }

            AddTrackSection(target, role, tn.TrVectorNode.TrVectorSections[tvsiStart], sectionOffsetStart, -1f);
            for (int tvsi = tvsiStart + 1; tvsi <= tvsiStop - 1; tvsi++)
            {
                AddTrackSection(target, role, tn.TrVectorNode.TrVectorSections[tvsi], 0f, -1f);
            }
            AddTrackSection(target, role, tn.TrVectorNode.TrVectorSections[tvsiStop], 0f, sectionOffsetStop);
        }

        /// <summary>
        /// Turns one track vector section into a straight or arc primitive. A stopOffset below zero
        /// means the section runs to its end, and both offsets are metres along the section. The
        /// location's height is set to 0, as the primitive is drawn in plan view.
        /// </summary>
        private void AddTrackSection(List<PathPrimitive> target, PathColorRole role, TrVectorSection tvs, float startOffset, float stopOffset)
        {
            TrackSection section = routeData.TsectionDat.TrackSections.Get(tvs.SectionIndex);
            if (section == null) return;
            WorldLocation location = new WorldLocation(tvs.TileX, tvs.TileZ, tvs.X, 0, tvs.Z);

            if (section.SectionCurve != null)
            {
                float radius = section.SectionCurve.Radius;
                int direction = section.SectionCurve.Angle < 0 ? -1 : 1;
                // For a curve of radius 100 m with stopOffset 50 and startOffset 10, the arc runs
                // from 5.73° to 28.65°, a sweep of 22.92°. The sign follows the curve's turning
                // direction.
                float arcDegrees = stopOffset < 0 ? section.SectionCurve.Angle : direction * MathHelper.ToDegrees(stopOffset / radius);
                float arcOffsetDegrees = direction * MathHelper.ToDegrees(startOffset / radius);
                arcDegrees -= arcOffsetDegrees;
                target.Add(new PathPrimitive { Kind = PathPrimitiveKind.Arc, ColorRole = role, Width = section.SectionSize.Width, Location = location, Radius = radius, Angle = tvs.AY, ArcDegrees = arcDegrees, ArcOffsetDegrees = arcOffsetDegrees });
            }
            else
            {
                // For a 30 m straight with startOffset 10 and no stop offset, the length is 20 m
                // and drawing starts 10 m in.
                float length = stopOffset < 0 ? section.SectionSize.Length : stopOffset;
                length -= startOffset;
                target.Add(new PathPrimitive { Kind = PathPrimitiveKind.Straight, ColorRole = role, Width = section.SectionSize.Width, Location = location, Length = length, Angle = tvs.AY, Offset = startOffset });
            }
        }

        /// <summary>
        /// One drawable piece of a path: a straight, an arc, or a broken link between two node
        /// locations. Its role selects which of the three colour schemes it uses.
        /// </summary>
        private sealed class PathPrimitive
        {
            public PathPrimitiveKind Kind;
            public PathColorRole ColorRole;
            public float Width;
            public WorldLocation Location;
            public WorldLocation EndLocation;
            public float Length;
            public float Angle;
            public float Offset;
            public float Radius;
            public float ArcDegrees;
            public float ArcOffsetDegrees;

            /// <summary>
            /// This renderer passes the same scheme for all three roles, so main, siding and last
            /// pieces of one path share a colour.
            /// </summary>
            public void Draw(DrawArea drawArea, ColorScheme main, ColorScheme siding, ColorScheme last)
            {
                ColorScheme color = ColorRole == PathColorRole.Siding ? siding : (ColorRole == PathColorRole.Last ? last : main);
                if (color == null) return;
                switch (Kind)
                {
                    case PathPrimitiveKind.Straight:
                        drawArea.DrawLine(Width, color.TrackStraight, Location, Length, Angle, Offset);
                        break;
                    case PathPrimitiveKind.Arc:
                        drawArea.DrawArc(Width, color.TrackCurved, Location, Radius, Angle, ArcDegrees, ArcOffsetDegrees);
                        break;
                    case PathPrimitiveKind.Broken:
                        drawArea.DrawLine(Width, color.BrokenPath, Location, EndLocation);
                        break;
                }
            }
        }

        /// <summary>
        /// Marks one path node with a texture chosen by node type; broken nodes also get a crossed
        /// ring on top.
        /// </summary>
        private sealed class PathNodeMarker
        {
            public TrainpathNode Node;

            public void Draw(DrawArea drawArea, ColorScheme main, ColorScheme siding, ColorScheme last, bool isLast)
            {
                if (Node == null || main == null || siding == null || last == null) return;
                float trackAngle = Node.TrackAngle;
                Color mainColor = isLast ? last.TrackStraight : main.TrackStraight;
                Color sidingColor = siding.TrackStraight;
                Color brokenColor = main.BrokenNode;

                switch (Node.NodeType)
                {
                    case TrainpathNodeType.Start:
                        drawArea.DrawTexture(Node.Location, "pathStart", 7f, 7, 24, mainColor);
                        break;
                    case TrainpathNodeType.End:
                        drawArea.DrawTexture(Node.Location, "pathEnd", 7f, 7, 24, mainColor);
                        break;
                    case TrainpathNodeType.Reverse:
                        drawArea.DrawTexture(Node.Location, "pathReverse", 7f, 7, 24, mainColor, trackAngle);
                        break;
                    case TrainpathNodeType.Stop:
                        drawArea.DrawTexture(Node.Location, "pathWait", 7f, 7, 24, mainColor);
                        break;
                    case TrainpathNodeType.Temporary:
                        drawArea.DrawTexture(Node.Location, "crossedRing", 7f, 7, 24, brokenColor);
                        break;
                    default:
                        // A plain node that continues only into a siding, or is broken, takes the
                        // siding colour.
                        bool opensIntoSiding = Node.NextMainNode == null && (Node.NextSidingNode != null || Node.IsBroken);
                        drawArea.DrawTexture(Node.Location, "pathNormal", 7f, 7, 24, opensIntoSiding ? sidingColor : mainColor, trackAngle);
                        break;
                }
                if (Node.IsBroken) drawArea.DrawTexture(Node.Location, "crossedRing", 7f, 7, 24, brokenColor);
            }
        }

        /// <summary>
        /// Holds one path's primitives and node markers, built once per loaded file and drawn each
        /// frame.
        /// </summary>
        private sealed class CachedPathGeometry
        {
            public readonly List<PathPrimitive> Primitives = new List<PathPrimitive>();
            public readonly List<PathPrimitive> LastPrimitives = new List<PathPrimitive>();
            public readonly List<PathNodeMarker> Nodes = new List<PathNodeMarker>();

            public void Draw(DrawArea drawArea, ColorScheme color)
            {
                if (drawArea == null || color == null) return;
                for (int i = 0; i < Primitives.Count; i++) Primitives[i].Draw(drawArea, color, color, color);
                // The highlightLastPathSection setting redraws the last main step on top and flags
                // the final node marker as last.
                if (Properties.Settings.Default.highlightLastPathSection)
                {
                    for (int i = 0; i < LastPrimitives.Count; i++) LastPrimitives[i].Draw(drawArea, color, color, color);
                }
                int lastIndex = Nodes.Count - 1;
                for (int i = 0; i < Nodes.Count; i++) Nodes[i].Draw(drawArea, color, color, color, Properties.Settings.Default.highlightLastPathSection && i == lastIndex);
            }
        }

        /// <summary>
        /// One vehicle's span along the track, plus the cross line drawn at its front end.
        /// </summary>
        private sealed class VehicleSegment
        {
            public WorldLocation Rear;
            public WorldLocation Front;
            public WorldLocation BoundaryLocation;
            public float BoundaryAngle;
            public float Width;
        }

        /// <summary>
        /// Vehicle spans built for one consist on one path. SourceConsist lets DrawConsist spot a
        /// reloaded consist object.
        /// </summary>
        private sealed class CachedConsistGeometry
        {
            public ActivityConsistInfo SourceConsist;
            public WorldLocation StartBoundaryLocation;
            public float StartBoundaryAngle;
            public readonly List<VehicleSegment> Segments = new List<VehicleSegment>();
        }

        private sealed class CachedPath
        {
            public DateTime LastWriteUtc;
            public DateTime NextValidationUtc;
            public Trainpath Trainpath;
            public CachedPathGeometry Geometry;
            /// <summary>
            /// Consist geometry depends on the path, so it lives in the path entry and is discarded
            /// whenever the path reloads.
            /// </summary>
            public readonly Dictionary<string, CachedConsistGeometry> Consists = new Dictionary<string, CachedConsistGeometry>(StringComparer.OrdinalIgnoreCase);
        }

        private sealed class CachedConsistInfo
        {
            public DateTime LastWriteUtc;
            public DateTime NextValidationUtc;
            public ActivityConsistInfo Consist;
        }

        /// <summary>
        /// Moves a traveller along the path's main chain one node-to-node segment at a time. It
        /// reports the current location and heading for consist placement.
        /// </summary>
        private sealed class PathCursor
        {
            private readonly RouteData routeData;
            private TrainpathNode fromNode;
            private TrainpathNode toNode;
            private Traveller traveller;
            private float remainingInSegment;

            public bool IsValid { get; private set; }
            public WorldLocation Location { get { return traveller != null ? traveller.WorldLocation : WorldLocation.None; } }
            public float Angle { get { return traveller != null ? traveller.RotY : 0f; } }

            public PathCursor(RouteData routeData, TrainpathNode startNode)
            {
                this.routeData = routeData;
                fromNode = startNode;
                // The cursor is invalid from the start when the first main segment cannot be
                // prepared.
                IsValid = PrepareSegment();
            }

            /// <summary>
            /// Moves distanceM metres along the main route, crossing into later segments as needed.
            /// It returns false if the path ends, a segment cannot be prepared, or the traveller
            /// reports more than 0.05 m of movement it could not do. The 0.02 m allowance lets a
            /// move that overshoots the segment end by rounding finish inside the current segment.
            /// </summary>
            public bool Advance(float distanceM)
            {
                if (!IsValid || traveller == null || distanceM < 0) return false;
                float remaining = distanceM;
                int guard = 0;
                // The guard caps one call at 1000 loop passes, each ending in a new segment.
                while (remaining > 0.001f && guard++ < 1000)
                {
                    if (remaining <= remainingInSegment + 0.02f)
                    {
                        if (Math.Abs(traveller.Move(remaining)) > 0.05f) return false;
                        remainingInSegment = Math.Max(0f, remainingInSegment - remaining);
                        return true;
                    }

                    if (remainingInSegment > 0.001f)
                    {
                        if (Math.Abs(traveller.Move(remainingInSegment)) > 0.05f) return false;
                        remaining -= remainingInSegment;
                    }

                    // The segment's end node becomes the start of the next segment.
                    fromNode = toNode;
                    if (!PrepareSegment()) { IsValid = false; return false; }
                }
                return remaining <= 0.001f;
            }

            /// <summary>
            /// Places a traveller at fromNode on the track node of its next main step and measures
            /// the distance to toNode in both directions. The shorter non-negative distance decides
            /// the direction of travel, and the amount left in the segment is set to that distance.
            /// A negative distance is taken to mean the node cannot be reached that way; if neither
            /// direction reaches it, or any step throws, the segment is invalid.
            /// </summary>
            private bool PrepareSegment()
            {
                traveller = null;
                remainingInSegment = 0f;
                if (routeData == null || routeData.TrackDB == null || routeData.TsectionDat == null || fromNode == null) return false;

                toNode = fromNode.NextMainNode;
                if (toNode == null || fromNode.NextMainTvnIndex <= 0) return false;
                if (fromNode.NextMainTvnIndex >= routeData.TrackDB.TrackNodes.Length) return false;
                TrackNode trackNode = routeData.TrackDB.TrackNodes[fromNode.NextMainTvnIndex];
                if (trackNode == null || trackNode.TrVectorNode == null) return false;

                try
                {
                    var forwardTraveller = new Traveller(
                        routeData.TsectionDat, routeData.TrackDB.TrackNodes, trackNode,
                        fromNode.Location.TileX, fromNode.Location.TileZ,
                        fromNode.Location.Location.X, fromNode.Location.Location.Z,
                        Traveller.TravellerDirection.Forward);
                    float forwardDistance = forwardTraveller.DistanceTo(trackNode,
                        toNode.Location.TileX, toNode.Location.TileZ,
                        toNode.Location.Location.X, toNode.Location.Location.Y, toNode.Location.Location.Z);

                    var backwardTraveller = new Traveller(forwardTraveller, Traveller.TravellerDirection.Backward);
                    float backwardDistance = backwardTraveller.DistanceTo(trackNode,
                        toNode.Location.TileX, toNode.Location.TileZ,
                        toNode.Location.Location.X, toNode.Location.Location.Y, toNode.Location.Location.Z);

                    if (forwardDistance >= 0 && (backwardDistance < 0 || forwardDistance <= backwardDistance))
                    {
                        traveller = forwardTraveller;
                        remainingInSegment = forwardDistance;
                    }
                    else if (backwardDistance >= 0)
                    {
                        traveller = backwardTraveller;
                        remainingInSegment = backwardDistance;
                    }
                    else return false;

                    return remainingInSegment >= 0f;
                }
                catch { return false; }
            }
        }

        /// <summary>
        /// Builds a new WorldLocation from the tile and XYZ values. The None value is returned
        /// unchanged, so callers can still compare against it.
        /// </summary>
        private static WorldLocation CloneLocation(WorldLocation location)
        {
            if (location == WorldLocation.None) return WorldLocation.None;
            return new WorldLocation(location.TileX, location.TileZ, location.Location.X, location.Location.Y, location.Location.Z);
        }

        /// <summary>
        /// Draws a thin cross line, width long and 0.15 thick, at right angles to the track
        /// heading. The -width/2 offset centres it on the location.
        /// </summary>
        private static void DrawBoundary(DrawArea drawArea, WorldLocation location, float angle, float width, Color color)
        {
            if (location == WorldLocation.None) return;
            drawArea.DrawLine(0.15f, color, location, width, angle + MathHelper.PiOver2, -width / 2);
        }

        private enum PathPrimitiveKind { Straight, Arc, Broken }
        private enum PathColorRole { Main, Siding, Last }
    }
}
