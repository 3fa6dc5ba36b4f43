/*
 * Implements the activity editor's event-editing actions: outcome and sound/weather editing,
 * work-order wagon and siding picking, event deletion, event location placement, drawing of events
 * on the map, and wait-point placement. Map interaction is modal. Each Begin/Show method first
 * cancels every other pending placement or selection, then arms one index field
 * (eventWagonSelectionIndex, eventSidingSelectionIndex, eventSoundLocationSelectionIndex,
 * eventLocationPlacementIndex) or the waitPointPlacementActive flag, which the matching
 * Handle...MapClick method reads. The selected event's index is kept in selectedEventIndex and
 * adjusted on deletion. The open sound/weather and work-order windows are tracked in fields that
 * the windows clear through their Closed callbacks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Norvelin.Formats.Msts;
using NORVELIN.Common;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using System.Linq;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed partial class ActivityEditorController
    {
        /// <summary>
        /// Opens the modal outcome dialog for the event at index. Only an OK result writes Outcomes
        /// and TextTriggered back, marks the events and activity dirty, and refreshes the event
        /// list and UI.
        /// </summary>
        internal void EditEventOutcome(int index)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || CurrentActivity == null)
                return;
            // Every map-selection mode is ended before the modal dialog opens, so no pending click
            // handler can act on an event while the dialog edits it.
            CancelEventLocationPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            CancelEventSoundLocationSelection(false);
            ActivityEventOutcomeWindow dialog = new ActivityEventOutcomeWindow(CurrentActivity, eventInfo);
            if (dialog.ShowDialog() != DialogResult.OK) return;
            eventInfo.Outcomes = dialog.Result;
            // A null triggered-text result is stored as an empty string, so TextTriggered is never
            // set to null here.
            eventInfo.TextTriggered = dialog.TriggeredTextResult ?? string.Empty;
            selectedEventIndex = index;
            CurrentActivity.EventsDirty = true;
            CurrentActivity.IsDirty = true;
            if (eventWindow != null)
                eventWindow.RefreshEvents();
            RefreshUi();
        }

        /// <summary>
        /// Shows the non-modal sound/weather editor for one event. At most one such window exists;
        /// it is reused only when it already belongs to the same event index, otherwise it is
        /// closed and a new one is created.
        /// </summary>
        internal void ShowEventSoundWeather(int index)
        {
            if (GetEventForUi(index) == null || CurrentActivity == null)
                return;
            CancelEventLocationPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            CancelEventSoundLocationSelection(false);
            selectedEventIndex = index;

            if (eventSoundWeatherWindow != null)
            {
                if (eventSoundWeatherWindow.EventIndex == index)
                {
                    // The existing window may no longer be usable, for example after it was
                    // disposed. Any exception from Show or Activate falls through to closing it
                    // and building a fresh window below.
                    try
                    {
                        eventSoundWeatherWindow.Show();
                        eventSoundWeatherWindow.Activate();
                        return;
                    }
                    catch
                    {
                        CloseEventSoundWeatherWindow();
                    }
                }
                else
                {
                    CloseEventSoundWeatherWindow();
                }
            }

            eventSoundWeatherWindow = new ActivityEventSoundWeatherWindow(this, index);
            eventSoundWeatherWindow.Show();
            eventSoundWeatherWindow.Activate();
            if (eventWindow != null)
                eventWindow.SetSoundWeatherEditorStatus(true);
        }

        /// <summary>
        /// Callback from a closing sound/weather window. The identity check ignores calls from a
        /// window that has already been replaced, so a stale window cannot clear the current one or
        /// its map-selection state.
        /// </summary>
        internal void ActivityEventSoundWeatherWindowClosed(ActivityEventSoundWeatherWindow window)
        {
            if (eventSoundWeatherWindow != window)
                return;
            eventSoundWeatherWindow = null;
            CancelEventSoundLocationSelection(false);
            if (eventWindow != null)
            {
                eventWindow.SetSoundWeatherEditorStatus(false);
                eventWindow.RefreshEvents();
            }
            RefreshUi();
        }

        /// <summary>
        /// Tears down the sound/weather window. The field is cleared before Close, so if closing
        /// reports back through ActivityEventSoundWeatherWindowClosed, that handler finds no match
        /// and returns. Exceptions from Close are swallowed because the window may already be gone.
        /// </summary>
        private void CloseEventSoundWeatherWindow()
        {
            ActivityEventSoundWeatherWindow window = eventSoundWeatherWindow;
            // The index is reset directly rather than through CancelEventSoundLocationSelection,
            // because the window that would be told to reset its status is being closed anyway.
            eventSoundLocationSelectionIndex = -1;
            eventSoundWeatherWindow = null;
            if (eventWindow != null)
                eventWindow.SetSoundWeatherEditorStatus(false);
            if (window == null)
                return;
            try
            {
                window.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Arms the map for picking a sound location. This is allowed only while the sound/weather
        /// window is open for this same event, because the picked point is handed back to that
        /// window rather than stored on the event.
        /// </summary>
        internal void BeginEventSoundLocationSelection(int index)
        {
            if (GetEventForUi(index) == null || eventSoundWeatherWindow == null || eventSoundWeatherWindow.EventIndex != index)
                return;
            CancelEventLocationPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            eventSoundLocationSelectionIndex = index;
            selectedEventIndex = index;
            eventSoundWeatherWindow.SetMapSelectionStatus(true);
            if (eventWindow != null)
                eventWindow.SetSoundLocationSelectionStatus(true);
            RefreshUi();
        }

        /// <summary>
        /// Resolves a map click into a world location on the nearest rail track and passes it to
        /// the sound/weather window. Selection ends only on success; a click too far away or
        /// unresolvable shows a message and leaves the mode armed for another try.
        /// </summary>
        internal void HandleEventSoundLocationMapClick()
        {
            if (!IsEventSoundLocationPlacementActive || eventSoundWeatherWindow == null || trackViewer.DrawTrackDB == null)
                return;

            CloseToMouseTrack closest = trackViewer.DrawTrackDB.ClosestRailTrack;
            // ClosestMouseDistanceSquared is compared with 50 squared (2500), so the click must
            // lie within 50 units of the track. For example, a squared distance of 3000 (about
            // 54.8) is rejected.
            if (closest == null || closest.TrackNode == null || closest.ClosestMouseDistanceSquared > 50f * 50f)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Click closer to the railway track."),
                    TrackViewer.catalog.GetString("Activity Editor - sound and weather"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            WorldLocation location = trackViewer.DrawTrackDB.FindLocation(closest.TrackNode.Index, closest.TrackVectorSectionIndex, closest.DistanceAlongTrack, true);
            if (location == WorldLocation.None)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Could not determine the position on the track."),
                    TrackViewer.catalog.GetString("Activity Editor - sound and weather"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            eventSoundWeatherWindow.SetSoundLocation(location);
            eventSoundLocationSelectionIndex = -1;
            eventSoundWeatherWindow.SetMapSelectionStatus(false);
            if (eventWindow != null)
                eventWindow.SetSoundWeatherEditorStatus(true);
            RefreshUi();
        }

        /// <summary>
        /// Public overload that ends sound-location picking and refreshes the UI. The bool overload
        /// lets callers that are switching modes skip the refresh and do it once themselves.
        /// </summary>
        internal void CancelEventSoundLocationSelection()
        {
            CancelEventSoundLocationSelection(true);
        }

        internal void CancelEventSoundLocationSelection(bool refreshUi)
        {
            // A negative index means no sound-location pick is in progress, so the call is a no-op
            // and does not touch either window.
            if (eventSoundLocationSelectionIndex < 0)
                return;
            eventSoundLocationSelectionIndex = -1;
            if (eventSoundWeatherWindow != null)
                eventSoundWeatherWindow.SetMapSelectionStatus(false);
            if (eventWindow != null)
                eventWindow.SetSoundWeatherEditorStatus(eventSoundWeatherWindow != null);
            if (refreshUi)
                RefreshUi();
        }

        /// <summary>
        /// Stores the edited sound/weather outcome on the event. Returns false, with the event
        /// unchanged, when the event is missing or the WAV copy fails. Returns true after the
        /// outcome is committed.
        /// </summary>
        internal bool CommitEventSoundWeather(int index, ActivityEventOutcomeInfo outcome, string selectedSoundSourcePath)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || CurrentActivity == null)
                return false;

            // The copy runs only when the outcome names a sound file and a source path was chosen.
            // Otherwise the sound file name is kept as it is and only the outcome is stored.
            if (outcome != null && outcome.Sound != null &&
                !string.IsNullOrWhiteSpace(outcome.Sound.FileName) &&
                !string.IsNullOrWhiteSpace(selectedSoundSourcePath))
            {
                try
                {
                    if (!File.Exists(selectedSoundSourcePath))
                        throw new FileNotFoundException(TrackViewer.catalog.GetString("The selected WAV file no longer exists."), selectedSoundSourcePath);
                    // The WAV is placed in an ACTIVITY_SOUND folder under the current route's
                    // path. CreateDirectory does nothing if the folder already exists.
                    string activitySoundDirectory = Path.Combine(trackViewer.CurrentRoute.Path, "ACTIVITY_SOUND");
                    Directory.CreateDirectory(activitySoundDirectory);
                    string targetPath = Path.Combine(activitySoundDirectory, Path.GetFileName(selectedSoundSourcePath));
                    // Full paths are compared case-insensitively so that a file already inside
                    // ACTIVITY_SOUND is not copied onto itself. Otherwise the copy overwrites any
                    // file with the same name in the target folder.
                    if (!string.Equals(Path.GetFullPath(selectedSoundSourcePath), Path.GetFullPath(targetPath), StringComparison.OrdinalIgnoreCase))
                        File.Copy(selectedSoundSourcePath, targetPath, true);
                    // Only the bare file name is kept in the outcome, so the event refers to the
                    // file relative to the ACTIVITY_SOUND folder.
                    outcome.Sound.FileName = Path.GetFileName(targetPath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        TrackViewer.catalog.GetString("The WAV file could not be copied to ROUTE\\ACTIVITY_SOUND.") + Environment.NewLine + ex.Message,
                        TrackViewer.catalog.GetString("Activity Editor - sound and weather"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return false;
                }
            }

            // An outcome with no values clears Outcomes to null. A non-empty one is stored as a
            // clone, so later edits in the window do not change the event until it is committed
            // again.
            eventInfo.Outcomes = outcome != null && outcome.HasAnyValue ? outcome.Clone() : null;
            selectedEventIndex = index;
            CurrentActivity.EventsDirty = true;
            CurrentActivity.IsDirty = true;
            if (eventWindow != null)
                eventWindow.RefreshEvents();
            RefreshUi();
            return true;
        }

        /// <summary>
        /// Shows the work-order window for an event that has a work order; events without one are
        /// ignored. A window already open for the same index is refreshed and brought to the front,
        /// and a window for any other index is closed first.
        /// </summary>
        internal void ShowEventWorkOrder(int index)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || !eventInfo.HasWorkOrder)
                return;
            CancelEventLocationPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            CancelEventSoundLocationSelection(false);
            selectedEventIndex = index;

            if (eventWorkOrderWindow != null)
            {
                if (eventWorkOrderWindowIndex == index)
                {
                    try
                    {
                        eventWorkOrderWindow.RefreshData();
                        eventWorkOrderWindow.Show();
                        eventWorkOrderWindow.Activate();
                        return;
                    }
                    catch
                    {
                        CloseEventWorkOrderWindow();
                    }
                }
                else
                {
                    CloseEventWorkOrderWindow();
                }
            }

            // eventWorkOrderWindowIndex is what the wagon and siding methods compare against
            // before updating the window, so it must be set together with the window.
            eventWorkOrderWindowIndex = index;
            eventWorkOrderWindow = new ActivityEventWorkOrderWindow(this, index);
            eventWorkOrderWindow.Show();
            eventWorkOrderWindow.Activate();
            if (eventWindow != null)
                eventWindow.RefreshEvents();
        }

        /// <summary>
        /// Callback from a closing work-order window. Besides clearing the tracking fields, it ends
        /// any wagon or siding pick, since those report their progress to this window.
        /// </summary>
        internal void ActivityEventWorkOrderWindowClosed(ActivityEventWorkOrderWindow window)
        {
            if (eventWorkOrderWindow != window)
                return;
            eventWorkOrderWindow = null;
            eventWorkOrderWindowIndex = -1;
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            if (eventWindow != null)
                eventWindow.RefreshEvents();
            RefreshUi();
        }

        /// <summary>
        /// Closes the work-order window and ends any wagon or siding pick for it. The fields are
        /// cleared before Close for the same reason as in CloseEventSoundWeatherWindow, and Close
        /// errors are ignored.
        /// </summary>
        private void CloseEventWorkOrderWindow()
        {
            ActivityEventWorkOrderWindow window = eventWorkOrderWindow;
            eventWorkOrderWindow = null;
            eventWorkOrderWindowIndex = -1;
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            if (window != null)
            {
                try
                {
                    window.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Arms multi-click wagon selection for an event whose work-order action type requires
        /// wagons. The selection stays active across clicks until FinishEventWagonSelection is
        /// called.
        /// </summary>
        internal void BeginEventWagonSelection(int index)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || !eventInfo.HasWorkOrder || !ActivityEventInfo.RequiresWagons(eventInfo.ActionType))
                return;
            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelWaitPointPlacement();
            CancelEventLocationPlacement();
            CancelEventSidingSelection(false);
            eventWagonSelectionIndex = index;
            selectedEventIndex = index;
            string status = TrackViewer.catalog.GetString("Click the highlighted player/static wagons to select or deselect them. You can drag the map normally. Right-click the map when the wagon selection is finished.");
            // The work-order window shows the instructions only if it is open for this same event.
            // The flag pair (true, false) marks wagon picking, while siding picking uses (false,
            // true).
            if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == index)
                eventWorkOrderWindow.SetMapSelectionStatus(status, true, false);
            if (eventWindow != null)
            {
                eventWindow.RefreshEvents();
                eventWindow.SetWorkOrderSelectionStatus(true);
            }
            RefreshUi();
        }

        /// <summary>
        /// Public entry that ends wagon selection and brings the work-order window back to the
        /// front. Internal callers that are switching modes use the false overload so the window is
        /// not activated.
        /// </summary>
        internal void FinishEventWagonSelection()
        {
            FinishEventWagonSelection(true);
        }

        private void FinishEventWagonSelection(bool reactivate)
        {
            if (eventWagonSelectionIndex < 0)
                return;
            // The index is copied and cleared before the UI calls, so RefreshUi and the window
            // refresh already see wagon selection as inactive.
            int index = eventWagonSelectionIndex;
            eventWagonSelectionIndex = -1;
            if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == index)
            {
                eventWorkOrderWindow.RefreshData();
                eventWorkOrderWindow.SetMapSelectionStatus(TrackViewer.catalog.GetString("Ready."), false, false);
                if (reactivate)
                {
                    try { eventWorkOrderWindow.Activate(); }
                    catch { }
                }
            }
            if (eventWindow != null)
            {
                eventWindow.RefreshEvents();
                eventWindow.SetWorkOrderSelectionStatus(false);
            }
            RefreshUi();
        }

        /// <summary>
        /// Toggles the wagon nearest the click in the event's wagon list: a wagon already listed by
        /// UID is removed, otherwise a new reference is added. Selection stays active after each
        /// click.
        /// </summary>
        internal void HandleEventWagonMapClick()
        {
            if (!IsEventWagonSelectionActive || CurrentActivity == null)
                return;
            ActivityEventInfo eventInfo = GetEventForUi(eventWagonSelectionIndex);
            // If the event has vanished or lost its work order while selection was active,
            // selection is ended instead of editing a stale entry.
            if (eventInfo == null || !eventInfo.HasWorkOrder)
            {
                FinishEventWagonSelection(false);
                return;
            }
            ActivityEventWorkOrderMapHelper helper = GetEventWorkOrderMapHelper();
            ActivityEventMapVehicle candidate = helper == null ? null : helper.FindClosestVehicle(trackViewer.DrawArea, trackViewer.PathEditor, selectedConsist, CurrentActivity.StaticConsists);
            // A click that hits no highlighted wagon changes nothing; only the status text in the
            // work-order window is updated.
            if (candidate == null)
            {
                if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == eventWagonSelectionIndex)
                    eventWorkOrderWindow.SetMapSelectionStatus(TrackViewer.catalog.GetString("Click directly on one of the highlighted player/static wagons."), true, false);
                return;
            }

            // Wagons are matched by Uid, so each vehicle can be in the list at most once through
            // this toggle. Null entries in the list are skipped.
            int existingIndex = eventInfo.Wagons.FindIndex(w => w != null && w.Uid == candidate.EventUid);
            if (existingIndex >= 0)
            {
                eventInfo.Wagons.RemoveAt(existingIndex);
            }
            else
            {
                eventInfo.Wagons.Add(new ActivityEventWagonReference
                {
                    Uid = candidate.EventUid,
                    SidingId = uint.MaxValue,
                    Description = candidate.SourceName + " / " + candidate.VehicleName
                });
            }

            CurrentActivity.EventsDirty = true;
            CurrentActivity.IsDirty = true;
            if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == eventWagonSelectionIndex)
            {
                eventWorkOrderWindow.RefreshData();
                eventWorkOrderWindow.SetMapSelectionStatus(TrackViewer.catalog.GetString("Click the highlighted player/static wagons to select or deselect them. You can drag the map normally. Right-click the map when the wagon selection is finished."), true, false);
            }
            if (eventWindow != null)
            {
                eventWindow.RefreshEvents();
                eventWindow.SetWorkOrderSelectionStatus(true);
            }
            RefreshUi();
        }

        /// <summary>
        /// Removes all wagons from the event. An event with an empty list returns early and is not
        /// marked dirty.
        /// </summary>
        internal void ClearEventWagons(int index)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || eventInfo.Wagons.Count == 0)
                return;
            eventInfo.Wagons.Clear();
            CurrentActivity.EventsDirty = true;
            CurrentActivity.IsDirty = true;
            if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == index)
                eventWorkOrderWindow.RefreshData();
            if (eventWindow != null)
                eventWindow.RefreshEvents();
            RefreshUi();
        }

        /// <summary>
        /// Arms single-pick siding selection for an event whose action type requires a siding.
        /// Unlike wagon selection, it ends automatically after one successful pick.
        /// </summary>
        internal void BeginEventSidingSelection(int index)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || !eventInfo.HasWorkOrder || !ActivityEventInfo.RequiresSiding(eventInfo.ActionType))
                return;
            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelWaitPointPlacement();
            CancelEventLocationPlacement();
            FinishEventWagonSelection(false);
            eventSidingSelectionIndex = index;
            selectedEventIndex = index;
            string status = TrackViewer.catalog.GetString("Click a purple siding marker in the map. You can drag the map normally. Right-click cancels siding selection.");
            if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == index)
                eventWorkOrderWindow.SetMapSelectionStatus(status, false, true);
            if (eventWindow != null)
            {
                eventWindow.RefreshEvents();
                eventWindow.SetWorkOrderSelectionStatus(true);
            }
            RefreshUi();
        }

        /// <summary>
        /// Public entry that cancels siding selection and reactivates the work-order window.
        /// Callers switching modes use the false overload so the window is not activated.
        /// </summary>
        internal void CancelEventSidingSelection()
        {
            CancelEventSidingSelection(true);
        }

        private void CancelEventSidingSelection(bool reactivate)
        {
            if (eventSidingSelectionIndex < 0)
                return;
            int index = eventSidingSelectionIndex;
            eventSidingSelectionIndex = -1;
            if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == index)
            {
                eventWorkOrderWindow.RefreshData();
                eventWorkOrderWindow.SetMapSelectionStatus(TrackViewer.catalog.GetString("Ready."), false, false);
                if (reactivate)
                {
                    try { eventWorkOrderWindow.Activate(); }
                    catch { }
                }
            }
            if (eventWindow != null)
                eventWindow.SetWorkOrderSelectionStatus(false);
            RefreshUi();
        }

        /// <summary>
        /// Stores the TrItemId of the siding marker nearest the click as the event's SidingId. It
        /// then ends selection and returns focus to the work-order window.
        /// </summary>
        internal void HandleEventSidingMapClick()
        {
            if (!IsEventSidingSelectionActive || CurrentActivity == null)
                return;
            ActivityEventInfo eventInfo = GetEventForUi(eventSidingSelectionIndex);
            // Only RequiresSiding is rechecked here, not HasWorkOrder. An event that no longer
            // qualifies ends the selection without being edited.
            if (eventInfo == null || !ActivityEventInfo.RequiresSiding(eventInfo.ActionType))
            {
                CancelEventSidingSelection(false);
                return;
            }
            ActivityEventWorkOrderMapHelper helper = GetEventWorkOrderMapHelper();
            SidingItem siding = helper == null ? null : helper.FindClosestSiding(trackViewer.DrawArea);
            if (siding == null)
            {
                if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == eventSidingSelectionIndex)
                    eventWorkOrderWindow.SetMapSelectionStatus(TrackViewer.catalog.GetString("Click closer to a purple siding marker."), false, true);
                return;
            }

            // The index is saved before eventSidingSelectionIndex is cleared, because the window
            // check below still needs it.
            int windowIndex = eventSidingSelectionIndex;
            eventInfo.SidingId = siding.TrItemId;
            CurrentActivity.EventsDirty = true;
            CurrentActivity.IsDirty = true;
            eventSidingSelectionIndex = -1;
            if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == windowIndex)
            {
                eventWorkOrderWindow.RefreshData();
                eventWorkOrderWindow.SetMapSelectionStatus(TrackViewer.catalog.GetString("Ready."), false, false);
                try { eventWorkOrderWindow.Activate(); }
                catch { }
            }
            if (eventWindow != null)
            {
                eventWindow.RefreshEvents();
                eventWindow.SetWorkOrderSelectionStatus(false);
            }
            RefreshUi();
        }

        /// <summary>
        /// Clears the siding from the event. An event without a siding returns early and is not
        /// marked dirty.
        /// </summary>
        internal void ClearEventSiding(int index)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || !eventInfo.SidingId.HasValue)
                return;
            eventInfo.SidingId = null;
            CurrentActivity.EventsDirty = true;
            CurrentActivity.IsDirty = true;
            if (eventWorkOrderWindow != null && eventWorkOrderWindowIndex == index)
                eventWorkOrderWindow.RefreshData();
            if (eventWindow != null)
                eventWindow.RefreshEvents();
            RefreshUi();
        }

        /// <summary>
        /// Returns display texts for a wagon reference. Lookup by UID in the player and static
        /// consists comes first. Failing that, the UID is split into a source index and a vehicle
        /// index, and the stored description is preferred over the vehicle index.
        /// </summary>
        internal void DescribeEventWagon(ActivityEventWagonReference wagon, out string source, out string vehicle)
        {
            source = TrackViewer.catalog.GetString("Unknown source");
            vehicle = TrackViewer.catalog.GetString("Vehicle");
            if (wagon == null)
                return;
            ActivityEventWorkOrderMapHelper helper = GetEventWorkOrderMapHelper();
            ActivityEventMapVehicle found = helper == null ? null : helper.FindVehicleByUid(wagon.Uid, trackViewer.PathEditor, selectedConsist, CurrentActivity == null ? null : CurrentActivity.StaticConsists);
            if (found != null)
            {
                source = found.SourceName;
                vehicle = found.VehicleName;
                return;
            }
            // The upper 16 bits of the UID give the source and the lower 16 bits give the vehicle.
            // For example, Uid 0x00020005 gives source 2 ("Static consist 2") and vehicle 5.
            // Source 0 is shown as the player train.
            int sourceIndex = (int)((wagon.Uid >> 16) & 0xffff);
            int vehicleIndex = (int)(wagon.Uid & 0xffff);
            source = sourceIndex == 0 ? TrackViewer.catalog.GetString("Player train") : TrackViewer.catalog.GetString("Static consist") + " " + sourceIndex.ToString(CultureInfo.InvariantCulture);
            vehicle = !string.IsNullOrWhiteSpace(wagon.Description) ? wagon.Description : TrackViewer.catalog.GetString("Vehicle UID ") + vehicleIndex.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a display name for a siding id. Without route data the generic "Siding" text is
        /// returned.
        /// </summary>
        internal string DescribeEventSiding(uint sidingId)
        {
            ActivityEventWorkOrderMapHelper helper = GetEventWorkOrderMapHelper();
            return helper == null ? TrackViewer.catalog.GetString("Siding") : helper.GetSidingDisplayName(sidingId);
        }

        /// <summary>
        /// Lazily builds the work-order map helper and caches it per RouteData object. It is
        /// rebuilt whenever trackViewer.RouteData is replaced, and returns null when no route data
        /// is loaded.
        /// </summary>
        private ActivityEventWorkOrderMapHelper GetEventWorkOrderMapHelper()
        {
            if (trackViewer.RouteData == null)
                return null;
            if (eventWorkOrderMapHelper == null || eventWorkOrderRouteData != trackViewer.RouteData)
            {
                eventWorkOrderRouteData = trackViewer.RouteData;
                eventWorkOrderMapHelper = new ActivityEventWorkOrderMapHelper(eventWorkOrderRouteData);
            }
            return eventWorkOrderMapHelper;
        }

        /// <summary>
        /// Draws the map highlights for whichever work-order pick is active. Wagon selection is
        /// checked first, so siding highlights appear only when no wagon selection is running.
        /// </summary>
        public void DrawEventWorkOrderSelection(DrawArea drawArea)
        {
            if (drawArea == null || CurrentActivity == null)
                return;
            ActivityEventWorkOrderMapHelper helper = GetEventWorkOrderMapHelper();
            if (helper == null)
                return;

            if (IsEventWagonSelectionActive)
            {
                ActivityEventInfo eventInfo = GetEventForUi(eventWagonSelectionIndex);
                // The current wagon UIDs are passed so the helper can mark chosen vehicles. A
                // missing event yields an empty set, so all candidate vehicles are drawn
                // unselected.
                ICollection<uint> selectedUids = eventInfo == null ? new List<uint>() : eventInfo.Wagons.Where(w => w != null).Select(w => w.Uid).ToList();
                helper.DrawVehicleSelection(drawArea, trackViewer.PathEditor, selectedConsist, CurrentActivity.StaticConsists, selectedUids);
            }
            else if (IsEventSidingSelectionActive)
            {
                ActivityEventInfo eventInfo = GetEventForUi(eventSidingSelectionIndex);
                helper.DrawSidingSelection(drawArea, eventInfo == null ? (uint?)null : eventInfo.SidingId);
            }
        }

        /// <summary>
        /// Deletes the event at index after shutting down every window and mode that could refer to
        /// it or to a shifted index. Out-of-range indexes and missing event lists are ignored.
        /// </summary>
        internal void DeleteEvent(int index)
        {
            if (CurrentActivity == null || CurrentActivity.Events == null || index < 0 || index >= CurrentActivity.Events.Count)
                return;
            // The work-order window is always closed. The sound/weather window is closed only if
            // its event is the deleted one or a later one, whose index is about to shift down by
            // one.
            if (eventWorkOrderWindow != null)
                CloseEventWorkOrderWindow();
            if (eventSoundWeatherWindow != null && eventSoundWeatherWindow.EventIndex >= index)
                CloseEventSoundWeatherWindow();
            if (eventWagonSelectionIndex >= 0)
                FinishEventWagonSelection(false);
            if (eventSidingSelectionIndex >= 0)
                CancelEventSidingSelection(false);
            // This must be computed before CancelEventLocationPlacement resets the placement
            // fields. When the deleted event is a new one still being placed, the cancel is the
            // last step and the method returns; CancelEventLocationPlacement removes a new event
            // that has no position.
            bool deletingNewPlacement = eventLocationPlacementIndex == index && eventLocationPlacementIsNew;
            if (eventLocationPlacementIndex == index)
                CancelEventLocationPlacement();
            if (deletingNewPlacement)
                return;
            // The bounds are checked again because cancelling a placement can remove an event and
            // shorten the list.
            if (index < 0 || index >= CurrentActivity.Events.Count)
                return;

            CurrentActivity.Events.RemoveAt(index);
            CurrentActivity.EventsDirty = true;
            // selectedEventIndex follows the deletion. It is cleared if it pointed at the removed
            // event and decremented if it pointed after it; for example, deleting index 2 moves a
            // selection at 4 to 3.
            if (selectedEventIndex == index)
                selectedEventIndex = -1;
            else if (selectedEventIndex > index)
                selectedEventIndex--;
            CurrentActivity.IsDirty = true;
            if (eventWindow != null)
                eventWindow.RefreshEvents();
            RefreshUi();
        }

        /// <summary>
        /// Starts moving an existing location event. Only location-category events can be placed on
        /// the map.
        /// </summary>
        internal void BeginMoveEventLocation(int index)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || eventInfo.Category != ActivityEventCategory.Location)
                return;
            BeginEventLocationPlacement(index, false);
        }

        /// <summary>
        /// Arms location placement for the event at index. isNew marks an event that was just
        /// created, so that cancelling the placement can remove it again.
        /// </summary>
        private void BeginEventLocationPlacement(int index, bool isNew)
        {
            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (eventInfo == null || eventInfo.Category != ActivityEventCategory.Location)
                return;

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            CancelEventSoundLocationSelection(false);
            // Any placement already running is cancelled before the new one is set up, so its
            // event gets its original position back or is removed if it was new.
            CancelEventLocationPlacement();
            eventLocationPlacementIndex = index;
            eventLocationPlacementIsNew = isNew;
            // The original position is cloned so a cancel can restore it even if the event's own
            // position object is changed during placement.
            eventLocationOriginalPosition = eventInfo.Position == null ? null : eventInfo.Position.Clone();
            selectedEventIndex = index;
            if (eventWindow != null)
            {
                eventWindow.RefreshEvents();
                eventWindow.SetPlacementStatus(true);
            }
            RefreshUi();
        }

        /// <summary>
        /// Ends location placement without a click. A new event that still has no position is
        /// removed from the activity, with selectedEventIndex adjusted. Otherwise the saved
        /// original position, if any, is put back. An existing event whose original position was
        /// null is left as it is.
        /// </summary>
        internal void CancelEventLocationPlacement()
        {
            if (eventLocationPlacementIndex < 0)
                return;

            int index = eventLocationPlacementIndex;
            bool isNew = eventLocationPlacementIsNew;
            ActivityTrackPosition originalPosition = eventLocationOriginalPosition;
            // The placement fields are cleared before any UI refresh, so re-entrant calls see no
            // active placement and return at the guard above.
            eventLocationPlacementIndex = -1;
            eventLocationPlacementIsNew = false;
            eventLocationOriginalPosition = null;

            ActivityEventInfo eventInfo = GetEventForUi(index);
            if (isNew && eventInfo != null && eventInfo.Position == null)
            {
                CurrentActivity.Events.RemoveAt(index);
                if (selectedEventIndex == index)
                    selectedEventIndex = -1;
                else if (selectedEventIndex > index)
                    selectedEventIndex--;
            }
            else if (eventInfo != null && originalPosition != null)
            {
                eventInfo.Position = originalPosition;
            }

            if (eventWindow != null)
            {
                eventWindow.RefreshEvents();
                eventWindow.SetPlacementStatus(false);
            }
            RefreshUi();
        }

        /// <summary>
        /// Places the active location event at the nearest point on a rail track and ends
        /// placement. A click too far from the track, or one that cannot be resolved, shows a
        /// message and keeps placement armed.
        /// </summary>
        internal void HandleEventLocationMapClick()
        {
            if (!IsEventLocationPlacementActive || CurrentActivity == null || trackViewer.DrawTrackDB == null)
                return;
            ActivityEventInfo eventInfo = GetEventForUi(eventLocationPlacementIndex);
            if (eventInfo == null || eventInfo.Category != ActivityEventCategory.Location)
            {
                CancelEventLocationPlacement();
                return;
            }

            CloseToMouseTrack closest = trackViewer.DrawTrackDB.ClosestRailTrack;
            if (closest == null || closest.TrackNode == null || closest.ClosestMouseDistanceSquared > 50f * 50f)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Click closer to the railway track."),
                    TrackViewer.catalog.GetString("Activity Editor - events"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            uint trackNode = closest.TrackNode.Index;
            int trackVectorSectionIndex = closest.TrackVectorSectionIndex;
            float distanceAlongTrack = closest.DistanceAlongTrack;
            WorldLocation location = trackViewer.DrawTrackDB.FindLocation(trackNode, trackVectorSectionIndex, distanceAlongTrack, true);
            if (location == WorldLocation.None)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The selected railway position could not be resolved."),
                    TrackViewer.catalog.GetString("Activity Editor - events"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // Only tile X/Z and the X/Z offsets within the tile are stored; the height of the
            // resolved location is not kept in the position.
            eventInfo.Position = new ActivityTrackPosition(location.TileX, location.TileZ, location.Location.X, location.Location.Z);
            // NextEventId is raised to at least one above this event's Id, so later events do not
            // reuse it. For example, with NextEventId 3 and Id 5 it becomes 6; with NextEventId 8
            // it stays 8.
            CurrentActivity.NextEventId = Math.Max(CurrentActivity.NextEventId, eventInfo.Id + 1);
            CurrentActivity.EventsDirty = true;
            CurrentActivity.IsDirty = true;
            eventLocationPlacementIndex = -1;
            eventLocationPlacementIsNew = false;
            eventLocationOriginalPosition = null;
            if (eventWindow != null)
            {
                eventWindow.RefreshEvents();
                eventWindow.SetPlacementStatus(false);
                eventWindow.Activate();
            }
            RefreshUi();
        }

        /// <summary>
        /// Draws a disc marker for every location event that has a position. Events of other
        /// categories, unplaced events and null entries are skipped.
        /// </summary>
        public void DrawEvents(DrawArea drawArea)
        {
            if (drawArea == null || CurrentActivity == null || CurrentActivity.Events == null)
                return;
            for (int index = 0; index < CurrentActivity.Events.Count; index++)
            {
                ActivityEventInfo eventInfo = CurrentActivity.Events[index];
                if (eventInfo == null || eventInfo.Category != ActivityEventCategory.Location || eventInfo.Position == null)
                    continue;
                // The selected event is drawn in yellow and all other location events in a
                // translucent purple.
                Color color = index == selectedEventIndex ? Color.Yellow : new Color(190, 60, 210, 230);
                drawArea.DrawTexture(eventInfo.Position.ToWorldLocation(), "disc", 6, 6, 14, color);
            }
        }

        /// <summary>
        /// Opens the wait-time dialog and, when it is confirmed, arms wait-point placement. This
        /// requires an editable open player or AI path, and it switches path editing on if it is
        /// off.
        /// </summary>
        public void ShowWaitPointSelector()
        {
            if (!CanEditWaitPoints)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("A wait point can be inserted only into the currently open and editable player or AI path."),
                    TrackViewer.catalog.GetString("Activity Editor - wait points"),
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
            if (!trackViewer.PathEditor.EditingIsActive)
                trackViewer.PathEditor.EditingIsActive = true;

            // The last confirmed wait time is passed in as the dialog's starting value and kept
            // for the next use.
            WaitPointDialog dialog = new WaitPointDialog(waitPointPlacementValue);
            // The dialog result is a nullable bool, so cancelling or closing the dialog (false or
            // null) leaves placement unarmed.
            if (dialog.ShowDialog() != true)
                return;
            waitPointPlacementValue = dialog.GetWaitTime();
            waitPointPlacementActive = true;
            RefreshUi();
        }

        /// <summary>
        /// Disarms wait-point placement. The early return avoids a UI refresh when nothing was
        /// armed.
        /// </summary>
        internal void CancelWaitPointPlacement()
        {
            if (!waitPointPlacementActive)
                return;
            waitPointPlacementActive = false;
            RefreshUi();
        }

        /// <summary>
        /// Asks the path editor to insert a wait point with the stored wait time at the clicked
        /// spot. If the editor refuses, placement stays armed so the user can click again. On
        /// success the mode ends and the activity is marked dirty, but EventsDirty is left
        /// unchanged.
        /// </summary>
        internal void HandleWaitPointMapClick()
        {
            if (!waitPointPlacementActive || CurrentActivity == null || trackViewer.PathEditor == null)
                return;
            if (!trackViewer.PathEditor.PlaceWaitPoint(waitPointPlacementValue))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Click directly on an already created section of the path currently being edited."),
                    TrackViewer.catalog.GetString("Activity Editor - wait points"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            waitPointPlacementActive = false;
            CurrentActivity.IsDirty = true;
            RefreshUi();
        }
    }
}
