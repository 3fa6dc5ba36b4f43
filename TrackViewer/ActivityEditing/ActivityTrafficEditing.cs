/*
 * Provides the two AI traffic dialogs of the activity editor. The first, a WinForms form, edits
 * one AI service's IDs, names, path start and end, and start time. When given a list of existing
 * paths, it also lets the user either draw a new path or reuse an existing one, which fills and
 * locks the path fields. The second, a WPF window, lists services in a sortable, searchable grid.
 * Each service is wrapped in a row that remembers its position in the input list, and accepting a
 * row reports that position. Callers read each dialog's public properties only after it ends with
 * an OK or true result; both leave them at their defaults when cancelled.
 */
using NORVELIN.Menu;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Path = NORVELIN.Menu.Path;
using Size = System.Drawing.Size;
using SystemColors = System.Drawing.SystemColors;
using WinForms = System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    #region Activity editor AI traffic window
    /// <summary>
    /// The entered values live only in the control texts until Ok_Click succeeds. Until then, the
    /// public properties keep their defaults: null strings, zero seconds and a null path.
    /// </summary>
    internal sealed class ActivityTrafficPropertiesWindow : WinForms.Form
    {
        /// <summary>
        /// The label's text is swapped between the new-path help and the existing-path warning, and
        /// the window height is refitted after each swap.
        /// </summary>
        private readonly WinForms.Label help;
        /// <summary>
        /// Stays null when the constructor gets no path list; every use checks for null before
        /// reading it.
        /// </summary>
        private readonly WinForms.ComboBox pathSourceBox;
        private readonly WinForms.TextBox serviceIdBox;
        private readonly WinForms.TextBox serviceNameBox;
        private readonly WinForms.TextBox pathIdBox;
        private readonly WinForms.TextBox pathNameBox;
        private readonly WinForms.TextBox pathStartBox;
        private readonly WinForms.TextBox pathEndBox;
        private readonly WinForms.TextBox startTimeBox;
        /// <summary>
        /// Snapshot of the service's own path fields, with null turned into empty. These values are
        /// restored into the boxes when the user switches back from an existing path to the
        /// new-path entry.
        /// </summary>
        private readonly string newPathId;
        private readonly string newPathName;
        private readonly string newPathStart;
        private readonly string newPathEnd;

        public string ServiceId { get; private set; }
        public string ServiceName { get; private set; }
        public string PathId { get; private set; }
        public string PathName { get; private set; }
        public string PathStart { get; private set; }
        public string PathEnd { get; private set; }
        /// <summary>
        /// Seconds after midnight from TryParseTime, so the range is 0 to 172799 (47:59:59).
        /// </summary>
        public int StartTimeSeconds { get; private set; }
        /// <summary>
        /// Null when the new-path entry is chosen or when there is no path choice row.
        /// </summary>
        public Path SelectedExistingPath { get; private set; }

        /// <summary>
        /// Without a path list, no source row is built and the grid has seven rows.
        /// </summary>
        public ActivityTrafficPropertiesWindow(ActivityTrafficService service) : this(service, null) { }

        public ActivityTrafficPropertiesWindow(ActivityTrafficService service, IEnumerable<Path> existingPaths)
        {
            // The service is required because its values seed every text box.
            if (service == null) throw new ArgumentNullException("service");

            this.Text = TrackViewer.catalog.GetString("Activity Editor - AI train");
            this.Width = 560;
            this.Height = 445;
            this.MinimumSize = new Size(500, 410);
            StartPosition = WinForms.FormStartPosition.CenterScreen;
            FormBorderStyle = WinForms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ActivityEditorVisualStyle.Apply(this);

            // Three auto-size rows hold the help label, the field grid and the button bar. The
            // table is docked to the top and auto-sized so its rows can be measured by
            // FitWindowHeightToContent.
            WinForms.TableLayoutPanel root = new WinForms.TableLayoutPanel();
            root.Dock = WinForms.DockStyle.Top;
            root.AutoSize = true;
            root.AutoSizeMode = WinForms.AutoSizeMode.GrowAndShrink;
            root.Padding = new WinForms.Padding(14, 14, 14, 8);
            root.ColumnCount = 1;
            root.RowCount = 3;
            root.RowStyles.Add(new WinForms.RowStyle(WinForms.SizeType.AutoSize));
            root.RowStyles.Add(new WinForms.RowStyle(WinForms.SizeType.AutoSize));
            root.RowStyles.Add(new WinForms.RowStyle(WinForms.SizeType.AutoSize));
            this.Controls.Add(root);

            help = new WinForms.Label();
            help.AutoSize = true;
            // A maximum width of 510 with height 0 makes the label wrap at 510 px and grow
            // downward as its text needs.
            help.MaximumSize = new Size(510, 0);
            help.ForeColor = SystemColors.GrayText;
            help.Text = GetNewPathHelpText();
            help.Margin = new WinForms.Padding(0, 0, 0, 10);
            ActivityEditorVisualStyle.StyleInfoLabel(help);
            root.Controls.Add(help, 0, 0);

            // An empty but non-null list still adds the source row, holding only the new-path
            // entry.
            bool hasPathChoices = existingPaths != null;
            WinForms.TableLayoutPanel grid = new WinForms.TableLayoutPanel();
            grid.Dock = WinForms.DockStyle.Fill;
            grid.ColumnCount = 2;
            // Eight rows with the path source row, seven without it.
            grid.RowCount = hasPathChoices ? 8 : 7;
            grid.AutoSize = true;
            grid.BackColor = SystemColors.Window;
            grid.BorderStyle = WinForms.BorderStyle.FixedSingle;
            grid.Padding = new WinForms.Padding(8);
            grid.ColumnStyles.Add(new WinForms.ColumnStyle(WinForms.SizeType.Absolute, 150));
            grid.ColumnStyles.Add(new WinForms.ColumnStyle(WinForms.SizeType.Percent, 100));
            root.Controls.Add(grid, 0, 1);
            // Each row index is used and then incremented; the last AddRow uses row without
            // incrementing because nothing follows it.
            int row = 0;
            if (hasPathChoices)
            {
                pathSourceBox = AddChoiceRow(grid, row++, TrackViewer.catalog.GetString("Path source:"));
            }
            serviceIdBox = AddRow(grid, row++, TrackViewer.catalog.GetString("Service ID (.srv):"), service.ServiceId);
            serviceNameBox = AddRow(grid, row++, TrackViewer.catalog.GetString("AI service name:"), service.DisplayName);
            pathIdBox = AddRow(grid, row++, TrackViewer.catalog.GetString("Path ID (.pat):"), service.PathId);
            pathNameBox = AddRow(grid, row++, TrackViewer.catalog.GetString("Path name:"), service.PathName);
            pathStartBox = AddRow(grid, row++, TrackViewer.catalog.GetString("Start name:"), service.PathStart);
            pathEndBox = AddRow(grid, row++, TrackViewer.catalog.GetString("End name:"), service.PathEnd);
            startTimeBox = AddRow(grid, row, TrackViewer.catalog.GetString("AI train start:"), ActivityTrafficService.FormatTime(service.StartTimeSeconds));

            // The snapshot is taken from the same service values that filled the boxes just above,
            // so switching back reproduces the initial state.
            newPathId = service.PathId ?? string.Empty;
            newPathName = service.PathName ?? string.Empty;
            newPathStart = service.PathStart ?? string.Empty;
            newPathEnd = service.PathEnd ?? string.Empty;

            if (pathSourceBox != null)
            {
                // Index 0 is always the new-path entry. It is selected before the handler is
                // attached, so the handler does not run for this first selection and the boxes
                // keep the service's values.
                pathSourceBox.Items.Add(new ActivityPathChoice(null));
                // The path list is enumerated only once, here.
                foreach (Path path in existingPaths)
                    pathSourceBox.Items.Add(new ActivityPathChoice(path));
                pathSourceBox.SelectedIndex = 0;
                pathSourceBox.SelectedIndexChanged += PathSourceBox_SelectedIndexChanged;
            }

            // Right-to-left flow puts the first added button, OK, at the right edge, with Cancel
            // to its left.
            WinForms.FlowLayoutPanel buttonBar = new WinForms.FlowLayoutPanel();
            buttonBar.AutoSize = true;
            buttonBar.Dock = WinForms.DockStyle.Fill;
            buttonBar.FlowDirection = WinForms.FlowDirection.RightToLeft;
            buttonBar.WrapContents = false;
            buttonBar.Padding = new WinForms.Padding(0, 10, 0, 0);

            WinForms.Button ok = new WinForms.Button();
            ok.Text = TrackViewer.catalog.GetString("OK");
            ok.Width = 100;
            ok.Height = 30;
            ok.Margin = new WinForms.Padding(8, 0, 0, 0);
            // OK has no DialogResult of its own, so the form stays open when validation in
            // Ok_Click fails; Ok_Click sets the result itself.
            ok.Click += new EventHandler(Ok_Click);

            WinForms.Button cancel = new WinForms.Button();
            cancel.Text = TrackViewer.catalog.GetString("Cancel");
            cancel.Width = 100;
            cancel.Height = 30;
            // Cancel's DialogResult closes the form without a handler, leaving the public
            // properties unset.
            cancel.DialogResult = WinForms.DialogResult.Cancel;
            cancel.Margin = new WinForms.Padding(8, 0, 0, 0);

            buttonBar.Controls.Add(ok);
            buttonBar.Controls.Add(cancel);
            root.Controls.Add(buttonBar, 0, 2);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            // The height is fitted only after all three root rows exist, because the measurement
            // walks those rows.
            FitWindowHeightToContent(root);
        }

        /// <summary>
        /// For an existing path, the four path boxes are filled from that path and the ID box is
        /// locked. For the new-path entry, the snapshot is restored, so any edits typed into those
        /// boxes are lost when switching. For example, a path file ending in Foo.pat gives the ID
        /// "Foo", and the name also becomes "Foo" when the path has no name.
        /// </summary>
        private void PathSourceBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ActivityPathChoice choice = pathSourceBox.SelectedItem as ActivityPathChoice;
            bool existingPath = choice != null && !choice.IsNewPath;
            if (existingPath)
            {
                string id = System.IO.Path.GetFileNameWithoutExtension(choice.Path.FilePath);
                pathIdBox.Text = id;
                pathNameBox.Text = choice.Path.Name ?? id;
                pathStartBox.Text = choice.Path.Start ?? string.Empty;
                pathEndBox.Text = choice.Path.End ?? string.Empty;
            }
            else
            {
                pathIdBox.Text = newPathId;
                pathNameBox.Text = newPathName;
                pathStartBox.Text = newPathStart;
                pathEndBox.Text = newPathEnd;
            }
            // The ID box is locked only for an existing path, so PathId stays equal to that file's
            // name. The name, start and end boxes stay editable.
            pathIdBox.ReadOnly = existingPath;
            help.Text = existingPath ? GetExistingPathWarningText() : GetNewPathHelpText();
            // The root table is found as the form's first control because it was added first. The
            // help text length changes here, so the height is refitted.
            WinForms.TableLayoutPanel root = this.Controls.Count > 0 ? this.Controls[0] as WinForms.TableLayoutPanel : null;
            if (root != null) FitWindowHeightToContent(root);
        }

        private static string GetNewPathHelpText()
        {
            return TrackViewer.catalog.GetString("Set the AI service and its path. After confirmation you will return to the map, where you can draw the path just like the player path. Then use 'Finish AI path and timetable'.");
        }

        private static string GetExistingPathWarningText()
        {
            return TrackViewer.catalog.GetString("Using an existing path does not create a copy. If you edit and save it in Activity Editor, the same .pat file will change for every other activity or service that uses this path. To keep the original path unchanged, create a new path instead.");
        }

        /// <summary>
        /// Sums the root's vertical padding and, for each occupied root row, the child's preferred
        /// height at the current client width plus its vertical margins, then adds 4 px. It then
        /// sets the client height to that sum and sets the minimum height to the resulting window
        /// height.
        /// </summary>
        private void FitWindowHeightToContent(WinForms.TableLayoutPanel root)
        {
            // Forces layout first so the children's sizes reflect their current text.
            root.PerformLayout();
            int height = root.Padding.Vertical;
            for (int i = 0; i < root.RowCount; i++)
            {
                WinForms.Control child = root.GetControlFromPosition(0, i);
                if (child == null) continue;
                // The width offered to each child is the client width minus root padding and child
                // margins, never below 80. Passing height 0 leaves the height unconstrained, so a
                // wrapping label reports its full multi-line height.
                int width = Math.Max(80, ClientSize.Width - root.Padding.Horizontal - child.Margin.Horizontal);
                Size preferred = child.GetPreferredSize(new Size(width, 0));
                height += preferred.Height + child.Margin.Vertical;
            }
            height += 4;
            ClientSize = new Size(ClientSize.Width, height);
            this.MinimumSize = new Size(this.MinimumSize.Width, this.Height);
        }

        /// <summary>
        /// The drop-down-list style allows only picking entries, not typing. Turning off integral
        /// height lets the list height be fixed at 260 px.
        /// </summary>
        private static WinForms.ComboBox AddChoiceRow(WinForms.TableLayoutPanel grid, int row, string labelText)
        {
            grid.RowStyles.Add(new WinForms.RowStyle(WinForms.SizeType.AutoSize));
            WinForms.Label label = new WinForms.Label();
            label.Text = labelText;
            label.AutoSize = true;
            label.Anchor = WinForms.AnchorStyles.Left;
            label.Margin = new WinForms.Padding(4, 8, 8, 4);
            grid.Controls.Add(label, 0, row);

            WinForms.ComboBox box = new WinForms.ComboBox();
            box.Dock = WinForms.DockStyle.Top;
            box.Margin = new WinForms.Padding(4);
            box.MinimumSize = new Size(280, 0);
            box.DropDownStyle = WinForms.ComboBoxStyle.DropDownList;
            box.IntegralHeight = false;
            box.DropDownHeight = 260;
            grid.Controls.Add(box, 1, row);
            return box;
        }

        /// <summary>
        /// Each call appends an auto-size row style and places the label in column 0 and the box in
        /// column 1. A null value is shown as an empty box.
        /// </summary>
        private static WinForms.TextBox AddRow(WinForms.TableLayoutPanel grid, int row, string labelText, string value)
        {
            grid.RowStyles.Add(new WinForms.RowStyle(WinForms.SizeType.AutoSize));
            WinForms.Label label = new WinForms.Label();
            label.Text = labelText;
            label.AutoSize = true;
            label.Anchor = WinForms.AnchorStyles.Left;
            label.Margin = new WinForms.Padding(4, 8, 8, 4);
            grid.Controls.Add(label, 0, row);

            WinForms.TextBox box = new WinForms.TextBox();
            box.Text = value ?? string.Empty;
            box.Dock = WinForms.DockStyle.Top;
            box.Margin = new WinForms.Padding(4);
            box.MinimumSize = new Size(280, 0);
            // SelectAll is posted with BeginInvoke so it runs after the focus change that raised
            // Enter has finished, rather than in the middle of it.
            box.Enter += delegate(object sender, EventArgs e) { box.BeginInvoke((WinForms.MethodInvoker)delegate { box.SelectAll(); }); };
            grid.Controls.Add(box, 1, row);
            return box;
        }

        /// <summary>
        /// Only the start time is validated. All text fields are accepted even when empty, and are
        /// trimmed before being stored.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            int seconds;
            // On a bad time, the dialog stays open with the time box focused and its text selected
            // for retyping.
            if (!TryParseTime(startTimeBox.Text, out seconds))
            {
                WinForms.MessageBox.Show(this, TrackViewer.catalog.GetString("Enter the start time as HH:MM:SS."), TrackViewer.catalog.GetString("Activity Editor - Traffic"), WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Exclamation);
                startTimeBox.Focus();
                startTimeBox.SelectAll();
                return;
            }
            // Without a path choice box, choice is null and SelectedExistingPath ends up null.
            ActivityPathChoice choice = pathSourceBox == null ? null : pathSourceBox.SelectedItem as ActivityPathChoice;
            SelectedExistingPath = choice != null && !choice.IsNewPath ? choice.Path : null;
            // Null text is treated as empty before trimming.
            ServiceId = (serviceIdBox.Text ?? string.Empty).Trim();
            ServiceName = (serviceNameBox.Text ?? string.Empty).Trim();
            PathId = (pathIdBox.Text ?? string.Empty).Trim();
            PathName = (pathNameBox.Text ?? string.Empty).Trim();
            PathStart = (pathStartBox.Text ?? string.Empty).Trim();
            PathEnd = (pathEndBox.Text ?? string.Empty).Trim();
            StartTimeSeconds = seconds;
            // Setting DialogResult to OK is what callers test; Close then ends the form.
            DialogResult = WinForms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Accepts exactly three colon-separated integers, parsed with the invariant culture. Hours
        /// may run from 0 to 47, minutes and seconds from 0 to 59. For example, "07:05:30" gives
        /// 7*3600 + 5*60 + 30 = 25530, and "7:5:3" is also accepted. "07:05" fails the part count.
        /// On any failure, seconds is left at 0.
        /// </summary>
        internal static bool TryParseTime(string value, out int seconds)
        {
            seconds = 0;
            if (string.IsNullOrWhiteSpace(value)) return false;
            string[] parts = value.Trim().Split(':');
            if (parts.Length != 3) return false;
            int hours;
            int minutes;
            int secs;
            if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out hours)) return false;
            if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes)) return false;
            if (!int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out secs)) return false;
            if (hours < 0 || hours > 47 || minutes < 0 || minutes > 59 || secs < 0 || secs > 59) return false;
            seconds = hours * 3600 + minutes * 60 + secs;
            return true;
        }
    }
    #endregion

    #region AI train selection for existing AI path/timetable editing
    /// <summary>
    /// A WPF selection window, unlike the WinForms form above. Its result is an index into the list
    /// passed to the constructor, not a service object.
    /// </summary>
    internal sealed class ActivityTrafficServiceSelectionWindow : Window
    {
        /// <summary>
        /// Copied into a list so that row SourceIndex values stay valid indices for the lifetime of
        /// the window.
        /// </summary>
        private readonly List<ActivityTrafficService> services;
        private readonly List<ServiceRow> rows;
        private readonly DataGrid serviceGrid;
        private readonly TextBox filterBox;
        private readonly TextBlock selectedHeader;
        private readonly TextBlock selectedDetails;
        private readonly Button selectButton;
        /// <summary>
        /// The default view over rows. Filtering and grid sorting reorder only this view, never the
        /// rows list, so SourceIndex is unaffected.
        /// </summary>
        private readonly ICollectionView rowsView;

        /// <summary>
        /// Stays -1 unless AcceptSelection succeeds.
        /// </summary>
        public int SelectedIndex { get; private set; }

        public ActivityTrafficServiceSelectionWindow(IEnumerable<ActivityTrafficService> services, string title, string helpText)
        {
            // A null sequence becomes an empty list. The window then shows "Select an AI train."
            // and keeps Select disabled.
            this.services = (services ?? Enumerable.Empty<ActivityTrafficService>()).ToList();
            this.rows = this.services.Select((service, index) => new ServiceRow(service, index)).ToList();
            this.SelectedIndex = -1;

            Title = string.IsNullOrWhiteSpace(title) ? TrackViewer.catalog.GetString("Activity Editor - select AI train") : title;
            Width = 900;
            Height = 560;
            MinWidth = 700;
            MinHeight = 420;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.CanResizeWithGrip;
            ActivityEditorVisualStyle.Apply(this);

            // DockPanel places children in the order added: help and search on top, buttons at the
            // bottom, and the selection box above the buttons. The last child, the grid, fills the
            // remaining space.
            DockPanel root = new DockPanel();
            root.Margin = new Thickness(14, 14, 14, 8);
            Content = root;

            Border help = ActivityEditorVisualStyle.CreateInfoBox(string.IsNullOrWhiteSpace(helpText)
                ? TrackViewer.catalog.GetString("Select the AI train to edit.")
                : helpText);
            DockPanel.SetDock(help, Dock.Top);
            root.Children.Add(help);

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Margin = new Thickness(0, 8, 0, 0);
            Button cancel = new Button();
            cancel.Content = TrackViewer.catalog.GetString("Cancel");
            cancel.Width = 100;
            cancel.Height = 30;
            // IsCancel makes Escape and the Cancel button close the window without a true result.
            cancel.IsCancel = true;
            cancel.Margin = new Thickness(8, 0, 0, 0);
            selectButton = new Button();
            selectButton.Content = TrackViewer.catalog.GetString("Select");
            selectButton.Width = 100;
            selectButton.Height = 30;
            selectButton.IsDefault = true;
            // Select starts disabled and is enabled only while a row is selected.
            selectButton.IsEnabled = false;
            selectButton.Margin = new Thickness(8, 0, 0, 0);
            // Because the button is default, Enter also runs Ok_Click.
            selectButton.Click += Ok_Click;
            buttons.Children.Add(cancel);
            buttons.Children.Add(selectButton);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);

            StackPanel selectionPanel = new StackPanel();
            selectedHeader = new TextBlock();
            selectedHeader.FontWeight = FontWeights.SemiBold;
            selectedHeader.TextWrapping = TextWrapping.Wrap;
            selectionPanel.Children.Add(selectedHeader);
            selectedDetails = new TextBlock();
            selectedDetails.Margin = new Thickness(0, 3, 0, 0);
            selectedDetails.Foreground = Brushes.DimGray;
            selectedDetails.TextWrapping = TextWrapping.Wrap;
            selectionPanel.Children.Add(selectedDetails);
            Border selectionBox = new Border();
            selectionBox.BorderBrush = ActivityEditorVisualStyle.BorderBrush;
            selectionBox.BorderThickness = new Thickness(1);
            selectionBox.CornerRadius = new CornerRadius(3);
            selectionBox.Background = ActivityEditorVisualStyle.InfoBackground;
            selectionBox.Padding = new Thickness(9);
            selectionBox.Margin = new Thickness(0, 8, 0, 0);
            selectionBox.Child = selectionPanel;
            DockPanel.SetDock(selectionBox, Dock.Bottom);
            root.Children.Add(selectionBox);

            Grid searchBar = new Grid();
            searchBar.Margin = new Thickness(0, 0, 0, 10);
            searchBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            searchBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            TextBlock searchLabel = new TextBlock();
            searchLabel.Text = TrackViewer.catalog.GetString("Search:");
            searchLabel.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetColumn(searchLabel, 0);
            searchBar.Children.Add(searchLabel);
            filterBox = new TextBox();
            filterBox.Height = 26;
            filterBox.VerticalContentAlignment = VerticalAlignment.Center;
            filterBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            filterBox.TextChanged += FilterBox_TextChanged;
            Grid.SetColumn(filterBox, 1);
            searchBar.Children.Add(filterBox);
            DockPanel.SetDock(searchBar, Dock.Top);
            root.Children.Add(searchBar);

            serviceGrid = new DataGrid();
            serviceGrid.AutoGenerateColumns = false;
            serviceGrid.IsReadOnly = true;
            serviceGrid.SelectionMode = DataGridSelectionMode.Single;
            serviceGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
            serviceGrid.CanUserAddRows = false;
            serviceGrid.CanUserDeleteRows = false;
            serviceGrid.CanUserReorderColumns = true;
            serviceGrid.CanUserResizeColumns = true;
            serviceGrid.CanUserSortColumns = true;
            serviceGrid.HeadersVisibility = DataGridHeadersVisibility.Column;
            serviceGrid.GridLinesVisibility = DataGridGridLinesVisibility.Horizontal;
            serviceGrid.Background = Brushes.White;
            serviceGrid.BorderBrush = ActivityEditorVisualStyle.BorderBrush;
            serviceGrid.BorderThickness = new Thickness(1);
            serviceGrid.AlternatingRowBackground = new SolidColorBrush(Color.FromRgb(248, 248, 248));
            // Bindings and sort paths name ServiceRow properties as strings, so renaming those
            // properties breaks the columns without a compile error. The Start column sorts by the
            // StartText string, not by seconds.
            serviceGrid.Columns.Add(new DataGridTextColumn { Header = TrackViewer.catalog.GetString("Start"), Binding = new Binding("StartText"), SortMemberPath = "StartText", Width = new DataGridLength(100) });
            serviceGrid.Columns.Add(new DataGridTextColumn { Header = TrackViewer.catalog.GetString("Service ID (.srv)"), Binding = new Binding("ServiceId"), SortMemberPath = "ServiceId", Width = new DataGridLength(1.5, DataGridLengthUnitType.Star) });
            serviceGrid.Columns.Add(new DataGridTextColumn { Header = TrackViewer.catalog.GetString("Path ID (.pat)"), Binding = new Binding("PathId"), SortMemberPath = "PathId", Width = new DataGridLength(1.5, DataGridLengthUnitType.Star) });
            serviceGrid.Columns.Add(new DataGridTextColumn { Header = TrackViewer.catalog.GetString("Consist"), Binding = new Binding("ConsistName"), SortMemberPath = "ConsistName", Width = new DataGridLength(1.15, DataGridLengthUnitType.Star) });
            serviceGrid.Columns.Add(new DataGridTextColumn { Header = TrackViewer.catalog.GetString("Stops"), Binding = new Binding("StopCount"), SortMemberPath = "StopCount", Width = new DataGridLength(90) });
            // The filter is set on the view before it becomes the grid's source.
            rowsView = CollectionViewSource.GetDefaultView(rows);
            rowsView.Filter = FilterRow;
            serviceGrid.ItemsSource = rowsView;
            serviceGrid.SelectionChanged += ServiceGrid_SelectionChanged;
            serviceGrid.MouseDoubleClick += ServiceGrid_MouseDoubleClick;
            root.Children.Add(serviceGrid);

            // Selecting the first row raises SelectionChanged, which fills the details and enables
            // Select. With no rows, the details are reset directly.
            if (rows.Count > 0)
                serviceGrid.SelectedItem = rows[0];
            else
                UpdateSelectionDetails(null);
        }

        /// <summary>
        /// Refresh re-runs FilterRow on every row. If the grid no longer has a row selected and
        /// some rows still match, the first visible row is selected. When nothing matches, no
        /// selection is made here.
        /// </summary>
        private void FilterBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            rowsView.Refresh();
            if (!(serviceGrid.SelectedItem is ServiceRow) && !rowsView.IsEmpty)
            {
                foreach (object item in rowsView)
                {
                    ServiceRow row = item as ServiceRow;
                    if (row == null) continue;
                    serviceGrid.SelectedItem = row;
                    break;
                }
            }
        }

        /// <summary>
        /// Runs once per row for each view refresh. An empty or blank search shows every row.
        /// Otherwise, the row matches on a case-insensitive substring of any shown column or of the
        /// service's display name, path name, start or end. Because the ID columns show
        /// placeholders, searching "no path" matches rows whose service has no path ID.
        /// </summary>
        private bool FilterRow(object item)
        {
            ServiceRow row = item as ServiceRow;
            if (row == null) return false;
            string filter = filterBox == null ? string.Empty : (filterBox.Text ?? string.Empty).Trim();
            if (filter.Length == 0) return true;
            ActivityTrafficService service = row.Service;
            return Contains(row.StartText, filter)
                || Contains(row.ServiceId, filter)
                || Contains(row.PathId, filter)
                || Contains(row.ConsistName, filter)
                || Contains(service == null ? null : service.DisplayName, filter)
                || Contains(service == null ? null : service.PathName, filter)
                || Contains(service == null ? null : service.PathStart, filter)
                || Contains(service == null ? null : service.PathEnd, filter);
        }

        /// <summary>
        /// Null or empty text never matches. The comparison uses the current culture and ignores
        /// case.
        /// </summary>
        private static bool Contains(string text, string filter)
        {
            return !string.IsNullOrEmpty(text) && text.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private void ServiceGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ServiceRow row = serviceGrid.SelectedItem as ServiceRow;
            selectButton.IsEnabled = row != null;
            UpdateSelectionDetails(row);
        }

        /// <summary>
        /// The header shows the display name with the service ID in brackets, such as "Local
        /// [srv01]", or just the ID when the name is blank. The path gets a start-to-end suffix
        /// only when either end is non-blank, for example "P1  (A → B)".
        /// </summary>
        private void UpdateSelectionDetails(ServiceRow row)
        {
            if (row == null || row.Service == null)
            {
                selectedHeader.Text = TrackViewer.catalog.GetString("Select an AI train.");
                selectedDetails.Text = string.Empty;
                selectButton.IsEnabled = false;
                return;
            }
            ActivityTrafficService service = row.Service;
            selectedHeader.Text = string.IsNullOrWhiteSpace(service.DisplayName)
                ? row.ServiceId : service.DisplayName + " [" + row.ServiceId + "]";
            string path = row.PathId;
            if (!string.IsNullOrWhiteSpace(service.PathStart) || !string.IsNullOrWhiteSpace(service.PathEnd))
                path = path + "  (" + (service.PathStart ?? string.Empty) + " → " + (service.PathEnd ?? string.Empty) + ")";
            // Produces one line such as "Path: P1  (A → B)   |   Consist: C1   |   Start: 08:00:00
            // |   Stops: 3", with labels from the catalog and culture-formatted values.
            selectedDetails.Text = string.Format(CultureInfo.CurrentCulture,
                "{0}{1}   |   {2}{3}   |   {4}: {5}   |   {6}: {7}",
                TrackViewer.catalog.GetString("Path: "), path,
                TrackViewer.catalog.GetString("Consist: "), row.ConsistName,
                TrackViewer.catalog.GetString("Start"), row.StartText,
                TrackViewer.catalog.GetString("Stops"), row.StopCount);
        }

        private void ServiceGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking with no row selected, or outside the rows, does nothing, with no message.
            var source = e.OriginalSource as DependencyObject;
            // The hit element must belong to a DataGridRow, so double-clicking a header, scroll
            // bar or empty area does not accept.
            if (source == null || !(ItemsControl.ContainerFromElement(serviceGrid, source) is DataGridRow))
                return;
            if (serviceGrid.SelectedItem != null) AcceptSelection();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            AcceptSelection();
        }

        /// <summary>
        /// Shared by the Select button and row double-clicks. A row whose SourceIndex falls outside
        /// the services list gets the same message as having no selection.
        /// </summary>
        private void AcceptSelection()
        {
            ServiceRow row = serviceGrid.SelectedItem as ServiceRow;
            if (row == null || row.SourceIndex < 0 || row.SourceIndex >= services.Count)
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Select an AI train."),
                    TrackViewer.catalog.GetString("Activity Editor"), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // The index refers to the list as passed in, regardless of the current sort or filter.
            SelectedIndex = row.SourceIndex;
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// An immutable snapshot of display values built once per service, so later changes to a
        /// service are not shown. Blank values become catalog placeholders.
        /// </summary>
        private sealed class ServiceRow
        {
            public int SourceIndex { get; private set; }
            public ActivityTrafficService Service { get; private set; }
            public string StartText { get; private set; }
            public string ServiceId { get; private set; }
            public string PathId { get; private set; }
            public string ConsistName { get; private set; }
            public int StopCount { get; private set; }

            public ServiceRow(ActivityTrafficService service, int sourceIndex)
            {
                Service = service;
                SourceIndex = sourceIndex;
                // A null service is shown with the formatted time for zero seconds and zero stops.
                StartText = ActivityTrafficService.FormatTime(service == null ? 0 : service.StartTimeSeconds);
                ServiceId = service == null || string.IsNullOrWhiteSpace(service.ServiceId) ? TrackViewer.catalog.GetString("(no service)") : service.ServiceId;
                PathId = service == null || string.IsNullOrWhiteSpace(service.PathId) ? TrackViewer.catalog.GetString("(no path)") : service.PathId;
                ConsistName = service == null || string.IsNullOrWhiteSpace(service.ConsistName) ? TrackViewer.catalog.GetString("(no consist)") : service.ConsistName;
                StopCount = service == null || service.Stops == null ? 0 : service.Stops.Count;
            }
        }
    }
    #endregion
}
