/*
 * Resolves which track-database level-crossing items belong to one physical crossing, and manages
 * restricted speed zones and the event list of the activity being edited. Crossing resolution
 * reads world files around the selected item and merges item groups that overlap or lie within 30
 * m of each other; the result is cached under every member id. Speed-zone editing is a
 * click-driven state machine kept in restrictedSpeedPlacementStage, fed by
 * HandleRestrictedSpeedZoneMapClick and reset by CancelRestrictedSpeedZonePlacement. Drawing turns
 * each zone into a polyline traced along the track and caches it per zone object. Most entry
 * points first cancel the other pending map modes, so only one placement or selection mode is live
 * at a time.
 */
using Microsoft.Xna.Framework;
using NORVELIN.Common;
using NORVELIN.TrackViewer.ActivityEditing;
using NORVELIN.TrackViewer.Drawing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed partial class ActivityEditorController
    {
        /// <summary>
        /// Returns the sorted, distinct ids of every level-crossing item that belongs to the same
        /// physical crossing as selectedId, or an empty array when selectedId is not a
        /// level-crossing item. When the world files cannot be read or list no matching group, the
        /// result is just { selectedId }.
        /// </summary>
        private int[] ResolvePhysicalLevelCrossingIds(int selectedId)
        {
            int[] cached;
            // Every resolved group, including single-id results, is cached under each of its
            // members, so selecting any of them later returns the same array without reading world
            // files again.
            if (failedLevelCrossingGroupCache.TryGetValue(selectedId, out cached))
                return cached;

            // Invalid ids are not cached and return a fresh empty array each time.
            if (!IsValidLevelCrossingId(selectedId))
                return new int[0];

            Norvelin.Formats.Msts.LevelCrItem selectedCrossing = trackViewer.RouteData.TrackDB.TrItemTable[selectedId] as Norvelin.Formats.Msts.LevelCrItem;
            // Without a route path, world files cannot be located, so the selected id stands
            // alone.
            if (selectedCrossing == null || trackViewer.CurrentRoute == null || String.IsNullOrEmpty(trackViewer.CurrentRoute.Path))
                return CacheFailedLevelCrossingGroup(new[] { selectedId });

            string worldPath = Path.Combine(trackViewer.CurrentRoute.Path, "WORLD");
            if (!Directory.Exists(worldPath))
                return CacheFailedLevelCrossingGroup(new[] { selectedId });

            List<int[]> groups = new List<int[]>();
            // Only the Tr_Worldfile token is requested from the world-file reader.
            List<Norvelin.Parsers.Msts.TokenID> tokens = new List<Norvelin.Parsers.Msts.TokenID>
            {
                Norvelin.Parsers.Msts.TokenID.Tr_Worldfile
            };

            // Scans the 3 x 3 block of tiles centred on the crossing's own tile, so crossing
            // objects in a neighbouring tile's world file are also found.
            for (int tileOffsetX = -1; tileOffsetX <= 1; tileOffsetX++)
            {
                for (int tileOffsetZ = -1; tileOffsetZ <= 1; tileOffsetZ++)
                {
                    // For a crossing on tile X = -5, Z = 12 and offsets 0, 0 this reads
                    // "w-000005+000012.w" from the WORLD folder.
                    string filePath = Path.Combine(
                        worldPath,
                        BuildWorldFileName(selectedCrossing.TileX + tileOffsetX, selectedCrossing.TileZ + tileOffsetZ));

                    if (!File.Exists(filePath))
                        continue;

                    // A file that fails to load is logged and skipped, so one bad tile does not
                    // stop the other eight from being searched.
                    try
                    {
                        Norvelin.Formats.Msts.WorldFile worldFile = new Norvelin.Formats.Msts.WorldFile(filePath, tokens);
                        foreach (Norvelin.Formats.Msts.WorldObject worldObject in worldFile.Tr_Worldfile)
                        {
                            Norvelin.Formats.Msts.LevelCrossingObj levelCrossing = worldObject as Norvelin.Formats.Msts.LevelCrossingObj;
                            if (levelCrossing == null || levelCrossing.trItemIDList == null)
                                continue;

                            // Keeps entries with db equal to 0 whose dbID is a valid
                            // level-crossing item, then de-duplicates and sorts so each world
                            // object gives one ordered id set.
                            int[] ids = levelCrossing.trItemIDList
                                .Where(item => item != null && item.db == 0 && IsValidLevelCrossingId(item.dbID))
                                .Select(item => item.dbID)
                                .Distinct()
                                .OrderBy(id => id)
                                .ToArray();

                            if (ids.Length > 0)
                                groups.Add(ids);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Activity Editor could not read level-crossing group from {0}: {1}", filePath, ex.Message);
                    }
                }
            }

            // Only the first group that contains selectedId seeds the merge; other groups holding
            // it are picked up by the overlap test below.
            int[] selectedGroup = groups.FirstOrDefault(group => group.Contains(selectedId));
            if (selectedGroup == null || selectedGroup.Length == 0)
                return CacheFailedLevelCrossingGroup(new[] { selectedId });

            HashSet<int> resolvedIds = new HashSet<int>(selectedGroup);
            List<int[]> resolvedGroups = new List<int[]> { selectedGroup };
            bool changed;
            // Grows the result to a fixed point: a candidate joins when it shares an id with, or
            // is paired by distance with, any group already joined, and the pass repeats while
            // anything was added. Example: groups {3,4}, {4,9} and {12,13} with 12 and 13 near 3
            // and 9 resolve from 3 to {3,4,9,12,13} over two passes.
            do
            {
                changed = false;
                foreach (int[] candidate in groups)
                {
                    // List.Contains compares array references, which is enough because each group
                    // array is added to groups once.
                    if (resolvedGroups.Contains(candidate))
                        continue;

                    if (!resolvedGroups.Any(group =>
                        group.Intersect(candidate).Any() || ArePairedLevelCrossingGroups(group, candidate)))
                    {
                        continue;
                    }

                    resolvedGroups.Add(candidate);
                    foreach (int id in candidate)
                        resolvedIds.Add(id);
                    changed = true;
                }
            }
            while (changed);

            // The merged ids are sorted and stored under every member here, not only on the
            // single-id paths.
            return CacheFailedLevelCrossingGroup(resolvedIds.ToArray());
        }

        /// <summary>
        /// Two groups count as the same crossing only when they are non-empty, equal in size, and
        /// every id in each has at least one id in the other within 30 m in the ground plane. A
        /// member of the group being checked with no location makes the pair fail; a partner with
        /// no location is just skipped.
        /// </summary>
        private bool ArePairedLevelCrossingGroups(int[] first, int[] second)
        {
            if (first == null || second == null || first.Length == 0 || second.Length == 0)
                return false;
            if (first.Length != second.Length)
                return false;

            // Compared against the squared distance to avoid a square root; 30 m gives 900.
            const float maxDistanceSquared = 30f * 30f;
            foreach (int id in first)
            {
                if (!TryGetLevelCrossingLocation(id, out WorldLocation firstLocation))
                    return false;

                bool foundNearbyMatch = false;
                foreach (int otherId in second)
                {
                    if (!TryGetLevelCrossingLocation(otherId, out WorldLocation secondLocation))
                        continue;
                    if (WorldLocation.GetDistanceSquared2D(ref firstLocation, ref secondLocation) > maxDistanceSquared)
                        continue;

                    foundNearbyMatch = true;
                    break;
                }

                if (!foundNearbyMatch)
                    return false;
            }

            // The second pass mirrors the first, so a one-sided match such as {A,B} against {C,D}
            // with C near both A and B but D near neither is rejected.
            foreach (int id in second)
            {
                if (!TryGetLevelCrossingLocation(id, out WorldLocation secondLocation))
                    return false;

                bool foundNearbyMatch = false;
                foreach (int otherId in first)
                {
                    if (!TryGetLevelCrossingLocation(otherId, out WorldLocation firstLocation))
                        continue;
                    if (WorldLocation.GetDistanceSquared2D(ref firstLocation, ref secondLocation) > maxDistanceSquared)
                        continue;

                    foundNearbyMatch = true;
                    break;
                }

                if (!foundNearbyMatch)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a WorldLocation from a crossing item's tile and X, Y, Z; on failure location
        /// stays WorldLocation.None and false is returned.
        /// </summary>
        private bool TryGetLevelCrossingLocation(int id, out WorldLocation location)
        {
            location = WorldLocation.None;
            if (!IsValidLevelCrossingId(id))
                return false;

            Norvelin.Formats.Msts.LevelCrItem crossing = trackViewer.RouteData.TrackDB.TrItemTable[id] as Norvelin.Formats.Msts.LevelCrItem;
            if (crossing == null)
                return false;

            location = new WorldLocation(
                crossing.TileX,
                crossing.TileZ,
                crossing.X,
                crossing.Y,
                crossing.Z);
            return true;
        }

        /// <summary>
        /// Normalises the ids to a sorted, distinct array and stores that same array in the cache
        /// under each id; null or empty input stores nothing and returns an empty array.
        /// </summary>
        private int[] CacheFailedLevelCrossingGroup(int[] ids)
        {
            int[] group = ids == null || ids.Length == 0
                ? new int[0]
                : ids.Distinct().OrderBy(id => id).ToArray();
            foreach (int id in group)
                failedLevelCrossingGroupCache[id] = group;
            return group;
        }

        /// <summary>
        /// Builds a world file name from a sign and a six-digit magnitude for each tile coordinate,
        /// X first then Z.
        /// </summary>
        private static string BuildWorldFileName(int tileX, int tileZ)
        {
            return "w" + FormatWorldTileCoordinate(tileX) + FormatWorldTileCoordinate(tileZ) + ".w";
        }

        /// <summary>
        /// The sign is written explicitly for zero and positives, so 0 becomes "+000000" and -37
        /// becomes "-000037".
        /// </summary>
        private static string FormatWorldTileCoordinate(int value)
        {
            string sign = value < 0 ? "-" : "+";
            if (value < 0)
                value = -value;
            return sign + value.ToString("000000");
        }

        /// <summary>
        /// True only when the route's item table is loaded, the id is inside it, and the entry
        /// there is a LevelCrItem; this guard comes first wherever TrItemTable is indexed in this
        /// code.
        /// </summary>
        private bool IsValidLevelCrossingId(int id)
        {
            return id >= 0
                && trackViewer.RouteData != null
                && trackViewer.RouteData.TrackDB != null
                && trackViewer.RouteData.TrackDB.TrItemTable != null
                && id < trackViewer.RouteData.TrackDB.TrItemTable.Count()
                && trackViewer.RouteData.TrackDB.TrItemTable[id] is Norvelin.Formats.Msts.LevelCrItem;
        }

        /// <summary>
        /// Opens the restricted speed zone window, or brings back the existing one, after ending
        /// every other pending map mode so clicks are not claimed by two modes.
        /// </summary>
        public void EditRestrictedSpeedZones()
        {
            if (!CanEditRestrictedSpeedZones)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Restricted speed zones can currently be edited only in a new activity created by this editor."),
                    TrackViewer.catalog.GetString("Activity Editor - restricted speed zones"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);

            // If reusing the stored window throws, the reference is dropped and a new window is
            // created below.
            if (restrictedSpeedZoneWindow != null)
            {
                try
                {
                    restrictedSpeedZoneWindow.Show();
                    restrictedSpeedZoneWindow.Activate();
                    restrictedSpeedZoneWindow.RefreshZones();
                    return;
                }
                catch
                {
                    restrictedSpeedZoneWindow = null;
                }
            }

            restrictedSpeedZoneWindow = new ActivityRestrictedSpeedZoneWindow(this);
            restrictedSpeedZoneWindow.Show();
            restrictedSpeedZoneWindow.Activate();
        }

        /// <summary>
        /// Only clears the field when the closing window is the one stored, then cancels any
        /// pending placement so a move in progress is restored.
        /// </summary>
        internal void RestrictedSpeedZoneWindowClosed(ActivityRestrictedSpeedZoneWindow window)
        {
            if (ReferenceEquals(restrictedSpeedZoneWindow, window))
                restrictedSpeedZoneWindow = null;

            CancelRestrictedSpeedZonePlacement();
        }

        /// <summary>
        /// Starts recording a new zone: the values chosen in the window are kept until the second
        /// click creates the zone. Example: speed 0, warning -50 and a blank location become 1
        /// km/h, 0 m and "default".
        /// </summary>
        internal void BeginRestrictedSpeedZonePlacement(int speedKph, int warningDistanceM, string location)
        {
            if (!CanEditRestrictedSpeedZones)
                return;

            // Cancelling the speed-zone placement first restores any point that was being moved
            // before the new placement starts.
            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);

            restrictedSpeedKph = Math.Max(1, speedKph);
            restrictedSpeedWarningM = Math.Max(0, warningDistanceM);
            restrictedSpeedLocation = String.IsNullOrWhiteSpace(location) ? "default" : location;
            // Clears a start point left over from an earlier placement so the end click cannot
            // pair with it.
            restrictedSpeedStart = null;
            restrictedSpeedPlacementStage = 1; // 1 = next clicked point starts the zone. 2 = next clicked point ends it.
            // Stage 1 is pushed to the window so its status matches the controller.
            if (restrictedSpeedZoneWindow != null)
                restrictedSpeedZoneWindow.SetPlacementStatus(1);
        }

        /// <summary>
        /// Enters stage 3 to move a zone's start or stage 4 to move its end; an index outside the
        /// list does nothing.
        /// </summary>
        internal void BeginMoveRestrictedSpeedZonePoint(int index, bool moveStart)
        {
            ActivityRestrictedSpeedZoneInfo zone = GetRestrictedSpeedZone(index);
            if (zone == null)
                return;

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);

            // Keeps a copy of the point being replaced so CancelRestrictedSpeedZonePlacement can
            // put it back.
            ActivityTrackPosition current = moveStart ? zone.Start : zone.End;
            restrictedSpeedMoveIndex = index;
            restrictedSpeedMoveStart = moveStart;
            // When the point was null there is nothing to restore, and a later cancel leaves the
            // zone as it is.
            restrictedSpeedMoveOriginalPosition = current == null ? null : current.Clone();
            restrictedSpeedPlacementStage = moveStart ? 3 : 4;
            if (restrictedSpeedZoneWindow != null)
            {
                restrictedSpeedZoneWindow.SetPlacementStatus(restrictedSpeedPlacementStage);
                restrictedSpeedZoneWindow.Activate();
            }
        }

        /// <summary>
        /// Ends every speed-zone mode and returns to stage 0; during a move the saved original
        /// point is written back onto the zone at restrictedSpeedMoveIndex, as long as that index
        /// is still in range.
        /// </summary>
        internal void CancelRestrictedSpeedZonePlacement()
        {
            if (restrictedSpeedMoveIndex >= 0 && restrictedSpeedMoveOriginalPosition != null)
            {
                ActivityRestrictedSpeedZoneInfo zone = GetRestrictedSpeedZone(restrictedSpeedMoveIndex);
                if (zone != null)
                {
                    // A clone is restored, so the stored original never becomes shared with the
                    // zone.
                    if (restrictedSpeedMoveStart)
                        zone.Start = restrictedSpeedMoveOriginalPosition.Clone();
                    else
                        zone.End = restrictedSpeedMoveOriginalPosition.Clone();
                }
            }

            restrictedSpeedPlacementStage = 0;
            restrictedSpeedStart = null;
            restrictedSpeedMoveIndex = -1;
            restrictedSpeedMoveStart = false;
            restrictedSpeedMoveOriginalPosition = null;
            if (restrictedSpeedZoneWindow != null)
                restrictedSpeedZoneWindow.SetPlacementStatus(0);
        }

        /// <summary>
        /// Turns a map click into a track position and advances the placement stage: stages 3 and 4
        /// replace the moved point, stage 1 records the start, and stage 2 adds the finished zone.
        /// </summary>
        internal void HandleRestrictedSpeedZoneMapClick()
        {
            if (!IsRestrictedSpeedZonePlacementActive || CurrentActivity == null || trackViewer.DrawTrackDB == null)
                return;

            CloseToMouseTrack closestTrack = trackViewer.DrawTrackDB.ClosestRailTrack;
            if (closestTrack == null || closestTrack.TrackNode == null)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Click closer to the railway track."),
                    TrackViewer.catalog.GetString("Activity Editor - restricted speed zone"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // The nearest-track distance is compared squared, so the limit of 50 is checked as
            // 2500.
            const float maxClickDistance = 50f;
            if (closestTrack.ClosestMouseDistanceSquared > maxClickDistance * maxClickDistance)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Click closer to the railway track."),
                    TrackViewer.catalog.GetString("Activity Editor - restricted speed zone"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            uint trackNodeIndex = closestTrack.TrackNode.Index;
            int vectorSectionIndex = closestTrack.TrackVectorSectionIndex;
            float distanceAlongTrack = closestTrack.DistanceAlongTrack;
            // Snaps the click to the track by node, vector section and distance along it, so the
            // stored point lies on the rails.
            WorldLocation locationOnTrack = trackViewer.DrawTrackDB.FindLocation(trackNodeIndex, vectorSectionIndex, distanceAlongTrack, true);
            if (locationOnTrack == WorldLocation.None)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Could not determine the position on the track."),
                    TrackViewer.catalog.GetString("Activity Editor - restricted speed zone"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // Only tile and X, Z are kept; the height is dropped from the stored position.
            ActivityTrackPosition position = new ActivityTrackPosition(
                locationOnTrack.TileX,
                locationOnTrack.TileZ,
                locationOnTrack.Location.X,
                locationOnTrack.Location.Z);

            // Move stages are checked first, and they also need a valid move index.
            if ((restrictedSpeedPlacementStage == 3 || restrictedSpeedPlacementStage == 4) && restrictedSpeedMoveIndex >= 0)
            {
                // If the zone was removed during the move, the placement is cancelled instead of
                // writing to another zone.
                ActivityRestrictedSpeedZoneInfo zone = GetRestrictedSpeedZone(restrictedSpeedMoveIndex);
                if (zone == null)
                {
                    CancelRestrictedSpeedZonePlacement();
                    return;
                }

                if (restrictedSpeedMoveStart)
                    zone.Start = position;
                else
                    zone.End = position;

                CurrentActivity.IsDirty = true;
                // Clearing the saved original means a later cancel will not undo the move just
                // committed.
                restrictedSpeedMoveOriginalPosition = null;
                restrictedSpeedPlacementStage = 0;
                restrictedSpeedMoveIndex = -1;
                restrictedSpeedMoveStart = false;
                if (restrictedSpeedZoneWindow != null)
                {
                    restrictedSpeedZoneWindow.RefreshZones();
                    restrictedSpeedZoneWindow.SetPlacementStatus(0);
                    restrictedSpeedZoneWindow.Activate();
                }
                RefreshUi();
            }
            else if (restrictedSpeedPlacementStage == 1)
            {
                // The start click adds nothing to the activity; it only moves to stage 2 and is
                // drawn as a yellow marker.
                restrictedSpeedStart = position;
                restrictedSpeedPlacementStage = 2;
                if (restrictedSpeedZoneWindow != null)
                    restrictedSpeedZoneWindow.SetPlacementStatus(2);
            }
            else if (restrictedSpeedPlacementStage == 2 && restrictedSpeedStart != null)
            {
                // The start is cloned so the new zone does not share the pending start object,
                // which is cleared just after.
                CurrentActivity.RestrictedSpeedZones.Add(new ActivityRestrictedSpeedZoneInfo
                {
                    Start = restrictedSpeedStart.Clone(),
                    End = position,
                    SpeedKph = restrictedSpeedKph,
                    WarningDistanceM = restrictedSpeedWarningM,
                    Location = restrictedSpeedLocation
                });
                CurrentActivity.IsDirty = true;
                restrictedSpeedPlacementStage = 0;
                restrictedSpeedStart = null;
                if (restrictedSpeedZoneWindow != null)
                {
                    restrictedSpeedZoneWindow.RefreshZones();
                    restrictedSpeedZoneWindow.SetPlacementStatus(0);
                    restrictedSpeedZoneWindow.Activate();
                }
                RefreshUi();
            }
        }

        /// <summary>
        /// Returns the zone at index, or null when there is no activity, no zone list, or the index
        /// is out of range; callers rely on the null to skip work.
        /// </summary>
        internal ActivityRestrictedSpeedZoneInfo GetRestrictedSpeedZone(int index)
        {
            if (CurrentActivity == null || CurrentActivity.RestrictedSpeedZones == null)
                return null;

            if (index < 0 || index >= CurrentActivity.RestrictedSpeedZones.Count)
                return null;

            return CurrentActivity.RestrictedSpeedZones[index];
        }

        /// <summary>
        /// Changes a zone's speed, warning distance and location with the same limits as placement:
        /// speed at least 1, warning at least 0, blank location becomes "default".
        /// </summary>
        internal void UpdateRestrictedSpeedZone(int index, int speedKph, int warningDistanceM, string location)
        {
            ActivityRestrictedSpeedZoneInfo zone = GetRestrictedSpeedZone(index);
            if (zone == null)
                return;

            zone.SpeedKph = Math.Max(1, speedKph);
            zone.WarningDistanceM = Math.Max(0, warningDistanceM);
            zone.Location = String.IsNullOrWhiteSpace(location) ? "default" : location;
            CurrentActivity.IsDirty = true;
            if (restrictedSpeedZoneWindow != null)
                restrictedSpeedZoneWindow.RefreshZones();
            RefreshUi();
        }

        /// <summary>
        /// Removes one zone by index and marks the activity dirty; an out-of-range index changes
        /// nothing.
        /// </summary>
        internal void DeleteRestrictedSpeedZone(int index)
        {
            if (CurrentActivity == null || CurrentActivity.RestrictedSpeedZones == null)
                return;

            if (index < 0 || index >= CurrentActivity.RestrictedSpeedZones.Count)
                return;

            // The list indices shift with the removal, so pending placement modes are ended
            // first, while a move still restores its point onto the zone it started on.
            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CurrentActivity.RestrictedSpeedZones.RemoveAt(index);
            CurrentActivity.IsDirty = true;
            // The window is refreshed after the removal so its list positions match the shifted
            // indices again.
            if (restrictedSpeedZoneWindow != null)
                restrictedSpeedZoneWindow.RefreshZones();
            RefreshUi();
        }

        /// <summary>
        /// Draws each complete zone as a track-following line with markers at both ends, then the
        /// pending start point while stage 2 waits for the end click.
        /// </summary>
        public void DrawRestrictedSpeedZones(DrawArea drawArea)
        {
            if (drawArea == null || CurrentActivity == null || CurrentActivity.RestrictedSpeedZones == null)
                return;

            Color lineColor = new Color(255, 90, 25, 210);
            Color markerColor = Color.Red;
            foreach (ActivityRestrictedSpeedZoneInfo zone in CurrentActivity.RestrictedSpeedZones)
            {
                // Zones missing either end point are skipped rather than drawn partially.
                if (zone == null || zone.Start == null || zone.End == null)
                    continue;

                WorldLocation start = zone.Start.ToWorldLocation();
                WorldLocation end = zone.End.ToWorldLocation();
                // The zone object itself is the cache key, so each zone keeps its own polyline
                // until its endpoints or the route data change.
                DrawRestrictedSpeedTrackSegment(drawArea, start, end, lineColor, zone, restrictedSpeedGeometryCache);
                DrawRestrictedSpeedMarker(drawArea, start, markerColor);
                DrawRestrictedSpeedMarker(drawArea, end, markerColor);
            }

            if (restrictedSpeedPlacementStage == 2 && restrictedSpeedStart != null)
                DrawRestrictedSpeedMarker(drawArea, restrictedSpeedStart.ToWorldLocation(), Color.Yellow);
        }

        /// <summary>
        /// Draws the cached polyline for cacheKey, rebuilding it unless Matches accepts the stored
        /// one for the current route data and endpoints.
        /// </summary>
        private void DrawRestrictedSpeedTrackSegment<TKey>(DrawArea drawArea, WorldLocation start, WorldLocation end, Color color, TKey cacheKey, Dictionary<TKey, CachedTrackPolyline> cache) where TKey : class
        {
            if (cacheKey == null || cache == null)
                return;

            RouteData routeData = trackViewer.RouteData;
            if (routeData == null || routeData.TsectionDat == null || routeData.TrackDB == null || routeData.TrackDB.TrackNodes == null)
                return;

            CachedTrackPolyline polyline;
            // A null entry or one that no longer matches is treated like a missing entry and
            // rebuilt.
            if (!cache.TryGetValue(cacheKey, out polyline) || polyline == null || !polyline.Matches(routeData, start, end))
            {
                polyline = BuildTrackPolyline(routeData, start, end);
                if (polyline == null)
                {
                    // A failed build removes the entry, so the next frame tries again instead of
                    // drawing a stale line.
                    cache.Remove(cacheKey);
                    return;
                }
                cache[cacheKey] = polyline;
            }

            // Consecutive points are joined by lines of width 0.8, so a polyline with a single
            // point draws nothing.
            for (int i = 1; i < polyline.Points.Count; i++)
                drawArea.DrawLine(0.8f, color, polyline.Points[i - 1], polyline.Points[i]);
        }

        /// <summary>
        /// Walks the track from start towards end and samples points along the way; returns null
        /// when end cannot be reached in either direction or the traveller throws.
        /// </summary>
        private static CachedTrackPolyline BuildTrackPolyline(RouteData routeData, WorldLocation start, WorldLocation end)
        {
            try
            {
                // Two travellers start at the same spot facing opposite ways, because the end
                // point may lie on either side of the start.
                Norvelin.Simulation.Traveller forward = new Norvelin.Simulation.Traveller(routeData.TsectionDat, routeData.TrackDB.TrackNodes, start.TileX, start.TileZ, start.Location.X, start.Location.Z, Norvelin.Simulation.Traveller.TravellerDirection.Forward);
                Norvelin.Simulation.Traveller backward = new Norvelin.Simulation.Traveller(routeData.TsectionDat, routeData.TrackDB.TrackNodes, start.TileX, start.TileZ, start.Location.X, start.Location.Z, Norvelin.Simulation.Traveller.TravellerDirection.Backward);
                const float maxSearchDistance = 200000f;
                // DistanceTo is given a height of 0, and a negative result is taken as not reached
                // within the 200 km search limit.
                float forwardDistance = forward.DistanceTo(end.TileX, end.TileZ, end.Location.X, 0f, end.Location.Z, maxSearchDistance);
                float backwardDistance = backward.DistanceTo(end.TileX, end.TileZ, end.Location.X, 0f, end.Location.Z, maxSearchDistance);

                Norvelin.Simulation.Traveller traveller;
                float travelDistance;
                // The shorter reachable direction wins and forward wins a tie. Example: forward
                // 800 and backward -1 picks forward at 800 m; forward -1 and backward 300 picks
                // backward.
                if (forwardDistance >= 0f && (backwardDistance < 0f || forwardDistance <= backwardDistance))
                {
                    traveller = forward;
                    travelDistance = forwardDistance;
                }
                else if (backwardDistance >= 0f)
                {
                    traveller = backward;
                    travelDistance = backwardDistance;
                }
                else
                {
                    return null;
                }

                // The endpoints used for the build are stored so Matches can later detect a moved
                // start or end.
                CachedTrackPolyline polyline = new CachedTrackPolyline
                {
                    RouteData = routeData,
                    StartTileX = start.TileX,
                    StartTileZ = start.TileZ,
                    StartX = start.Location.X,
                    StartZ = start.Location.Z,
                    EndTileX = end.TileX,
                    EndTileZ = end.TileZ,
                    EndX = end.Location.X,
                    EndZ = end.Location.Z
                };
                polyline.Points.Add(CloneWorldLocation(traveller.WorldLocation));
                // A start and end within 1 cm give a single-point polyline.
                if (travelDistance < 0.01f)
                    return polyline;

                const float targetStepCount = 200f;
                // Aims for about 200 samples but keeps each step between 3 and 20 m. Example: 1000
                // m gives 5 m steps; 100 m gives 0.5, raised to 3; 10 km gives 50, lowered to 20.
                float step = Math.Max(3.0f, Math.Min(20f, travelDistance / targetStepCount));
                float remaining = travelDistance;
                // The guard caps the loop at 10000 steps whatever the traveller returns.
                int guard = 0;
                while (remaining > 0.01f && guard++ < 10000)
                {
                    float move = Math.Min(step, remaining);
                    // Move returns the part of the requested distance it could not cover, so delta
                    // is the distance actually travelled in this step.
                    float uncovered = Math.Abs(traveller.Move(move));
                    float delta = move - uncovered;
                    // Stops when the traveller made no progress, which would otherwise add
                    // duplicate points.
                    if (delta <= 0.001f)
                        break;
                    polyline.Points.Add(CloneWorldLocation(traveller.WorldLocation));
                    remaining -= delta;
                    // Movement stops short once part of the step is left uncovered; the point
                    // reached is kept and the walk ends there.
                    if (uncovered > 0.001f)
                        break; // end of constructed track reached
                }
                return polyline;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// WorldLocation.None passes through unchanged; any other value is rebuilt from its tile
        /// and X, Y, Z.
        /// </summary>
        private static WorldLocation CloneWorldLocation(WorldLocation location)
        {
            if (location == WorldLocation.None)
                return WorldLocation.None;
            return new WorldLocation(location.TileX, location.TileZ, location.Location.X, location.Location.Y, location.Location.Z);
        }

        private static void DrawRestrictedSpeedMarker(DrawArea drawArea, WorldLocation location, Color color)
        {
            // Every marker uses the "disc" texture with fixed size arguments, so only the colour
            // tells start and end markers apart from the pending one.
            drawArea.DrawTexture(location, "disc", 6, 6, 14, color);
        }

        /// <summary>
        /// Opens or reuses the event window once events can be edited, first ending the other
        /// pending modes; a stored window that throws on reuse is replaced.
        /// </summary>
        public void ShowEventManager()
        {
            if (!CanEditEvents)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Events can be edited after the player part of the activity is complete."),
                    TrackViewer.catalog.GetString("Activity Editor - events"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);

            if (eventWindow != null)
            {
                try
                {
                    eventWindow.Show();
                    eventWindow.Activate();
                    eventWindow.RefreshEvents();
                    return;
                }
                catch
                {
                    eventWindow = null;
                }
            }

            eventWindow = new ActivityEventWindow(this);
            eventWindow.Show();
            eventWindow.Activate();
        }

        /// <summary>
        /// Closing the event window ends every event-related mode and child window and clears the
        /// selection, so no event placement or wagon or siding selection outlives the window.
        /// </summary>
        internal void ActivityEventWindowClosed(ActivityEventWindow window)
        {
            if (ReferenceEquals(eventWindow, window))
                eventWindow = null;

            CancelEventLocationPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            CancelEventSoundLocationSelection(false);
            CloseEventWorkOrderWindow();
            CloseEventSoundWeatherWindow();
            selectedEventIndex = -1;
            RefreshUi();
        }

        /// <summary>
        /// Holds -1 when no event is selected.
        /// </summary>
        internal int SelectedEventIndexForUi { get { return selectedEventIndex; } }

        /// <summary>
        /// Returns a new array each time, so callers can iterate it while the event list changes.
        /// </summary>
        internal ActivityEventInfo[] GetEventsForUi()
        {
            if (CurrentActivity == null || CurrentActivity.Events == null)
                return new ActivityEventInfo[0];
            return CurrentActivity.Events.ToArray();
        }

        /// <summary>
        /// Returns null for an index outside the event list or when no activity is loaded.
        /// </summary>
        internal ActivityEventInfo GetEventForUi(int index)
        {
            if (CurrentActivity == null || CurrentActivity.Events == null || index < 0 || index >= CurrentActivity.Events.Count)
                return null;
            return CurrentActivity.Events[index];
        }

        internal void SelectEventForUi(int index)
        {
            // An invalid index clears the selection to -1 rather than keeping an out-of-range
            // value.
            selectedEventIndex = GetEventForUi(index) == null ? -1 : index;
        }

        /// <summary>
        /// Adds a new event through the properties dialog; cancelling the dialog or an empty result
        /// adds nothing.
        /// </summary>
        internal void AddEvent()
        {
            if (!CanEditEvents || CurrentActivity == null)
                return;

            CancelEventLocationPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);

            // The draft supplies the id the new event will receive and the name used if the dialog
            // returns a blank one. Example: NextEventId 0 gives id 1, and NextEventId 7 gives id
            // 7.
            ActivityEventInfo draft = new ActivityEventInfo
            {
                Id = Math.Max(1, CurrentActivity.NextEventId),
                Name = TrackViewer.catalog.GetString("New event"),
                ActivationLevel = 1,
                Category = ActivityEventCategory.Time,
                TimeSeconds = 60,
                RadiusM = 20f
            };

            // The dialog gets null as the event, so it starts without any existing event.
            ActivityEventPropertiesWindow propertiesWindow = new ActivityEventPropertiesWindow(CurrentActivity, null);
            if (propertiesWindow.ShowDialog() != DialogResult.OK || propertiesWindow.Result == null)
                return;

            // The dialog's result replaces the draft, but it always takes the draft's id so ids
            // come from NextEventId.
            ActivityEventInfo newEvent = propertiesWindow.Result;
            newEvent.Id = draft.Id;
            if (String.IsNullOrWhiteSpace(newEvent.Name))
                newEvent.Name = draft.Name;
            CurrentActivity.Events.Add(newEvent);
            selectedEventIndex = CurrentActivity.Events.Count - 1;
            // A location event with no position is added at once and map placement starts for it;
            // in that branch NextEventId and the dirty flags are not changed here.
            if (newEvent.Category == ActivityEventCategory.Location && newEvent.Position == null)
            {
                BeginEventLocationPlacement(selectedEventIndex, true);
            }
            else
            {
                // Advances the counter past the id just used, so id 7 leaves NextEventId at 8 or
                // higher.
                CurrentActivity.NextEventId = Math.Max(CurrentActivity.NextEventId, newEvent.Id + 1);
                CurrentActivity.EventsDirty = true;
                CurrentActivity.IsDirty = true;
                if (eventWindow != null)
                    eventWindow.RefreshEvents();
                if (newEvent.HasWorkOrder)
                    ShowEventWorkOrder(selectedEventIndex);
            }

            RefreshUi();
        }

        /// <summary>
        /// Replaces the event at index with the dialog's result, keeping its id, and then starts
        /// placement, refreshes the list or updates the work-order window as the new settings
        /// require.
        /// </summary>
        internal void EditEvent(int index)
        {
            ActivityEventInfo currentEvent = GetEventForUi(index);
            if (currentEvent == null)
                return;

            // Events the dialog cannot edit are refused before any pending mode is cancelled.
            if (!currentEvent.IsBasicEditable)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("This legacy event type is preserved for compatibility, but this editor does not offer detailed editing for it."),
                    TrackViewer.catalog.GetString("Activity Editor - events"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            CancelEventLocationPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);

            // Category and action type are saved before the dialog so the changes can be compared
            // afterwards.
            ActivityEventCategory originalCategory = currentEvent.Category;
            Norvelin.Formats.Msts.EventType originalActionType = currentEvent.ActionType;
            ActivityEventPropertiesWindow propertiesWindow = new ActivityEventPropertiesWindow(CurrentActivity, currentEvent);
            if (propertiesWindow.ShowDialog() != DialogResult.OK || propertiesWindow.Result == null)
                return;

            ActivityEventInfo updatedEvent = propertiesWindow.Result;
            // The edited event is a new object stored in the list slot, so references to the old
            // object no longer point at the list entry.
            updatedEvent.Id = currentEvent.Id;
            CurrentActivity.Events[index] = updatedEvent;
            selectedEventIndex = index;
            CurrentActivity.EventsDirty = true;
            CurrentActivity.IsDirty = true;

            // Switching an event to Location without a position starts placement for the same
            // index, marked as not new.
            if (updatedEvent.Category == ActivityEventCategory.Location && updatedEvent.Position == null)
            {
                BeginEventLocationPlacement(index, false);
            }
            else
            {
                // Leaving the Location category drops the old position so it is not kept on a
                // non-location event.
                if (originalCategory == ActivityEventCategory.Location && updatedEvent.Category != ActivityEventCategory.Location)
                    updatedEvent.Position = null;
                if (eventWindow != null)
                    eventWindow.RefreshEvents();
                if (updatedEvent.HasWorkOrder)
                {
                    // The work order opens again when the event was not an action before, its
                    // action type changed, it has no wagons, or its action needs a siding and none
                    // is set; otherwise an open work-order window for this index only reloads its
                    // data. Example: changing the action type of an action event with wagons
                    // reopens it.
                    bool workOrderMayNeedRefresh = originalCategory != ActivityEventCategory.Action ||
                        originalActionType != updatedEvent.ActionType ||
                        updatedEvent.Wagons.Count == 0 ||
                        (ActivityEventInfo.RequiresSiding(updatedEvent.ActionType) && !updatedEvent.SidingId.HasValue);
                    if (workOrderMayNeedRefresh)
                        ShowEventWorkOrder(index);
                    else if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == index)
                        eventWorkOrderWindow.RefreshData();
                }
                else if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == index)
                {
                    CloseEventWorkOrderWindow();
                }
            }

            // The UI is refreshed on every path past the dialog, including the one that starts
            // location placement.
            RefreshUi();
        }
    }
}
