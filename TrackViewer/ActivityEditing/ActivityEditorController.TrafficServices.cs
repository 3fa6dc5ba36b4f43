using Norvelin.Formats.Msts;
using NORVELIN.Common;
using NORVELIN.Menu;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using NORVELIN.TrackViewer.UserInterface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Path = System.IO.Path;
using Settings = NORVELIN.Settings;
using XmlWriter = System.Xml.XmlWriter;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed partial class ActivityEditorController
    {
        /// <summary>
        /// Starts editing the traffic service at index. Every failure before the editing fields are
        /// set returns to the traffic manager with the activity unchanged. Later failures call
        /// ClearTrafficEditingState so no half-set state remains.
        /// </summary>
        public void BeginEditTrafficService(int index)
        {
            if (!CanEditTraffic)
            {
                return;
            }

            // Ends any pending zone, signal, crossing or static-consist placement before the path
            // editor is taken over for the AI path.
            CancelRestrictedSpeedZonePlacement();
            CancelNoPowerZonePlacement();
            CancelFailedSignalSelection();
            CancelFailedLevelCrossingSelection();
            CancelStaticConsistPlacement();

            // A null result, for an index with no service, ends the call quietly with no message.
            ActivityTrafficService service = GetTrafficServiceForUi(index);
            if (service == null)
            {
                return;
            }

            // The consist is loaded only to be kept in editingTrafficConsist. If it cannot be
            // loaded, editing never starts.
            ActivityConsistInfo consist = ActivityConsistInfo.TryLoad(trackViewer.InstallFolder, service.ConsistName);
            if (consist == null)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Could not load the AI train consist: ") + service.ConsistName,
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                ShowTrafficManager();
                return;
            }

            // The dialog edits a clone. If the dialog is cancelled or validation fails, the entry
            // in CurrentActivity.TrafficServices stays untouched.
            ActivityTrafficService working = service.Clone();
            ActivityTrafficPropertiesWindow dialog = new ActivityTrafficPropertiesWindow(working);
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                ShowTrafficManager();
                return;
            }

            ApplyTrafficProperties(working, dialog);
            // The index and the original IDs are passed so the service is not reported as a
            // duplicate of itself, and its own existing .srv and .pat files are not treated as
            // collisions.
            if (!ValidateTrafficService(working, index, service.ServiceId, service.PathId))
            {
                ShowTrafficManager();
                return;
            }

            editingTrafficService = working;
            editingTrafficConsist = consist;
            editingTrafficIndex = index;
            editingOriginalServiceId = service.ServiceId;
            editingOriginalPathId = service.PathId;
            // No extra existing path file is allowed here. If this is still null when
            // FinalizeTrafficPath runs, that method writes the .pat file without comparing it.
            editingExistingTrafficPathFile = null;

            // The lookup uses the original path ID, not the possibly renamed one, so a renamed
            // service still starts from the old path's nodes.
            NORVELIN.Menu.Path originalPath = ActivityPathResolver.TryGetPathExact(trackViewer.CurrentRoute, service.PathId, true);
            if (originalPath == null || !File.Exists(originalPath.FilePath))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The original AI path was not found. The editor will create a new empty path."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                // A missing original path falls back to a new empty path built from the edited
                // metadata. If that cannot be created either, editing is rolled back.
                if (!trackViewer.NewActivityTrafficPath(working.PathId, working.PathName, working.PathStart, working.PathEnd))
                {
                    ClearTrafficEditingState();
                    ShowTrafficManager();
                    return;
                }
            }
            else
            {
                if (!trackViewer.LoadActivityTrafficPath(originalPath))
                {
                    ClearTrafficEditingState();
                    ShowTrafficManager();
                    return;
                }
                // The loaded path takes on the edited metadata, and its FilePath is pointed at the
                // new ID's file under PATHS. Saving therefore writes under the new ID, and any old
                // file is left for DeleteRenamedTrafficFiles.
                Trainpath path = trackViewer.PathEditor.CurrentTrainPath;
                path.PathId = working.PathId;
                // A blank path name falls back to the path ID, as ApplyTrafficProperties also
                // does.
                path.PathName = string.IsNullOrWhiteSpace(working.PathName) ? working.PathId : working.PathName;
                path.PathStart = working.PathStart ?? string.Empty;
                path.PathEnd = working.PathEnd ?? string.Empty;
                // The NotPlayerPath flag is OR'ed in, so flags the path already had are kept.
                path.PathFlags |= PathFlags.NotPlayerPath;
                path.FilePath = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", working.PathId + ".pat");
            }

            AttachCurrentPathEditor();
            RefreshUi();

            MessageBox.Show(
                TrackViewer.catalog.GetString("Edit the AI path on the map. Then choose 'Finish AI path and timetable...'."),
                TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Copies the dialog values onto the working clone. The IDs go through NormalizeFileId, so
        /// " Freight1.SRV " becomes "Freight1". Blank display and path names fall back to the
        /// matching ID, null start and end become empty, and the start time is copied unchanged.
        /// </summary>
        private static void ApplyTrafficProperties(ActivityTrafficService service, ActivityTrafficPropertiesWindow dialog)
        {
            service.ServiceId = NormalizeFileId(dialog.ServiceId, ".srv");
            service.DisplayName = string.IsNullOrWhiteSpace(dialog.ServiceName) ? service.ServiceId : dialog.ServiceName.Trim();
            service.PathId = NormalizeFileId(dialog.PathId, ".pat");
            service.PathName = string.IsNullOrWhiteSpace(dialog.PathName) ? service.PathId : dialog.PathName.Trim();
            service.PathStart = dialog.PathStart ?? string.Empty;
            service.PathEnd = dialog.PathEnd ?? string.Empty;
            service.StartTimeSeconds = dialog.StartTimeSeconds;
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, showing a warning and
        /// returning false. The IDs must be usable file names, must differ from the player service
        /// and player path, must be unique among the other traffic services, and must not hit
        /// existing files. allowedExistingPathFile names one existing .pat that may be reused even
        /// though it is not the service's original path.
        /// </summary>
        private bool ValidateTrafficService(ActivityTrafficService service, int editingIndex, string originalServiceId, string originalPathId, string allowedExistingPathFile = null)
        {
            if (service == null)
            {
                return false;
            }

            if (!ValidateFileId(service.ServiceId, TrackViewer.catalog.GetString("Service ID (.srv)")))
            {
                return false;
            }
            if (!ValidateFileId(service.PathId, TrackViewer.catalog.GetString("Path ID (.pat)")))
            {
                return false;
            }

            // IDs are compared ignoring case, like the file paths built from them further down.
            if (string.Equals(service.ServiceId, CurrentActivity.PlayerServiceName, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI Service ID must not be the same as the Player Service ID."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            if (string.Equals(service.PathId, CurrentActivity.PathId, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI Path ID must not be the same as the player path."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            // Skips the entry being edited. An index of -1, the value ClearTrafficEditingState
            // sets, skips nothing, so a new service is checked against every entry.
            for (int i = 0; i < CurrentActivity.TrafficServices.Count; i++)
            {
                if (i == editingIndex)
                {
                    continue;
                }
                ActivityTrafficService other = CurrentActivity.TrafficServices[i];
                if (string.Equals(other.ServiceId, service.ServiceId, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show(
                        TrackViewer.catalog.GetString("Traffic already contains AI Service ID '") + service.ServiceId + "'.",
                        TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
                if (string.Equals(other.PathId, service.PathId, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show(
                        TrackViewer.catalog.GetString("Traffic already contains AI Path ID '") + service.PathId + "'.",
                        TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }
            }

            string newServiceFile = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES", service.ServiceId + ".srv");
            string newPathFile = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", service.PathId + ".pat");
            // A blank original ID gives null here, so no existing file counts as the service's
            // own.
            string oldServiceFile = string.IsNullOrWhiteSpace(originalServiceId)
                ? null
                : Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES", originalServiceId + ".srv");
            string oldPathFile = string.IsNullOrWhiteSpace(originalPathId)
                ? null
                : Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", originalPathId + ".pat");

            // An existing file is a collision unless it is the file the service already had. For
            // example, renaming "a" to "b" fails when b.srv exists, but keeping "a" passes even
            // though a.srv exists.
            if (File.Exists(newServiceFile) && !string.Equals(newServiceFile, oldServiceFile, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The service file already exists:\n") + newServiceFile + TrackViewer.catalog.GetString("\n\nChoose a different Service ID."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

// This is a third exemption for the path check only: reusing the specific .pat named by the
// caller.
bool pathIsTheExistingAssociatedPath = !string.IsNullOrWhiteSpace(allowedExistingPathFile)
                && string.Equals(newPathFile, allowedExistingPathFile, StringComparison.OrdinalIgnoreCase);
            if (File.Exists(newPathFile)
                && !string.Equals(newPathFile, oldPathFile, StringComparison.OrdinalIgnoreCase)
                && !pathIsTheExistingAssociatedPath)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The path file already exists:\n") + newPathFile + TrackViewer.catalog.GetString("\n\nChoose a different Path ID."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects IDs that are blank or that contain any character from
        /// Path.GetInvalidFileNameChars, since the ID becomes a file name. The caption names the
        /// field in the warning.
        /// </summary>
        private static bool ValidateFileId(string id, string caption)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Fill in ") + caption + ".", TrackViewer.catalog.GetString("Activity Editor - Traffic"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                if (id.IndexOf(c) >= 0)
                {
                    MessageBox.Show(caption + TrackViewer.catalog.GetString(" contains a character that cannot be used in a file name."), TrackViewer.catalog.GetString("Activity Editor - Traffic"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Trims the value, removes one trailing extension ignoring case, and trims again. For
        /// example, "x.pat.pat" becomes "x.pat", and null becomes an empty string, which
        /// ValidateFileId then rejects.
        /// </summary>
        private static string NormalizeFileId(string value, string extension)
        {
            string result = (value ?? string.Empty).Trim();
            if (!string.IsNullOrWhiteSpace(extension) && result.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
            {
                result = result.Substring(0, result.Length - extension.Length).Trim();
            }
            return result;
        }

        /// <summary>
        /// Suggests a .trf name from the activity name plus "_traffic". It probes the TRAFFIC
        /// folder and returns the first free name in the order base, base_2, base_3 and so on. Only
        /// files on disk are checked.
        /// </summary>
        private string CreateSuggestedTrafficId()
        {
            string baseId = MakeSafeId(CurrentActivity == null ? "aktivita" : CurrentActivity.Name) + "_traffic";
            string folder = Path.Combine(trackViewer.CurrentRoute.Path, "TRAFFIC");
            string candidate = baseId;
            int counter = 2;
            while (File.Exists(Path.Combine(folder, candidate + ".trf")))
            {
                candidate = baseId + "_" + (counter++).ToString();
            }
            return candidate;
        }

        /// <summary>
        /// Suggests a service ID such as "My_Run_ai_3" for activity "My Run" and ordinal 3. If a
        /// .srv file exists or another service in the list already uses the ID, it tries
        /// "My_Run_ai_3_2", then "_3", and so on.
        /// </summary>
        private string CreateSuggestedTrafficServiceId(int ordinal)
        {
            string baseId = MakeSafeId(CurrentActivity == null ? "aktivita" : CurrentActivity.Name) + "_ai_" + ordinal.ToString(CultureInfo.InvariantCulture);
            string candidate = baseId;
            int counter = 2;
            while (File.Exists(Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES", candidate + ".srv"))
                || CurrentActivity.TrafficServices.Any(s => string.Equals(s.ServiceId, candidate, StringComparison.OrdinalIgnoreCase)))
            {
                candidate = baseId + "_" + (counter++).ToString();
            }
            return candidate;
        }

        /// <summary>
        /// Builds a path ID as the sanitized service ID plus "_path", with the same numbered
        /// fallback against existing .pat files and path IDs in the list.
        /// </summary>
        private string CreateSuggestedTrafficPathId(string serviceId)
        {
            string baseId = MakeSafeId(serviceId) + "_path";
            string candidate = baseId;
            int counter = 2;
            while (File.Exists(Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", candidate + ".pat"))
                || CurrentActivity.TrafficServices.Any(s => string.Equals(s.PathId, candidate, StringComparison.OrdinalIgnoreCase)))
            {
                candidate = baseId + "_" + (counter++).ToString();
            }
            return candidate;
        }

        /// <summary>
        /// Turns free text into a file-name-safe ID. Invalid characters and spaces become '_', runs
        /// of '_' collapse to one, and leading or trailing '_' and '.' are trimmed. For example, "
        /// a  b/." becomes "a__b_." and then "a_b". A blank result falls back to "aktivita".
        /// </summary>
        private static string MakeSafeId(string value)
        {
            string result = string.IsNullOrWhiteSpace(value) ? "aktivita" : value.Trim();
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                result = result.Replace(c, '_');
            }
            result = result.Replace(' ', '_');
            // Repeated passes are needed because one Replace on "___" leaves "__".
            while (result.Contains("__"))
            {
                result = result.Replace("__", "_");
            }
            result = result.Trim('_', '.');
            return result.Length == 0 ? "aktivita" : result;
        }

        /// <summary>
        /// Returns one more than the highest Uid, or 1 for an empty list. For Uids 1 and 4 it
        /// returns 5, so gaps are not reused.
        /// </summary>
        private int CreateNextTrafficUid()
        {
            if (CurrentActivity == null || CurrentActivity.TrafficServices.Count == 0)
            {
                return 1;
            }
            return CurrentActivity.TrafficServices.Max(s => s.Uid) + 1;
        }
        /// <summary>
        /// Completes the edit started by BeginEditTrafficService. The path must have a start, an
        /// end and no broken nodes, and the service must still validate. The user then picks stops,
        /// and only after that are files written. Any return before the try block leaves edit mode
        /// active so the user can keep working.
        /// </summary>
        public void FinalizeTrafficPath()
        {
            if (!IsEditingTrafficPath || CurrentActivity == null || trackViewer.PathEditor == null)
            {
                return;
            }

            PathEditor editor = trackViewer.PathEditor;
            if (!editor.HasValidPath)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI path does not have a start point yet."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            if (!editor.HasEndingPath)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI path must have an end point."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            if (editor.HasBrokenPath)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("The AI path contains broken or invalid nodes. Repair it first."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // The edited metadata is applied to the path again, so the .pat file written below
            // carries the dialog's values, whatever happened to the path during map editing.
            Trainpath path = editor.CurrentTrainPath;
            path.PathId = editingTrafficService.PathId;
            path.PathName = string.IsNullOrWhiteSpace(editingTrafficService.PathName) ? editingTrafficService.PathId : editingTrafficService.PathName;
            path.PathStart = editingTrafficService.PathStart ?? string.Empty;
            path.PathEnd = editingTrafficService.PathEnd ?? string.Empty;
            path.PathFlags = path.PathFlags | PathFlags.NotPlayerPath;

            // editingExistingTrafficPathFile is passed as the one extra .pat that may already
            // exist.
            if (!ValidateTrafficService(editingTrafficService, editingTrafficIndex, editingOriginalServiceId, editingOriginalPathId, editingExistingTrafficPathFile))
            {
                return;
            }

            // The dialog gets the stations found along the edited path, along with the current
            // stops and start time. If it is cancelled or returns no selection, nothing is saved
            // and edit mode stays on.
            ActivityTrafficStationSelectionWindow stationDialog =
                new ActivityTrafficStationSelectionWindow(ActivityStationFinder.Find(trackViewer.RouteData, path), editingTrafficService.Stops, editingTrafficService.StartTimeSeconds);
            if (!stationDialog.ShowDialog().GetValueOrDefault() || stationDialog.SelectedStops == null)
            {
                return;
            }

            editingTrafficService.Stops.Clear();
            // The stops are replaced with clones, so the service does not share stop objects with
            // the dialog.
            editingTrafficService.Stops.AddRange(stationDialog.SelectedStops.Select(s => s.Clone()));

            try
            {
                string pathFolder = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS");
                string serviceFolder = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES");
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(pathFolder);
                Directory.CreateDirectory(serviceFolder);

                string pathFile = Path.Combine(pathFolder, editingTrafficService.PathId + ".pat");
                string serviceFile = Path.Combine(serviceFolder, editingTrafficService.ServiceId + ".srv");
                path.FilePath = pathFile;

               // The .pat is rewritten when no existing path file was recorded, when the nodes
               // changed, or when the file's name, start, end or flags differ from the path.
               // Otherwise an unchanged file is left as it is.
               bool pathChanged = string.IsNullOrWhiteSpace(editingExistingTrafficPathFile)
                    || editor.HasModifiedPath
                    || PathMetadataDiffersFromFile(path, pathFile);
                if (pathChanged)
                {
                    SavePatFile.WritePatFileDirect(path);
                }

                if (trafficOverlayRenderer != null)
                {
                    trafficOverlayRenderer.Clear();
                }
                MstsServiceWriter.SaveTrafficService(editingTrafficService, serviceFile);

                // An in-range index replaces that entry, and anything else, such as -1, appends. A
                // clone is stored so the list entry does not share the working object.
                if (editingTrafficIndex >= 0 && editingTrafficIndex < CurrentActivity.TrafficServices.Count)
                {
                    CurrentActivity.TrafficServices[editingTrafficIndex] = editingTrafficService.Clone();
                }
                else
                {
                    CurrentActivity.TrafficServices.Add(editingTrafficService.Clone());
                }

                // Old files are removed only after the new .pat and .srv files have been written,
                // so a failed write never loses the previous files.
                DeleteRenamedTrafficFiles(pathFile, serviceFile);
                CurrentActivity.IsDirty = true;
                // This can throw an IOException for a .trf name collision. By then the .pat and
                // .srv files are written and the list is updated, and the catch below only reports
                // the error.
                SaveTrafficFileIfNeeded();

bool activityFileUpdated = false;
                // The .act file is written immediately only when it already has a path and
                // CanWriteActivityFile allows it. Otherwise the change waits for Save, and the
                // message says so.
                if (!string.IsNullOrWhiteSpace(CurrentActivity.FilePath) && CanWriteActivityFile())
                {
                    MstsActivityWriter.Save(CurrentActivity, CurrentActivity.FilePath);
                    activityFileUpdated = true;
                }

                // These are read before ClearTrafficEditingState sets editingTrafficService to
                // null.
                string savedServiceId = editingTrafficService.ServiceId;
                int stopCount = editingTrafficService.Stops.Count;
                ClearTrafficEditingState();
                LoadPlayerPath();
                RefreshUi();
                MessageBox.Show(
                    (activityFileUpdated ? TrackViewer.catalog.GetString("The AI train was saved to the activity.\n\nService: ") : TrackViewer.catalog.GetString("The AI train was added to Traffic.\n\nService: ")) + savedServiceId + TrackViewer.catalog.GetString("\nStops: ") + stopCount.ToString(CultureInfo.InvariantCulture)
                    + (activityFileUpdated ? TrackViewer.catalog.GetString("\n\nThe editor has returned to the player path. The .act activity was updated automatically.") : TrackViewer.catalog.GetString("\n\nThe editor has returned to the player path. Save the .act activity to write these changes, including passenger counts.")),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Could not save the AI train.\n\n") + ex.Message,
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Removes the service's old .srv and .pat files after an ID change, comparing the paths
        /// ignoring case. The old .pat is deleted only when the service owns it and no other .srv
        /// file on disk refers to it. Delete failures are ignored.
        /// </summary>
        private void DeleteRenamedTrafficFiles(string newPathFile, string newServiceFile)
        {
            if (!string.IsNullOrWhiteSpace(editingOriginalPathId))
            {
                string oldPathFile = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", editingOriginalPathId + ".pat");
                // The original service ID is excluded, so the service's own old .srv does not
                // count as a reference.
                bool pathIsReferencedByOtherService = IsPathReferencedByAnotherService(editingOriginalPathId, editingOriginalServiceId);
                if (editingTrafficService != null
                    && editingTrafficService.OwnsPathFile
                    && !pathIsReferencedByOtherService
                    && !string.Equals(oldPathFile, newPathFile, StringComparison.OrdinalIgnoreCase)
                    && File.Exists(oldPathFile))
                {
                    try { File.Delete(oldPathFile); } catch { }
                }
            }
            if (!string.IsNullOrWhiteSpace(editingOriginalServiceId))
            {
                string oldServiceFile = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES", editingOriginalServiceId + ".srv");
                if (!string.Equals(oldServiceFile, newServiceFile, StringComparison.OrdinalIgnoreCase)
                    && File.Exists(oldServiceFile))
                {
                    try { File.Delete(oldServiceFile); } catch { }
                }
            }
        }
        /// <summary>
        /// Returns true when the file's name, start, end or flags differ from the path, with text
        /// compared case-sensitively and null treated as empty. A missing file or a read failure
        /// also counts as different, so the caller writes the file.
        /// </summary>
        private static bool PathMetadataDiffersFromFile(Trainpath path, string filePath)
        {
            if (path == null || string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                return true;
            }
            try
            {
                PathFile file = new PathFile(filePath);
                return !string.Equals(file.Name ?? string.Empty, path.PathName ?? string.Empty, StringComparison.Ordinal)
                    || !string.Equals(file.Start ?? string.Empty, path.PathStart ?? string.Empty, StringComparison.Ordinal)
                    || !string.Equals(file.End ?? string.Empty, path.PathEnd ?? string.Empty, StringComparison.Ordinal)
                    || file.Flags != path.PathFlags;
            }
            catch
            {
                return true;
            }
        }
        /// <summary>
        /// Scans every .srv file in the route's SERVICES folder, skipping the one whose file name
        /// matches excludedServiceId, and returns true at the first whose PathID matches pathId
        /// ignoring case. Files that fail to parse are skipped, and a missing route, blank ID or
        /// missing folder gives false.
        /// </summary>
        private bool IsPathReferencedByAnotherService(string pathId, string excludedServiceId)
        {
            if (trackViewer.CurrentRoute == null || string.IsNullOrWhiteSpace(pathId))
            {
                return false;
            }

            string serviceFolder = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES");
            if (!Directory.Exists(serviceFolder))
            {
                return false;
            }

            foreach (string file in Directory.GetFiles(serviceFolder, "*.srv"))
            {
                if (!string.IsNullOrWhiteSpace(excludedServiceId)
                    && string.Equals(Path.GetFileNameWithoutExtension(file), excludedServiceId, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                try
                {
                    ServiceFile service = new ServiceFile(file);
                    if (string.Equals(service.PathID, pathId, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Asks for confirmation. On Yes it drops the editing state and puts the player path back
        /// in the editor, and no file is written by this method.
        /// </summary>
        public void CancelTrafficPathEdit()
        {
            if (!IsEditingTrafficPath)
            {
                return;
            }

            if (MessageBox.Show(
                TrackViewer.catalog.GetString("Discard the unfinished AI path edit?"),
                TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            ClearTrafficEditingState();
            LoadPlayerPath();
            RefreshUi();
        }

        /// <summary>
        /// Resets every editing field. An index of -1 means "no entry" to both
        /// ValidateTrafficService and FinalizeTrafficPath.
        /// </summary>
        private void ClearTrafficEditingState()
        {
            DetachCurrentPathEditor();
            editingTrafficService = null;
            editingTrafficConsist = null;
            editingTrafficIndex = -1;
            editingOriginalServiceId = null;
            editingOriginalPathId = null;
            editingExistingTrafficPathFile = null;
        }

        /// <summary>
        /// Removes the service from the activity first and then deletes its files. The .srv is
        /// always deleted when present, and the .pat only when the service owns it and no other
        /// service file refers to it. File errors are ignored, but a failure to rewrite the traffic
        /// file is reported.
        /// </summary>
        internal void DeleteTrafficService(int index)
        {
            ActivityTrafficService service = GetTrafficServiceForUi(index);
            if (service == null)
            {
                return;
            }

            CurrentActivity.TrafficServices.RemoveAt(index);
            CurrentActivity.IsDirty = true;

            string serviceFile = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES", service.ServiceId + ".srv");
            string pathFile = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", service.PathId + ".pat");
            // The reference check runs before the service's own .srv is deleted, which is why that
            // service ID is excluded.
            bool pathIsReferencedByOtherService = IsPathReferencedByAnotherService(service.PathId, service.ServiceId);
            try { if (File.Exists(serviceFile)) File.Delete(serviceFile); } catch { }
            if (service.OwnsPathFile && !pathIsReferencedByOtherService)
            {
                try { if (File.Exists(pathFile)) File.Delete(pathFile); } catch { }
            }
            try
            {
                SaveTrafficFileIfNeeded();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("Could not update the Traffic file.\n\n") + ex.Message,
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            RefreshUi();
        }

        /// <summary>
        /// Keeps the .trf file in step with the traffic list, but only for activities that own
        /// their player files. An empty list deletes the owned .trf. Otherwise a name is chosen if
        /// missing, the file is written, and a previous owned file under another name is removed.
        /// </summary>
        private void SaveTrafficFileIfNeeded()
        {
            if (CurrentActivity == null || !CurrentActivity.OwnsPlayerFiles)
            {
                return;
            }

            if (CurrentActivity.TrafficServices == null || CurrentActivity.TrafficServices.Count == 0)
            {
                if (!string.IsNullOrWhiteSpace(activityOwnedTrafficFile) && File.Exists(activityOwnedTrafficFile))
                {
                    try { File.Delete(activityOwnedTrafficFile); } catch { }
                }
                activityOwnedTrafficFile = null;
                return;
            }

            if (string.IsNullOrWhiteSpace(CurrentActivity.TrafficName))
            {
                CurrentActivity.TrafficName = CreateSuggestedTrafficId();
            }

            string trafficFolder = Path.Combine(trackViewer.CurrentRoute.Path, "TRAFFIC");
            Directory.CreateDirectory(trafficFolder);
            string trafficFile = Path.Combine(trafficFolder, CurrentActivity.TrafficName + ".trf");
            string oldTrafficFile = activityOwnedTrafficFile;
            // A .trf that exists and is not this activity's own file is never overwritten. The
            // IOException goes to the caller's catch.
            if (File.Exists(trafficFile) && !string.Equals(trafficFile, oldTrafficFile, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(TrackViewer.catalog.GetString("Traffic file already exists: ") + trafficFile);
            }

            MstsTrafficWriter.Save(CurrentActivity, trafficFile);
            // The new file is recorded before the old one is deleted, so a failed delete still
            // leaves activityOwnedTrafficFile pointing at the file just written.
            activityOwnedTrafficFile = trafficFile;
            if (!string.IsNullOrWhiteSpace(oldTrafficFile)
                && !string.Equals(oldTrafficFile, trafficFile, StringComparison.OrdinalIgnoreCase)
                && File.Exists(oldTrafficFile))
            {
                try { File.Delete(oldTrafficFile); } catch { }
            }
        }

        /// <summary>
        /// Keeps the activity metadata aligned with the path editor's current train path.
        /// </summary>
        public void SyncPlayerPathFromEditor(bool markDirty)
        {
            // While an AI path is loaded, the editor's path ID belongs to that path and must not
            // replace the activity's player path ID.
            if (IsEditingTrafficPath || IsEditingTrafficRouteOnly)
            {
                return;
            }
            if (CurrentActivity == null || trackViewer.PathEditor == null)
            {
                return;
            }

            string newPathId = trackViewer.PathEditor.CurrentTrainPath.PathId ?? string.Empty;

            // The ID is compared case-sensitively, so a change in letter case alone updates the
            // ID. IsDirty is set only when the caller asks, but RefreshUi always runs once these
            // guards pass.
            if (!string.Equals(CurrentActivity.PathId, newPathId, StringComparison.Ordinal))
            {
                CurrentActivity.PathId = newPathId;
                if (markDirty)
                {
                    CurrentActivity.IsDirty = true;
                }
            }

            RefreshUi();
        }

        /// <summary>
        /// Returns true with an information message when there is nothing to save, and false when
        /// CanWriteActivityFile refuses. An activity without a file path goes through SaveAs so the
        /// user can pick one.
        /// </summary>
        public bool Save()
        {
            if (CurrentActivity == null)
            {
                return false;
            }

            if (!HasUnsavedActivityChanges())
            {
                MessageBox.Show(
                    TrackViewer.catalog.GetString("There are no changes to save."),
                    TrackViewer.catalog.GetString("Activity Editor"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return true;
            }

            if (!CanWriteActivityFile())
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(CurrentActivity.FilePath))
            {
                return SaveAs();
            }

            return SaveTo(CurrentActivity.FilePath);
        }

        /// <summary>
        /// Counts the activity as changed when it is new or marked dirty, or when the path editor
        /// reports a modified path that is not yet reflected in IsDirty.
        /// </summary>
        private bool HasUnsavedActivityChanges()
        {
            if (CurrentActivity == null)
            {
                return false;
            }

            if (CurrentActivity.IsNew || CurrentActivity.IsDirty)
            {
                return true;
            }

            return trackViewer.PathEditor != null && trackViewer.PathEditor.HasModifiedPath;
        }

        /// <summary>
        /// Uses the WPF SaveFileDialog, whose ShowDialog returns a nullable bool, so a closed or
        /// cancelled dialog counts as false and nothing is written.
        /// </summary>
        public bool SaveAs()
        {
            if (CurrentActivity == null)
            {
                return false;
            }

            if (!CanWriteActivityFile())
            {
                return false;
            }

            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog()
            {
                InitialDirectory = GetActivitiesDirectory(),
                DefaultExt = ".act",
                Filter = TrackViewer.catalog.GetString("MSTS/Open Rails Activity (*.act)|*.act"),
                OverwritePrompt = true,
                AddExtension = true,
                FileName = GetSuggestedFileName()
            };

            if (!dialog.ShowDialog().GetValueOrDefault())
            {
                return false;
            }

            return SaveTo(dialog.FileName);
        }

        /// <summary>
        /// Reports whether a new activity's player files are complete. It needs a consist, at least
        /// one stop, a path ID and a service name, accepted path metadata, and existing .pat and
        /// .srv files whose paths match those IDs under the route folder.
        /// </summary>
        private bool NewActivityFilesAreReady()
        {
            if (CurrentActivity == null || selectedConsist == null)
            {
                return false;
            }

            if (CurrentActivity.PlayerStops == null || CurrentActivity.PlayerStops.Count == 0)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(CurrentActivity.PathId) || string.IsNullOrWhiteSpace(CurrentActivity.PlayerServiceName))
            {
                return false;
            }

            if (!playerPathMetadataAccepted)
            {
                return false;
            }

            // A separately recorded existing player path file takes priority over the path file
            // the activity created itself.
            string pathFile = !string.IsNullOrWhiteSpace(existingPlayerPathFile)
                ? existingPlayerPathFile
                : activityOwnedPathFile;
            if (string.IsNullOrWhiteSpace(pathFile) || !File.Exists(pathFile))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(activityOwnedServiceFile) || !File.Exists(activityOwnedServiceFile))
            {
                return false;
            }

            // The recorded files must be exactly the files named by the current IDs, ignoring
            // case. After a rename these differ from the recorded files, so the check fails.
            string expectedPathFile = Path.Combine(trackViewer.CurrentRoute.Path, "PATHS", CurrentActivity.PathId + ".pat");
            string expectedServiceFile = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES", CurrentActivity.PlayerServiceName + ".srv");

            return string.Equals(expectedPathFile, pathFile, StringComparison.OrdinalIgnoreCase)
                && string.Equals(expectedServiceFile, activityOwnedServiceFile, StringComparison.OrdinalIgnoreCase);
        }
    }
}
