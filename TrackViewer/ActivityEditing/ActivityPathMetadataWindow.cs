/*
 * Provides a path-metadata dialog for the activity editor and a helper that lists the platform
 * stops along a train path. The dialog collects the path ID, name, service ID and start and end
 * names. When the controller allows it, the dialog also offers a choice between a new path and an
 * existing one. Each change of choice goes through the controller, which may refuse it; the dialog
 * then reverts. OK sends the trimmed fields to the controller for validation, closes, and starts
 * stop configuration. The finder walks the path's main nodes, gathers platform items per track
 * segment with cumulative distances, and pairs platform ends into ordered stops.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json.Linq;
using NORVELIN.Menu;
using NORVELIN.Settings;
using NORVELIN.TrackViewer.Drawing;
using NORVELIN.TrackViewer.UserInterface;
using NORVELIN.TrackViewer.Viewport;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Size = System.Drawing.Size;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Combo-box item wrapping one path choice; a null Path stands for the new-path entry. The
    /// combo box displays each item through ToString.
    /// </summary>
    internal sealed class ActivityPathChoice
    {
        public Path Path { get; private set; }
        public bool IsNewPath { get { return Path == null; } }

        public ActivityPathChoice(Path path)
        {
            Path = path;
        }

        public override string ToString()
        {
            // The new-path entry has no file, so it shows only a fixed caption.
            if (Path == null)
                return TrackViewer.catalog.GetString("Create a new path");

            // The ID is the file name without its extension, and a blank name falls back to it.
            // For example, a file ABC.pat with an empty Name and no Start or End shows as "ABC |
            // ABC |  → ".
            string pathId = System.IO.Path.GetFileNameWithoutExtension(Path.FilePath);
            string name = string.IsNullOrWhiteSpace(Path.Name) ? pathId : Path.Name;
            string start = Path.Start ?? string.Empty;
            string end = Path.End ?? string.Empty;
            return pathId + " | " + name + " | " + start + " → " + end;
        }
    }

    internal sealed class ActivityPathMetadataWindow : Form
    {
        readonly ActivityEditorController controller;
        readonly ComboBox pathSourceBox;
        readonly Label help;
        readonly TextBox pathIdBox;
        readonly TextBox pathNameBox;
        readonly TextBox serviceIdBox;
        readonly TextBox pathStartBox;
        readonly TextBox pathEndBox;
        /// <summary>
        /// Set only after the controller accepts the metadata in Ok_Click, and reported to the
        /// controller when the form closes.
        /// </summary>
        bool accepted;

        /// <summary>
        /// While true, the selection handler ignores SelectedIndex changes, so programmatic
        /// selections and reverts do not call the controller again.
        /// </summary>
        bool suppressPathSourceChange;
        /// <summary>
        /// Index the combo box returns to when the controller refuses a new selection.
        /// </summary>
        int previousPathSourceIndex;
        /// <summary>
        /// Buffers for the new-path text, kept apart from the text boxes so that showing an
        /// existing path does not lose what was typed for a new one.
        /// </summary>
        string newPathId;
        string newPathName;
        string newPathStart;
        string newPathEnd;

        public ActivityPathMetadataWindow(ActivityEditorController controller, string pathId, string pathName, string pathStart, string pathEnd, string serviceId)
        {
            if (controller == null) throw new ArgumentNullException("controller");
            this.controller = controller;

            Text = TrackViewer.catalog.GetString("Activity Editor - path metadata");
            Width = 520;
            Height = 445;
            MinimumSize = new Size(460, 410);
            StartPosition = FormStartPosition.Manual;
            Left = 90;
            Top = 40;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            KeyPreview = true;
            ActivityEditorVisualStyle.Apply(this);

            TableLayoutPanel root = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(14, 14, 14, 8),
                ColumnCount = 1,
                RowCount = 3
            };
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(root);

            help = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(470, 0),
                Text = GetNewPathHelpText(),
                ForeColor = SystemColors.GrayText,
                Margin = new Padding(0, 0, 0, 10)
            };
            ActivityEditorVisualStyle.StyleInfoLabel(help);
            root.Controls.Add(help, 0, 0);

            // The source row is only added when existing paths can be chosen, so the grid has one
            // extra row and each field below moves down by one.
            bool canChooseExisting = controller.CanChooseExistingPlayerPath;
            TableLayoutPanel group = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                ColumnCount = 2,
                RowCount = canChooseExisting ? 6 : 5,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                BackColor = SystemColors.Window,
                BorderStyle = BorderStyle.FixedSingle,
                Padding = new Padding(8)
            };
            group.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 125));
            group.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            root.Controls.Add(group, 0, 1);

            int row = 0;
            if (canChooseExisting)
                pathSourceBox = AddChoiceRow(group, row++, TrackViewer.catalog.GetString("Path source:"));
            pathIdBox = AddRow(group, row++, TrackViewer.catalog.GetString("Path ID:"), pathId);
            pathNameBox = AddRow(group, row++, TrackViewer.catalog.GetString("Path name:"), pathName);
            serviceIdBox = AddRow(group, row++, TrackViewer.catalog.GetString("Service ID (.srv):"), serviceId);
            pathStartBox = AddRow(group, row++, TrackViewer.catalog.GetString("Start name:"), pathStart);
            // The last row uses row without incrementing it, because nothing is added after it.
            pathEndBox = AddRow(group, row, TrackViewer.catalog.GetString("End name:"), pathEnd);

            // Keep separate buffers so that a selected existing path is never converted into a new one,
            // while switching back to "Create a new path" still restores the operator's new-path text.
            newPathId = controller.UsesExistingPlayerPath ? controller.SuggestedNewPlayerPathId : (pathId ?? string.Empty);
            newPathName = controller.UsesExistingPlayerPath ? controller.SuggestedNewPlayerPathName : (pathName ?? string.Empty);
            newPathStart = controller.UsesExistingPlayerPath ? string.Empty : (pathStart ?? string.Empty);
            newPathEnd = controller.UsesExistingPlayerPath ? string.Empty : (pathEnd ?? string.Empty);

            // pathSourceBox is null when the source row was skipped. The handler is attached only
            // after PopulatePathSources has set the initial selection, so that selection does not
            // call the controller.
            if (pathSourceBox != null)
            {
                PopulatePathSources();
                pathSourceBox.SelectedIndexChanged += PathSourceBox_SelectedIndexChanged;
            }

            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                AutoSize = true,
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                Padding = new Padding(0, 10, 0, 0)
            };
            Button ok = new Button { Text = TrackViewer.catalog.GetString("OK"), Width = 100, Height = 30, Margin = new Padding(8, 0, 0, 0) };
            Button cancel = new Button { Text = TrackViewer.catalog.GetString("Close"), Width = 100, Height = 30, Margin = new Padding(8, 0, 0, 0) };
            ok.Click += Ok_Click;
            cancel.Click += delegate { Close(); };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            root.Controls.Add(buttons, 0, 2);
            AcceptButton = ok;
            CancelButton = cancel;
            // Closing through Cancel, Escape or the window frame leaves accepted false, which
            // FormClosed passes to the controller.
            cancel.DialogResult = DialogResult.Cancel;

            Shown += delegate
            {
                // Focus goes to the source list when an existing path is active, because the ID
                // box is read-only then. Otherwise the ID box is focused with its text selected.
                if (pathSourceBox != null && controller.UsesExistingPlayerPath)
                {
                    pathSourceBox.Focus();
                }
                else
                {
                    pathIdBox.Focus();
                    pathIdBox.SelectAll();
                }
            };
            // The controller is told on every close, whether or not the metadata was accepted.
            FormClosed += delegate { controller.PathMetadataWindowClosed(this, accepted); };
            // Sizing runs after every row exists, so the window height matches the built content.
            FitWindowHeightToContent(root);
        }

        /// <summary>
        /// Rebuilds the list with the new-path entry always at index 0, followed by one entry per
        /// existing path. The active existing path is matched by a case-insensitive comparison of
        /// file paths; if several match, the last one is selected, and with no match index 0 stays
        /// selected. Refit is false here because the constructor fits the height afterwards.
        /// </summary>
        void PopulatePathSources()
        {
            if (pathSourceBox == null) return;
            suppressPathSourceChange = true;
            pathSourceBox.Items.Clear();
            pathSourceBox.Items.Add(new ActivityPathChoice(null));
            int selected = 0;
            Path[] paths = controller.GetExistingPlayerPathsForUi();
            for (int i = 0; i < paths.Length; i++)
            {
                int itemIndex = pathSourceBox.Items.Add(new ActivityPathChoice(paths[i]));
                if (controller.UsesExistingPlayerPath &&
                    string.Equals(paths[i].FilePath, controller.ExistingPlayerPathFile, StringComparison.OrdinalIgnoreCase))
                    selected = itemIndex;
            }
            pathSourceBox.SelectedIndex = selected;
            previousPathSourceIndex = selected;
            ApplyPathSourceVisual(pathSourceBox.SelectedItem as ActivityPathChoice, false);
            suppressPathSourceChange = false;
        }

        void PathSourceBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (suppressPathSourceChange) return;
            ActivityPathChoice choice = pathSourceBox.SelectedItem as ActivityPathChoice;
            if (choice == null) return;

            // The index is captured before the controller call so it can become the new revert
            // target on success.
            int thisIndex = pathSourceBox.SelectedIndex;
            bool applied;
            if (choice.IsNewPath)
            {
                // Going back to a new path restores the buffered new-path text into the fields,
                // but only if the controller accepts the switch.
                applied = controller.UseNewPlayerPathForActivity(newPathId, newPathName);
                if (applied)
                {
                    pathIdBox.Text = newPathId;
                    pathNameBox.Text = newPathName;
                    pathStartBox.Text = newPathStart;
                    pathEndBox.Text = newPathEnd;
                }
            }
            else
            {
                // The previous index is range-checked before use; a missing previous item is
                // treated like the new-path entry.
                ActivityPathChoice previous = previousPathSourceIndex >= 0 && previousPathSourceIndex < pathSourceBox.Items.Count
                    ? pathSourceBox.Items[previousPathSourceIndex] as ActivityPathChoice
                    : null;
                // Only when leaving the new-path entry is the typed text saved into the buffers.
                // Moving from one existing path to another keeps the buffers unchanged.
                if (previous == null || previous.IsNewPath)
                {
                    newPathId = (pathIdBox.Text ?? string.Empty).Trim();
                    newPathName = (pathNameBox.Text ?? string.Empty).Trim();
                    newPathStart = (pathStartBox.Text ?? string.Empty).Trim();
                    newPathEnd = (pathEndBox.Text ?? string.Empty).Trim();
                }
                applied = controller.UseExistingPlayerPathForActivity(choice.Path);
                if (applied)
                {
                    string pathId = System.IO.Path.GetFileNameWithoutExtension(choice.Path.FilePath);
                    pathIdBox.Text = pathId;
                    // The name falls back to the file-based ID only when Name is null.
                    pathNameBox.Text = choice.Path.Name ?? pathId;
                    pathStartBox.Text = choice.Path.Start ?? string.Empty;
                    pathEndBox.Text = choice.Path.End ?? string.Empty;
                }
            }

            // On refusal the earlier selection is restored with the handler suppressed, so the
            // fields and the read-only state stay as they were.
            if (!applied)
            {
                suppressPathSourceChange = true;
                pathSourceBox.SelectedIndex = previousPathSourceIndex;
                suppressPathSourceChange = false;
                return;
            }
            previousPathSourceIndex = thisIndex;
            ApplyPathSourceVisual(choice, true);
        }

        /// <summary>
        /// An existing path makes the ID read-only and swaps the help text for the warning. Because
        /// the warning text is longer, the height is refitted when refit is true.
        /// </summary>
        void ApplyPathSourceVisual(ActivityPathChoice choice, bool refit)
        {
            bool existing = choice != null && !choice.IsNewPath;
            pathIdBox.ReadOnly = existing;
            help.Text = existing ? GetExistingPathWarningText() : GetNewPathHelpText();
            if (refit && Controls.Count > 0)
            {
                // The root layout panel is the first control added to the form, so it is found at
                // Controls[0].
                TableLayoutPanel root = Controls[0] as TableLayoutPanel;
                if (root != null)
                    FitWindowHeightToContent(root);
            }
        }

        static string GetNewPathHelpText()
        {
            return TrackViewer.catalog.GetString("Enter the Path ID and then create the path directly on the map. This window may remain open. ") +
                TrackViewer.catalog.GetString("OK can be completed only after both the start and end points have been placed.");
        }

        static string GetExistingPathWarningText()
        {
            return TrackViewer.catalog.GetString("Using an existing path does not create a copy. If you edit and save it in Activity Editor, the same .pat file will change for every other activity or service that uses this path. To keep the original path unchanged, create a new path instead.");
        }

        /// <summary>
        /// Computes the client height from the root's vertical padding plus, for each row, the
        /// control's preferred height at the usable width and its vertical margin, plus 4 pixels.
        /// The usable width never drops below 80. The minimum height is then set to the resulting
        /// window height, so the user cannot resize the window smaller than its content.
        /// </summary>
        void FitWindowHeightToContent(TableLayoutPanel root)
        {
            root.PerformLayout();
            int contentHeight = root.Padding.Vertical;
            for (int r = 0; r < root.RowCount; r++)
            {
                Control c = root.GetControlFromPosition(0, r);
                if (c == null) continue;
                int availableWidth = Math.Max(80, ClientSize.Width - root.Padding.Horizontal - c.Margin.Horizontal);
                Size pref = c.GetPreferredSize(new Size(availableWidth, 0));
                contentHeight += pref.Height + c.Margin.Vertical;
            }
            contentHeight += 4;
            ClientSize = new Size(ClientSize.Width, contentHeight);
            MinimumSize = new Size(MinimumSize.Width, Height);
        }

        /// <summary>
        /// Adds a label and a drop-down list to the given grid row. DropDownList prevents typed
        /// text, and IntegralHeight off lets the 260-pixel drop-down height apply as set.
        /// </summary>
        static ComboBox AddChoiceRow(TableLayoutPanel grid, int row, string labelText)
        {
            grid.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Label label = new Label { Text = labelText, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(4, 8, 8, 4) };
            grid.Controls.Add(label, 0, row);
            ComboBox box = new ComboBox
            {
                Dock = DockStyle.Top,
                Margin = new Padding(4),
                MinimumSize = new Size(280, 0),
                DropDownStyle = ComboBoxStyle.DropDownList,
                IntegralHeight = false,
                DropDownHeight = 260
            };
            grid.Controls.Add(box, 1, row);
            return box;
        }

        /// <summary>
        /// Adds a label and a text box to the given grid row; a null value becomes empty text.
        /// </summary>
        static TextBox AddRow(TableLayoutPanel grid, int row, string labelText, string value)
        {
            grid.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Label label = new Label { Text = labelText, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(4, 8, 8, 4) };
            grid.Controls.Add(label, 0, row);
            TextBox box = new TextBox { Text = value ?? string.Empty, Dock = DockStyle.Top, Margin = new Padding(4), MinimumSize = new Size(280, 0) };
            // SelectAll is queued with BeginInvoke so it runs after the current focus message has
            // been handled, not during it.
            box.Enter += delegate { box.BeginInvoke(new MethodInvoker(delegate { box.SelectAll(); })); };
            grid.Controls.Add(box, 1, row);
            return box;
        }

        void Ok_Click(object sender, EventArgs e)
        {
            // The controller receives the fields in a fixed order: ID, name, start, end, service
            // ID, all trimmed and never null.
            string[] text = new string[]
            {
                (pathIdBox.Text ?? string.Empty).Trim(),
                (pathNameBox.Text ?? string.Empty).Trim(),
                (pathStartBox.Text ?? string.Empty).Trim(),
                (pathEndBox.Text ?? string.Empty).Trim(),
                (serviceIdBox.Text ?? string.Empty).Trim()
            };
            // When validation fails the dialog stays open with its text intact.
            if (!controller.ValidateAndApplyNewPathMetadata(text)) return;

            // accepted must be set before Close, because the FormClosed handler reports it to the
            // controller. Stop configuration is started only after the window has closed.
            accepted = true;
            Close();
            controller.ConfigurePlayerStopsAndFinalizePath();
        }
    }

    /// <summary>
    /// One stop on the player path. SkipCount is its position in the distance-ordered list, and
    /// PassengerCount starts at the platform's default.
    /// </summary>
    internal sealed class ActivityStationStop
    {
        public string StationName { get; set; }
        public string PlatformName { get; set; }
        public int PlatformStartId { get; set; }
        public int LinkedPlatformId { get; set; }
        public float DistanceDownPathM { get; set; }
        public int SkipCount { get; set; }
        public int DefaultPassengerCount { get; set; }
        public int ArrivalTimeSeconds { get; set; }
        public int DepartureTimeSeconds { get; set; }
        public int PassengerCount { get; set; }
        public bool PathStartsAtPlatform { get; set; }

        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(StationName)) return StationName;
                return TrackViewer.catalog.GetString("(unnamed station)");
            }
        }

        /// <summary>
        /// MemberwiseClone copies every property; since they are all value types or strings, the
        /// clone can be edited without affecting the original.
        /// </summary>
        public ActivityStationStop Clone()
        {
            return (ActivityStationStop)MemberwiseClone();
        }
    }

    internal static class ActivityStationFinder
    {
        /// <summary>
        /// One platform end found along the path. PairA and PairB are the smaller and larger of the
        /// item ID and linked ID, so both ends of the same platform share a key.
        /// </summary>
        sealed class PlatformMarker
        {
            public int PairA;
            public int PairB;
            public int ItemId;
            public int LinkedId;
            public string Station;
            public string Platform;
            public int DefaultPassengers;
            public float Distance;
        }

        /// <summary>
        /// Returns an empty list when route data, track database, section data, the path or its
        /// first node is missing. Otherwise it walks the main nodes, records platform ends with
        /// cumulative distances and merges them into stops.
        /// </summary>
        public static List<ActivityStationStop> Find(RouteData routeData, NORVELIN.TrackViewer.Editing.Trainpath path)
        {
            List<ActivityStationStop> result = new List<ActivityStationStop>();
            if (routeData == null || routeData.TrackDB == null || routeData.TsectionDat == null ||
                path == null || path.FirstNode == null)
            {
                return result;
            }

            List<PlatformMarker> markers = new List<PlatformMarker>();

            // Running path distance in metres up to the current node; each segment adds its
            // measured length.
            float cumulative = 0f;
            NORVELIN.TrackViewer.Editing.TrainpathNode node = path.FirstNode;
            // The guard caps the walk at 100000 segments.
            int guard = 0;
            while (node != null && node.NextMainNode != null && guard++ < 100000)
            {
                NORVELIN.TrackViewer.Editing.TrainpathNode next = node.NextMainNode;
                int tvnIndex = node.NextMainTvnIndex;
                // A track node index of 0 or beyond the table ends the walk, and so does a segment
                // whose traveller cannot be built. Markers found before that point are still used.
                if (tvnIndex <= 0 || tvnIndex >= routeData.TrackDB.TrackNodes.Length)
                    break;

                Norvelin.Formats.Msts.TrackNode trackNode = routeData.TrackDB.TrackNodes[tvnIndex];
                Norvelin.Simulation.Traveller traveller;
                float segLen;
                if (trackNode == null || trackNode.TrVectorNode == null ||
                    !TryCreateSegmentTraveller(routeData, trackNode, node, next, out traveller, out segLen))
                {
                    break;
                }

                Norvelin.Formats.Msts.TrVectorNode vector = trackNode.TrVectorNode;
                if (vector.TrItemRefs != null)
                {
                    foreach (int refId in vector.TrItemRefs)
                    {
                        if (refId < 0 || refId >= routeData.TrackDB.TrItemTable.Length) continue;
                        Norvelin.Formats.Msts.PlatformItem platform = routeData.TrackDB.TrItemTable[refId] as Norvelin.Formats.Msts.PlatformItem;
                        if (platform == null) continue;

                        float distance;
                        try
                        {
                            // Distance along this segment from the traveller's start to the
                            // platform item, searched no further than two metres past the segment
                            // length. An item whose measurement throws is skipped.
                            distance = traveller.DistanceTo(
                                trackNode, platform.TileX, platform.TileZ, platform.X, platform.Y, platform.Z, segLen + 2f);
                        }
                        catch
                        {
                            continue;
                        }

                        // Only items between a tiny negative tolerance and one metre beyond the
                        // segment end are kept. Small negatives are clamped to zero before the
                        // cumulative offset is added.
                        if (distance < -0.01f || distance > segLen + 1f) continue;
                        int a = (int)platform.TrItemId;
                        int b = (int)platform.LinkedPlatformItemId;
                        markers.Add(new PlatformMarker
                        {
                            PairA = Math.Min(a, b),
                            PairB = Math.Max(a, b),
                            ItemId = a,
                            LinkedId = b,
                            Station = platform.Station ?? string.Empty,
                            Platform = platform.ItemName ?? string.Empty,
                            DefaultPassengers = (int)platform.PlatformNumPassengersWaiting,
                            Distance = cumulative + Math.Max(0f, distance)
                        });
                    }
                }

                cumulative += Math.Max(0f, segLen);
                node = next;
            }

            // Group the platform markers by their item pair and take them two at a time along the path.
            var groups = markers.GroupBy(delegate (PlatformMarker m)
            {
                return m.PairA.ToString(CultureInfo.InvariantCulture) + ":" + m.PairB.ToString(CultureInfo.InvariantCulture);
            });

            foreach (var group in groups)
            {
                // Inside each platform pair, the markers are sorted by distance and taken two at a
                // time. The farther marker of each pair becomes the stop, and the nearer one
                // supplies missing names. For example, markers at 100 and 250 give a stop at 250;
                // a third marker at 900 forms its own stop with no partner.
                List<PlatformMarker> ordered = group.OrderBy(delegate (PlatformMarker m) { return m.Distance; }).ToList();
                for (int i = 0; i < ordered.Count; i += 2)
                {
                    PlatformMarker chosen = i + 1 < ordered.Count ? ordered[i + 1] : ordered[i];
                    PlatformMarker other = i + 1 < ordered.Count ? ordered[i] : null;
                    result.Add(new ActivityStationStop
                    {
                        StationName = !string.IsNullOrWhiteSpace(chosen.Station) ? chosen.Station : (other == null ? string.Empty : other.Station),
                        PlatformName = !string.IsNullOrWhiteSpace(chosen.Platform) ? chosen.Platform : (other == null ? string.Empty : other.Platform),
                        PlatformStartId = chosen.ItemId,
                        LinkedPlatformId = chosen.LinkedId,
                        DistanceDownPathM = chosen.Distance,
                        DefaultPassengerCount = chosen.DefaultPassengers,
                        PassengerCount = chosen.DefaultPassengers,
                        PathStartsAtPlatform = PathOriginIsInsidePlatform(routeData, path, chosen, other)
                    });
                }
            }

            // The stops are ordered by distance, and SkipCount is set to each stop's index, so the
            // first stop gets 0.
            result = result.OrderBy(delegate (ActivityStationStop s) { return s.DistanceDownPathM; }).ToList();
            for (int i = 0; i < result.Count; i++) result[i].SkipCount = i;
            return result;
        }

        /// <summary>
        /// Decides whether the path begins inside the chosen platform. With a partner marker, this
        /// is true when the nearer end lies within one metre of the path start. A lone marker
        /// within one metre is also enough. Otherwise the linked platform item is measured ahead of
        /// and behind the first segment's start.
        /// </summary>
        static bool PathOriginIsInsidePlatform(RouteData routeData, NORVELIN.TrackViewer.Editing.Trainpath path,
            PlatformMarker chosen, PlatformMarker other)
        {
            if (chosen == null || routeData == null || routeData.TrackDB == null || path == null || path.FirstNode == null)
                return false;

            if (other != null)
                return Math.Min(chosen.Distance, other.Distance) <= 1.0f;

            if (chosen.Distance <= 1.0f)
                return true;

            int linkedId = chosen.LinkedId;
            if (linkedId < 0 || linkedId >= routeData.TrackDB.TrItemTable.Length)
                return false;

            Norvelin.Formats.Msts.PlatformItem linkedPlatform =
                routeData.TrackDB.TrItemTable[linkedId] as Norvelin.Formats.Msts.PlatformItem;
            if (linkedPlatform == null || path.FirstNode.NextMainNode == null)
                return false;

            NORVELIN.TrackViewer.Editing.TrainpathNode first = path.FirstNode;
            NORVELIN.TrackViewer.Editing.TrainpathNode next = first.NextMainNode;
            int tvnIndex = first.NextMainTvnIndex;
            if (tvnIndex <= 0 || tvnIndex >= routeData.TrackDB.TrackNodes.Length)
                return false;
            Norvelin.Formats.Msts.TrackNode node = routeData.TrackDB.TrackNodes[tvnIndex];
            if (node == null || node.TrVectorNode == null)
                return false;

            Norvelin.Simulation.Traveller traveller;
            float segLen;
            if (!TryCreateSegmentTraveller(routeData, node, first, next, out traveller, out segLen))
                return false;

            try
            {
                float forwardDistance = traveller.DistanceTo(
                    linkedPlatform.TileX, linkedPlatform.TileZ,
                    linkedPlatform.X, linkedPlatform.Y, linkedPlatform.Z, 2000f);
                Norvelin.Simulation.Traveller reversed = new Norvelin.Simulation.Traveller(traveller, Norvelin.Simulation.Traveller.TravellerDirection.Backward);
                float reverseDistance = reversed.DistanceTo(
                    linkedPlatform.TileX, linkedPlatform.TileZ,
                    linkedPlatform.X, linkedPlatform.Y, linkedPlatform.Z, 2000f);
                // True when the linked item is reachable backwards and is more than one metre
                // closer that way than forwards, or is not found forwards. For example, 30 behind
                // and not found ahead gives true; 30 behind and 30.5 ahead gives false.
                return reverseDistance >= 0f && (forwardDistance < 0f || reverseDistance + 1.0f < forwardDistance);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Places a forward traveller on the track node at the from-node's position and measures to
        /// the to-node both forwards and backwards. It keeps whichever direction reaches the
        /// target, preferring forward on a tie or when it is shorter, and returns that distance as
        /// the segment length. For example, forward −1 and backward 120 gives the reversed
        /// traveller with length 120. Any exception, or no direction reaching the target, returns
        /// false with a null traveller and length −1.
        /// </summary>
        static bool TryCreateSegmentTraveller(RouteData routeData, Norvelin.Formats.Msts.TrackNode trackNode,
            NORVELIN.TrackViewer.Editing.TrainpathNode from, NORVELIN.TrackViewer.Editing.TrainpathNode to,
            out Norvelin.Simulation.Traveller traveller, out float segmentLength)
        {
            traveller = null;
            segmentLength = -1f;
            try
            {
                Norvelin.Simulation.Traveller forward = new Norvelin.Simulation.Traveller(
                    routeData.TsectionDat, routeData.TrackDB.TrackNodes, trackNode,
                    from.Location.TileX, from.Location.TileZ,
                    from.Location.Location.X, from.Location.Location.Z,
                    Norvelin.Simulation.Traveller.TravellerDirection.Forward);
                float forwardDistance = forward.DistanceTo(
                    trackNode, to.Location.TileX, to.Location.TileZ,
                    to.Location.Location.X, to.Location.Location.Y, to.Location.Location.Z);

                Norvelin.Simulation.Traveller reversed = new Norvelin.Simulation.Traveller(
                    forward, Norvelin.Simulation.Traveller.TravellerDirection.Backward);
                float reverseDistance = reversed.DistanceTo(
                    trackNode, to.Location.TileX, to.Location.TileZ,
                    to.Location.Location.X, to.Location.Location.Y, to.Location.Location.Z);

                if (forwardDistance >= 0f && (reverseDistance < 0f || forwardDistance <= reverseDistance))
                {
                    traveller = forward;
                    segmentLength = forwardDistance;
                }
                else if (reverseDistance >= 0f)
                {
                    traveller = reversed;
                    segmentLength = reverseDistance;
                }
                return traveller != null && segmentLength >= 0f;
            }
            catch
            {
                traveller = null;
                segmentLength = -1f;
                return false;
            }
        }
    }
}
