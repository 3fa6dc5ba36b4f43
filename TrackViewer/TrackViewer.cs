using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NORVELIN.Common;
using NORVELIN.Menu;
using NORVELIN.TrackViewer.ActivityEditing;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.Editing;
using NORVELIN.TrackViewer.Track;
using NORVELIN.TrackViewer.UserInterface;
using NORVELIN.TrackViewer.UserInterface.Dialogs;
using NORVELIN.TrackViewer.Viewport;
using Path = System.IO.Path;

namespace NORVELIN.TrackViewer
{
    /// <summary>
    /// The track viewer's main window: the map of the chosen route, with the activity editor's
    /// commands in its menu.
    /// </summary>
    public class TrackViewer : Form
    {
        internal static readonly ChineseGettextResourceManager catalog = new ChineseGettextResourceManager("Contrib");

        public Folder InstallFolder { get; private set; }
        public Route CurrentRoute { get; private set; }
        public RouteData RouteData { get; private set; }
        public DrawTrackDB DrawTrackDB { get; private set; }
        public DrawArea DrawArea { get; private set; }
        public PathEditor PathEditor { get; private set; }
        internal ActivityEditorController ActivityEditor { get; private set; }

        readonly MapPanel map = new MapPanel { Dock = DockStyle.Fill, BackColor = Color.White };
        readonly ToolStripMenuItem routeMenu;
        /// <summary>Each editor command with the condition that enables it.</summary>
        readonly List<Tuple<ToolStripMenuItem, Func<bool>>> commands = new List<Tuple<ToolStripMenuItem, Func<bool>>>();
        /// <summary>Each map selection mode of the editor: whether it is on, its click, and its finish or cancel.</summary>
        readonly Tuple<Func<bool>, Action, Action>[] mapModes;
        /// <summary>
        /// Where the last mouse press or middle-button drag step was; panning moves by the distance
        /// from here.
        /// </summary>
        Point dragFrom;

        /// <summary>Arguments: an install folder, then a route's folder name in it, then an activity file of that route.</summary>
        public TrackViewer(string[] args)
        {
            DrawArea = new DrawArea();
            ActivityEditor = new ActivityEditorController(this);
            var c = ActivityEditor;
            // Order matters: a click goes to the first mode whose condition is true. Event wagon
            // selection is finished rather than cancelled by a right click.
            mapModes = new[]
            {
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsRestrictedSpeedZonePlacementActive, c.HandleRestrictedSpeedZoneMapClick, c.CancelRestrictedSpeedZonePlacement),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsNoPowerZonePlacementActive, c.HandleNoPowerZoneMapClick, c.CancelNoPowerZonePlacement),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsFailedSignalSelectionActive, c.HandleFailedSignalMapClick, c.CancelFailedSignalSelection),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsFailedLevelCrossingSelectionActive, c.HandleFailedLevelCrossingMapClick, c.CancelFailedLevelCrossingSelection),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsStaticConsistPlacementActive, c.HandleStaticConsistMapClick, c.CancelStaticConsistPlacement),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsWaitPointPlacementActive, c.HandleWaitPointMapClick, c.CancelWaitPointPlacement),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsEventLocationPlacementActive, c.HandleEventLocationMapClick, c.CancelEventLocationPlacement),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsEventWagonSelectionActive, c.HandleEventWagonMapClick, c.FinishEventWagonSelection),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsEventSidingSelectionActive, c.HandleEventSidingMapClick, c.CancelEventSidingSelection),
                Tuple.Create<Func<bool>, Action, Action>(() => c.IsEventSoundLocationPlacementActive, c.HandleEventSoundLocationMapClick, c.CancelEventSoundLocationSelection),
            };

            Text = "TrackViewer";
            ClientSize = new Size(1000, 700);
            var menu = new MenuStrip();
            // Gettext marks the access key with an underscore; Windows Forms expects an ampersand.
            var file = new ToolStripMenuItem(catalog.GetString("_File").Replace('_', '&'));
            file.DropDownItems.Add(catalog.GetString("Select install folder"), null, delegate { SelectInstallFolder(); });
            routeMenu = new ToolStripMenuItem(catalog.GetString("Select route"));
            file.DropDownItems.Add(routeMenu);
            file.DropDownItems.Add(catalog.GetString("Quit (Q)"), null, delegate { Close(); });
            var editor = new ToolStripMenuItem(catalog.GetString("_Activity-Editor").Replace('_', '&'));
            // Read when the menu is refreshed, not now, so it follows later route loads.
            Func<bool> hasRoute = () => CurrentRoute != null;
            Command(editor, "New activity...", c.NewActivity, hasRoute);
            Command(editor, "Open activity...", c.OpenActivity, hasRoute);
            Command(editor, "Save activity", () => c.Save(), () => c.CanSaveActivity);
            Command(editor, "Save activity as...", () => c.SaveAs(), () => c.CanSaveActivity);
            Command(editor, "Properties...", c.EditProperties, () => c.HasActivity);
            var consist = Submenu(editor, "Consist");
            Command(consist, "Player train...", c.SelectPlayerConsist, () => c.CanSelectPlayerConsist);
            Command(consist, "AI train...", c.SelectTrafficConsist, () => c.CanSelectTrafficConsist);
            // These conditions are checked only in RefreshActivityEditorUi, so menu states stay as
            // they were until that runs.
            Command(editor, "Edit path metadata", c.EditPlayerPathMetadata, () => c.HasActivity && PathEditor != null);
            Command(editor, "Save player path...", c.SavePlayerPath, () => c.HasActivity && PathEditor != null);
            var stops = Submenu(editor, "Stops and timetable");
            Command(stops, "Player train...", c.ConfigurePlayerStopsAndFinalizePath, () => c.CanEditPlayerStops);
            Command(stops, "AI train...", c.ConfigureTrafficStopsAndTimetable, () => c.CanEditTrafficStops);
            var paths = Submenu(editor, "Edit paths");
            Command(paths, "PLAYER path", c.BeginEditPlayerRoute, () => c.CanEditPlayerRoute);
            Command(paths, "AI path", c.BeginEditTrafficRoute, () => c.CanEditTrafficRoute);
            Command(editor, "AI traffic (Traffic)...", c.ShowTrafficManager, () => c.CanEditTraffic);
            Command(editor, "Finish AI path and timetable...", c.FinalizeTrafficPath, () => c.CanFinalizeTrafficPath);
            Command(editor, "Cancel AI path editing", c.CancelTrafficPathEdit, () => c.IsEditingTrafficPath);
            Command(editor, "Events...", c.ShowEventManager, () => c.CanEditEvents);
            Command(editor, "Restricted speed zones...", c.EditRestrictedSpeedZones, () => c.CanEditRestrictedSpeedZones);
            Command(editor, "No-power zones...", c.EditNoPowerZones, () => c.CanEditNoPowerZones);
            Command(editor, "Failed signals...", c.EditFailedSignals, () => c.CanEditFailedSignals);
            Command(editor, "Failed level crossings...", c.EditFailedLevelCrossings, () => c.CanEditFailedLevelCrossings);
            Command(editor, "Static consists...", c.ShowStaticConsistManager, () => c.CanEditStaticConsists);
            Command(editor, "Wait points (WP)...", c.ShowWaitPointSelector, () => c.CanEditWaitPoints);
            Command(editor, "2D activity simulation...", c.ShowActivitySimulation, () => c.CanSimulateActivity);
            Command(editor, "Close activity", c.CloseActivity, () => c.HasActivity);
            menu.Items.Add(file);
            menu.Items.Add(editor);
            MainMenuStrip = menu;
            Controls.Add(map);
            Controls.Add(menu);

            map.Paint += (s, e) => DrawMap(e.Graphics);
            map.MouseMove += MapMouseMove;
            // Records the start of a middle-button drag for MapMouseMove.
            map.MouseDown += (s, e) => dragFrom = e.Location;
            map.MouseClick += MapMouseClick;
            // Mono sends the wheel to the focused control.
            map.MouseEnter += (s, e) => map.Focus();
            map.MouseWheel += (s, e) =>
            {
                // The factors 1.25 and 0.8 multiply to 1, so one notch in and one notch out
                // restore the scale.
                DrawArea.Zoom(e.Delta > 0 ? 1.25 : 0.8, e.Location);
                map.Invalidate();
            };
            // Closing is cancelled when the editor does not allow its modified activity to be
            // discarded.
            FormClosing += (s, e) => e.Cancel = !ActivityEditor.CanDiscardModifiedActivity();

            // A folder without routes leaves InstallFolder null, which skips the route lookup and
            // the activity.
            if (args.Length > 0)
                SetInstallFolder(args[0]);
            // The route is matched on its folder name, ignoring case.
            var route = args.Length > 1 && InstallFolder != null ? Route.GetRoutes(InstallFolder).FirstOrDefault(r =>
                string.Equals(Path.GetFileName(r.Path), args[1], StringComparison.OrdinalIgnoreCase)) : null;
            if (route != null)
                LoadRoute(InstallFolder, route);
            if (args.Length > 2 && CurrentRoute != null)
                ActivityEditor.OpenActivity(args[2]);
            // Also sets the menu states when no arguments were given.
            RefreshActivityEditorUi();
        }

        static ToolStripMenuItem Submenu(ToolStripMenuItem menu, string msgid)
        {
            var item = new ToolStripMenuItem(catalog.GetString(msgid));
            menu.DropDownItems.Add(item);
            return item;
        }

        void Command(ToolStripMenuItem menu, string msgid, Action action, Func<bool> enabled)
        {
            var item = new ToolStripMenuItem(catalog.GetString(msgid), null, delegate { action(); });
            menu.DropDownItems.Add(item);
            // The condition is kept so RefreshActivityEditorUi can enable or disable the item
            // later.
            commands.Add(Tuple.Create(item, enabled));
        }

        void SelectInstallFolder()
        {
            using (var dialog = new FolderBrowserDialog { Description = catalog.GetString("Select install folder") })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SetInstallFolder(dialog.SelectedPath);
        }

        /// <summary>Lists the folder's routes under Select route.</summary>
        void SetInstallFolder(string path)
        {
            var folder = new Folder(path);
            var routes = Route.GetRoutes(folder);
            // On failure the previous folder and route list stay as they were.
            if (routes.Count == 0)
            {
                MessageBox.Show(catalog.GetString("Directory is not a valid install directory.\nThe install directory needs to contain ROUTES, GLOBAL, ..."), Text);
                return;
            }
            InstallFolder = folder;
            routeMenu.DropDownItems.Clear();
            foreach (var route in routes)
            {
                var r = route;
                // The handler captures this folder, not InstallFolder, so the route loads with the
                // folder it was listed under.
                routeMenu.DropDownItems.Add(r.Name, null, delegate { LoadRoute(folder, r); });
            }
        }

        /// <summary>Loads the route's track database and track sections, shows its whole track and tells the activity editor.</summary>
        internal void LoadRoute(Folder installFolder, Route route)
        {
            // Asked before anything changes; a refusal keeps the current route.
            if (!ActivityEditor.CanDiscardModifiedActivity())
                return;
            RouteData routeData;
            try
            {
                // Nothing is assigned until this succeeds, so a failed load leaves the previous
                // route in use.
                routeData = new RouteData(route.Path, installFolder.Path);
            }
            catch (Exception error)
            {
                MessageBox.Show(catalog.GetString("Route cannot be loaded. Sorry") + "\n\n" + error.Message, Text);
                return;
            }
            // Taken before CurrentRoute is replaced, for RouteChanged.
            Route previous = CurrentRoute;
            InstallFolder = installFolder;
            RouteData = routeData;
            DrawTrackDB = new DrawTrackDB(routeData, DrawArea);
            // A path of the previous route refers to its track database, so it is dropped.
            PathEditor = null;
            CurrentRoute = route;
            // The track's extent: where its sections start and where its junctions and ends are.
            var points = routeData.TrackDB.TrackNodes.Where(n => n != null && n.TrVectorNode != null).SelectMany(n => n.TrVectorNode.TrVectorSections)
                .Select(v => new PointF(v.TileX * 2048f + v.X, v.TileZ * 2048f + v.Z)).Concat(routeData.TrackDB.TrackNodes
                .Where(n => n != null && n.UiD != null).Select(n => new PointF(n.UiD.TileX * 2048f + n.UiD.X, n.UiD.TileZ * 2048f + n.UiD.Z))).ToList();
            if (points.Count > 0)
            {
                // Lays out the docked map first, so its Width and Height are current for the scale
                // below.
                PerformLayout();
                float minX = points.Min(p => p.X), maxX = points.Max(p => p.X), minZ = points.Min(p => p.Y), maxZ = points.Max(p => p.Y);
                var centre = new WorldLocation(0, 0, (minX + maxX) / 2, 0, (minZ + maxZ) / 2);
                centre.Normalize();
                DrawArea.ShiftToLocation(centre);
                // The 50 m floor avoids dividing by zero for a single point; 0.8 leaves a margin.
                // A map 1000 wide over 4000 m gives 0.8 * 0.25 = 0.2, the smaller of both axes
                // winning so the whole track fits.
                DrawArea.Scale = 0.8 * Math.Min(map.Width / Math.Max(50, maxX - minX), map.Height / Math.Max(50, maxZ - minZ));
            }
            ActivityEditor.RouteChanged(previous, route);
            RefreshActivityEditorUi();
        }

        public bool NewActivityPlayerPath(string pathId, string pathName)
        {
            // A player path starts with empty start and end names.
            return NewPath(new Trainpath { PathId = pathId, PathName = pathName, PathStart = string.Empty, PathEnd = string.Empty });
        }

        public bool NewActivityTrafficPath(string pathId, string pathName, string pathStart, string pathEnd)
        {
            return NewPath(new Trainpath { PathId = pathId, PathName = pathName, PathStart = pathStart, PathEnd = pathEnd, PathFlags = Norvelin.Formats.Msts.PathFlags.NotPlayerPath });
        }

        public bool LoadActivityPlayerPath(NORVELIN.Menu.Path path)
        {
            return LoadPath(path);
        }

        public bool LoadActivityTrafficPath(NORVELIN.Menu.Path path)
        {
            return LoadPath(path);
        }

        bool LoadPath(NORVELIN.Menu.Path path)
        {
            try
            {
                // Without a loaded route this returns false without a message; a file that cannot
                // be read shows its error.
                return RouteData != null && NewPath(new Trainpath(RouteData.TrackDB, RouteData.TsectionDat, path.FilePath));
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, catalog.GetString("Load path"));
                return false;
            }
        }

        /// <summary>Puts the path into a new path editor that takes the map's clicks.</summary>
        bool NewPath(Trainpath path)
        {
            if (RouteData == null)
                return false;
            // Replaces any path editor held before; editing is on so map clicks reach it.
            PathEditor = new PathEditor(RouteData, DrawTrackDB, DrawArea, path) { EditingIsActive = true };
            RequestRedraw();
            return true;
        }

        /// <summary>This viewer edits no path of its own, so any path it holds gives way to the activity's.</summary>
        public bool PrepareStandalonePathForActivityLoad()
        {
            // Always succeeds.
            PathEditor = null;
            return true;
        }

        public void ClearActivityPlayerPath()
        {
            PathEditor = null;
            RequestRedraw();
        }

        public void EditMetaData()
        {
            if (PathEditor == null)
                return;
            using (var dialog = new PathMetadataDialog(PathEditor.CurrentTrainPath))
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    var values = dialog.Values;
                    PathEditor.CurrentTrainPath.PathName = values[0];
                    PathEditor.CurrentTrainPath.PathStart = values[1];
                    PathEditor.CurrentTrainPath.PathEnd = values[2];
                }
        }

        /// <summary>Enables the commands the editor allows now and shows the activity in the title.</summary>
        public void RefreshActivityEditorUi()
        {
            foreach (var command in commands)
                command.Item1.Enabled = command.Item2();
            var activity = ActivityEditor.CurrentActivity;
            // For example "TrackViewer - Route - Activity *", the star marking unsaved changes.
            Text = "TrackViewer" + (CurrentRoute == null ? string.Empty : " - " + CurrentRoute.Name) +
                (activity == null ? string.Empty : " - " + activity.DisplayName + (activity.IsDirty ? " *" : string.Empty));
            map.Invalidate();
        }

        /// <summary>Repaints the map; callable from any thread.</summary>
        public void RequestRedraw()
        {
            // BeginInvoke throws without a window handle; until one exists the request is dropped,
            // and the first paint draws everything anyway.
            if (map.IsHandleCreated)
                map.BeginInvoke((Action)map.Invalidate);
        }

        void DrawMap(Graphics graphics)
        {
            // Without a route the map stays blank.
            if (DrawTrackDB == null)
                return;
            var c = ActivityEditor;
            // Later layers draw over earlier ones, so the hover is drawn last, on top.
            DrawArea.Begin(graphics, map.ClientSize);
            DrawTrackDB.Draw(DrawArea);
            c.DrawTrafficOverlays(DrawArea);
            PathEditor?.Draw(DrawArea);
            c.DrawRestrictedSpeedZones(DrawArea);
            c.DrawNoPowerZones(DrawArea);
            c.DrawFailedLevelCrossings(DrawArea);
            c.DrawStaticConsists(DrawArea);
            c.DrawEvents(DrawArea);
            c.DrawEventWorkOrderSelection(DrawArea);
            c.DrawConsistPreview(DrawArea);
            c.DrawActivitySimulation(DrawArea);
            c.PrimeSpecialNodeHoverFont(DrawArea);
            c.DrawSpecialNodeHover(DrawArea);
        }

        void MapMouseMove(object sender, MouseEventArgs e)
        {
            DrawArea.SetMouse(e.Location);
            // Other editor code reads the mouse position from TVUserInput.
            TVUserInput.MouseLocationX = e.X;
            TVUserInput.MouseLocationY = e.Y;
            if (e.Button == MouseButtons.Middle)
            {
                // dragFrom is moved after each step, so each move pans only by its own distance.
                DrawArea.Pan(e.X - dragFrom.X, e.Y - dragFrom.Y);
                dragFrom = e.Location;
            }
            if (ActivityEditor.IsStaticConsistPlacementActive)
                ActivityEditor.UpdateStaticConsistPlacementPreview();
            map.Invalidate();
        }

        /// <summary>A click goes to the editor's active map mode, else to the path editor; a right click finishes or cancels.</summary>
        void MapMouseClick(object sender, MouseEventArgs e)
        {
            // Returns when no route is loaded or the button is neither left nor right; the middle
            // button pans.
            if (DrawTrackDB == null || e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
                return;
            // The click position, not the last move, is what the handlers use.
            DrawArea.SetMouse(e.Location);
            var mode = mapModes.FirstOrDefault(m => m.Item1());
            if (mode != null)
                (e.Button == MouseButtons.Left ? mode.Item2 : mode.Item3)();
            else if (PathEditor != null && e.Button == MouseButtons.Left)
                PathEditor.MouseClick();
            else if (PathEditor != null)
                PathEditor.EndPath();
            map.Invalidate();
        }
    }
}
