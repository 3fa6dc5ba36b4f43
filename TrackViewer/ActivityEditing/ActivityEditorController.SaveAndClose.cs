/*
 * Validates, saves and tears down the activity being edited, and keeps the player path editor
 * wired to it. SaveTo writes the pending traffic route, player path and traffic file before the
 * .act itself; an exception from any step stops the rest and is shown to the user, and files
 * already written stay written. CanDiscardModifiedActivity checks the player path first and only
 * then the activity, and ClearWithoutPrompt closes every editor window and resets all per-activity
 * fields. Path editor change events reach CurrentPathChanged only between AttachCurrentPathEditor
 * and DetachCurrentPathEditor, and both route switches and closing go through ClearWithoutPrompt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Norvelin.Formats.Msts;
using NORVELIN.Common;
using NORVELIN.Menu;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using Path = System.IO.Path;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed partial class ActivityEditorController
    {
        /// <summary>
        /// Cache entry for a list of track points between two world locations on one route; Matches
        /// decides whether the entry can be reused for a new start/end pair.
        /// </summary>
        private sealed class CachedTrackPolyline
        {
            /// <summary>
            /// The list reference is readonly, but its contents can still be cleared and refilled.
            /// </summary>
            public readonly List<WorldLocation> Points = new List<WorldLocation>();
            public RouteData RouteData;
            public int StartTileX;
            public int StartTileZ;
            public float StartX;
            public float StartZ;
            public int EndTileX;
            public int EndTileZ;
            public float EndX;
            public float EndZ;

            public bool Matches(RouteData routeData, WorldLocation start, WorldLocation end)
            {
                // Route data is compared by reference, so a reloaded route never matches even if
                // its content is equal. Positions compare tile indices exactly and in-tile X/Z
                // within 0.0001, so cached X 10.0 matches 10.00005 but not 10.001.
                return ReferenceEquals(RouteData, routeData) &&
                       StartTileX == start.TileX &&
                       StartTileZ == start.TileZ &&
                       Math.Abs(StartX - start.Location.X) < 0.0001f &&
                       Math.Abs(StartZ - start.Location.Z) < 0.0001f &&
                       EndTileX == end.TileX &&
                       EndTileZ == end.TileZ &&
                       Math.Abs(EndX - end.Location.X) < 0.0001f &&
                       Math.Abs(EndZ - end.Location.Z) < 0.0001f;
            }
        }


        /// <summary>
        /// Returns false, after telling the user why, when the activity cannot be written yet.
        /// Event checks stop at the first failing event, and new activities that own their player
        /// files also need NewActivityFilesAreReady.
        /// </summary>
        private bool CanWriteActivityFile()
        {
            if (CurrentActivity == null)
                return false;

            // Events are only checked when they were edited, so an unchanged event list is saved
            // as it is.
            if (CurrentActivity.EventsDirty && CurrentActivity.Events != null)
            {
                foreach (ActivityEventInfo activityEvent in CurrentActivity.Events)
                {
                    // Only events that carry a work order are checked for wagons and a siding.
                    if (activityEvent == null || !activityEvent.HasWorkOrder)
                        continue;

                    // Unnamed events are shown by id, e.g. id 7 appears as "#7" in the message.
                    string eventName = string.IsNullOrWhiteSpace(activityEvent.Name) ?
                        "#" + activityEvent.Id.ToString(CultureInfo.InvariantCulture) :
                        activityEvent.Name;

                    // The action type alone decides whether wagons are required; an empty wagon
                    // list then blocks the save.
                    if (ActivityEventInfo.RequiresWagons(activityEvent.ActionType) && activityEvent.Wagons.Count == 0)
                    {
                        MessageBox.Show(TrackViewer.catalog.GetString("Event '") + eventName +
                                        TrackViewer.catalog.GetString("' has no wagons selected. Open 'Wagons / siding...' and select the required wagons in the map."),
                                        TrackViewer.catalog.GetString("Activity Editor - events"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Asterisk);
                        return false;
                    }

                    if (ActivityEventInfo.RequiresSiding(activityEvent.ActionType))
                    {
                        if (!activityEvent.SidingId.HasValue)
                        {
                            MessageBox.Show(TrackViewer.catalog.GetString("Event '") + eventName +
                                            TrackViewer.catalog.GetString("' has no target siding selected. Open 'Wagons / siding...' and select the siding in the map."),
                                            TrackViewer.catalog.GetString("Activity Editor - events"),
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Asterisk);
                            return false;
                        }

                    }
                }
            }

            // Activities that do not own their player path and service files skip the readiness
            // check.
            if (!CurrentActivity.OwnsPlayerFiles)
                return true;

            if (NewActivityFilesAreReady())
                return true;

            MessageBox.Show(TrackViewer.catalog.GetString("The new activity cannot be saved as .act yet.\n\n") +
                            TrackViewer.catalog.GetString("First complete the Player path and confirm the path metadata. Then select the stops, ") +
                            TrackViewer.catalog.GetString("fill in the timetable and passenger counts. Activity Editor will then save the selected player path and create its own .srv file.\n\n") +
                            TrackViewer.catalog.GetString("Only then can the complete .act file be saved."),
                            TrackViewer.catalog.GetString("Activity Editor"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
            return false;
        }

        /// <summary>
        /// Returns true only when every save step finished. The success message depends on whether
        /// the activity was new.
        /// </summary>
        private bool SaveTo(string filePath)
        {
            // Computed before any write step, so the message describes the activity as it was when
            // saving began.
            bool isNewActivity = (CurrentActivity != null && CurrentActivity.IsNew);

            try
            {
                // Order matters: the paths and traffic file are written before the .act file that
                // refers to them. An exception anywhere jumps to the catch, so the .act is not
                // written after a failed path save.
                SaveModifiedTrafficRouteIfNeeded();
                SaveModifiedPlayerPathIfNeeded();
                SaveTrafficFileIfNeeded();
                MstsActivityWriter.Save(CurrentActivity, filePath);
                // The UI is refreshed before the modal message so it already shows the saved
                // state.
                RefreshUi();
                MessageBox.Show(isNewActivity ?
                                    TrackViewer.catalog.GetString("The activity was created successfully.") :
                                    TrackViewer.catalog.GetString("Activity changes were saved successfully."),
                                TrackViewer.catalog.GetString("Activity Editor"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                return true;
            }
            catch (Exception exception)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Could not save the activity.\n\n") + exception.Message,
                                TrackViewer.catalog.GetString("Activity Editor"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes the player path to its .pat file when the path editor holds unsaved changes.
        /// Problems are thrown as InvalidOperationException so SaveTo reports them and aborts the
        /// whole save.
        /// </summary>
        private void SaveModifiedPlayerPathIfNeeded()
        {
            // While a traffic path or traffic route is being edited, the editor does not hold the
            // player path, so nothing is written here.
            if (CurrentActivity == null || IsEditingTrafficPath || IsEditingTrafficRouteOnly || trackViewer.PathEditor == null)
                return;

            PathEditor editor = trackViewer.PathEditor;
            if (!editor.HasModifiedPath)
                return;

            // The checks run in order: start point, then end point, then broken nodes, and the
            // first one that fails is reported.
            if (!editor.HasValidPath)
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The player path does not have a start point yet."));
            if (!editor.HasEndingPath)
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The player path must have an end point before it can be saved."));
            if (editor.HasBrokenPath)
                throw new InvalidOperationException(TrackViewer.catalog.GetString("The player path contains broken or invalid nodes. Repair it first."));

            Trainpath path = editor.CurrentTrainPath;
            // Clears the NotPlayerPath flag so the written file is marked as a player path.
            path.PathFlags &= ~PathFlags.NotPlayerPath;

            // When the path has no file yet, the name comes from the loaded player path file, then
            // the activity-owned path file, and only then from the path ID. For example, ID "Run1"
            // gives <route>/PATHS/Run1.pat.
            string fileName = path.FilePath;
            if (string.IsNullOrWhiteSpace(fileName))
            {
                if (!string.IsNullOrWhiteSpace(existingPlayerPathFile))
                    fileName = existingPlayerPathFile;
                else if (!string.IsNullOrWhiteSpace(activityOwnedPathFile))
                    fileName = activityOwnedPathFile;
                else
                {
                    string pathId = !string.IsNullOrWhiteSpace(path.PathId) ? path.PathId : CurrentActivity.PathId;
                    if (string.IsNullOrWhiteSpace(pathId))
                        throw new InvalidOperationException(TrackViewer.catalog.GetString("The player path has no Path ID and cannot be saved."));
                    fileName = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", pathId + ".pat");
                }
            }

            // Creates the target folder, such as a missing PATHS folder, before the file is
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            path.FilePath = fileName;
            SavePatFile.WritePatFileDirect(path);

            // Keeps the activity pointing at the path ID that was just written.
            if (!string.IsNullOrWhiteSpace(path.PathId))
                CurrentActivity.PathId = path.PathId;
        }

        /// <summary>
        /// Clears the activity only if the user agreed to discard or save pending changes.
        /// </summary>
        public void CloseActivity()
        {
            if (!CanDiscardModifiedActivity())
                return;
            ClearWithoutPrompt();
        }

        /// <summary>
        /// Returns true when the caller may drop the current activity. The player path is checked
        /// first, so cancelling there stops the whole operation.
        /// </summary>
        public bool CanDiscardModifiedActivity()
        {
            if (CurrentActivity == null)
                return true;

            if (!CanDiscardModifiedPlayerPath())
                return false;

            if (!CurrentActivity.IsDirty)
                return true;

            // A new unsaved activity is only offered Yes/No to discard, with no save option, since
            // it may not be complete enough to write.
            if (CurrentActivity.IsNew)
            {
                DialogResult result = MessageBox.Show(
                    TrackViewer.catalog.GetString("The new activity has not been saved yet.\n\nDo you want to discard this unfinished activity?"),
                    TrackViewer.catalog.GetString("Activity Editor"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                return result == DialogResult.Yes;
            }

            DialogResult saveResult = MessageBox.Show(
                TrackViewer.catalog.GetString("The activity has been changed. Do you want to save the changes before continuing?"),
                TrackViewer.catalog.GetString("Activity Editor"),
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            if (saveResult == DialogResult.Cancel)
                return false;
            if (saveResult == DialogResult.No)
                return true;
            // Yes saves, and a failed save returns false so the caller keeps the activity.
            return Save();
        }

        /// <summary>
        /// Asks about unsaved path editor changes. The wording and the way the path is saved depend
        /// on which path is in the editor.
        /// </summary>
        private bool CanDiscardModifiedPlayerPath()
        {
            if (trackViewer.PathEditor == null || !trackViewer.PathEditor.HasModifiedPath)
                return true;

            // An unfinished AI path can only be discarded, not saved.
            if (IsEditingTrafficPath)
            {
                return MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI path is unfinished and has not been completed. Do you want to discard it?"),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes;
            }

            if (IsEditingTrafficRouteOnly)
            {
                DialogResult trafficResult = MessageBox.Show(
                    TrackViewer.catalog.GetString("The selected AI path has unsaved changes. Do you want to save the activity before switching paths?"),
                    TrackViewer.catalog.GetString("Activity Editor - path editing"),
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                if (trafficResult == DialogResult.Cancel)
                    return false;
                if (trafficResult == DialogResult.No)
                    return true;

                // Saving the whole activity writes the AI route. The follow-up check returns false
                // if the editor still reports modifications after the save.
                return Save() && (trackViewer.PathEditor == null || !trackViewer.PathEditor.HasModifiedPath);
            }

            DialogResult result = MessageBox.Show(
                TrackViewer.catalog.GetString("The player path has been changed. Do you want to save it before continuing?"),
                TrackViewer.catalog.GetString("Activity Editor - player path"),
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            if (result == DialogResult.Cancel)
                return false;
            if (result == DialogResult.No)
                return true;

            // After SavePlayerPath, continuing is allowed only if the editor no longer reports a
            // modified path, i.e. the save went through.
            SavePlayerPath();
            return trackViewer.PathEditor == null || !trackViewer.PathEditor.HasModifiedPath;
        }

        /// <summary>
        /// Drops the activity without asking: closes every editor window, cancels every map
        /// placement or selection mode, and resets all per-activity fields. Index fields go back to
        /// -1, meaning nothing is selected.
        /// </summary>
        public void ClearWithoutPrompt()
        {
            simulationController.CloseWindowAndStop();
            ClosePathMetadataWindow();

            if (trafficWindow != null)
            {
                // The field is cleared before Close so code that runs while the window closes
                // already sees no open window. Exceptions from Close are swallowed so teardown
                // always reaches the state reset. The same pattern repeats for each window below.
                ActivityTrafficWindow window = trafficWindow;
                trafficWindow = null;
                try { window.Close(); }
                catch { }
            }

            if (restrictedSpeedZoneWindow != null)
            {
                ActivityRestrictedSpeedZoneWindow window = restrictedSpeedZoneWindow;
                restrictedSpeedZoneWindow = null;
                try { window.Close(); }
                catch { }
            }

            if (noPowerZoneWindow != null)
            {
                ActivityNoPowerZoneWindow window = noPowerZoneWindow;
                noPowerZoneWindow = null;
                try { window.Close(); }
                catch { }
            }

            if (failedSignalWindow != null)
            {
                ActivityFailedSignalWindow window = failedSignalWindow;
                failedSignalWindow = null;
                try { window.Close(); }
                catch { }
            }

            if (failedLevelCrossingWindow != null)
            {
                ActivityFailedLevelCrossingWindow window = failedLevelCrossingWindow;
                failedLevelCrossingWindow = null;
                try { window.Close(); }
                catch { }
            }

            if (staticConsistWindow != null)
            {
                ActivityStaticConsistWindow window = staticConsistWindow;
                staticConsistWindow = null;
                try { window.Close(); }
                catch { }
            }

            // These two windows are closed through their own close methods instead of the inline
            // pattern.
            if (eventWorkOrderWindow != null)
                CloseEventWorkOrderWindow();

            if (eventSoundWeatherWindow != null)
                CloseEventSoundWeatherWindow();

            if (eventWindow != null)
            {
                ActivityEventWindow window = eventWindow;
                eventWindow = null;
                try { window.Close(); }
                catch { }
            }

            // Map interaction modes are cancelled before the activity is nulled, while their state
            // is still set.
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            CancelEventLocationPlacement();
            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelWaitPointPlacement();
            // Unsubscribes from the path editor before the activity goes away, so later path
            // changes no longer mark anything dirty.
            DetachCurrentPathEditor();
            CurrentActivity = null;
            restrictedSpeedGeometryCache.Clear();
            noPowerGeometryCache.Clear();
            selectedConsist = null;
            activityOwnedPathFile = null;
            activityOwnedServiceFile = null;
            activityOwnedTrafficFile = null;
            editingTrafficService = null;
            editingTrafficConsist = null;
            editingTrafficIndex = -1;
            editingOriginalServiceId = null;
            editingOriginalPathId = null;
            existingPlayerPathFile = null;
            editingExistingTrafficPathFile = null;
            ResetRouteEditState();
            previewRenderer = null;
            previewRouteData = null;
            trafficOverlayRenderer = null;
            trafficOverlayRouteData = null;
            staticConsistRenderer = null;
            staticConsistRouteData = null;
            staticPlacementConsist = null;
            staticPlacementIndex = -1;
            selectedStaticConsistIndex = -1;
            staticPlacementMoving = false;
            waitPointPlacementActive = false;
            selectedEventIndex = -1;
            eventWorkOrderWindowIndex = -1;
            eventWagonSelectionIndex = -1;
            eventSidingSelectionIndex = -1;
            eventSoundLocationSelectionIndex = -1;
            eventWorkOrderMapHelper = null;
            eventWorkOrderRouteData = null;
            eventLocationPlacementIndex = -1;
            eventLocationPlacementIsNew = false;
            eventLocationOriginalPosition = null;
            playerPathMetadataAccepted = false;
            // The player path shown in the track viewer is removed last, followed by a single UI
            // refresh.
            trackViewer.ClearActivityPlayerPath();
            RefreshUi();
        }

        /// <summary>
        /// Called when the loaded route changes. The simulation always stops, and an open activity
        /// is dropped without prompting unless the route folder is the same.
        /// </summary>
        public void RouteChanged(Route previousRoute, Route newRoute)
        {
            simulationController.CloseWindowAndStop();

            if (CurrentActivity == null)
                return;

            // Route folders are compared case-insensitively, so reloading the same route keeps the
            // activity.
            if (previousRoute != null && newRoute != null && string.Equals(previousRoute.Path, newRoute.Path, StringComparison.OrdinalIgnoreCase))
                return;

            ClearWithoutPrompt();
        }

        private bool EnsureRoute()
        {
            if (trackViewer.CurrentRoute != null)
                return true;

            MessageBox.Show(TrackViewer.catalog.GetString("Load a route first."),
                            TrackViewer.catalog.GetString("Activity Editor"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
            return false;
        }

        /// <summary>
        /// Re-runs station detection on the current player path and copies the PathStartsAtPlatform
        /// result onto the first stop. It returns false when any input is missing.
        /// </summary>
        private bool RefreshFirstPlayerStopOriginFlag()
        {
            if (CurrentActivity == null || CurrentActivity.PlayerStops == null || CurrentActivity.PlayerStops.Count == 0 ||
                trackViewer.RouteData == null || trackViewer.PathEditor == null || trackViewer.PathEditor.CurrentTrainPath == null)
                return false;

            ActivityStationStop firstStop = CurrentActivity.PlayerStops[0];
            // A detected stop matches when it has the same platform start id and lies within 2 m
            // along the path. For example, a stop at 150.0 m matches a candidate at 151.5 m but
            // not one at 152.5 m.
            ActivityStationStop detectedStop = ActivityStationFinder.Find(trackViewer.RouteData, trackViewer.PathEditor.CurrentTrainPath)
                .FirstOrDefault(candidate => candidate.PlatformStartId == firstStop.PlatformStartId &&
                                             Math.Abs(candidate.DistanceDownPathM - firstStop.DistanceDownPathM) < 2.0f);

            // If no detected stop matches, the flag is reset to false.
            firstStop.PathStartsAtPlatform = detectedStop != null && detectedStop.PathStartsAtPlatform;
            return firstStop.PathStartsAtPlatform;
        }

        /// <summary>
        /// Loads the activity's player path into the track viewer's editor and starts watching it
        /// for changes.
        /// </summary>
        private void LoadPlayerPath()
        {
            // Detaching first means that on any early return no old editor is still observed.
            DetachCurrentPathEditor();

            if (CurrentActivity == null || trackViewer.CurrentRoute == null || string.IsNullOrWhiteSpace(CurrentActivity.PathId))
                return;

            NORVELIN.Menu.Path path = ActivityPathResolver.TryGetPathExact(trackViewer.CurrentRoute, CurrentActivity.PathId, true);
            // The path must resolve by its exact ID and its file must exist on disk.
            if (path == null || !System.IO.File.Exists(path.FilePath))
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Player Service refers to a path that could not be loaded:\n") + CurrentActivity.PathId,
                    TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!trackViewer.LoadActivityPlayerPath(path))
            {
                MessageBox.Show(TrackViewer.catalog.GetString("The player path could not be prepared for editing."),
                    TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The editor is attached only after a successful load, so change events come from the
            // path just loaded.
            AttachCurrentPathEditor();
        }

        private void AttachCurrentPathEditor()
        {
            // Detaching first prevents subscribing twice to the same editor's ChangedPath event.
            DetachCurrentPathEditor();
            observedPathEditor = trackViewer.PathEditor;
            if (observedPathEditor != null)
                observedPathEditor.ChangedPath += CurrentPathChanged;
        }

        private void DetachCurrentPathEditor()
        {
            if (observedPathEditor != null)
                observedPathEditor.ChangedPath -= CurrentPathChanged;
            observedPathEditor = null;
        }

        /// <summary>
        /// Path editor change handler. In either traffic editing mode any change marks the activity
        /// dirty; in player mode it syncs the activity from the editor and marks it dirty only when
        /// the editor reports a modified path.
        /// </summary>
        private void CurrentPathChanged()
        {
            if (CurrentActivity == null)
                return;

            if (IsEditingTrafficPath)
            {
                CurrentActivity.IsDirty = true;
                RefreshUi();
                return;
            }

            if (IsEditingTrafficRouteOnly)
            {
                CurrentActivity.IsDirty = true;
                RefreshUi();
                return;
            }

            // Read before SyncPlayerPathFromEditor runs, and only this earlier value decides
            // whether the activity becomes dirty.
            bool pathChanged = trackViewer.PathEditor != null && trackViewer.PathEditor.HasModifiedPath;
            SyncPlayerPathFromEditor(false);
            if (pathChanged)
            {
                CurrentActivity.IsDirty = true;
                RefreshUi();
            }
        }

        /// <summary>
        /// Returns the route's ACTIVITIES folder, creating it if missing. It requires a loaded
        /// route.
        /// </summary>
        private string GetActivitiesDirectory()
        {
            string directory = Path.Combine(trackViewer.CurrentRoute.Path, "ACTIVITIES");
            Directory.CreateDirectory(directory);
            return directory;
        }

        /// <summary>
        /// An activity already saved keeps its file name. Otherwise the name is built from the
        /// activity name, with invalid file name characters replaced by '_', so "Run: A/B" becomes
        /// "Run_ A_B.act".
        /// </summary>
        private string GetSuggestedFileName()
        {
            if (!string.IsNullOrWhiteSpace(CurrentActivity.FilePath))
                return Path.GetFileName(CurrentActivity.FilePath);

            string baseName = CurrentActivity.Name;
            if (string.IsNullOrWhiteSpace(baseName))
                baseName = "nova_aktivita";

            foreach (char invalidChar in Path.GetInvalidFileNameChars())
                baseName = baseName.Replace(invalidChar, '_');

            // Trimming can empty a name made only of spaces, which then gets the default name.
            baseName = baseName.Trim();
            if (baseName.Length == 0)
                baseName = "nova_aktivita";

            return baseName + ".act";
        }

        /// <summary>
        /// Builds a unique player path ID from the activity name. On Windows, "My  Run?" becomes
        /// "My  Run_", then "My__Run_", is collapsed to "My_Run_", trimmed to "My_Run", and ends as
        /// "My_Run_player".
        /// </summary>
        private string CreateSuggestedPathId(string activityName)
        {
            string baseName = string.IsNullOrWhiteSpace(activityName) ? "nova_aktivita" : activityName.Trim();

            foreach (char invalidChar in Path.GetInvalidFileNameChars())
                baseName = baseName.Replace(invalidChar, '_');

            baseName = baseName.Replace(' ', '_');
            // The loop repeats because one replace pass turns "___" only into "__".
            while (baseName.Contains("__"))
                baseName = baseName.Replace("__", "_");
            baseName = baseName.Trim('_', '.');

            if (baseName.Length == 0)
                baseName = "nova_aktivita";

            baseName = baseName + "_player";
            string directory = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS");
            string candidate = baseName;
            int suffix = 2;
            // Adds a counter if a .pat with that ID already exists in PATHS: "_2", then "_3", and
            // so on, until a free name is found.
            while (File.Exists(Path.Combine(directory, candidate + ".pat")))
                candidate = baseName + "_" + suffix++;

            return candidate;
        }

        /// <summary>
        /// All UI refreshes in the controller go through the track viewer.
        /// </summary>
        private void RefreshUi()
        {
            trackViewer.RefreshActivityEditorUi();
        }
    }
}
