/*
 * Holds the one activity being edited and ties it to the TrackViewer path editor, the map overlays
 * and the 2D simulation. NewActivity and OpenActivity build or load an ActivityDocument, clear
 * every per-activity selection, placement index, cache and renderer, then hand the player path to
 * the path editor and refresh the UI. The many Can/Is properties work out what the UI may offer
 * from CurrentActivity, from whether the editor owns the PAT/SRV/TRF files, and from the
 * traffic-path and route-edit modes; an index of -1 or a null reference means a mode is off.
 * Property and consist changes write straight into CurrentActivity, mark it dirty and, where the
 * editor owns an SRV on disk, rewrite it at once. The drawing methods create their renderers
 * lazily for the current RouteData and rebuild them whenever that object is replaced.
 */
using System;
using Microsoft.Win32;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Xna.Framework;

using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using NORVELIN.TrackViewer.UserInterface;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Coordinates the activity editor UI with the existing TrackViewer path editor.
    /// </summary>
    #region Activity editor controller
    internal sealed partial class ActivityEditorController
    {
        /// <summary>
        /// Host viewer that supplies PathEditor, RouteData, DrawTrackDB, CurrentRoute and
        /// InstallFolder. It is set once in the constructor and is never null after that.
        /// </summary>
        private readonly TrackViewer trackViewer;
        /// <summary>Last path editor instance observed by the activity layer.</summary>
        private NORVELIN.TrackViewer.Editing.PathEditor observedPathEditor;

        /// <summary>Physical PAT file owned by the current new activity, if any.</summary>
        private string activityOwnedPathFile;

        /// <summary>Physical SRV file owned by the current new activity, if any.</summary>
        private string activityOwnedServiceFile;
        /// <summary>
        /// TRF path under the route's TRAFFIC folder. OpenActivity sets it only when the activity
        /// owns its player files and has a non-blank TrafficName; otherwise it stays null.
        /// </summary>
        private string activityOwnedTrafficFile;

        /// <summary>
        /// Player consist. NewActivity sets it from the selection dialog; OpenActivity loads it by
        /// the activity's ConsistName, and the result can be null.
        /// </summary>
        private ActivityConsistInfo selectedConsist;
        private ActivityTrafficWindow trafficWindow;
        /// <summary>
        /// A non-null value starts a traffic-path editing session. IsEditingTrafficPath depends
        /// only on this field, and that flag blocks saving, simulation, traffic and event editing,
        /// and player route editing.
        /// </summary>
        private ActivityTrafficService editingTrafficService;
        /// <summary>
        /// Consist of the AI service whose path is being edited; ActivePreviewConsist and
        /// DrawConsistPreview show it first while a traffic path is being edited.
        /// </summary>
        private ActivityConsistInfo editingTrafficConsist;
        /// <summary>
        /// Service and path identifiers captured when traffic-path editing starts; both new and
        /// loaded activities clear them to null.
        /// </summary>
        private string editingOriginalServiceId;
        private string editingOriginalPathId;
        /// <summary>
        /// When non-blank, UsesExistingPlayerPath is true and the player path comes from an
        /// existing PAT file rather than a newly created one.
        /// </summary>
        private string existingPlayerPathFile;
        private string editingExistingTrafficPathFile;
        /// <summary>
        /// Route-edit state for the player path; together with routeEditTrafficIndex it drives
        /// IsRouteEditMode.
        /// </summary>
        private bool routeEditPlayer;
        /// <summary>
        /// When set during route editing, DrawTrafficOverlays draws nothing, and the public getter
        /// turns null into an empty string.
        /// </summary>
        private string routeEditFocusPathId;
        /// <summary>
        /// Consist shown while a traffic route is being edited without a traffic-path session
        /// (routeEditTrafficIndex &gt;= 0).
        /// </summary>
        private ActivityConsistInfo routeEditTrafficConsist;
        /// <summary>
        /// The preview renderer is cached together with the RouteData it was built from;
        /// DrawConsistPreview compares references and rebuilds it when the viewer's RouteData is a
        /// different object.
        /// </summary>
        private ActivityConsistPreviewRenderer previewRenderer;
        private NORVELIN.TrackViewer.Drawing.RouteData previewRouteData;
        /// <summary>Activity Editor overlay that shows the saved AI traffic paths.</summary>
        private ActivityTrafficOverlayRenderer trafficOverlayRenderer;
        /// <summary>Route data used by the cached Activity Editor overlays.</summary>
        private NORVELIN.TrackViewer.Drawing.RouteData trafficOverlayRouteData;

        /// <summary>Controller of the 2D activity simulation.</summary>
        private readonly ActivitySimulationController simulationController;

        /// <summary>
        /// Null means no activity is open. In this code only NewActivity and OpenActivity assign
        /// it, and NewActivity sets it back to null when the player path cannot be created.
        /// </summary>
        public ActivityDocument CurrentActivity { get; private set; }

        public bool HasActivity => (CurrentActivity != null);

        public bool HasSelectedConsist => ActivePreviewConsist != null;

        public ActivityConsistInfo SelectedConsist => selectedConsist;

        /// <summary>
        /// Picks the consist by priority: an active traffic-path session wins, then route editing
        /// of a traffic service, then the player consist. For example, with routeEditTrafficIndex 2
        /// and no traffic session, routeEditTrafficConsist is returned even if selectedConsist is
        /// set.
        /// </summary>
        private ActivityConsistInfo ActivePreviewConsist
        {
            get
            {
                if (IsEditingTrafficPath)
                    return editingTrafficConsist;

                if (routeEditTrafficIndex >= 0)
                    return routeEditTrafficConsist;

                return selectedConsist;
            }
        }

        public bool IsEditingTrafficPath => (editingTrafficService != null);

        public bool IsRouteEditMode => (routeEditPlayer || routeEditTrafficIndex >= 0);

        /// <summary>
        /// True for route editing of an AI service outside a traffic-path session; the player-side
        /// Can properties use it to lock out player edits in this mode.
        /// </summary>
        public bool IsEditingTrafficRouteOnly => (routeEditTrafficIndex >= 0 && !IsEditingTrafficPath);

        public string RouteEditFocusPathId => routeEditFocusPathId ?? string.Empty;

        /// <summary>
        /// Returns an empty string for no activity, no service list, an index outside the list, or
        /// a null service. For example, index 3 with two services gives an empty string instead of
        /// throwing.
        /// </summary>
        public string RouteEditTrafficServiceId => (CurrentActivity == null || CurrentActivity.TrafficServices == null ||
            routeEditTrafficIndex < 0 || routeEditTrafficIndex >= CurrentActivity.TrafficServices.Count) ?
            string.Empty : (CurrentActivity.TrafficServices[routeEditTrafficIndex]?.ServiceId ?? string.Empty);

        public string EditingTrafficServiceId => (editingTrafficService == null) ?
            string.Empty : editingTrafficService.ServiceId;

        /// <summary>
        /// Existing PAT files can be chosen as the player path of a new activity.
        /// </summary>
        internal bool CanChooseExistingPlayerPath => (CurrentActivity != null && CurrentActivity.IsNew &&
            !IsEditingTrafficPath && !IsEditingTrafficRouteOnly);

        internal bool UsesExistingPlayerPath => !String.IsNullOrWhiteSpace(existingPlayerPathFile);

        internal string ExistingPlayerPathFile => existingPlayerPathFile ?? string.Empty;

        /// <summary>
        /// Without an activity a fixed identifier is returned; otherwise the id is derived from the
        /// activity name by CreateSuggestedPathId.
        /// </summary>
        internal string SuggestedNewPlayerPathId => (CurrentActivity != null) ?
            CreateSuggestedPathId(CurrentActivity.Name) : "nova_aktivita_player";

        /// <summary>
        /// Uses the activity name when it is not blank, otherwise falls back to the suggested path
        /// id.
        /// </summary>
        internal string SuggestedNewPlayerPathName => (CurrentActivity != null && !String.IsNullOrWhiteSpace(CurrentActivity.Name)) ?
            CurrentActivity.Name : SuggestedNewPlayerPathId;

        /// <summary>
        /// Allowed for a new activity, or for a loaded one whose player SRV path is set, which
        /// OpenActivity does only when the activity owns its player files. Both traffic modes block
        /// it.
        /// </summary>
        public bool CanSelectPlayerConsist => (!IsEditingTrafficPath && !IsEditingTrafficRouteOnly &&
            CurrentActivity != null && (CurrentActivity.IsNew ||
            !String.IsNullOrEmpty(activityOwnedServiceFile)));

        /// <summary>
        /// Checks run from cheapest to most specific: mode and activity, file ownership, accepted
        /// path metadata, then a path editor holding a valid, ended, unbroken path with a player
        /// consist chosen.
        /// </summary>
        public bool CanEditPlayerStops
        {
            get
            {
                if (IsEditingTrafficPath || IsEditingTrafficRouteOnly || CurrentActivity == null)
                    return false;

                if (!CurrentActivity.IsNew && String.IsNullOrEmpty(activityOwnedServiceFile))
                    return false;

                // NewActivity clears this flag and OpenActivity sets it, so a new activity cannot
                // get player stops until its path metadata is accepted.
                if (!playerPathMetadataAccepted)
                    return false;

                return (trackViewer.PathEditor != null &&
                    selectedConsist != null &&
                    trackViewer.PathEditor.HasValidPath &&
                    trackViewer.PathEditor.HasEndingPath &&
                    !trackViewer.PathEditor.HasBrokenPath);
            }
        }

        /// <summary>
        /// Zone editing needs owned player files and a loaded route with its track database. The
        /// no-power, failed-signal and failed-level-crossing properties below reuse exactly this
        /// rule.
        /// </summary>
        public bool CanEditRestrictedSpeedZones => (!IsEditingTrafficPath && CurrentActivity != null &&
            CurrentActivity.OwnsPlayerFiles && trackViewer.RouteData != null &&
            trackViewer.DrawTrackDB != null);

        public bool CanEditNoPowerZones => CanEditRestrictedSpeedZones;
        public bool CanEditFailedSignals => CanEditRestrictedSpeedZones;
        public bool CanEditFailedLevelCrossings => CanEditRestrictedSpeedZones;

        /// <summary>
        /// Same conditions as the speed-zone rule, stated separately for static consists.
        /// </summary>
        public bool CanEditStaticConsists => (!IsEditingTrafficPath && CurrentActivity != null &&
            CurrentActivity.OwnsPlayerFiles && trackViewer.RouteData != null &&
            trackViewer.DrawTrackDB != null);

        /// <summary>
        /// Events also need NewActivityFilesAreReady, on top of the ownership and route checks used
        /// for zones.
        /// </summary>
        public bool CanEditEvents => (!IsEditingTrafficPath && CurrentActivity != null &&
            CurrentActivity.OwnsPlayerFiles && NewActivityFilesAreReady() &&
            trackViewer.RouteData != null && trackViewer.DrawTrackDB != null);

        /// <summary>
        /// Unlike the zone rules, traffic editing does not check RouteData or the track database;
        /// it does need the activity's files to be ready and no traffic-path session.
        /// </summary>
        public bool CanEditTraffic => CurrentActivity != null &&
            CurrentActivity.OwnsPlayerFiles && NewActivityFilesAreReady() &&
            !IsEditingTrafficPath;

        /// <summary>
        /// Requires at least one AI service; CanEditTrafficStops below uses the same test.
        /// </summary>
        public bool CanSelectTrafficConsist => (CanEditTraffic && CurrentActivity.TrafficServices != null &&
            CurrentActivity.TrafficServices.Count > 0);

        public bool CanEditTrafficStops => (CanEditTraffic && CurrentActivity.TrafficServices != null &&
            CurrentActivity.TrafficServices.Count > 0);

        /// <summary>
        /// The player path can be edited when the activity has a player path and the route is loaded.
        /// </summary>
        public bool CanEditPlayerRoute => (CurrentActivity != null && trackViewer.CurrentRoute != null &&
            trackViewer.RouteData != null && !String.IsNullOrWhiteSpace(CurrentActivity.PathId) &&
            !IsEditingTrafficPath);

        /// <summary>
        /// Traffic paths can be edited when the activity has at least one AI service.
        /// </summary>
        public bool CanEditTrafficRoute => (CurrentActivity != null && trackViewer.CurrentRoute != null &&
            trackViewer.RouteData != null && CurrentActivity.TrafficServices != null &&
            CurrentActivity.TrafficServices.Count > 0 && !IsEditingTrafficPath);

        /// <summary>
        /// Finishing a traffic path needs both an active session and a path editor to read the path
        /// from.
        /// </summary>
        public bool CanFinalizeTrafficPath => (IsEditingTrafficPath && trackViewer.PathEditor != null);

        /// <summary>
        /// A placement stage of 0 means no speed-zone or no-power-zone placement is in progress;
        /// any other stage means the map is waiting for a click.
        /// </summary>
        public bool IsRestrictedSpeedZonePlacementActive => (restrictedSpeedPlacementStage != 0);
        public bool IsNoPowerZonePlacementActive => (noPowerZonePlacementStage != 0);
        public bool IsFailedSignalSelectionActive => failedSignalSelectionActive;
        public bool IsFailedLevelCrossingSelectionActive => failedLevelCrossingSelectionActive;

        public bool IsStaticConsistPlacementActive => (staticPlacementConsist != null);

        public bool IsWaitPointPlacementActive => waitPointPlacementActive;

        /// <summary>
        /// Each event map-picking mode is active while its index is 0 or more; -1 means idle.
        /// </summary>
        public bool IsEventLocationPlacementActive => (eventLocationPlacementIndex >= 0);
        public bool IsEventWagonSelectionActive => (eventWagonSelectionIndex >= 0);
        public bool IsEventSidingSelectionActive => (eventSidingSelectionIndex >= 0);
        public bool IsEventSoundLocationPlacementActive => (eventSoundLocationSelectionIndex >= 0);
        /// <summary>
        /// Wait points need owned player files and a path editor, but the route data is not checked
        /// here.
        /// </summary>
        public bool CanEditWaitPoints => CurrentActivity != null && CurrentActivity.OwnsPlayerFiles && trackViewer.PathEditor != null;

        /// <summary>
        /// The simulation reads the saved ACT, so the file path must be set and the file must exist
        /// on disk; an unsaved new activity therefore cannot be simulated.
        /// </summary>
        public bool CanSimulateActivity => (CurrentActivity != null &&
            !String.IsNullOrWhiteSpace(CurrentActivity.FilePath) &&
            File.Exists(CurrentActivity.FilePath) && !IsEditingTrafficPath);

        /// <summary>
        /// Both counts return 0 when there is no activity or the zone list is null.
        /// </summary>
        internal int RestrictedSpeedZoneCount => (CurrentActivity == null || CurrentActivity.RestrictedSpeedZones == null) ?
            0 : CurrentActivity.RestrictedSpeedZones.Count;

        internal int NoPowerZoneCount => (CurrentActivity == null || CurrentActivity.NoPowerZones == null) ?
            0 : CurrentActivity.NoPowerZones.Count;

        /// <summary>
        /// Saving is blocked while a traffic-path session or one of the listed map pickings is
        /// active. Activities that do not own their player files can otherwise always be saved;
        /// owned ones also need NewActivityFilesAreReady.
        /// </summary>
        public bool CanSaveActivity
        {
            get
            {
                if (CurrentActivity == null || IsEditingTrafficPath || IsEventLocationPlacementActive ||
                    IsEventWagonSelectionActive || IsEventSidingSelectionActive ||
                    IsEventSoundLocationPlacementActive || IsNoPowerZonePlacementActive)
                    return false;

                if (!CurrentActivity.OwnsPlayerFiles)
                    return true;

                return NewActivityFilesAreReady();
            }
        }

        /// <summary>
        /// Index fields use -1 to mean "none". NewActivity and OpenActivity reset most of them so
        /// that selections from the previous activity cannot point into the new lists.
        /// </summary>
        private int editingTrafficIndex = -1;
        private int routeEditTrafficIndex = -1;
        private int eventWorkOrderWindowIndex = -1;
        private int eventWagonSelectionIndex = -1;
        private int eventSidingSelectionIndex = -1;
        private int eventSoundLocationSelectionIndex = -1;
        private int selectedEventIndex = -1;
        private int eventLocationPlacementIndex = -1;
        private bool eventLocationPlacementIsNew;
        private ActivityTrackPosition eventLocationOriginalPosition;
        private int staticPlacementIndex = -1;
        private int selectedStaticConsistIndex = -1;
        private ActivityConsistInfo staticPlacementConsist;
        private bool staticPlacementMoving;
        private ActivityTrackPosition staticPlacementOriginalPosition;
        /// <summary>
        /// Default values offered for the next wait point or zone placed. NewActivity and
        /// OpenActivity do not reset them, so they carry over from one activity to the next.
        /// </summary>
        private int waitPointPlacementValue = 60;
        private bool waitPointPlacementActive;
        private int restrictedSpeedPlacementStage;
        private bool restrictedSpeedMoveStart;
        private int restrictedSpeedMoveIndex = -1;
        private ActivityTrackPosition restrictedSpeedMoveOriginalPosition;
        private int noPowerZonePlacementStage;
        private bool noPowerZoneMoveStart;
        private int noPowerZoneMoveIndex = -1;
        private ActivityTrackPosition noPowerZoneMoveOriginalPosition;
        private bool failedSignalSelectionActive;
        private int failedSignalReplaceIndex = -1;
        private bool failedSignalSelectionInterlockingFailure;
        private bool failedLevelCrossingSelectionActive;
        private int failedLevelCrossingReplaceIndex = -1;
        /// <summary>
        /// Cache keyed by an int and holding int arrays. NewActivity and OpenActivity do not clear
        /// it.
        /// </summary>
        private readonly Dictionary<int, int[]> failedLevelCrossingGroupCache = new Dictionary<int, int[]>();
        private ActivityTrackPosition noPowerZoneStart;
        private int noPowerZoneWarningM = 500;
        private bool noPowerZoneWarningEnabled = true;
        private bool noPowerZoneBidirectional;
        private int restrictedSpeedKph = 40;
        private int restrictedSpeedWarningM = 700;
        private string restrictedSpeedLocation = "CZ";
        private ActivityTrackPosition restrictedSpeedStart;
        /// <summary>
        /// Polyline caches keyed by the zone objects themselves. They are cleared on new and open
        /// so entries for zones of the previous activity are dropped.
        /// </summary>
        private readonly Dictionary<ActivityRestrictedSpeedZoneInfo, CachedTrackPolyline> restrictedSpeedGeometryCache =
            new Dictionary<ActivityRestrictedSpeedZoneInfo, CachedTrackPolyline>();
        private readonly Dictionary<ActivityNoPowerZoneInfo, CachedTrackPolyline> noPowerGeometryCache =
            new Dictionary<ActivityNoPowerZoneInfo, CachedTrackPolyline>();
        private ActivityStaticConsistWindow staticConsistWindow;
        private ActivityStaticConsistRenderer staticConsistRenderer;
        private NORVELIN.TrackViewer.Drawing.RouteData staticConsistRouteData;
        private ActivityEventWindow eventWindow;
        private ActivityEventWorkOrderWindow eventWorkOrderWindow;
        private ActivityEventSoundWeatherWindow eventSoundWeatherWindow;
        private ActivityEventWorkOrderMapHelper eventWorkOrderMapHelper;
        private NORVELIN.TrackViewer.Drawing.RouteData eventWorkOrderRouteData;
        /// <summary>
        /// Whether the player path's metadata counts as accepted; CanEditPlayerStops requires it.
        /// </summary>
        private bool playerPathMetadataAccepted;

        private ActivityPathMetadataWindow pathMetadataWindow;
        private ActivityRestrictedSpeedZoneWindow restrictedSpeedZoneWindow;

        private ActivityNoPowerZoneWindow noPowerZoneWindow;
        private ActivityFailedSignalWindow failedSignalWindow;
        private ActivityFailedLevelCrossingWindow failedLevelCrossingWindow;

        /// <summary>
        /// Throws on a null viewer. The simulation controller receives both the viewer and this
        /// controller.
        /// </summary>
        public ActivityEditorController(TrackViewer trackViewer)
        {
            this.trackViewer = trackViewer ?? throw new ArgumentNullException(nameof(trackViewer));
            simulationController = new ActivitySimulationController(this.trackViewer, this);
        }

        /// <summary>
        /// Nothing is changed before both dialogs succeed: the activity and consist stay local
        /// until CurrentActivity is assigned, so a cancel leaves the previous activity in place.
        /// Only the simulation has already been stopped by then.
        /// </summary>
        public void NewActivity()
        {
            // Returns quietly when EnsureRoute fails.
            if (!EnsureRoute())
                return;

            // The player path, SRV and ACT must be stored together.
            // A new activity therefore cannot be created over another unsaved one.
            if (!CanDiscardModifiedActivity())
                return;

            // Stops the simulation before any state is replaced.
            simulationController.CloseWindowAndStop();

            ActivityDocument activity = ActivityDocument.CreateNew(trackViewer.CurrentRoute);
            ActivityPropertiesWindow propertiesWindow = new ActivityPropertiesWindow(activity, true);

            // Cancelling the properties dialog abandons the new document.
            if (propertiesWindow.ShowDialog() != true)
                return;

            // Passing null opens the consist dialog with nothing preselected; a cancel also
            // abandons the new activity.
            ActivityConsistInfo newConsist = SelectConsist(null);
            if (newConsist == null)
                return;

            activity.ConsistName = newConsist.Id;

            // Closes the work-order and sound/weather windows before swapping activities, so they
            // do not keep editing the previous document.
            CloseEventWorkOrderWindow();
            CloseEventSoundWeatherWindow();
            CurrentActivity = activity;
            restrictedSpeedGeometryCache.Clear();
            noPowerGeometryCache.Clear();
            selectedConsist = newConsist;
            // A new activity owns no files on disk yet; these paths stay null until the files are
            // written.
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
            // A new activity starts with its path metadata not accepted, which keeps
            // CanEditPlayerStops false.
            playerPathMetadataAccepted = false;

            // The viewer creates the player path with an id suggested from the activity name. On
            // failure the activity and consist are set to null, but the previous activity is not
            // restored and the resets above remain.
            string suggestedPathId = CreateSuggestedPathId(activity.Name);
            if (!trackViewer.NewActivityPlayerPath(suggestedPathId, activity.Name))
            {
                CurrentActivity = null;
                selectedConsist = null;
                RefreshUi();
                return;
            }

            // Attaches the current path editor, copies its path into the activity without setting
            // the dirty flag (the false argument), then shows the metadata window for the new
            // path.
            AttachCurrentPathEditor();
            SyncPlayerPathFromEditor(false);
            ShowNewPathMetadataWindow();
            RefreshUi();
        }

        public void OpenActivity()
        {
            if (!EnsureRoute())
                return;

            if (!CanDiscardModifiedActivity())
                return;

            // The dialog opens in the activities directory, filters on .act and accepts only
            // existing files; a cancel changes nothing.
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
            {
                InitialDirectory = GetActivitiesDirectory(),
                DefaultExt = ".act",
                Filter = TrackViewer.catalog.GetString("MSTS/Open Rails Activity (*.act)|*.act|All files (*.*)|*.*"),
                CheckFileExists = true,
                Multiselect = false
            };

            if (dialog.ShowDialog() != true)
                return;

            OpenActivity(dialog.FileName);
        }

        /// <summary>
        /// Returns true only when the file loads, belongs to the current route, and has been bound
        /// to the editor. The route and discard checks are repeated so that direct callers get the
        /// same protection as the dialog version.
        /// </summary>
        public bool OpenActivity(string filePath)
        {
            if (!EnsureRoute())
                return false;

            if (!CanDiscardModifiedActivity())
                return false;

            // A route PAT opened by the standalone path editor may have obsolete
            // TDB or player-path selections. Reset that path editor state
            // before the activity is used by the activity overlays.
            if (!trackViewer.PrepareStandalonePathForActivityLoad())
                return false;

            // The simulation is stopped before loading, even if loading later fails.
            simulationController.CloseWindowAndStop();

            // A load or route failure before CurrentActivity is assigned leaves the open activity
            // untouched. An exception from LoadPlayerPath is reported the same way, but by then
            // the new activity is already current.
            try
            {
                ActivityDocument activity = ActivityDocument.Load(filePath,
                    trackViewer.CurrentRoute, trackViewer.InstallFolder);

                // RouteID values are compared case-insensitively. A mismatch shows both ids and
                // returns false without changing any editor state.
                if (!String.Equals(activity.RouteId, trackViewer.CurrentRoute.RouteID,
                        StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show(TrackViewer.catalog.GetString("The activity belongs to a different route.\n\n") +
                        TrackViewer.catalog.GetString("Activity RouteID: ") + activity.RouteId + "\n" +
                        TrackViewer.catalog.GetString("Current RouteID: ") + trackViewer.CurrentRoute.RouteID,
                        TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return false;
                }

                CloseEventWorkOrderWindow();
                CloseEventSoundWeatherWindow();
                CurrentActivity = activity;
                restrictedSpeedGeometryCache.Clear();
                noPowerGeometryCache.Clear();
                // Only activities whose player files belong to this editor get their PAT, SRV and TRF paths.
                // Original MSTS activities must not be overwritten.
                activityOwnedPathFile = activity.OwnsPlayerFiles ? Path.Combine(trackViewer.CurrentRoute.Path,
                    "PATHS", activity.PathId + ".pat") : null;
                activityOwnedServiceFile = activity.OwnsPlayerFiles ? Path.Combine(trackViewer.CurrentRoute.Path,
                    "SERVICES", activity.PlayerServiceName + ".srv") : null;
                activityOwnedTrafficFile = activity.OwnsPlayerFiles && !String.IsNullOrWhiteSpace(activity.TrafficName) ?
                    Path.Combine(trackViewer.CurrentRoute.Path, "TRAFFIC", activity.TrafficName + ".trf") : null;
                editingTrafficService = null;
                editingTrafficConsist = null;
                editingTrafficIndex = -1;
                editingOriginalServiceId = null;
                editingOriginalPathId = null;
                existingPlayerPathFile = null;
                editingExistingTrafficPathFile = null;
                ResetRouteEditState();
                // The player consist is loaded by name from the install folder. If the result is
                // null, HasSelectedConsist is false outside the traffic modes.
                selectedConsist = ActivityConsistInfo.TryLoad(trackViewer.InstallFolder,
                    activity.ConsistName);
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
                eventWagonSelectionIndex = -1;
                eventSidingSelectionIndex = -1;
                eventSoundLocationSelectionIndex = -1;
                eventLocationPlacementIndex = -1;
                eventLocationPlacementIsNew = false;
                eventLocationOriginalPosition = null;
                // A loaded activity counts as having accepted path metadata, unlike a new one.
                playerPathMetadataAccepted = true;

                // LoadPlayerPath runs after all state is reset, so it sees the new activity and
                // its owned file paths.
                LoadPlayerPath();
                RefreshUi();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(TrackViewer.catalog.GetString("Could not open the activity.\n\n") + ex.Message,
                    TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public void EditProperties()
        {
            if (CurrentActivity == null)
                return;

            // The dialog writes directly to CurrentActivity.
            // Capture the same editable fields that define the ACT contents.
            // This also catches changes of the representative-start flag.
            string fingerprintBeforeEdit = CurrentActivity.EditableFingerprint();

            // The dialog gets IsNew as its second argument, the same value NewActivity passes as
            // true.
            ActivityPropertiesWindow propertiesWindow = new ActivityPropertiesWindow(CurrentActivity, CurrentActivity.IsNew);
            if (propertiesWindow.ShowDialog() != true)
                return;

            // Only a real change marks the activity dirty; confirming the dialog without edits
            // leaves IsDirty as it was. The fingerprints are compared ordinally.
            if (!String.Equals(
                fingerprintBeforeEdit,
                CurrentActivity.EditableFingerprint(),
                StringComparison.Ordinal))
            {
                CurrentActivity.IsDirty = true;
            }

            // The first timetable stop is the representative/random activity start.
            // Therefore its arrival time must always follow StartTimeSeconds.
            // This also repairs older activities where the stop time was edited
            // before StartTimeSeconds and therefore remained one day earlier.
            if (CurrentActivity.PlayerStops.Count > 0)
            {
                ActivityStationStop firstStop = CurrentActivity.PlayerStops[0];
                // If RefreshFirstPlayerStopOriginFlag returns true, the arrival is forced to the
                // start time; otherwise it is only raised when earlier. Example: start 28800,
                // arrival 28000, departure 28500 gives arrival 28800 and departure 28800.
                if (RefreshFirstPlayerStopOriginFlag())
                {
                    firstStop.ArrivalTimeSeconds = CurrentActivity.StartTimeSeconds;
                }
                else if (firstStop.ArrivalTimeSeconds < CurrentActivity.StartTimeSeconds)
                {
                    firstStop.ArrivalTimeSeconds = CurrentActivity.StartTimeSeconds;
                }
                // Keeps the departure from falling before the possibly adjusted arrival.
                if (firstStop.DepartureTimeSeconds < firstStop.ArrivalTimeSeconds)
                {
                    firstStop.DepartureTimeSeconds = firstStop.ArrivalTimeSeconds;
                }
            }

            // Metadata such as IsAI and representative start are part of the SRV document.
            // Keep the physical player SRV in sync when properties change before an ACT save.
            // Without this, a normal SRV saved as AI could later reload as AI player,
            // because only the ACT stores the explicit player-service name.
            if (!String.IsNullOrEmpty(activityOwnedServiceFile) && File.Exists(activityOwnedServiceFile))
            {
                MstsServiceWriter.SaveNewPlayerService(CurrentActivity, activityOwnedServiceFile);
            }

            RefreshUi();
        }

        public void SelectPlayerConsist()
        {
            // Shows an information message instead of a dialog when the consist cannot be changed,
            // for example for a loaded activity that does not own its SRV.
            if (!CanSelectPlayerConsist)
            {
                MessageBox.Show(TrackViewer.catalog.GetString(
                    "The consist can currently be changed only for a new activity created by this editor.\n") +
                    TrackViewer.catalog.GetString(
                    "For a loaded existing activity, its original .srv is not changed yet."),
                    TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ActivityConsistInfo newConsist = SelectConsist(selectedConsist);
            if (newConsist == null)
                return;

            // Updates both the cached consist and the activity's ConsistName, marks the activity
            // dirty, and clears the traffic overlay renderer.
            selectedConsist = newConsist;
            CurrentActivity.ConsistName = newConsist.Id;
            CurrentActivity.IsDirty = true;
            trafficOverlayRenderer?.Clear();

            // Update the physical player SRV too, so it holds the chosen consist.
            if (!String.IsNullOrEmpty(activityOwnedServiceFile) && File.Exists(activityOwnedServiceFile))
            {
                MstsServiceWriter.SaveNewPlayerService(CurrentActivity, activityOwnedServiceFile);
            }

            RefreshUi();
        }

        public void SelectTrafficConsist()
        {
            if (!CanSelectTrafficConsist)
            {
                MessageBox.Show(TrackViewer.catalog.GetString(
                    "There is no AI train whose consist can be changed."),
                    TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The traffic service is chosen first; a negative index means the choice was
            // cancelled.
            int index = SelectTrafficServiceForAction(
                TrackViewer.catalog.GetString("Activity Editor - AI train consist"),
                TrackViewer.catalog.GetString(
                    "Select the AI train whose consist you want to change. " +
                    "The path and timetable will remain unchanged."));
            if (index < 0)
                return;

            ActivityTrafficService service = GetTrafficServiceForUi(index);
            if (service == null)
                return;

            // The service's current consist is loaded so the selection dialog can preselect it.
            ActivityConsistInfo current = ActivityConsistInfo.TryLoad(
                trackViewer.InstallFolder, service.ConsistName);
            ActivityConsistInfo selected = SelectConsist(current);
            if (selected == null)
                return;

            // The AI service file is written immediately; if writing fails,
            // the previous consist is restored.
            string oldConsist = service.ConsistName;
            // Choosing the same consist (case-insensitive) returns before any write, so the
            // activity is not marked dirty.
            if (String.Equals(selected.Id, service.ConsistName, StringComparison.OrdinalIgnoreCase))
                return;

            // The new id is assigned before writing because the writer reads it from the service;
            // the catch block puts the old id back.
            service.ConsistName = selected.Id;
            try
            {
                // The file is written to the route folder\SERVICES\<ServiceId>.srv, and the
                // activity is marked dirty only after the write succeeds.
                string path = Path.Combine(trackViewer.CurrentRoute.Path, "SERVICES",
                    service.ServiceId + ".srv");
                MstsServiceWriter.SaveTrafficService(service, path);
                CurrentActivity.IsDirty = true;
                trafficOverlayRenderer?.Clear();
                RefreshUi();
            }
            catch (Exception ex)
            {
                service.ConsistName = oldConsist;
                MessageBox.Show(TrackViewer.catalog.GetString("Could not change the AI train consist.\n\n") +
                    ex.Message, TrackViewer.catalog.GetString("Activity Editor - Traffic"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns null on cancel; current, which may be null, is only the preselection.
        /// </summary>
        private ActivityConsistInfo SelectConsist(ActivityConsistInfo current)
        {
            ConsistSelectionWindow window = new ConsistSelectionWindow(current, trackViewer.InstallFolder);
            if (window.ShowDialog() != true)
                return null;

            return window.SelectedConsist;
        }

        public void DrawConsistPreview(NORVELIN.TrackViewer.Drawing.DrawArea drawArea)
        {
            // While the simulation has visual state it draws instead of the preview.
            if (simulationController.HasVisualState)
                return;

            if (CurrentActivity == null || trackViewer.PathEditor == null ||
                trackViewer.RouteData == null)
            {
                return;
            }

            ActivityConsistInfo consist;
            if (IsEditingTrafficPath)
            {
                consist = editingTrafficConsist;
            }
            else if (IsEditingTrafficRouteOnly)
            {
                consist = routeEditTrafficConsist;
            }
            else
            {
                // The player consist is drawn only while the path editor shows the activity's own
                // path (compared case-insensitively), so it is not shown on some other loaded
                // path.
                string currentPathId = (trackViewer.PathEditor.CurrentTrainPath == null) ?
                    String.Empty : (trackViewer.PathEditor.CurrentTrainPath.PathId ?? String.Empty);
                if (!String.Equals(currentPathId, CurrentActivity.PathId, StringComparison.OrdinalIgnoreCase))
                    return;

                consist = selectedConsist;
            }

            if (consist == null)
                return;

            // Built on first use and rebuilt when the viewer replaces its RouteData object.
            if (previewRenderer == null || !ReferenceEquals(previewRouteData, trackViewer.RouteData))
            {
                previewRouteData = trackViewer.RouteData;
                previewRenderer = new ActivityConsistPreviewRenderer(previewRouteData);
            }

            previewRenderer.Draw(drawArea, trackViewer.PathEditor, consist);
        }

        /// <summary>
        /// Draws all saved AI traffic paths and their TDB nodes in the Activity Editor.
        /// </summary>
        public void DrawTrafficOverlays(NORVELIN.TrackViewer.Drawing.DrawArea drawArea)
        {
            // Returns when there is no draw area, activity, route data or route.
            if (drawArea == null || CurrentActivity == null ||
                trackViewer.RouteData == null || trackViewer.CurrentRoute == null)
                return;

            // A focused route editor already renders one complete selected path.
            // Adding every ordinary traffic path and every special node would make
            // that ordinary path visibly "dotted" and also duplicate work at every render.
            if (IsRouteEditMode && !String.IsNullOrWhiteSpace(routeEditFocusPathId))
                return;

            // Uses the same lazy rebuild on RouteData replacement as the consist preview.
            if (trafficOverlayRenderer == null || !ReferenceEquals(trafficOverlayRouteData, trackViewer.RouteData))
            {
                trafficOverlayRouteData = trackViewer.RouteData;
                trafficOverlayRenderer = new ActivityTrafficOverlayRenderer(trafficOverlayRouteData);
            }

            // The edited traffic path id and the player path id (null when absent) go to the
            // renderer; the last argument is false while the simulation draws its own visual
            // state.
            string editingTrafficPathId = (IsEditingTrafficPath && editingTrafficService != null) ?
                editingTrafficService.PathId : null;
            string playerPathId = trackViewer.PathEditor != null && trackViewer.PathEditor.CurrentTrainPath != null ?
                trackViewer.PathEditor.CurrentTrainPath.PathId : null;

            trafficOverlayRenderer.Draw(drawArea, trackViewer.CurrentRoute.Path, trackViewer.InstallFolder, CurrentActivity,
                editingTrafficPathId, playerPathId, !simulationController.HasVisualState);
        }

        /// <summary>
        /// Draws the temporary 2D simulation after the normal map and Activity Editor overlays.
        /// </summary>
        public void DrawActivitySimulation(NORVELIN.TrackViewer.Drawing.DrawArea drawArea)
        {
            simulationController.Draw(drawArea);
        }

        /// <summary>
        /// Returns the most specific Activity Editor map tooltip for the current mouse position.
        /// The path editor's hovered special node is checked before the traffic overlay nodes.
        /// </summary>
        private string GetSpecialNodeHoverText(NORVELIN.TrackViewer.Drawing.DrawArea drawArea)
        {
            if (drawArea == null || CurrentActivity == null)
                return null;

            string description = trackViewer.PathEditor == null ? null :
                trackViewer.PathEditor.HoveredSpecialNodeDescription;

            if (String.IsNullOrWhiteSpace(description) && trafficOverlayRenderer != null &&
                trackViewer.CurrentRoute != null && !IsRouteEditMode)
            {
                string currentPathId = trackViewer.PathEditor != null &&
                                       trackViewer.PathEditor.CurrentTrainPath != null
                    ? trackViewer.PathEditor.CurrentTrainPath.PathId
                    : null;
                description = trafficOverlayRenderer.GetHoveredSpecialNodeDescription(
                    drawArea, trackViewer.CurrentRoute.Path, CurrentActivity, currentPathId);
            }

            return description;
        }

        /// <summary>
        /// Measures the tooltip lines with the default font in the normal map layer,
        /// so the glyphs are prepared before the tooltip is drawn.
        /// </summary>
        public void PrimeSpecialNodeHoverFont(NORVELIN.TrackViewer.Drawing.DrawArea drawArea)
        {
            // Uses the same text and line splitting as DrawSpecialNodeHover, so the measured lines
            // match the drawn ones.
            string description = GetSpecialNodeHoverText(drawArea);
            if (String.IsNullOrWhiteSpace(description))
                return;

            // Removing carriage returns makes CRLF and LF text split into the same lines.
            string[] lines = description.Replace("\r", string.Empty).Split('\n');

            for (int index = 0; index < lines.Length; index++)
            {
                if (!String.IsNullOrEmpty(lines[index]))
                    FontManager.Instance.DefaultFont.MeasureString(lines[index]);
            }
        }

        /// <summary>
        /// Small tooltip for hovered special nodes, drawn next to the mouse position.
        /// </summary>
        public void DrawSpecialNodeHover(NORVELIN.TrackViewer.Drawing.DrawArea drawArea)
        {
            string description = GetSpecialNodeHoverText(drawArea);
            if (String.IsNullOrWhiteSpace(description))
                return;

            // The tooltip starts 17 px right of and 18 px below the mouse position.
            Vector2 start = new Vector2(
                TVUserInput.MouseLocationX + 17,
                TVUserInput.MouseLocationY + 18);
            string[] lines = description.Replace("\r", string.Empty).Split('\n');

            for (int index = 0; index < lines.Length; index++)
            {
                if (!String.IsNullOrEmpty(lines[index]))
                {
                    // Lines are 15 px apart by their index; an empty line is skipped but still
                    // keeps its slot, so "a\n\nb" draws b at +30 px.
                    Vector2 position = start + new Vector2(0, index * 15);
                    // A white copy offset by one pixel is drawn first so the black text stays
                    // readable on any background.
                    BasicShapes.DrawString(position + new Vector2(1, 1), Color.White, lines[index]);
                    BasicShapes.DrawString(position, Color.Black, lines[index]);
                }
            }
        }

        public void ShowActivitySimulation()
        {
            // Explains that the activity must be saved first instead of opening the simulation.
            if (!CanSimulateActivity)
            {
                MessageBox.Show(TrackViewer.catalog.GetString(
                    "Save the activity first. The 2D simulation always works with the files currently stored on disk."),
                    TrackViewer.catalog.GetString("2D activity simulation"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            simulationController.ShowWindow();
        }

        internal int GetSimulationDefaultTimeSeconds()
        {
            // Without an activity the simulation defaults to time 0; otherwise it uses the
            // activity's StartTimeSeconds.
            return CurrentActivity == null ? 0 : CurrentActivity.StartTimeSeconds;
        }
    }
    #endregion
}
