/*
 * Manages the player path and player service of an activity, and the placement state for no-power
 * zones. Path lists for the UI come from the route's path files, filtered and sorted by file name.
 * Choosing an existing or new player path loads it into the track viewer's path editor. The
 * metadata window then validates IDs and writes them to the Trainpath and the activity, and
 * finalising finds platform stops, lets the user pick them and writes the .pat and .srv files. The
 * fields existingPlayerPathFile, activityOwnedPathFile, activityOwnedServiceFile and
 * playerPathMetadataAccepted carry the state between these steps. No-power zone editing uses a
 * stage number (0 idle, 1 new zone, 3 and 4 moving an existing start or end) plus a saved copy of
 * the moved point so a cancel can restore it.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvelin.Formats.Msts;
using NORVELIN.Menu;
using NORVELIN.Settings;
using NORVELIN.TrackViewer;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using Microsoft.Xna.Framework.Input;
using Path = System.IO.Path;
using ActVector3 = Microsoft.Xna.Framework.Vector3;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed partial class ActivityEditorController
    {
        /// <summary>
        /// Lists the route's player paths: it keeps only non-null entries flagged as player paths
        /// whose file still exists on disk, and orders them by file name without extension,
        /// ignoring case. Any exception while listing or reading paths gives an empty array, so the
        /// UI shows an empty list instead of failing.
        /// </summary>
        internal NORVELIN.Menu.Path[] GetExistingPlayerPathsForUi()
        {
            if (trackViewer.CurrentRoute == null)
            {
                // With no route loaded there is nothing to list.
                return new NORVELIN.Menu.Path[0];
            }
            try
            {
                return NORVELIN.Menu.Path.GetPaths(trackViewer.CurrentRoute, true)
                    .Where(path => path != null && path.IsPlayerPath && File.Exists(path.FilePath))
                    .OrderBy(path => Path.GetFileNameWithoutExtension(path.FilePath), StringComparer.CurrentCultureIgnoreCase)
                    .ToArray();
            }
            catch
            {
                return new NORVELIN.Menu.Path[0];
            }
        }

        /// <summary>
        /// Lists non-player (traffic) paths that no traffic service of the current activity uses
        /// yet, so the same path cannot be picked twice. For example, a service with PathId
        /// "Freight1" hides PATHS\FREIGHT1.pat because matching ignores case. Sorting and the
        /// empty-array result on no route or on an exception follow the player path list.
        /// </summary>
        internal NORVELIN.Menu.Path[] GetExistingTrafficPathsForUi()
        {
            if (trackViewer.CurrentRoute == null)
            {
                return new NORVELIN.Menu.Path[0];
            }
            try
            {
                // The set ignores case so that IDs stored in services match file names whatever
                // their case; blank or null IDs are skipped and hide nothing.
                HashSet<string> usedPathIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (CurrentActivity != null && CurrentActivity.TrafficServices != null)
                {
                    foreach (ActivityTrafficService service in CurrentActivity.TrafficServices)
                    {
                        if (service != null && !string.IsNullOrWhiteSpace(service.PathId))
                        {
                            usedPathIds.Add(service.PathId);
                        }
                    }
                }
                return NORVELIN.Menu.Path.GetPaths(trackViewer.CurrentRoute, true)
                    .Where(path => path != null && !path.IsPlayerPath && File.Exists(path.FilePath))
                    .Where(path => !usedPathIds.Contains(Path.GetFileNameWithoutExtension(path.FilePath)))
                    .OrderBy(path => Path.GetFileNameWithoutExtension(path.FilePath), StringComparer.CurrentCultureIgnoreCase)
                    .ToArray();
            }
            catch
            {
                return new NORVELIN.Menu.Path[0];
            }
        }

        /// <summary>
        /// Switches the activity to an existing player path file. It fails without side effects
        /// when choosing is not allowed, the path is null or not a player path, or its file is
        /// gone, and also when the track viewer cannot load it. On success the loaded Trainpath is
        /// tied to that file, and existingPlayerPathFile is recorded so later saves write back to
        /// it and ValidatePathId does not treat it as a conflicting file.
        /// </summary>
        internal bool UseExistingPlayerPathForActivity(NORVELIN.Menu.Path path)
        {
            if (!CanChooseExistingPlayerPath || path == null || !path.IsPlayerPath || !File.Exists(path.FilePath))
            {
                return false;
            }
            if (!trackViewer.LoadActivityPlayerPath(path))
            {
                return false;
            }
            Trainpath trainpath = trackViewer.PathEditor.CurrentTrainPath;
            // The path ID is taken from the file name, not from the file contents, so
            // ValidatePathId later builds the same file name from it.
            string pathId = Path.GetFileNameWithoutExtension(path.FilePath);
            trainpath.PathId = pathId;
            // Clearing NotPlayerPath makes sure the path is saved and treated as a player path
            // even if the file had the flag set.
            trainpath.PathFlags = trainpath.PathFlags & ~PathFlags.NotPlayerPath;
            trainpath.FilePath = path.FilePath;
            existingPlayerPathFile = path.FilePath;
            // A new or editor-owned activity must confirm the metadata again before stops can be
            // configured for this path.
            playerPathMetadataAccepted = false;
            // Both calls run after the Trainpath fields are set, so they work with the updated ID,
            // flags and file path.
            AttachCurrentPathEditor();
            SyncPlayerPathFromEditor(true);
            return true;
        }

        /// <summary>
        /// Starts a fresh player path. A blank ID or name falls back to the suggested values, and
        /// given values are trimmed, so "  p1 " becomes "p1".
        /// </summary>
        internal bool UseNewPlayerPathForActivity(string pathId, string pathName)
        {
            if (!CanChooseExistingPlayerPath)
            {
                return false;
            }
            string newPathId = string.IsNullOrWhiteSpace(pathId) ? SuggestedNewPlayerPathId : pathId.Trim();
            string newPathName = string.IsNullOrWhiteSpace(pathName) ? SuggestedNewPlayerPathName : pathName.Trim();
            if (!trackViewer.NewActivityPlayerPath(newPathId, newPathName))
            {
                return false;
            }
            // Without an existing file, TrySavePlayerPathFiles builds the target as
            // PATHS\<PathId>.pat and always writes it.
            existingPlayerPathFile = null;
            playerPathMetadataAccepted = false;
            AttachCurrentPathEditor();
            SyncPlayerPathFromEditor(true);
            return true;
        }

        /// <summary>
        /// Opens the metadata editing that fits the current mode. While an AI path is being edited,
        /// it only shows a hint. New activities, and activities whose path file this editor
        /// created, get the activity path metadata window with the service name. Other activities
        /// use the track viewer's general metadata editor.
        /// </summary>
        public void EditPlayerPathMetadata()
        {
            if (IsEditingTrafficPath || IsEditingTrafficRouteOnly)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("You are currently editing an AI path. Its settings are in the Traffic window."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            if (CurrentActivity == null || trackViewer.PathEditor == null)
            {
                return;
            }
            if (CurrentActivity.IsNew || !string.IsNullOrEmpty(activityOwnedPathFile))
            {
                ShowNewPathMetadataWindow();
                return;
            }
            trackViewer.EditMetaData();
            // The flag is cleared after the general editor returns, so whatever that editor
            // changed, the path stays a player path.
            trackViewer.PathEditor.CurrentTrainPath.PathFlags &= ~PathFlags.NotPlayerPath;
            SyncPlayerPathFromEditor(true);
        }

        /// <summary>
        /// Shows the activity path metadata window, reusing an open one when possible. If Show or
        /// Activate throws on the stored window, the reference is dropped and a new window is
        /// created. The service field is prefilled with the activity's player service name, or with
        /// a name derived from the path ID when that is blank.
        /// </summary>
        private void ShowNewPathMetadataWindow()
        {
            if (CurrentActivity == null || trackViewer.PathEditor == null)
            {
                return;
            }
            if (pathMetadataWindow != null)
            {
                try
                {
                    pathMetadataWindow.Show();
                    pathMetadataWindow.Activate();
                    return;
                }
                catch
                {
                    pathMetadataWindow = null;
                }
            }
            Trainpath trainpath = trackViewer.PathEditor.CurrentTrainPath;
            string serviceId = CurrentActivity.PlayerServiceName;
            if (string.IsNullOrWhiteSpace(serviceId))
            {
                serviceId = CreateSuggestedServiceId(trainpath.PathId);
            }
            pathMetadataWindow = new ActivityPathMetadataWindow(this, trainpath.PathId, trainpath.PathName, trainpath.PathStart, trainpath.PathEnd, serviceId);
            pathMetadataWindow.Show();
            pathMetadataWindow.Activate();
        }

        /// <summary>
        /// Called when the metadata window closes. The reference is cleared only when it is the
        /// tracked window, so a late close of an older window cannot drop a newer one.
        /// </summary>
        internal void PathMetadataWindowClosed(ActivityPathMetadataWindow window, bool accepted)
        {
            if (pathMetadataWindow == window)
            {
                pathMetadataWindow = null;
            }
        }

        /// <summary>
        /// The field is cleared before Close, so the closed callback then finds a different window
        /// and leaves the field alone; exceptions from Close are ignored.
        /// </summary>
        private void ClosePathMetadataWindow()
        {
            ActivityPathMetadataWindow window = pathMetadataWindow;
            pathMetadataWindow = null;
            if (window == null)
            {
                return;
            }
            try
            {
                window.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies metadata from the window, laid out as 0 path ID, 1 name, 2 start, 3 end, 4
        /// service ID. The path must first have a start, an end and no broken nodes; then the path
        /// ID and service ID are validated. Nothing is written unless every check passes. On
        /// success it sets playerPathMetadataAccepted, which ConfigurePlayerStopsAndFinalizePath
        /// requires for new or owned activities.
        /// </summary>
        internal bool ValidateAndApplyNewPathMetadata(string[] metadata)
        {
            if (CurrentActivity == null || trackViewer.PathEditor == null)
            {
                return false;
            }
            PathEditor pathEditor = trackViewer.PathEditor;
            if (!pathEditor.HasValidPath)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("First place the path start point and create the path on the map."),
                    TrackViewer.catalog.GetString("Activity Editor - path"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                return false;
            }
            if (!pathEditor.HasEndingPath)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("First finish the path and place its end point."),
                    TrackViewer.catalog.GetString("Activity Editor - path"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                return false;
            }
            if (pathEditor.HasBrokenPath)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("The path contains broken or invalid nodes. Repair it first."),
                    TrackViewer.catalog.GetString("Activity Editor - path"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            // A missing array, missing element or null entry becomes an empty ID, which
            // ValidatePathId rejects with a message.
            string pathId = metadata != null && metadata.Length != 0 ? (metadata[0] ?? string.Empty).Trim() : string.Empty;
            if (!ValidatePathId(pathId))
            {
                return false;
            }
            // The ".srv" suffix is stripped, and a blank entry falls back to a derived name; for
            // example " Morning.SRV " gives "Morning", and an empty field with path ID "p1" gives
            // "p1_service".
            string serviceId = metadata != null && metadata.Length > 4 ? NormalizeServiceId(metadata[4]) : string.Empty;
            if (string.IsNullOrWhiteSpace(serviceId))
            {
                serviceId = CreateSuggestedServiceId(pathId);
            }
            if (!ValidateServiceId(serviceId))
            {
                return false;
            }
            Trainpath trainpath = pathEditor.CurrentTrainPath;
            trainpath.PathId = pathId;
            // A blank name falls back to the path ID, while start and end may stay empty.
            trainpath.PathName = metadata != null && metadata.Length > 1 && !string.IsNullOrWhiteSpace(metadata[1]) ? metadata[1].Trim() : pathId;
            trainpath.PathStart = metadata != null && metadata.Length > 2 ? (metadata[2] ?? string.Empty).Trim() : string.Empty;
            trainpath.PathEnd = metadata != null && metadata.Length > 3 ? (metadata[3] ?? string.Empty).Trim() : string.Empty;
            trainpath.PathFlags = trainpath.PathFlags & ~PathFlags.NotPlayerPath;
            // The activity's path and service IDs are updated together with the Trainpath, so the
            // later save uses the same names.
            CurrentActivity.PathId = pathId;
            CurrentActivity.PlayerServiceName = serviceId;
            playerPathMetadataAccepted = true;
            CurrentActivity.IsDirty = true;
            RefreshUi();
            return true;
        }

        /// <summary>
        /// Checks that a path ID can be used as a .pat file name in the route's PATHS folder. It
        /// rejects a blank ID and any character that file names forbid. It also rejects an ID whose
        /// file already exists, unless that file is the one this activity created or the existing
        /// player path it chose. It needs a loaded route, since it reads CurrentRoute.Path.
        /// </summary>
        private bool ValidatePathId(string pathId)
        {
            if (string.IsNullOrWhiteSpace(pathId))
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("Enter the Path ID. The Path ID is also the name of the new .pat file."),
                    TrackViewer.catalog.GetString("Activity Editor - path"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                if (pathId.IndexOf(invalidChar) >= 0)
                {
                    System.Windows.Forms.MessageBox.Show(
                        TrackViewer.catalog.GetString("The Path ID contains a character that cannot be used in a file name."),
                        TrackViewer.catalog.GetString("Activity Editor - path"),
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            // For route folder R and ID "abc" this is R\PATHS\abc.pat, built the same way
            // TrySavePlayerPathFiles builds a new file name.
            string pathFile = Path.Combine(Path.Combine(trackViewer.CurrentRoute.Path, "PATHS"), pathId + ".pat");
            // Both exemptions compare whole path strings ignoring case, so a file matches only
            // when written in the same form as the stored path.
            bool isOwnedFile = string.Equals(pathFile, activityOwnedPathFile, StringComparison.OrdinalIgnoreCase);
            bool isExistingPlayerFile = string.Equals(pathFile, existingPlayerPathFile, StringComparison.OrdinalIgnoreCase);
            if (File.Exists(pathFile) && !isOwnedFile && !isExistingPlayerFile)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("This path file already exists:\n") + pathFile + TrackViewer.catalog.GetString("\n\nChoose a different Path ID so the new activity does not overwrite another .pat file."),
                    TrackViewer.catalog.GetString("Activity Editor - path"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Trims the name, strips one trailing ".srv" ignoring case and trims again; for example "
        /// a.SRV" gives "a", "a .srv" gives "a", and "a.srv.srv" gives "a.srv". A null input gives
        /// an empty string.
        /// </summary>
        private static string NormalizeServiceId(string serviceId)
        {
            string normalized = (serviceId ?? string.Empty).Trim();
            if (normalized.EndsWith(".srv", StringComparison.OrdinalIgnoreCase))
            {
                normalized = normalized.Substring(0, normalized.Length - 4).Trim();
            }
            return normalized;
        }

        /// <summary>
        /// Derives a service ID from the path ID, or uses a fixed default when the path ID is
        /// blank. Every character that file names forbid becomes '_', so "a:b" gives "a_b_service".
        /// It does not check whether the file exists; CreateUniqueServiceId adds that.
        /// </summary>
        private string CreateSuggestedServiceId(string pathId)
        {
            string serviceId = string.IsNullOrWhiteSpace(pathId) ? "nova_aktivita_service" : pathId + "_service";
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                serviceId = serviceId.Replace(invalidChar, '_');
            }
            return serviceId;
        }

        /// <summary>
        /// Checks a service name like ValidatePathId does, against SERVICES\&lt;name&gt;.srv, with
        /// only the activity's own service file exempt from the existing-file check.
        /// </summary>
        private bool ValidateServiceId(string serviceId)
        {
            if (string.IsNullOrWhiteSpace(serviceId))
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("Enter the Player Service name. This name will be used as the .srv file name."),
                    TrackViewer.catalog.GetString("Activity Editor - service"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                if (serviceId.IndexOf(invalidChar) >= 0)
                {
                    System.Windows.Forms.MessageBox.Show(
                        TrackViewer.catalog.GetString("The Player Service name contains a character that cannot be used in a file name."),
                        TrackViewer.catalog.GetString("Activity Editor - service"),
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return false;
                }
            }
            string serviceFile = Path.Combine(Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES"), serviceId + ".srv");
            if (File.Exists(serviceFile) && !string.Equals(serviceFile, activityOwnedServiceFile, StringComparison.OrdinalIgnoreCase))
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("This Player Service file already exists:\n") + serviceFile + TrackViewer.catalog.GetString("\n\nChoose a different name so the new activity does not overwrite another .srv file."),
                    TrackViewer.catalog.GetString("Activity Editor - service"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finishes the player path by letting the user choose platform stops and then writing the
        /// files. While an AI path is edited, it finalises that path instead. New or owned
        /// activities must have confirmed metadata, otherwise the metadata window is reopened. The
        /// path must be complete, and at least one platform must lie on it. If the selection dialog
        /// is cancelled or returns no list, nothing changes.
        /// </summary>
        public void ConfigurePlayerStopsAndFinalizePath()
        {
            if (IsEditingTrafficPath)
            {
                FinalizeTrafficPath();
                return;
            }
            if (CurrentActivity == null || trackViewer.PathEditor == null)
            {
                return;
            }
            if (CurrentActivity.IsNew || !string.IsNullOrEmpty(activityOwnedPathFile))
            {
                if (!playerPathMetadataAccepted)
                {
                    System.Windows.Forms.MessageBox.Show(
                        TrackViewer.catalog.GetString("Confirm the path metadata with OK first."),
                        TrackViewer.catalog.GetString("Activity Editor - path"),
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Asterisk);
                    ShowNewPathMetadataWindow();
                    return;
                }
            }
            PathEditor pathEditor = trackViewer.PathEditor;
            if (!pathEditor.HasValidPath || !pathEditor.HasEndingPath || pathEditor.HasBrokenPath)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("Complete a valid player path first."),
                    TrackViewer.catalog.GetString("Activity Editor"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            List<ActivityStationStop> stops = ActivityStationFinder.Find(trackViewer.RouteData, pathEditor.CurrentTrainPath);
            if (stops.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("No platform was found on the created path.\n\n") + TrackViewer.catalog.GetString("Check that the path actually runs through platforms in the TDB."),
                    TrackViewer.catalog.GetString("Activity Editor - stops"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            // The dialog is seeded with the activity's current stops and start time so earlier
            // choices can be shown.
            ActivityStationSelectionWindow selectionWindow = new ActivityStationSelectionWindow(stops, CurrentActivity.PlayerStops, CurrentActivity.StartTimeSeconds);
            if (selectionWindow.ShowDialog() != true || selectionWindow.SelectedStops == null)
            {
                return;
            }
            // The stop list is replaced with clones, so the activity does not share stop objects
            // with the dialog.
            CurrentActivity.PlayerStops.Clear();
            CurrentActivity.PlayerStops.AddRange(selectionWindow.SelectedStops.Select(s => s.Clone()));
            // When the path starts at a platform, the first stop's arrival is set to the activity
            // start time and its departure is raised to at least that time. For example, with a
            // start of 28800 a departure of 28500 becomes 28800, and 29100 stays.
            if (CurrentActivity.PlayerStops.Count > 0 && CurrentActivity.PlayerStops[0].PathStartsAtPlatform)
            {
                CurrentActivity.PlayerStops[0].ArrivalTimeSeconds = CurrentActivity.StartTimeSeconds;
                if (CurrentActivity.PlayerStops[0].DepartureTimeSeconds < CurrentActivity.StartTimeSeconds)
                {
                    CurrentActivity.PlayerStops[0].DepartureTimeSeconds = CurrentActivity.StartTimeSeconds;
                }
            }
            // If saving fails, the method stops after that method's own message; the new stops
            // stay in the activity, but it is not marked dirty here and no success message
            // appears.
            if (!TrySavePlayerPathFiles(false))
            {
                return;
            }
            CurrentActivity.IsDirty = true;
            RefreshUi();
            System.Windows.Forms.MessageBox.Show(
                TrackViewer.catalog.GetString("The player path, service and timetable are ready.\n\nYou can now save the .act activity."),
                TrackViewer.catalog.GetString("Activity Editor"),
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Saves the player path according to the mode. An AI path is finalised, and route-only
        /// traffic editing uses Save. A new or owned activity with no stops yet runs the whole stop
        /// configuration, which saves the files itself. Otherwise the files are written directly
        /// and a success message is shown.
        /// </summary>
        public void SavePlayerPath()
        {
            if (IsEditingTrafficPath)
            {
                FinalizeTrafficPath();
                return;
            }
            if (IsEditingTrafficRouteOnly)
            {
                Save();
                return;
            }
            if (CurrentActivity == null || trackViewer.PathEditor == null)
            {
                return;
            }
            if (CurrentActivity.IsNew || !string.IsNullOrEmpty(activityOwnedPathFile))
            {
                if (CurrentActivity.PlayerStops.Count == 0)
                {
                    ConfigurePlayerStopsAndFinalizePath();
                    return;
                }
            }
            TrySavePlayerPathFiles(true);
        }

        /// <summary>
        /// Writes the player .pat file and, for new or owned activities, the player .srv file, and
        /// returns whether it got that far. It first needs a selected consist, a complete unbroken
        /// path and a valid path ID. The target is the chosen existing path file if there is one,
        /// otherwise PATHS\&lt;PathId&gt;.pat. It then stores the path ID and consist ID in the
        /// activity and marks it dirty.
        /// </summary>
        private bool TrySavePlayerPathFiles(bool showSuccessMessage)
        {
            if (CurrentActivity == null || trackViewer.PathEditor == null)
            {
                return false;
            }
            if (selectedConsist == null)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("Select the player consist first."),
                    TrackViewer.catalog.GetString("Activity Editor"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            PathEditor pathEditor = trackViewer.PathEditor;
            if (!pathEditor.HasValidPath)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("The path does not have a start point yet."),
                    TrackViewer.catalog.GetString("Activity Editor - player path"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            if (!pathEditor.HasEndingPath)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("The player path must have an end point before it can be saved."),
                    TrackViewer.catalog.GetString("Activity Editor - player path"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            if (pathEditor.HasBrokenPath)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("The player path contains broken or invalid nodes. Repair it first."),
                    TrackViewer.catalog.GetString("Activity Editor - player path"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            string pathId = pathEditor.CurrentTrainPath.PathId;
            if (!ValidatePathId(pathId))
            {
                return false;
            }
            string pathsDirectory = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS");
            // CreateDirectory does nothing when the folder already exists, so a route without a
            // PATHS folder still gets the new file.
            Directory.CreateDirectory(pathsDirectory);
            string pathFile = !string.IsNullOrWhiteSpace(existingPlayerPathFile) ? existingPlayerPathFile : Path.Combine(pathsDirectory, pathId + ".pat");
            pathEditor.CurrentTrainPath.PathFlags &= ~PathFlags.NotPlayerPath;
            pathEditor.CurrentTrainPath.FilePath = pathFile;
            // A new file is always written. An existing file is rewritten only when the path was
            // modified or its metadata differs from the file, so an unchanged file is left as it
            // is.
            if (string.IsNullOrWhiteSpace(existingPlayerPathFile) || pathEditor.HasModifiedPath || PathMetadataDiffersFromFile(pathEditor.CurrentTrainPath, pathFile))
            {
                SavePatFile.WritePatFileDirect(pathEditor.CurrentTrainPath);
            }
            if (trafficOverlayRenderer != null)
            {
                trafficOverlayRenderer.Clear();
            }
            // Only a file this editor created becomes the activity's owned path file, and an
            // existing chosen file never does. That owned status is what later gives such
            // activities the activity metadata window and stop checks.
            if (string.IsNullOrWhiteSpace(existingPlayerPathFile))
            {
                activityOwnedPathFile = pathFile;
            }
            CurrentActivity.PathId = pathId;
            CurrentActivity.ConsistName = selectedConsist.Id;
            // The service file is created or rewritten for new activities and for activities whose
            // service file this editor already owns. An IOException from
            // CreateOrUpdateOwnedService reaches the caller of this method.
            if (CurrentActivity.IsNew || !string.IsNullOrEmpty(activityOwnedServiceFile))
            {
                CreateOrUpdateOwnedService();
            }
            CurrentActivity.IsDirty = true;
            RefreshUi();
            if (showSuccessMessage)
            {
                // The service line is added to the message only when an owned service file exists.
                string serviceText = string.IsNullOrEmpty(activityOwnedServiceFile) ? string.Empty : TrackViewer.catalog.GetString("\nPlayer service: ") + activityOwnedServiceFile;
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("The player path was saved:\n") + pathFile + serviceText,
                    TrackViewer.catalog.GetString("Activity Editor"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            return true;
        }

        /// <summary>
        /// Writes the activity's player service to SERVICES\&lt;name&gt;.srv. A blank name is
        /// replaced by a unique derived one, and the name is normalised. Writing over a .srv file
        /// that the activity does not own throws an IOException before anything is written. After a
        /// rename, the old owned file is deleted. For example, going from a.srv to b.srv writes
        /// b.srv, records it as owned, then deletes a.srv; if the delete fails, the old file stays.
        /// </summary>
        private void CreateOrUpdateOwnedService()
        {
            string servicesDirectory = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES");
            Directory.CreateDirectory(servicesDirectory);
            if (string.IsNullOrWhiteSpace(CurrentActivity.PlayerServiceName))
            {
                CurrentActivity.PlayerServiceName = CreateUniqueServiceId(CurrentActivity.PathId);
            }
            CurrentActivity.PlayerServiceName = NormalizeServiceId(CurrentActivity.PlayerServiceName);
            string serviceFile = Path.Combine(servicesDirectory, CurrentActivity.PlayerServiceName + ".srv");
            string previousServiceFile = activityOwnedServiceFile;
            if (File.Exists(serviceFile) && !string.Equals(serviceFile, previousServiceFile, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(TrackViewer.catalog.GetString("Player Service already exists: ") + serviceFile);
            }
            MstsServiceWriter.SaveNewPlayerService(CurrentActivity, serviceFile);
            activityOwnedServiceFile = serviceFile;
            if (!string.IsNullOrWhiteSpace(previousServiceFile) && !string.Equals(previousServiceFile, serviceFile, StringComparison.OrdinalIgnoreCase) && File.Exists(previousServiceFile))
            {
                try
                {
                    File.Delete(previousServiceFile);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Appends _2, _3 and so on to the suggested ID until no such .srv file exists. For
        /// example, if p1_service.srv and p1_service_2.srv exist, the result is p1_service_3.
        /// </summary>
        private string CreateUniqueServiceId(string pathId)
        {
            string baseId = CreateSuggestedServiceId(pathId);
            string servicesDirectory = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES");
            string serviceId = baseId;
            int suffix = 2;
            while (File.Exists(Path.Combine(servicesDirectory, serviceId + ".srv")))
            {
                serviceId = baseId + "_" + (suffix++).ToString();
            }
            return serviceId;
        }

        /// <summary>
        /// Opens the no-power zone window when the activity allows zone editing, and otherwise
        /// explains why not. Every other map placement or selection mode is cancelled first, so map
        /// clicks go to only one mode. An open window is shown again and its zone list refreshed.
        /// If that throws, a new window is created.
        /// </summary>
        public void EditNoPowerZones()
        {
            if (!CanEditNoPowerZones)
            {
                System.Windows.Forms.MessageBox.Show(
                    TrackViewer.catalog.GetString("No-power zones can currently be edited only in an activity owned by this editor."),
                    TrackViewer.catalog.GetString("Activity Editor - no-power zones"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            CancelRestrictedSpeedZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            if (noPowerZoneWindow != null)
            {
                try
                {
                    noPowerZoneWindow.Show();
                    noPowerZoneWindow.Activate();
                    noPowerZoneWindow.RefreshZones();
                    return;
                }
                catch
                {
                    noPowerZoneWindow = null;
                }
            }
            noPowerZoneWindow = new ActivityNoPowerZoneWindow(this);
            noPowerZoneWindow.Show();
            noPowerZoneWindow.Activate();
        }

        /// <summary>
        /// Called when the zone window closes. The reference is cleared only for the tracked
        /// window. Any placement or move is cancelled, so the map leaves zone mode and a moved
        /// point goes back to its place.
        /// </summary>
        internal void NoPowerZoneWindowClosed(ActivityNoPowerZoneWindow window)
        {
            if (noPowerZoneWindow == window)
            {
                noPowerZoneWindow = null;
            }
            CancelNoPowerZonePlacement();
        }

        /// <summary>
        /// Starts placing a new zone with the given options. A running placement is cancelled
        /// first, which restores any point being moved, and the other map modes are cancelled too.
        /// The warning distance is held to at least 1, so 0 or -50 becomes 1. Stage 1 with no start
        /// point means the next map pick sets the zone start, and the window shows that status.
        /// </summary>
        internal void BeginNoPowerZonePlacement(bool warningEnabled, int warningDistanceM, bool bidirectional)
        {
            if (!CanEditNoPowerZones)
            {
                return;
            }
            CancelNoPowerZonePlacement();
            CancelRestrictedSpeedZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            noPowerZoneWarningEnabled = warningEnabled;
            noPowerZoneWarningM = Math.Max(1, warningDistanceM);
            noPowerZoneBidirectional = bidirectional;
            noPowerZoneStart = null;
            noPowerZonePlacementStage = 1;
            if (noPowerZoneWindow != null)
            {
                noPowerZoneWindow.SetPlacementStatus(1);
            }
        }

        /// <summary>
        /// Starts moving the start or end point of an existing zone. An index that gives no zone
        /// does nothing. Any running placement is cancelled first, so an earlier move is restored
        /// before this one begins.
        /// </summary>
        internal void BeginMoveNoPowerZonePoint(int index, bool moveStart)
        {
            ActivityNoPowerZoneInfo zone = GetNoPowerZone(index);
            if (zone == null)
            {
                return;
            }
            CancelNoPowerZonePlacement();
            CancelRestrictedSpeedZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();
            CancelEventLocationPlacement();
            CancelWaitPointPlacement();
            FinishEventWagonSelection(false);
            CancelEventSidingSelection(false);
            // The point is read after the cancel above, so it reflects any restored position.
            ActivityTrackPosition position = moveStart ? zone.Start : zone.End;
            noPowerZoneMoveIndex = index;
            noPowerZoneMoveStart = moveStart;
            // A copy of the original point is kept so a cancel can put it back even if the zone's
            // point object is changed. When the point is null, no copy is kept and a cancel leaves
            // the zone as the move left it.
            noPowerZoneMoveOriginalPosition = position == null ? null : position.Clone();
            // Stage 3 means moving the start and stage 4 moving the end; the window is told which
            // one.
            noPowerZonePlacementStage = moveStart ? 3 : 4;
            if (noPowerZoneWindow != null)
            {
                noPowerZoneWindow.SetPlacementStatus(noPowerZonePlacementStage);
                noPowerZoneWindow.Activate();
            }
        }

        /// <summary>
        /// Ends any zone placement or move. During a move, the saved original point is copied back
        /// into the zone's start or end, whichever was being moved; a copy is used so the saved
        /// object itself is not shared with the zone. All placement fields are then reset, with -1
        /// meaning no move is in progress, and the window shows stage 0. When nothing is in
        /// progress, it only resets the fields and status.
        /// </summary>
        internal void CancelNoPowerZonePlacement()
        {
            if (noPowerZoneMoveIndex >= 0 && noPowerZoneMoveOriginalPosition != null)
            {
                ActivityNoPowerZoneInfo zone = GetNoPowerZone(noPowerZoneMoveIndex);
                if (zone != null)
                {
                    if (noPowerZoneMoveStart)
                    {
                        zone.Start = noPowerZoneMoveOriginalPosition.Clone();
                    }
                    else
                    {
                        zone.End = noPowerZoneMoveOriginalPosition.Clone();
                    }
                }
            }
            noPowerZonePlacementStage = 0;
            noPowerZoneStart = null;
            noPowerZoneMoveIndex = -1;
            noPowerZoneMoveStart = false;
            noPowerZoneMoveOriginalPosition = null;
            if (noPowerZoneWindow != null)
            {
                noPowerZoneWindow.SetPlacementStatus(0);
            }
        }
    }
}
