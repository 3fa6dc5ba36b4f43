/*
 * Manages two kinds of activity editing: static consists (consists placed at a fixed track
 * position with a direction) and AI traffic services with their paths, stops and timetables. A
 * static consist placement starts in BeginNewStaticConsistPlacement or
 * BeginMoveStaticConsistPlacement, which store the pending consist, index and mode in the
 * staticPlacement fields. UpdateStaticConsistPlacementPreview and HandleStaticConsistMapClick then
 * read those fields, and CancelStaticConsistPlacement clears them. selectedStaticConsistIndex is
 * shared by the list window and the map renderer, so every add, delete and change keeps it
 * pointing at the same list entry or at -1. Traffic methods load a path into trackViewer's path
 * editor and record which service is being edited in the routeEdit or editingTraffic fields;
 * AttachCurrentPathEditor is called only after a load succeeds.
 */
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using NORVELIN.TrackViewer.UserInterface;
using NORVELIN.TrackViewer.UserInterface.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed partial class ActivityEditorController
    {
        public void ShowStaticConsistManager()
        {
            // The check runs before any other placement or selection mode is cancelled, so a
            // refused request leaves the editor state untouched.
            if (!CanEditStaticConsists)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Static consists can be edited only after the player part of the activity is complete."), TrackViewer.catalog.GetString("Activity Editor - static consists"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // These calls end every other map interaction that could also react to a click, so a
            // later click on the map reaches only the static consist logic.
            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);

            if (staticConsistWindow != null)
            {
                // If the remembered window can no longer be shown, the call throws; the reference
                // is then dropped and a new window is built below instead of reusing the old one.
                try
                {
                    staticConsistWindow.Show();
                    staticConsistWindow.Activate();
                    staticConsistWindow.RefreshConsists();
                    return;
                }
                catch
                {
                    staticConsistWindow = null;
                }
            }

            staticConsistWindow = new ActivityStaticConsistWindow(this);
            staticConsistWindow.Show();
            staticConsistWindow.Activate();
        }

        internal void StaticConsistWindowClosed(ActivityStaticConsistWindow window)
        {
            // The reference is cleared only when the window being closed is the one still tracked,
            // so a late close from an older window cannot orphan a newer one.
            if (staticConsistWindow == window)
                staticConsistWindow = null;

            // Closing the manager also ends any pending placement, which restores a moved consist
            // to its original position, and clears the selection so the map no longer highlights
            // an entry.
            CancelStaticConsistPlacement();
            selectedStaticConsistIndex = -1;
        }

        internal int SelectedStaticConsistIndexForUi
        {
            // A value of -1 means no static consist is selected; any other value is a valid index
            // into CurrentActivity.StaticConsists at the time it was set.
            get { return selectedStaticConsistIndex; }
        }

        internal ActivityStaticConsistInfo[] GetStaticConsistsForUi()
        {
            // With no activity or no list, an empty array is returned rather than null, so callers
            // can bind or iterate without a null check.
            if (CurrentActivity == null || CurrentActivity.StaticConsists == null)
                return new ActivityStaticConsistInfo[0];

            // The list is copied into a new array, so later Add or RemoveAt calls on the
            // activity's list do not change what the caller already holds.
            return CurrentActivity.StaticConsists.ToArray();
        }

        internal ActivityStaticConsistInfo GetStaticConsistForUi(int index)
        {
            if (CurrentActivity == null || CurrentActivity.StaticConsists == null)
                return null;

            // Any index outside 0 to Count-1, including -1, yields null, which is how callers such
            // as ChangeStaticConsist and ToggleStaticConsistDirection detect an invalid or cleared
            // selection.
            if (index < 0 || index >= CurrentActivity.StaticConsists.Count)
                return null;

            return CurrentActivity.StaticConsists[index];
        }

        internal void SelectStaticConsistForUi(int index)
        {
            // An index that is out of range clears the selection to -1 instead of keeping the
            // previous value, so a stale selection never survives a bad request.
            if (CurrentActivity == null || CurrentActivity.StaticConsists == null ||
                index < 0 || index >= CurrentActivity.StaticConsists.Count)
            {
                selectedStaticConsistIndex = -1;
                return;
            }

            selectedStaticConsistIndex = index;
        }

        internal void BeginNewStaticConsistPlacement()
        {
            if (!CanEditStaticConsists)
                return;

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();

            // A null result from the consist selection ends the method before any placement state
            // is set, so cancelling the chooser changes nothing.
            ActivityConsistInfo consist = SelectConsist(null);
            if (consist == null)
                return;

            staticPlacementConsist = consist;
            // An index of -1 together with staticPlacementMoving false marks a new placement;
            // HandleStaticConsistMapClick uses exactly this pair to decide whether to append a new
            // item.
            staticPlacementIndex = -1;
            staticPlacementMoving = false;
            staticPlacementOriginalPosition = null;

            if (staticConsistWindow != null)
            {
                // The two flags passed here mirror the state just set: placement active, not
                // moving.
                staticConsistWindow.SetPlacementStatus(true, false);
                staticConsistWindow.Activate();
            }
        }

        internal void ChangeStaticConsist(int index)
        {
            if (!CanEditStaticConsists)
                return;

            ActivityStaticConsistInfo item = GetStaticConsistForUi(index);
            if (item == null)
                return;

            ActivityConsistInfo consist = SelectConsist(item.Consist);
            // Returning early when the chosen consist is the same object avoids marking the
            // activity dirty for a no-op.
            if (consist == null || object.ReferenceEquals(consist, item.Consist))
                return;

            // A different object with the same Id, compared case-insensitively, is also treated as
            // no change; when the item has no consist yet, only the reference check above applies.
            if (item.Consist != null && string.Equals(consist.Id, item.Consist.Id, StringComparison.OrdinalIgnoreCase))
                return;

            // The item is changed in place in the activity's list, so the same object is seen by
            // the window, the renderer and the activity writer.
            item.Consist = consist;
            selectedStaticConsistIndex = index;
            CurrentActivity.IsDirty = true;

            if (staticConsistWindow != null)
                staticConsistWindow.RefreshConsists();
            RefreshUi();
        }

        internal void BeginMoveStaticConsistPlacement(int index)
        {
            if (!CanEditStaticConsists)
                return;

            ActivityStaticConsistInfo item = GetStaticConsistForUi(index);
            // An entry with no consist cannot be moved, because staticPlacementConsist would then
            // be null during the placement.
            if (item == null || item.Consist == null)
                return;

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();

            staticPlacementConsist = item.Consist;
            staticPlacementIndex = index;
            staticPlacementMoving = true;
            // A clone is kept because the preview writes straight into item.Position while the
            // mouse moves; CancelStaticConsistPlacement copies this clone back to undo those
            // writes.
            staticPlacementOriginalPosition = item.Position == null ? null : item.Position.Clone();
            selectedStaticConsistIndex = index;

            if (staticConsistWindow != null)
            {
                staticConsistWindow.SetPlacementStatus(true, true);
                staticConsistWindow.Activate();
            }
        }

        internal void CancelStaticConsistPlacement()
        {
            // The original position is restored only for a move whose click has not been
            // committed; HandleStaticConsistMapClick sets staticPlacementOriginalPosition to null
            // first, so a committed move is kept.
            if (staticPlacementMoving && staticPlacementOriginalPosition != null && staticPlacementIndex >= 0)
            {
                ActivityStaticConsistInfo item = GetStaticConsistForUi(staticPlacementIndex);
                if (item != null)
                    item.Position = staticPlacementOriginalPosition.Clone();
            }

            // Resetting all four fields returns the controller to the no-placement state expected
            // by the Begin methods and by the preview.
            staticPlacementConsist = null;
            staticPlacementIndex = -1;
            staticPlacementMoving = false;
            staticPlacementOriginalPosition = null;

            if (staticConsistWindow != null)
                staticConsistWindow.SetPlacementStatus(false, false);
        }

        internal void UpdateStaticConsistPlacementPreview()
        {
            // The preview runs only while moving an existing consist; a new placement has no list
            // entry yet to move, so nothing is drawn until the click.
            if (!staticPlacementMoving || staticPlacementIndex < 0 || CurrentActivity == null || trackViewer.DrawTrackDB == null)
                return;

            CloseToMouseTrack closestTrack = trackViewer.DrawTrackDB.ClosestRailTrack;
            // 2500 is a squared distance, so the mouse must be within 50 units of the closest rail
            // track (50 × 50 = 2500); farther away the item keeps its last previewed position.
            if (closestTrack == null || closestTrack.TrackNode == null || closestTrack.ClosestMouseDistanceSquared > 2500f)
                return;

            NORVELIN.Common.WorldLocation trackLocation = trackViewer.DrawTrackDB.FindLocation(
                closestTrack.TrackNode.Index,
                closestTrack.TrackVectorSectionIndex,
                closestTrack.DistanceAlongTrack,
                true);
            if (trackLocation == NORVELIN.Common.WorldLocation.None)
                return;

            ActivityStaticConsistInfo item = GetStaticConsistForUi(staticPlacementIndex);
            if (item == null)
                return;

            // The preview changes the position without setting IsDirty; only the map click marks
            // the activity as modified.
            item.Position = new ActivityTrackPosition(
                trackLocation.TileX,
                trackLocation.TileZ,
                trackLocation.Location.X,
                trackLocation.Location.Z);
        }

        internal void HandleStaticConsistMapClick()
        {
            // Without an active placement the click is ignored here, so ordinary map clicks pass
            // through without side effects.
            if (!IsStaticConsistPlacementActive || CurrentActivity == null || trackViewer.DrawTrackDB == null)
                return;

            CloseToMouseTrack closestTrack = trackViewer.DrawTrackDB.ClosestRailTrack;
            // Unlike the silent preview, a click too far from the track (squared distance above
            // 2500) tells the user why nothing happened and keeps the placement active for another
            // click.
            if (closestTrack == null || closestTrack.TrackNode == null || closestTrack.ClosestMouseDistanceSquared > 2500f)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Click closer to the railway track."), TrackViewer.catalog.GetString("Activity Editor - static consist"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            NORVELIN.Common.WorldLocation trackLocation = trackViewer.DrawTrackDB.FindLocation(
                closestTrack.TrackNode.Index,
                closestTrack.TrackVectorSectionIndex,
                closestTrack.DistanceAlongTrack,
                true);
            if (trackLocation == NORVELIN.Common.WorldLocation.None)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Could not determine the position on the track."), TrackViewer.catalog.GetString("Activity Editor - static consist"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            ActivityTrackPosition position = new ActivityTrackPosition(
                trackLocation.TileX,
                trackLocation.TileZ,
                trackLocation.Location.X,
                trackLocation.Location.Z);

            // A move updates the existing entry; otherwise a new entry is appended using the
            // consist chosen in BeginNewStaticConsistPlacement.
            if (staticPlacementMoving && staticPlacementIndex >= 0)
            {
                ActivityStaticConsistInfo item = GetStaticConsistForUi(staticPlacementIndex);
                if (item != null)
                {
                    item.Position = position;
                    CurrentActivity.IsDirty = true;
                    selectedStaticConsistIndex = staticPlacementIndex;
                    // Clearing the saved original here stops the CancelStaticConsistPlacement call
                    // below from undoing the move just committed.
                    staticPlacementOriginalPosition = null;
                }
            }
            else
            {
                // The UID is at least 32768 and above every existing static consist Id. Example:
                // NextActivityObjectUid 100 and a highest Id of 32770 give 32768 first, which is
                // not above 32770, so the UID becomes 32771.
                int uid = Math.Max(32768, CurrentActivity.NextActivityObjectUid);
                if (CurrentActivity.StaticConsists.Count > 0)
                {
                    // Null entries count as Id 0 so they do not break the maximum.
                    int highestUid = CurrentActivity.StaticConsists.Max(staticItem => staticItem == null ? 0 : staticItem.Id);
                    if (uid <= highestUid)
                        uid = highestUid + 1;
                }

                ActivityStaticConsistInfo staticConsist = new ActivityStaticConsistInfo
                {
                    Id = uid,
                    Direction = 1,
                    Position = position,
                    Consist = staticPlacementConsist
                };

                CurrentActivity.StaticConsists.Add(staticConsist);
                // NextActivityObjectUid moves past the UID just used, so the next object starts
                // above it (32772 in the example above).
                CurrentActivity.NextActivityObjectUid = uid + 1;
                CurrentActivity.IsDirty = true;
                // The new entry is appended, so the last index selects it.
                selectedStaticConsistIndex = CurrentActivity.StaticConsists.Count - 1;
            }

            // Placement ends after every successful click, so each placement places or moves
            // exactly one consist.
            CancelStaticConsistPlacement();

            if (staticConsistWindow != null)
            {
                staticConsistWindow.RefreshConsists();
                staticConsistWindow.Activate();
            }

            RefreshUi();
        }

        internal void ToggleStaticConsistDirection(int index)
        {
            ActivityStaticConsistInfo item = GetStaticConsistForUi(index);
            if (item == null)
                return;

            // Only 0 maps to 1; any other value, including 1, maps to 0.
            item.Direction = item.Direction == 0 ? 1 : 0;
            selectedStaticConsistIndex = index;
            // GetStaticConsistForUi has returned an item, so CurrentActivity is known to be
            // non-null here.
            CurrentActivity.IsDirty = true;

            if (staticConsistWindow != null)
                staticConsistWindow.RefreshConsists();
            RefreshUi();
        }

        internal void DeleteStaticConsist(int index)
        {
            if (CurrentActivity == null || CurrentActivity.StaticConsists == null)
                return;

            if (index < 0 || index >= CurrentActivity.StaticConsists.Count)
                return;

            // Any placement in progress is dropped before a delete, because afterwards
            // staticPlacementIndex may no longer point at the same consist.
            CancelStaticConsistPlacement();
            CurrentActivity.StaticConsists.RemoveAt(index);
            CurrentActivity.IsDirty = true;

            // The selection follows its entry after the removal. Example: deleting index 1 while
            // index 3 is selected moves the selection to 2, and deleting the selected entry clears
            // it to -1.
            if (selectedStaticConsistIndex == index)
                selectedStaticConsistIndex = -1;
            else if (selectedStaticConsistIndex > index)
                selectedStaticConsistIndex--;

            RefreshUi();
        }

        /// <summary>
        /// Draws static consists that are visible in the activity editor.
        /// </summary>
        public void DrawStaticConsists(DrawArea drawArea)
        {
            if (drawArea == null || CurrentActivity == null || CurrentActivity.StaticConsists == null || CurrentActivity.StaticConsists.Count == 0)
                return;

            if (trackViewer.RouteData == null)
                return;

            // The renderer is built once per RouteData object and rebuilt only when
            // trackViewer.RouteData is replaced by a different instance, so it never draws with
            // data from a previous route.
            if (staticConsistRenderer == null || !Object.ReferenceEquals(staticConsistRouteData, trackViewer.RouteData))
            {
                staticConsistRouteData = trackViewer.RouteData;
                staticConsistRenderer = new ActivityStaticConsistRenderer(staticConsistRouteData);
            }

            // The selected index is passed so the renderer can mark the entry that the window has
            // selected.
            staticConsistRenderer.Draw(drawArea, CurrentActivity.StaticConsists, selectedStaticConsistIndex);
        }


        /// <summary>
        /// Starts editing the player path.
        /// </summary>
        public void BeginEditPlayerRoute()
        {
            if (!CanEditPlayerRoute)
                return;

            // Leaving the method here keeps any modified path already in the path editor
            // untouched.
            if (!CanDiscardModifiedPlayerPath())
                return;

            // The path is looked up by the activity's PathId; a missing entry or a missing file on
            // disk is reported before any edit state is changed.
            NORVELIN.Menu.Path playerPath = ActivityPathResolver.TryGetPathExact(
                trackViewer.CurrentRoute,
                CurrentActivity.PathId,
                true);

            if (playerPath == null || !File.Exists(playerPath.FilePath))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The player path was not found: ") + CurrentActivity.PathId,
                    TrackViewer.catalog.GetString("Activity Editor - path editing"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // The route edit state is reset before the load, so after a failed load no earlier
            // player or AI edit remains recorded as active.
            ResetRouteEditState();

            if (!trackViewer.LoadActivityPlayerPath(playerPath))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The player path could not be prepared for editing."),
                    TrackViewer.catalog.GetString("Activity Editor - path editing"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // These fields are set only after a successful load and before
            // AttachCurrentPathEditor, so the editor is attached with the correct target already
            // known.
            routeEditPlayer = true;
            routeEditFocusPathId = CurrentActivity.PathId;
            AttachCurrentPathEditor();
            RefreshUi();
        }

        /// <summary>
        /// Starts editing the path of one existing AI train.
        ///
        /// The path is loaded from the selected AI service's PathId.
        /// </summary>
        public void BeginEditTrafficRoute()
        {
            if (!CanEditTrafficRoute)
                return;

            if (!CanDiscardModifiedPlayerPath())
                return;

            // A negative index means either no AI services exist or the selection dialog was
            // cancelled.
            int index = SelectTrafficServiceForAction(
                TrackViewer.catalog.GetString("Activity Editor - AI path editing"),
                TrackViewer.catalog.GetString("Select the AI train whose path you want to edit. Only the selected path will be shown on the map."));
            if (index < 0)
                return;

            ActivityTrafficService service = GetTrafficServiceForUi(index);
            // The service is fetched again by index, so an index that is no longer valid ends the
            // method quietly.
            if (service == null)
                return;

            NORVELIN.Menu.Path trafficPath = ActivityPathResolver.TryGetPathExact(
                trackViewer.CurrentRoute,
                service.PathId,
                true);
            if (trafficPath == null || !File.Exists(trafficPath.FilePath))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI path was not found: ") + service.PathId,
                    TrackViewer.catalog.GetString("Activity Editor - path editing"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            ResetRouteEditState();

            if (!trackViewer.LoadActivityTrafficPath(trafficPath))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI path could not be prepared for editing."),
                    TrackViewer.catalog.GetString("Activity Editor - path editing"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            // The index into TrafficServices records which service
            // SaveModifiedTrafficRouteIfNeeded will later read its PathId from.
            routeEditTrafficIndex = index;
            routeEditFocusPathId = service.PathId;
            // The consist is loaded by the service's ConsistName from the install folder.
            routeEditTrafficConsist = ActivityConsistInfo.TryLoad(trackViewer.InstallFolder, service.ConsistName);
            AttachCurrentPathEditor();
            RefreshUi();
        }

        private void ResetRouteEditState()
        {
            // -1 for the traffic index and null for the ids are the values checked elsewhere to
            // mean no route edit is in progress.
            routeEditPlayer = false;
            routeEditTrafficIndex = -1;
            routeEditFocusPathId = null;
            routeEditTrafficConsist = null;
        }

        /// <summary>
        /// Saves a path loaded through BeginEditTrafficRoute, without changing the AI
        /// service's stops, timetable, path ID or consist.
        /// </summary>
        private void SaveModifiedTrafficRouteIfNeeded()
        {
            // Nothing is written unless only an AI path is being edited and the path editor holds
            // a modified path.
            if (!IsEditingTrafficRouteOnly || CurrentActivity == null || trackViewer.PathEditor == null)
                return;

            PathEditor editor = trackViewer.PathEditor;
            if (!editor.HasModifiedPath)
                return;

            // The checks run in order and each throws InvalidOperationException with a user
            // message, so the caller must catch it; no file is written if any check fails.
            if (!editor.HasValidPath)
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The AI path does not have a start point yet."));
            if (!editor.HasEndingPath)
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The AI path must have an end point before it can be saved."));
            if (editor.HasBrokenPath)
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The AI path contains broken or invalid nodes. Repair it first."));

            // The stored index is range-checked against the current list, because services may
            // have been removed since editing began.
            ActivityTrafficService service =
                routeEditTrafficIndex >= 0 && routeEditTrafficIndex < CurrentActivity.TrafficServices.Count ?
                CurrentActivity.TrafficServices[routeEditTrafficIndex] :
                null;
            if (service == null || string.IsNullOrWhiteSpace(service.PathId))
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The selected AI service has no path ID."));

            Trainpath trainpath = editor.CurrentTrainPath;
            // RandomStart is added to the existing flags with a bitwise OR, so the other flags
            // already on the path are kept.
            trainpath.PathFlags |= Norvelin.Formats.Msts.PathFlags.RandomStart;

            string pathFile = trainpath.FilePath;
            // A path with no file path falls back to the route's PATHS folder with the service's
            // PathId. Example: PathId AI1 gives <route>\PATHS\AI1.pat.
            if (string.IsNullOrWhiteSpace(pathFile))
                pathFile = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", service.PathId + ".pat");

            // The folder is created first so the write does not fail on a route with no PATHS
            // folder yet.
            Directory.CreateDirectory(Path.GetDirectoryName(pathFile));
            trainpath.FilePath = pathFile;
            SavePatFile.WritePatFileDirect(trainpath);
        }

        private int SelectTrafficServiceForAction(string title, string helpText)
        {
            // The services are passed to the dialog as an array copy, so the returned index refers
            // to the order of TrafficServices at the time of the call.
            ActivityTrafficService[] services = GetTrafficServicesForUi();
            if (services.Length == 0)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("No AI train is available in this activity."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return -1;
            }

            ActivityTrafficServiceSelectionWindow selectionWindow = new ActivityTrafficServiceSelectionWindow(services, title, helpText);
            // ShowDialog returns a nullable bool; GetValueOrDefault treats null as false, so only
            // an explicit confirmation returns an index.
            if (!selectionWindow.ShowDialog().GetValueOrDefault())
                return -1;

            return selectionWindow.SelectedIndex;
        }

        public void ConfigureTrafficStopsAndTimetable()
        {
            if (!CanEditTrafficStops)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("There is no AI train whose stops and timetable can be edited."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            int index = SelectTrafficServiceForAction(
                TrackViewer.catalog.GetString("Activity Editor - AI train stops and timetable"),
                TrackViewer.catalog.GetString("Select the AI train whose stops and timetable you want to edit. Its path and consist will remain unchanged."));
            if (index < 0)
                return;

            ActivityTrafficService service = GetTrafficServiceForUi(index);
            if (service == null)
                return;

            // Every failure from here on, including file writes, is caught below and shown as an
            // error, so this method never throws to the menu that called it.
            try
            {
                NORVELIN.Menu.Path trafficPath = ActivityPathResolver.TryGetPathExact(
                    trackViewer.CurrentRoute,
                    service.PathId,
                    true);

                if (trafficPath == null || !File.Exists(trafficPath.FilePath))
                {
                    MessageBox.Show(
                        TrackViewer.catalog.GetString("The AI path was not found: ") + service.PathId,
                        TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                // The path is read fresh from its file instead of from the path editor, so the
                // stops are computed against the saved path and not against unsaved edits.
                Trainpath trainpath = new Trainpath(
                    trackViewer.RouteData.TrackDB,
                    trackViewer.RouteData.TsectionDat,
                    trafficPath.FilePath);

                // Stations along the path are found from the route data; the dialog starts from
                // the service's current stops and start time.
                var stops = ActivityStationFinder.Find(trackViewer.RouteData, trainpath);
                ActivityTrafficStationSelectionWindow stationWindow = new ActivityTrafficStationSelectionWindow(stops, service.Stops, service.StartTimeSeconds);
                if (!stationWindow.ShowDialog().GetValueOrDefault() || stationWindow.SelectedStops == null)
                    return;

                // The stops are replaced with clones, so the service does not share stop objects
                // with the dialog. If a write below throws, the in-memory stops have already been
                // replaced.
                service.Stops.Clear();
                service.Stops.AddRange(stationWindow.SelectedStops.Select(stop => stop.Clone()));

                // The service is written to <route>\SERVICES\<ServiceId>.srv, then the traffic
                // file, and then the activity file when it has a path and may be written.
                string serviceFile = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES", service.ServiceId + ".srv");
                MstsServiceWriter.SaveTrafficService(service, serviceFile);
                SaveTrafficFileIfNeeded();
                CurrentActivity.IsDirty = true;

                if (!string.IsNullOrWhiteSpace(CurrentActivity.FilePath) && CanWriteActivityFile())
                    MstsActivityWriter.Save(CurrentActivity, CurrentActivity.FilePath);

                RefreshUi();
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI train stops and timetable were updated. The AI path and consist were not changed."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception exception)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Could not update the AI train stops and timetable.\n\n") + exception.Message,
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        public void ShowTrafficManager()
        {
            // A refused request returns before any placement mode is cancelled.
            if (!CanEditTraffic)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Traffic can be added only after the player path, service and timetable have been completed and saved."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);

            // A blank traffic name receives a suggested id before the window opens, so the window
            // always shows a name.
            if (string.IsNullOrWhiteSpace(CurrentActivity.TrafficName))
                CurrentActivity.TrafficName = CreateSuggestedTrafficId();

            if (trafficWindow != null)
            {
                try
                {
                    // If activating the remembered window throws, the reference is dropped and a
                    // new window is created below.
                    trafficWindow.Activate();
                    return;
                }
                catch
                {
                    trafficWindow = null;
                }
            }

            trafficWindow = new ActivityTrafficWindow(this);
            // The FormClosed handler clears the reference when the user closes the window, so the
            // next call builds a new one.
            trafficWindow.FormClosed += delegate (object sender, FormClosedEventArgs e) { trafficWindow = null; };
            trafficWindow.Show();
            trafficWindow.Activate();
        }

        internal string GetTrafficIdForUi()
        {
            if (CurrentActivity == null)
                return String.Empty;

            // Reading the id can assign a suggested one as a side effect; unlike TrySetTrafficId,
            // this does not set IsDirty.
            if (String.IsNullOrWhiteSpace(CurrentActivity.TrafficName))
                CurrentActivity.TrafficName = CreateSuggestedTrafficId();

            return CurrentActivity.TrafficName;
        }

        internal ActivityTrafficService[] GetTrafficServicesForUi()
        {
            if (CurrentActivity == null || CurrentActivity.TrafficServices == null)
                return new ActivityTrafficService[0];

            return CurrentActivity.TrafficServices.ToArray();
        }

        internal ActivityTrafficService GetTrafficServiceForUi(int index)
        {
            if (CurrentActivity == null || CurrentActivity.TrafficServices == null)
                return null;
            if (index < 0 || index >= CurrentActivity.TrafficServices.Count)
                return null;
            return CurrentActivity.TrafficServices[index];
        }

        internal bool TrySetTrafficId(string value)
        {
            if (CurrentActivity == null)
                return false;

            // A blank result after normalising falls back to a suggested id, so an empty entry
            // never clears the traffic name.
            string normalized = NormalizeFileId(value, ".trf");
            if (string.IsNullOrWhiteSpace(normalized))
                normalized = CreateSuggestedTrafficId();

            if (!ValidateFileId(normalized, TrackViewer.catalog.GetString("Traffic ID")))
                return false;

            string trafficFile = Path.Combine(Path.Combine(trackViewer.CurrentRoute.Path, "TRAFFIC"), normalized + ".trf");
            // An existing .trf file blocks the id unless it is the file this activity already
            // owns; the path comparison ignores case.
            if (File.Exists(trafficFile) && !string.Equals(trafficFile, activityOwnedTrafficFile, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The Traffic file already exists:\n") + trafficFile + TrackViewer.catalog.GetString("\n\nChoose a different Traffic ID so the editor does not overwrite another .trf file."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            // The comparison is ordinal, so a change in letter case alone still updates the name
            // and marks the activity dirty.
            if (!String.Equals(CurrentActivity.TrafficName, normalized, StringComparison.Ordinal))
            {
                CurrentActivity.TrafficName = normalized;
                CurrentActivity.IsDirty = true;
            }

            RefreshUi();
            return true;
        }

        public void BeginNewTrafficService()
        {
            if (!CanEditTraffic)
                return;

            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();

            // Cancelling the consist choice returns the user to the traffic manager rather than
            // leaving the editor with no open window.
            ActivityConsistInfo consist = SelectConsist(null);
            if (consist == null)
            {
                ShowTrafficManager();
                return;
            }

            if (String.IsNullOrWhiteSpace(CurrentActivity.TrafficName))
                CurrentActivity.TrafficName = CreateSuggestedTrafficId();

            // The train number is one past the current service count. Example: with two services,
            // the new service uses train number 3 for its suggested ids.
            int trainNumber = CurrentActivity.TrafficServices.Count + 1;
            string serviceId = CreateSuggestedTrafficServiceId(trainNumber);
            string pathId = CreateSuggestedTrafficPathId(serviceId);

            // The new service starts at the activity's start time, with speed 0 and efficiency
            // 0.75, and by default owns its path file.
            ActivityTrafficService traffic = new ActivityTrafficService
            {
                Uid = CreateNextTrafficUid(),
                ServiceId = serviceId,
                DisplayName = serviceId,
                PathId = pathId,
                PathName = serviceId,
                PathStart = String.Empty,
                PathEnd = String.Empty,
                ConsistName = consist.Id,
                StartTimeSeconds = CurrentActivity.StartTimeSeconds,
                StartingSpeed = 0,
                Efficiency = 0.75f,
                OwnsPathFile = true
            };

            ActivityTrafficPropertiesWindow dialog = new ActivityTrafficPropertiesWindow(
                traffic,
                GetExistingTrafficPathsForUi());
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                ShowTrafficManager();
                return;
            }

            ApplyTrafficProperties(traffic, dialog);
            NORVELIN.Menu.Path selectedExistingPath = dialog.SelectedExistingPath;
            string selectedExistingPathFile = selectedExistingPath == null ? null : selectedExistingPath.FilePath;
            // Choosing an existing path means the service does not own that file.
            if (selectedExistingPath != null)
                traffic.OwnsPathFile = false;
            // -1 marks the service as new, so it is not compared with itself as an existing entry.
            if (!ValidateTrafficService(traffic, -1, null, null, selectedExistingPathFile))
            {
                ShowTrafficManager();
                return;
            }

            // The editing state is stored before the path is loaded, so a failed load can be
            // undone by ClearTrafficEditingState.
            editingTrafficService = traffic;
            editingTrafficConsist = consist;
            editingTrafficIndex = -1;
            editingOriginalServiceId = null;
            editingOriginalPathId = null;
            editingExistingTrafficPathFile = selectedExistingPathFile;

            if (selectedExistingPath != null)
            {
                if (!trackViewer.LoadActivityTrafficPath(selectedExistingPath))
                {
                    ClearTrafficEditingState();
                    ShowTrafficManager();
                    return;
                }

                Trainpath selectedPath = trackViewer.PathEditor.CurrentTrainPath;
                // The loaded path takes the new service's id, name, start and end, but keeps the
                // existing file path, so a later save writes back to the chosen file.
                selectedPath.PathId = traffic.PathId;
                selectedPath.PathName = String.IsNullOrWhiteSpace(traffic.PathName) ? traffic.PathId : traffic.PathName;
                selectedPath.PathStart = traffic.PathStart ?? String.Empty;
                selectedPath.PathEnd = traffic.PathEnd ?? String.Empty;
                selectedPath.PathFlags |= Norvelin.Formats.Msts.PathFlags.RandomStart;
                selectedPath.FilePath = selectedExistingPath.FilePath;
            }
            else if (!trackViewer.NewActivityTrafficPath(traffic.PathId, traffic.PathName, traffic.PathStart, traffic.PathEnd))
            {
                ClearTrafficEditingState();
                ShowTrafficManager();
                return;
            }

            // The path editor is attached only after either branch has loaded or created a path,
            // and the activity is marked dirty because a new service is now being edited.
            AttachCurrentPathEditor();
            CurrentActivity.IsDirty = true;
            RefreshUi();

            // The message differs only in whether a path already exists to edit or one must be
            // drawn from scratch.
            if (selectedExistingPath != null)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Edit the AI path on the map. Then choose 'Finish AI path and timetable...'."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI train is ready for path creation.\n\nDraw the path on the map just like the player path. Once it has both a start and an end point, choose 'Finish AI path and timetable...' in Activity Editor."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
        }


    }
}
