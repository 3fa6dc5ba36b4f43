/*
 * Handles three activity edits made by clicking the map: no-power zones, failed signals and failed
 * level crossings, each stored in lists on CurrentActivity. A starter method puts the controller
 * into a pick mode through fields such as noPowerZonePlacementStage, failedSignalSelectionActive
 * or failedLevelCrossingSelectionActive. The next map click then goes to the matching
 * Handle...MapClick method, which checks the nearest track point or item and edits the activity's
 * list. It then marks the activity dirty, resets the pick fields and refreshes the optional
 * companion window and the UI. The windows call back by list index through the Get, Update, GoTo
 * and Delete methods, and the Draw methods render the stored state on the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using GNU.Gettext;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using NORVELIN.Common;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Properties;
using NORVELIN.TrackViewer.Track;
using Norvelin.Formats.Msts;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Controls the activity editor.
    /// This is kept in a separate class so that it can be made to differ from the original track viewer in as few files as possible.
    /// </summary>
    sealed partial class ActivityEditorController
    {
        /// <summary>
        /// Takes a map click while a no-power zone pick is running. Stages 3 and 4 move one end of
        /// an existing zone, stage 1 stores the start point, and stage 2 builds a new zone from the
        /// stored start and this point. Any other stage leaves everything unchanged.
        /// </summary>
        internal void HandleNoPowerZoneMapClick()
        {
            // Returns silently when there is no pick, no activity or no drawn track database; the
            // stage is kept, so a later click can still complete the pick.
            if (!IsNoPowerZonePlacementActive || CurrentActivity == null || trackViewer.DrawTrackDB == null)
            {
                return;
            }

            CloseToMouseTrack closestTrack = trackViewer.DrawTrackDB.ClosestRailTrack;
            // The squared mouse distance is compared with 50 * 50 = 2500, so a click more than 50
            // from the nearest rail track gets a hint and the stage stays as it is, letting the
            // user click again.
            if (closestTrack == null || closestTrack.TrackNode == null || closestTrack.ClosestMouseDistanceSquared > 50.0 * 50.0)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Click closer to the railway track."),
                    TrackViewer.catalog.GetString("Activity Editor - no-power zone"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // Turns the spot on the nearest track node into a world location; if that yields
            // WorldLocation.None the click is dropped without a message.
            WorldLocation location = trackViewer.DrawTrackDB.FindLocation(closestTrack.TrackNode.Index, closestTrack.TrackVectorSectionIndex, closestTrack.DistanceAlongTrack, true);
            if (location == WorldLocation.None)
            {
                return;
            }

            // Only tile X/Z and the in-tile X and Z are kept; the height of the location is not
            // stored in the position.
            ActivityTrackPosition position = new ActivityTrackPosition(location.TileX, location.TileZ, location.Location.X, location.Location.Z);

            // Stages 3 and 4 both mean moving an existing zone. If noPowerZoneMoveIndex no longer
            // resolves to a zone, the whole pick is cancelled instead of writing anywhere.
            if ((noPowerZonePlacementStage == 3 || noPowerZonePlacementStage == 4) && noPowerZoneMoveIndex >= 0)
            {
                ActivityNoPowerZoneInfo nz = GetNoPowerZone(noPowerZoneMoveIndex);
                if (nz == null)
                {
                    CancelNoPowerZonePlacement();
                    return;
                }

                // noPowerZoneMoveStart chooses which end is replaced; the other end keeps its
                // stored position.
                if (noPowerZoneMoveStart)
                {
                    nz.Start = position;
                }
                else
                {
                    nz.End = position;
                }

                CurrentActivity.IsDirty = true;
                // After a move, every move field is reset: stage 0 and index -1. With stage 0 none
                // of the three branches here runs, so a further click cannot repeat the move.
                noPowerZoneMoveOriginalPosition = null;
                noPowerZonePlacementStage = 0;
                noPowerZoneMoveIndex = -1;
                noPowerZoneMoveStart = false;
                // The window is optional; when open it reloads its list, shows idle status 0 and
                // takes focus back from the map.
                if (noPowerZoneWindow != null)
                {
                    noPowerZoneWindow.RefreshZones();
                    noPowerZoneWindow.SetPlacementStatus(0);
                    noPowerZoneWindow.Activate();
                }
                RefreshUi();
            }
            else if (noPowerZonePlacementStage == 1)
            {
                // First click of a new zone: the point is only stored and the stage moves to 2.
                // Nothing is added to the activity yet, so it is not marked dirty.
                noPowerZoneStart = position;
                noPowerZonePlacementStage = 2;
                if (noPowerZoneWindow != null)
                {
                    noPowerZoneWindow.SetPlacementStatus(2);
                }
            }
            else if (noPowerZonePlacementStage == 2 && noPowerZoneStart != null)
            {
                // Second click: the zone is built from Clone() of the stored start and this click
                // as its end. Its warning flag, warning distance and direction setting come from
                // the controller fields, not from the window.
                CurrentActivity.NoPowerZones.Add(new ActivityNoPowerZoneInfo
                {
                    Start = noPowerZoneStart.Clone(),
                    End = position,
                    WarningEnabled = noPowerZoneWarningEnabled,
                    WarningDistanceM = noPowerZoneWarningM,
                    Bidirectional = noPowerZoneBidirectional,
                });
                CurrentActivity.IsDirty = true;
                // Resetting the stage to 0 and clearing noPowerZoneStart also stops
                // DrawNoPowerZones from drawing the yellow pending marker.
                noPowerZonePlacementStage = 0;
                noPowerZoneStart = null;
                if (noPowerZoneWindow != null)
                {
                    noPowerZoneWindow.RefreshZones();
                    noPowerZoneWindow.SetPlacementStatus(0);
                    noPowerZoneWindow.Activate();
                }
                RefreshUi();
            }
        }

        /// <summary>
        /// Bounds-checked lookup used by the window and by the move and update paths. It returns
        /// null instead of throwing for a missing activity, a missing list or an index outside
        /// 0..Count-1.
        /// </summary>
        internal ActivityNoPowerZoneInfo GetNoPowerZone(int index)
        {
            if (CurrentActivity == null || CurrentActivity.NoPowerZones == null || index < 0 || index >= CurrentActivity.NoPowerZones.Count)
            {
                return null;
            }
            return CurrentActivity.NoPowerZones[index];
        }

        /// <summary>
        /// Applies the settings edited in the window to one zone by index; an invalid index does
        /// nothing and leaves the dirty flag alone.
        /// </summary>
        internal void UpdateNoPowerZone(int index, bool warningEnabled, int warningDistanceM, bool bidirectional)
        {
            ActivityNoPowerZoneInfo nz = GetNoPowerZone(index);
            if (nz == null)
            {
                return;
            }

            nz.WarningEnabled = warningEnabled;
            // The warning distance is clamped to at least 1: 0 or -20 is stored as 1, while 250
            // stays 250.
            nz.WarningDistanceM = Math.Max(1, warningDistanceM);
            nz.Bidirectional = bidirectional;
            CurrentActivity.IsDirty = true;
            if (noPowerZoneWindow != null)
            {
                noPowerZoneWindow.RefreshZones();
            }
            RefreshUi();
        }

        /// <summary>
        /// Removes a zone by index; an invalid index returns before any placement is cancelled or
        /// the activity is marked dirty.
        /// </summary>
        internal void DeleteNoPowerZone(int index)
        {
            if (CurrentActivity == null || CurrentActivity.NoPowerZones == null || index < 0 || index >= CurrentActivity.NoPowerZones.Count)
            {
                return;
            }

            // RemoveAt shifts the indices of later zones. A pending move would then point at a
            // different zone, so any placement in progress is cancelled first.
            CancelNoPowerZonePlacement();
            CurrentActivity.NoPowerZones.RemoveAt(index);
            CurrentActivity.IsDirty = true;
            if (noPowerZoneWindow != null)
            {
                noPowerZoneWindow.RefreshZones();
            }
            RefreshUi();
        }

        /// <summary>
        /// Draws each stored zone as a coloured track segment with a marker at each end, then the
        /// start point of a zone still being placed. Entries that are null or lack either end are
        /// skipped.
        /// </summary>
        public void DrawNoPowerZones(DrawArea drawArea)
        {
            if (drawArea == null || CurrentActivity == null || CurrentActivity.NoPowerZones == null)
            {
                return;
            }

            // RGBA colour: a mostly opaque blue used for all zone segments.
            Color color = new Color(40, 100, 255, 210);
            foreach (ActivityNoPowerZoneInfo nz in CurrentActivity.NoPowerZones)
            {
                if (nz == null || nz.Start == null || nz.End == null)
                {
                    continue;
                }
                // Reuses the restricted-speed drawing helpers with noPowerGeometryCache as the
                // cache. The start marker is blue and the end marker cyan, so the two ends can be
                // told apart.
                DrawRestrictedSpeedTrackSegment(drawArea, nz.Start.ToWorldLocation(), nz.End.ToWorldLocation(), color, nz, noPowerGeometryCache);
                DrawRestrictedSpeedMarker(drawArea, nz.Start.ToWorldLocation(), Color.Blue);
                DrawRestrictedSpeedMarker(drawArea, nz.End.ToWorldLocation(), Color.Cyan);
            }

            // Only stage 2 has a stored start with no finished zone; that point is drawn yellow.
            if (noPowerZonePlacementStage == 2 && noPowerZoneStart != null)
            {
                DrawRestrictedSpeedMarker(drawArea, noPowerZoneStart.ToWorldLocation(), Color.Yellow);
            }
        }

        /// <summary>
        /// Opens or re-focuses the failed-signal window. First every other pick or placement mode
        /// below is ended, so a stray map click cannot change another part of the activity while
        /// this window is in use.
        /// </summary>
        public void EditFailedSignals()
        {
            if (!CanEditFailedSignals)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Failed signals can currently be edited only in an activity owned by this editor."),
                    TrackViewer.catalog.GetString("Activity Editor - failed signals"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            // An existing window is reused. If any of these calls throws, for example because the
            // form was disposed, the reference is dropped and a fresh window is created below.
            if (failedSignalWindow != null)
            {
                try
                {
                    failedSignalWindow.Show();
                    failedSignalWindow.Activate();
                    failedSignalWindow.RefreshSignals();
                }
                catch
                {
                    failedSignalWindow = null;
                }
            }

            // Reached either with no window at all or after reusing the old one failed.
            if (failedSignalWindow == null)
            {
                failedSignalWindow = new ActivityFailedSignalWindow(this);
                failedSignalWindow.Show();
                failedSignalWindow.Activate();
            }
        }

        /// <summary>
        /// Called when a failed-signal window closes. The reference is cleared only for that same
        /// instance, so a late close of an older window cannot drop a newer one; any pending pick
        /// is cancelled either way.
        /// </summary>
        internal void FailedSignalWindowClosed(ActivityFailedSignalWindow window)
        {
            if (failedSignalWindow == window)
            {
                failedSignalWindow = null;
            }
            CancelFailedSignalSelection();
        }

        /// <summary>
        /// Zero when no activity or no list is loaded, so the window can loop over 0..Count-1 with
        /// GetFailedSignalId.
        /// </summary>
        internal int FailedSignalCount
        {
            get
            {
                return CurrentActivity != null && CurrentActivity.FailedSignalIds != null ? CurrentActivity.FailedSignalIds.Count : 0;
            }
        }

        /// <summary>
        /// Returns -1 for an index outside the list or when there is no list; callers treat a
        /// negative result as no entry. The stored ids are indexes into the track item table, as
        /// checked by IsValidSignalId.
        /// </summary>
        internal int GetFailedSignalId(int index)
        {
            if (CurrentActivity == null || CurrentActivity.FailedSignalIds == null || index < 0 || index >= CurrentActivity.FailedSignalIds.Count)
            {
                return -1;
            }
            return CurrentActivity.FailedSignalIds[index];
        }

        /// <summary>
        /// An entry counts as an interlocking failure when its id is also in
        /// InterlockingFailedSignalIds. That collection is keyed by signal id, not by list index; a
        /// -1 lookup gives false.
        /// </summary>
        internal bool IsFailedSignalInterlockingFailure(int index)
        {
            int signalId = GetFailedSignalId(index);
            return signalId >= 0 && CurrentActivity != null && CurrentActivity.InterlockingFailedSignalIds != null && CurrentActivity.InterlockingFailedSignalIds.Contains(signalId);
        }

        /// <summary>
        /// Starts picking a new failed signal; replace index -1 means the next valid click appends
        /// an entry.
        /// </summary>
        internal void BeginFailedSignalSelection(bool interlockingFailure)
        {
            BeginFailedSignalSelectionCore(interlockingFailure, -1);
        }

        /// <summary>
        /// Starts picking a replacement for the entry at index, carrying over its current failure
        /// type; an invalid index does nothing.
        /// </summary>
        internal void BeginMoveFailedSignal(int index)
        {
            int signalId = GetFailedSignalId(index);
            if (signalId < 0)
            {
                return;
            }
            BeginFailedSignalSelectionCore(IsFailedSignalInterlockingFailure(index), index);
        }

        /// <summary>
        /// Shared start for both kinds of pick. It refuses to begin while signals are hidden, and
        /// the click handler also cancels the pick if signals are hidden by then.
        /// </summary>
        private void BeginFailedSignalSelectionCore(bool interlockingFailure, int replaceIndex)
        {
            if (!CanEditFailedSignals)
            {
                return;
            }

            if (!Properties.Settings.Default.showSignals)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Before selecting a failed signal, first enable signals via Track items / Interactive items / Show signals (F7)."),
                    TrackViewer.catalog.GetString("Activity Editor - failed signals"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // Every other mode ends first. CancelFailedSignalSelection also resets
            // failedSignalReplaceIndex and the active flag, which is why the new values are
            // written only afterwards.
            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            failedSignalSelectionInterlockingFailure = interlockingFailure;
            failedSignalReplaceIndex = replaceIndex;
            failedSignalSelectionActive = true;
            if (failedSignalWindow != null)
            {
                // The second argument tells the window whether this pick replaces an entry or adds
                // one.
                failedSignalWindow.SetSelectionStatus(true, replaceIndex >= 0);
                failedSignalWindow.Activate();
            }
        }

        /// <summary>
        /// Switches the failure type of an existing entry by adding its id to or removing it from
        /// InterlockingFailedSignalIds. If the requested type already matches, it returns early, so
        /// a no-op does not mark the activity dirty.
        /// </summary>
        internal void UpdateFailedSignalType(int index, bool interlockingFailure)
        {
            int signalId = GetFailedSignalId(index);
            if (signalId < 0 || CurrentActivity == null || CurrentActivity.InterlockingFailedSignalIds == null)
            {
                return;
            }

            bool changed = CurrentActivity.InterlockingFailedSignalIds.Contains(signalId) != interlockingFailure;
            if (!changed)
            {
                return;
            }

            if (interlockingFailure)
            {
                if (!CurrentActivity.InterlockingFailedSignalIds.Contains(signalId))
                {
                    CurrentActivity.InterlockingFailedSignalIds.Add(signalId);
                }
            }
            else
            {
                CurrentActivity.InterlockingFailedSignalIds.Remove(signalId);
            }

            CurrentActivity.IsDirty = true;
            if (failedSignalWindow != null)
            {
                failedSignalWindow.RefreshSignals();
            }
            RefreshUi();
        }

        /// <summary>
        /// Ends a signal pick by clearing the active flag, resetting the replace index to -1 and
        /// updating the window status. The activity's lists are not touched, so calling it with no
        /// pick running only resets these fields.
        /// </summary>
        internal void CancelFailedSignalSelection()
        {
            failedSignalSelectionActive = false;
            failedSignalReplaceIndex = -1;
            if (failedSignalWindow != null)
            {
                failedSignalWindow.SetSelectionStatus(false, false);
            }
        }

        /// <summary>
        /// Takes a map click during a signal pick. It checks that signals are shown, that the
        /// nearest item is a signal within 50 and that the id is a real signal item. Then it
        /// replaces the entry at failedSignalReplaceIndex, switches the type of an already listed
        /// id, or appends a new id up to 100 entries.
        /// </summary>
        internal void HandleFailedSignalMapClick()
        {
            if (!IsFailedSignalSelectionActive || CurrentActivity == null || trackViewer.DrawTrackDB == null || trackViewer.RouteData == null)
            {
                return;
            }

            // If signals were hidden after the pick began, the pick is cancelled before the
            // message. The distance error below instead keeps the pick running so the user can
            // click again.
            if (!Properties.Settings.Default.showSignals)
            {
                CancelFailedSignalSelection();
                MessageBox.Show(TrackViewer.catalog.GetString("Before selecting a failed signal, first enable signals via Track items / Interactive items / Show signals (F7)."),
                    TrackViewer.catalog.GetString("Activity Editor - failed signals"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            CloseToMouseItem closestItem = trackViewer.DrawTrackDB.ClosestTrackItem;
            // The nearest track item must be described as "signal", ignoring case, and lie within
            // squared distance 2500, that is 50.
            if (closestItem == null || closestItem.DrawableTrackItem == null || !string.Equals(closestItem.Description, "signal", StringComparison.OrdinalIgnoreCase) || closestItem.ClosestMouseDistanceSquared > 50.0 * 50.0)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Click directly on a displayed signal."),
                    TrackViewer.catalog.GetString("Activity Editor - failed signals"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // The item index is stored directly as the signal id and is checked against the track
            // database table.
            int signalId = (int)closestItem.Index;
            if (!IsValidSignalId(signalId))
            {
                MessageBox.Show(TrackViewer.catalog.GetString("The selected item is not a valid signal in the track database."),
                    TrackViewer.catalog.GetString("Activity Editor - failed signals"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // Replace path: the entry at failedSignalReplaceIndex is overwritten in place, so it
            // keeps its position in the list.
            if (failedSignalReplaceIndex >= 0)
            {
                int index = failedSignalReplaceIndex;
                // If the entry to be replaced no longer exists, the pick is cancelled with nothing
                // changed.
                int oldSignalId = GetFailedSignalId(index);
                if (oldSignalId < 0)
                {
                    CancelFailedSignalSelection();
                    return;
                }
                // Clicking the same signal again ends the pick with no change and no dirty flag.
                if (signalId == oldSignalId)
                {
                    CancelFailedSignalSelection();
                    if (failedSignalWindow != null)
                    {
                        failedSignalWindow.Activate();
                    }
                    return;
                }

                // An id may appear in the list only once. A signal already listed under another
                // index is refused, and the pick stays active for another click.
                int existingIndex = CurrentActivity.FailedSignalIds.IndexOf(signalId);
                if (existingIndex >= 0 && existingIndex != index)
                {
                    MessageBox.Show(TrackViewer.catalog.GetString("The selected signal is already used by another failed-signal entry."),
                        TrackViewer.catalog.GetString("Activity Editor - failed signals"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                // Example: list [12, 40] with 40 interlocking; moving index 1 to signal 55 gives
                // [12, 55]. Then 40 leaves the interlocking set and 55 joins it, because the move
                // began with the entry's current type.
                CurrentActivity.FailedSignalIds[index] = signalId;
                if (CurrentActivity.InterlockingFailedSignalIds != null)
                {
                    CurrentActivity.InterlockingFailedSignalIds.Remove(oldSignalId);
                    if (failedSignalSelectionInterlockingFailure)
                    {
                        CurrentActivity.InterlockingFailedSignalIds.Add(signalId);
                    }
                }
                CurrentActivity.IsDirty = true;
                CancelFailedSignalSelection();
                if (failedSignalWindow != null)
                {
                    failedSignalWindow.RefreshSignals();
                    failedSignalWindow.Activate();
                }
                RefreshUi();
                return;
            }

            // Clicking a signal already listed changes only its type when the pick's type differs.
            // If the type is the same, the click is refused and the pick stays active.
            if (CurrentActivity.FailedSignalIds.IndexOf(signalId) >= 0)
            {
                bool currentlyInterlocking = CurrentActivity.InterlockingFailedSignalIds != null && CurrentActivity.InterlockingFailedSignalIds.Contains(signalId);
                if (currentlyInterlocking == failedSignalSelectionInterlockingFailure)
                {
                    MessageBox.Show(TrackViewer.catalog.GetString("The selected signal is already in the failed-signal list with this failure type."),
                        TrackViewer.catalog.GetString("Activity Editor - failed signals"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                if (failedSignalSelectionInterlockingFailure)
                {
                    CurrentActivity.InterlockingFailedSignalIds.Add(signalId);
                }
                else
                {
                    CurrentActivity.InterlockingFailedSignalIds.Remove(signalId);
                }
                CurrentActivity.IsDirty = true;
                CancelFailedSignalSelection();
                if (failedSignalWindow != null)
                {
                    failedSignalWindow.RefreshSignals();
                    failedSignalWindow.Activate();
                }
                RefreshUi();
                return;
            }

            // The 100-entry limit only applies when appending a new id; replacing an entry or
            // switching a type does not grow the list. Reaching the limit cancels the pick.
            if (CurrentActivity.FailedSignalIds.Count >= 100)
            {
                CancelFailedSignalSelection();
                MessageBox.Show(TrackViewer.catalog.GetString("This activity already contains the maximum of 100 failed signals supported by Open Rails."),
                    TrackViewer.catalog.GetString("Activity Editor - failed signals"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // A new id goes to the end of the list, and is also marked interlocking when the pick
            // asked for that.
            CurrentActivity.FailedSignalIds.Add(signalId);
            if (failedSignalSelectionInterlockingFailure)
            {
                CurrentActivity.InterlockingFailedSignalIds.Add(signalId);
            }
            CurrentActivity.IsDirty = true;
            CancelFailedSignalSelection();
            if (failedSignalWindow != null)
            {
                failedSignalWindow.RefreshSignals();
                failedSignalWindow.Activate();
            }
            RefreshUi();
        }

        /// <summary>
        /// Moves the map view to the signal stored at index. Nothing happens for an invalid index,
        /// an id that is not a signal, or a missing draw area.
        /// </summary>
        internal void GoToFailedSignal(int index)
        {
            int signalId = GetFailedSignalId(index);
            if (!IsValidSignalId(signalId) || trackViewer.DrawArea == null)
            {
                return;
            }

            SignalItem signal = trackViewer.RouteData.TrackDB.TrItemTable[signalId] as SignalItem;
            if (signal == null)
            {
                return;
            }

            // The world location is built from the signal's tile coordinates and its in-tile X, Y
            // and Z.
            WorldLocation worldLocation = new WorldLocation(signal.TileX, signal.TileZ, signal.X, signal.Y, signal.Z);
            trackViewer.DrawArea.ShiftToLocation(worldLocation);
        }

        /// <summary>
        /// Removes one entry by index and drops its id from the interlocking set, so no
        /// interlocking mark is left for an unlisted signal. Any pending pick is cancelled, since
        /// after RemoveAt a stored replace index could point at a different entry.
        /// </summary>
        internal void DeleteFailedSignal(int index)
        {
            if (CurrentActivity == null || CurrentActivity.FailedSignalIds == null || index < 0 || index >= CurrentActivity.FailedSignalIds.Count)
            {
                return;
            }

            int signalId = CurrentActivity.FailedSignalIds[index];
            CurrentActivity.FailedSignalIds.RemoveAt(index);
            if (CurrentActivity.InterlockingFailedSignalIds != null)
            {
                CurrentActivity.InterlockingFailedSignalIds.Remove(signalId);
            }
            CurrentActivity.IsDirty = true;
            CancelFailedSignalSelection();
            if (failedSignalWindow != null)
            {
                failedSignalWindow.RefreshSignals();
            }
            RefreshUi();
        }

        /// <summary>
        /// Clears both lists. It returns early when nothing is listed, so the dirty flag is set
        /// only when something was removed.
        /// </summary>
        internal void DeleteAllFailedSignals()
        {
            if (CurrentActivity == null || CurrentActivity.FailedSignalIds == null || CurrentActivity.FailedSignalIds.Count == 0)
            {
                return;
            }

            CurrentActivity.FailedSignalIds.Clear();
            if (CurrentActivity.InterlockingFailedSignalIds != null)
            {
                CurrentActivity.InterlockingFailedSignalIds.Clear();
            }
            CurrentActivity.IsDirty = true;
            CancelFailedSignalSelection();
            if (failedSignalWindow != null)
            {
                failedSignalWindow.RefreshSignals();
            }
            RefreshUi();
        }

        /// <summary>
        /// An id is valid when it is non-negative, lies inside the track item table and that entry
        /// is a SignalItem; missing route data makes every id invalid. Example: with a 300-item
        /// table, id 300 fails the range test before the type check.
        /// </summary>
        private bool IsValidSignalId(int signalId)
        {
            if (signalId < 0 || trackViewer.RouteData == null || trackViewer.RouteData.TrackDB == null || trackViewer.RouteData.TrackDB.TrItemTable == null)
            {
                return false;
            }
            if (signalId >= trackViewer.RouteData.TrackDB.TrItemTable.Count())
            {
                return false;
            }
            return trackViewer.RouteData.TrackDB.TrItemTable[signalId] as SignalItem != null;
        }

        /// <summary>
        /// Works like EditFailedSignals for the failed-level-crossing window: it ends all other
        /// modes, then reuses or re-creates the window.
        /// </summary>
        public void EditFailedLevelCrossings()
        {
            if (!CanEditFailedLevelCrossings)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Failed level crossings can currently be edited only in an activity owned by this editor."),
                    TrackViewer.catalog.GetString("Activity Editor - failed level crossings"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            // The existing window is reused; on any exception the reference is cleared and a new
            // window is created below.
            if (failedLevelCrossingWindow != null)
            {
                try
                {
                    failedLevelCrossingWindow.Show();
                    failedLevelCrossingWindow.Activate();
                    failedLevelCrossingWindow.RefreshCrossings();
                }
                catch
                {
                    failedLevelCrossingWindow = null;
                }
            }

            if (failedLevelCrossingWindow == null)
            {
                failedLevelCrossingWindow = new ActivityFailedLevelCrossingWindow(this);
                failedLevelCrossingWindow.Show();
                failedLevelCrossingWindow.Activate();
            }
        }

        /// <summary>
        /// Clears the reference only for the same instance, then cancels any pending crossing pick.
        /// </summary>
        internal void FailedLevelCrossingWindowClosed(ActivityFailedLevelCrossingWindow window)
        {
            if (failedLevelCrossingWindow == window)
            {
                failedLevelCrossingWindow = null;
            }
            CancelFailedLevelCrossingSelection();
        }

        /// <summary>
        /// Counts stored ids rather than picks: one group returned by
        /// ResolvePhysicalLevelCrossingIds adds each of its ids to this count.
        /// </summary>
        internal int FailedLevelCrossingCount
        {
            get
            {
                return CurrentActivity != null && CurrentActivity.FailedLevelCrossingIds != null ? CurrentActivity.FailedLevelCrossingIds.Count : 0;
            }
        }

        /// <summary>
        /// Returns -1 for an index outside the list or when there is no list.
        /// </summary>
        internal int GetFailedLevelCrossingId(int index)
        {
            if (CurrentActivity == null || CurrentActivity.FailedLevelCrossingIds == null || index < 0 || index >= CurrentActivity.FailedLevelCrossingIds.Count)
            {
                return -1;
            }
            return CurrentActivity.FailedLevelCrossingIds[index];
        }

        /// <summary>
        /// Starts picking a crossing to add; -1 means no entry is replaced.
        /// </summary>
        internal void BeginFailedLevelCrossingSelection()
        {
            BeginFailedLevelCrossingSelectionCore(-1);
        }

        /// <summary>
        /// Starts picking a replacement for the entry at index; an invalid index does nothing.
        /// </summary>
        internal void BeginMoveFailedLevelCrossing(int index)
        {
            int crossingId = GetFailedLevelCrossingId(index);
            if (crossingId < 0)
            {
                return;
            }
            BeginFailedLevelCrossingSelectionCore(index);
        }

        /// <summary>
        /// Shared start for crossing picks; it refuses while level crossings are hidden. Cancelling
        /// this selection resets the replace index, so the new index is written after the cancel
        /// calls. There is no failure type to carry over.
        /// </summary>
        private void BeginFailedLevelCrossingSelectionCore(int replaceIndex)
        {
            if (!CanEditFailedLevelCrossings)
            {
                return;
            }

            if (!Properties.Settings.Default.showCrossings)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Before selecting a failed level crossing, first enable Track items / Interactive items / Show level crossings."),
                    TrackViewer.catalog.GetString("Activity Editor - failed level crossings"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            failedLevelCrossingReplaceIndex = replaceIndex;
            failedLevelCrossingSelectionActive = true;
            if (failedLevelCrossingWindow != null)
            {
                failedLevelCrossingWindow.SetSelectionStatus(true, replaceIndex >= 0);
                failedLevelCrossingWindow.Activate();
            }
        }

        /// <summary>
        /// Ends a crossing pick and resets the replace index to -1; the id list is not touched.
        /// </summary>
        internal void CancelFailedLevelCrossingSelection()
        {
            failedLevelCrossingSelectionActive = false;
            failedLevelCrossingReplaceIndex = -1;
            if (failedLevelCrossingWindow != null)
            {
                failedLevelCrossingWindow.SetSelectionStatus(false, false);
            }
        }

        /// <summary>
        /// Takes a map click during a crossing pick. The clicked crossing is expanded by
        /// ResolvePhysicalLevelCrossingIds into a group of ids, and that whole group is added,
        /// moved or compared. One click can therefore add or remove several ids.
        /// </summary>
        internal void HandleFailedLevelCrossingMapClick()
        {
            if (!IsFailedLevelCrossingSelectionActive || CurrentActivity == null || trackViewer.DrawTrackDB == null || trackViewer.RouteData == null)
            {
                return;
            }

            CloseToMouseItem closestItem = trackViewer.DrawTrackDB.ClosestTrackItem;
            // Accepts only a nearby item described as "crossing", ignoring case, within squared
            // distance 2500.
            if (closestItem == null || closestItem.DrawableTrackItem == null || !string.Equals(closestItem.Description, "crossing", StringComparison.OrdinalIgnoreCase) || closestItem.ClosestMouseDistanceSquared > 50.0 * 50.0)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Click directly on a displayed grey level-crossing circle."),
                    TrackViewer.catalog.GetString("Activity Editor - failed level crossings"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            int crossingId = (int)closestItem.Index;
            if (!IsValidLevelCrossingId(crossingId))
            {
                MessageBox.Show(TrackViewer.catalog.GetString("The selected item is not a valid railway level crossing in the track database."),
                    TrackViewer.catalog.GetString("Activity Editor - failed level crossings"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // clickedGroup holds every id returned for this crossing; the checks below compare
            // groups as sets.
            int[] clickedGroup = ResolvePhysicalLevelCrossingIds(crossingId);
            if (failedLevelCrossingReplaceIndex >= 0)
            {
                int oldCrossingId = GetFailedLevelCrossingId(failedLevelCrossingReplaceIndex);
                int[] oldGroup = ResolvePhysicalLevelCrossingIds(oldCrossingId);
                HashSet<int> oldSet = new HashSet<int>(oldGroup);
                // If the clicked group equals the group being moved, compared as sets so order
                // does not matter, the pick ends with no change.
                if (oldSet.SetEquals(clickedGroup))
                {
                    CancelFailedLevelCrossingSelection();
                    if (failedLevelCrossingWindow != null)
                    {
                        failedLevelCrossingWindow.Activate();
                    }
                    return;
                }

                // Refused if any clicked id is already listed outside the group being replaced;
                // ids shared with the old group are allowed.
                if (clickedGroup.Any(existingId => CurrentActivity.FailedLevelCrossingIds.Contains(existingId) && !oldSet.Contains(existingId)))
                {
                    MessageBox.Show(TrackViewer.catalog.GetString("The selected level crossing is already used by another failed-crossing entry."),
                        TrackViewer.catalog.GetString("Activity Editor - failed level crossings"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                // Old ids are removed and new ones appended, so a moved entry ends up at the end
                // of the list. Example: [3, 5], moving index 0 (group {3}) to a crossing whose
                // group is {7, 8}, gives [5, 7, 8].
                foreach (int oldId in oldGroup)
                {
                    CurrentActivity.FailedLevelCrossingIds.Remove(oldId);
                }
                foreach (int newId in clickedGroup)
                {
                    if (!CurrentActivity.FailedLevelCrossingIds.Contains(newId))
                    {
                        CurrentActivity.FailedLevelCrossingIds.Add(newId);
                    }
                }
                CurrentActivity.IsDirty = true;
                CancelFailedLevelCrossingSelection();
                if (failedLevelCrossingWindow != null)
                {
                    failedLevelCrossingWindow.RefreshCrossings();
                    failedLevelCrossingWindow.Activate();
                }
                RefreshUi();
                return;
            }

            // Add path: each id of the group that is not yet listed is appended. If all were
            // already present, nothing is marked dirty, but the pick still ends and the window
            // refreshes.
            bool added = false;
            foreach (int clickedId in clickedGroup)
            {
                if (!CurrentActivity.FailedLevelCrossingIds.Contains(clickedId))
                {
                    CurrentActivity.FailedLevelCrossingIds.Add(clickedId);
                    added = true;
                }
            }
            if (added)
            {
                CurrentActivity.IsDirty = true;
            }
            CancelFailedLevelCrossingSelection();
            if (failedLevelCrossingWindow != null)
            {
                failedLevelCrossingWindow.RefreshCrossings();
                failedLevelCrossingWindow.Activate();
            }
            RefreshUi();
        }

        /// <summary>
        /// Moves the map view to the crossing at index, with the same checks as GoToFailedSignal
        /// but requiring a LevelCrItem.
        /// </summary>
        internal void GoToFailedLevelCrossing(int index)
        {
            int crossingId = GetFailedLevelCrossingId(index);
            if (!IsValidLevelCrossingId(crossingId) || trackViewer.DrawArea == null)
            {
                return;
            }

            LevelCrItem crossing = trackViewer.RouteData.TrackDB.TrItemTable[crossingId] as LevelCrItem;
            if (crossing == null)
            {
                return;
            }

            WorldLocation worldLocation = new WorldLocation(crossing.TileX, crossing.TileZ, crossing.X, crossing.Y, crossing.Z);
            trackViewer.DrawArea.ShiftToLocation(worldLocation);
        }

        /// <summary>
        /// Deleting one entry removes its whole group, so the list can shrink by more than one.
        /// Example: [5, 7, 8] with 7 and 8 in one group; deleting index 1 leaves [5].
        /// </summary>
        internal void DeleteFailedLevelCrossing(int index)
        {
            if (CurrentActivity == null || CurrentActivity.FailedLevelCrossingIds == null || index < 0 || index >= CurrentActivity.FailedLevelCrossingIds.Count)
            {
                return;
            }

            int crossingId = CurrentActivity.FailedLevelCrossingIds[index];
            int[] group = ResolvePhysicalLevelCrossingIds(crossingId);
            bool removed = false;
            foreach (int id in group)
            {
                // List.Remove drops only the first match of each id and reports whether it found
                // one; removed becomes true if any id of the group was present.
                removed |= CurrentActivity.FailedLevelCrossingIds.Remove(id);
            }
            if (removed)
            {
                CurrentActivity.IsDirty = true;
            }
            CancelFailedLevelCrossingSelection();
            if (failedLevelCrossingWindow != null)
            {
                failedLevelCrossingWindow.RefreshCrossings();
            }
            RefreshUi();
        }

        /// <summary>
        /// Clears all ids; a missing or empty list returns early without marking the activity
        /// dirty.
        /// </summary>
        internal void DeleteAllFailedLevelCrossings()
        {
            if (CurrentActivity == null || CurrentActivity.FailedLevelCrossingIds == null || CurrentActivity.FailedLevelCrossingIds.Count == 0)
            {
                return;
            }

            CurrentActivity.FailedLevelCrossingIds.Clear();
            CurrentActivity.IsDirty = true;
            CancelFailedLevelCrossingSelection();
            if (failedLevelCrossingWindow != null)
            {
                failedLevelCrossingWindow.RefreshCrossings();
            }
            RefreshUi();
        }

        /// <summary>
        /// Draws a red disc at each stored id that is a valid level crossing. Ids of one group are
        /// drawn separately, each at its own item location.
        /// </summary>
        public void DrawFailedLevelCrossings(DrawArea drawArea)
        {
            if (drawArea == null || CurrentActivity == null || CurrentActivity.FailedLevelCrossingIds == null || CurrentActivity.FailedLevelCrossingIds.Count == 0 || trackViewer.RouteData == null || trackViewer.RouteData.TrackDB == null || trackViewer.RouteData.TrackDB.TrItemTable == null)
            {
                return;
            }

            Color color = Color.Red;
            foreach (int crossingId in CurrentActivity.FailedLevelCrossingIds)
            {
                // Ids that are invalid or not crossings are skipped, so the remaining ones are
                // still drawn.
                if (!IsValidLevelCrossingId(crossingId))
                {
                    continue;
                }

                LevelCrItem crossing = trackViewer.RouteData.TrackDB.TrItemTable[crossingId] as LevelCrItem;
                if (crossing == null)
                {
                    continue;
                }

                WorldLocation worldLocation = new WorldLocation(crossing.TileX, crossing.TileZ, crossing.X, crossing.Y, crossing.Z);
                drawArea.DrawTexture(worldLocation, "disc", 8, 6, color);
            }
        }
    }
}
