/*
 * Lists candidate GLOBAL folders for a route, measures how well each one's track sections connect
 * the route's track nodes, and lets the user either keep the current GLOBAL or copy a chosen one
 * into the route. When the window is shown it fills the list from RouteGlobal.FindCandidates,
 * measures each item in turn on a worker thread, then sorts the items by connected ratio. Each
 * item keeps its file path in its Tag and its measured TrackSectionsFit in the second subitem's
 * Tag, and selection and copying read both back from there. The busy flag, set through Busy, stops
 * the buttons and list activation from starting new work while a measurement or copy runs. After
 * the dialog closes, the caller reads Acknowledged, SkipFutureChecks and InstalledPath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GNU.Gettext;
using Norvelin.Formats.Msts;
using Norvelin.Simulation;

namespace NORVELIN
{
    public class RouteGlobalOptionsForm : Form
    {
        private readonly GettextResourceManager catalog = new GettextResourceManager("Menu");
        private readonly string routePath;
        /// <summary>
        /// The candidate with this path is marked "(in use)" and reuses currentFit instead of being
        /// measured again.
        /// </summary>
        private readonly string currentSectionsPath;
        private readonly TrackSectionsFit currentFit;
        private readonly RouteFile routeFile;
        private readonly TrackNode[] nodes;
        /// <summary>
        /// Two directory levels above the route folder; candidate paths under it are shown relative
        /// to it.
        /// </summary>
        private readonly string rootPath;
        /// <summary>
        /// True while measuring or copying; the buttons and list activation check it before they
        /// start anything.
        /// </summary>
        private bool busy;
        /// <summary>
        /// Set when the route has OpenRails/TSECTION.DAT; it adds a sentence to the info text and a
        /// warning before copying.
        /// </summary>
        private readonly bool routeHasOpenRailsOverride;

        private IContainer components;
        private Label infoLabel;
        private ListView candidatesList;
        private ColumnHeader nameColumn;
        private ColumnHeader fitColumn;
        private Button browseButton;
        private Button useButton;
        private Button keepButton;
        private ProgressBar progressBar;
        private Label progressLabel;
        private TableLayoutPanel layout;
        private FlowLayoutPanel actions;
        private TableLayoutPanel footer;
        private CheckBox doNotShowAgainCheckBox;

        /// <summary>
        /// Path returned by the copy; it stays null unless a copy succeeded.
        /// </summary>
        public string InstalledPath { get; private set; }
        /// <summary>
        /// True only after Keep or a finished copy; closing the window any other way leaves it
        /// false.
        /// </summary>
        public bool Acknowledged { get; private set; }
        public bool SkipFutureChecks { get; private set; }

        public RouteGlobalOptionsForm(MainForm owner, string route, string current, TrackSectionsFit fit,
            RouteFile trk, TrackNode[] trackNodes)
        {
            InitializeComponent();
            Icon = owner.Icon;
            routePath = route;
            currentSectionsPath = current;
            currentFit = fit;
            routeFile = trk;
            nodes = trackNodes;
            // Example: route C:\Trains\ROUTES\ABC gives the root C:\Trains.
            rootPath = Path.GetDirectoryName(Path.GetDirectoryName(route));
            routeHasOpenRailsOverride = File.Exists(Path.Combine(route, "OpenRails", "TSECTION.DAT"));
            Text = catalog.GetString("Track sections (GLOBAL)");
            browseButton.Text = catalog.GetString("Browse...");
            useButton.Text = catalog.GetString("Copy into route and use");
            keepButton.Text = catalog.GetString("Keep current");
            doNotShowAgainCheckBox.Text = catalog.GetString("Do not show again for this route");
            // Keep works through its Click handler rather than a preset result, so it can be
            // ignored while busy and can store the checkbox value first; as the CancelButton,
            // Escape goes through the same handler.
            keepButton.DialogResult = DialogResult.None;
            nameColumn.Text = catalog.GetString("GLOBAL");
            fitColumn.Text = catalog.GetString("Joints connected");
            infoLabel.Text = string.Format(catalog.GetString(
                "Route: {0}\nCurrent GLOBAL: {1:N0} of {2:N0} joints differ; {3:N0} of {4:N0} track sections are missing.\nMinor differences do not necessarily mean the GLOBAL is incorrect. You may keep it, or select a different GLOBAL to copy into this route. The root GLOBAL will not be changed."),
                trk.Tr_RouteFile.Name, fit.Broken, fit.Joints, fit.Missing, fit.Sections);
            if (routeHasOpenRailsOverride)
            {
                infoLabel.Text += "\n" + catalog.GetString(
                    "This route uses OpenRails/TSECTION.DAT with priority over GLOBAL. Copying GLOBAL will not replace those track sections.");
                // The info row and the window both grow by the same 44 pixels, so the extra
                // sentence fits without shrinking the list.
                layout.RowStyles[0].Height += 44;
                ClientSize = new Size(ClientSize.Width, ClientSize.Height + 44);
            }
            // Stays disabled until a measured item is selected.
            useButton.Enabled = false;
            keepButton.Click += (s, e) =>
            {
                if (busy)
                    return;
                SkipFutureChecks = doNotShowAgainCheckBox.Checked;
                Acknowledged = true;
                DialogResult = DialogResult.Cancel;
                Close();
            };
            browseButton.Click += async (s, e) => await Browse();
            useButton.Click += async (s, e) => await UseSelected();
            // Items that failed to measure have no fit in their subitem Tag, so they never enable
            // Use.
            candidatesList.SelectedIndexChanged += (s, e) => useButton.Enabled = !busy && SelectedFit() != null;
            candidatesList.ItemActivate += async (s, e) => await UseSelected();
            // Measuring starts after the window is shown, so the list appears at once and fills in
            // as results arrive.
            Shown += async (_, __) => await MeasureCandidates();
            // While a GLOBAL copy is running the window stays open until the copy finishes, so
            // the caller always learns whether the route's GLOBAL changed.
            FormClosing += (s, e) =>
            {
                // The progress bar is visible only during a copy, so closing while candidates are
                // being measured is still allowed.
                if (busy && progressBar.Visible && e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK)
                    e.Cancel = true;
            };
        }

        private ListViewItem AddCandidate(string path)
        {
            var source = Path.GetDirectoryName(path);
            // Example: C:\Trains\GLOBAL\TSECTION.DAT with root C:\Trains shows "GLOBAL".
            var display = source.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase)
                ? source.Substring(rootPath.Length).TrimStart('\\') : source;
            if (string.Equals(path, currentSectionsPath, StringComparison.OrdinalIgnoreCase))
                display += "  " + catalog.GetString("(in use)");
            var item = new ListViewItem(new[] { display, catalog.GetString("waiting...") }) { Tag = path, ToolTipText = path };
            candidatesList.Items.Add(item);
            return item;
        }

        private async Task MeasureCandidates()
        {
            Busy(true);
            try
            {
                foreach (var path in RouteGlobal.FindCandidates(routePath))
                    AddCandidate(path);
                // Items are measured one at a time, and each await returns to the UI thread, so
                // each row updates as soon as its result is ready.
                foreach (ListViewItem item in candidatesList.Items)
                    await Measure(item);
                // Rows without a fit sort with the key -1, after every measured row; the items are
                // re-added as the same objects, so their Tags are kept.
                var sorted = candidatesList.Items.Cast<ListViewItem>().OrderByDescending(i =>
                    (i.SubItems[1].Tag as TrackSectionsFit)?.ConnectedRatio ?? -1).ToArray();
                candidatesList.Items.Clear();
                candidatesList.Items.AddRange(sorted);
                // Selecting the best row fires SelectedIndexChanged while busy is still true, so
                // Use stays off until Busy(false) works it out again.
                if (sorted.Length > 0)
                {
                    sorted[0].Selected = true;
                    sorted[0].EnsureVisible();
                }
            }
            finally
            {
                Busy(false);
            }
        }

        private async Task Measure(ListViewItem item)
        {
            item.SubItems[1].Text = catalog.GetString("measuring...");
            try
            {
                string path = (string)item.Tag;
                // The file in use reuses the fit the caller passed in; other files run
                // RouteGlobal.Measure on a worker thread.
                var fit = string.Equals(path, currentSectionsPath, StringComparison.OrdinalIgnoreCase) ? currentFit :
                    await Task.Run(() => RouteGlobal.Measure(path, routePath, routeFile, nodes));
                item.SubItems[1].Tag = fit;
                // A partial fit is floored to one decimal and capped at 99.9, so only a full fit
                // ever shows 100 %; for example, a ratio of 0.99987 gives floor(999.87)/10 = 99.9.
                item.SubItems[1].Text = fit.Fits
                    ? catalog.GetString("100 % (full route)")
                    : $"{Math.Min(99.9, Math.Floor(fit.ConnectedRatio * 1000) / 10):0.0} %";
                if (fit.Fits)
                    item.ForeColor = Color.DarkGreen;
                item.ToolTipText = item.Tag + Environment.NewLine +
                    string.Format(catalog.GetString("{0:N0} disconnected joints; {1:N0} missing sections"), fit.Broken, fit.Missing);
            }
            catch (Exception ex)
            {
                // The failure shows in the row and leaves the subitem Tag unset, which SelectedFit
                // treats as unusable.
                item.SubItems[1].Text = catalog.GetString("cannot be read");
                item.ToolTipText = item.Tag + Environment.NewLine + ex.Message;
            }
        }

        private TrackSectionsFit SelectedFit()
        {
            // Returns null when nothing is selected or the selected row has no measurement.
            return candidatesList.SelectedItems.Count == 0 ? null : candidatesList.SelectedItems[0].SubItems[1].Tag as TrackSectionsFit;
        }

        private async Task Browse()
        {
            if (busy)
                return;
            using (var dialog = new OpenFileDialog { Title = catalog.GetString("Select TSECTION.DAT from a GLOBAL folder"), FileName = "TSECTION.DAT",
                Filter = "TSECTION.DAT|TSECTION.DAT" })
            {
                // The name is checked again because the user can type any file name into the
                // dialog.
                if (dialog.ShowDialog(this) != DialogResult.OK ||
                    !string.Equals(Path.GetFileName(dialog.FileName), "TSECTION.DAT", StringComparison.OrdinalIgnoreCase))
                    return;
                string full = Path.GetFullPath(dialog.FileName);
                // A file already in the list is only selected, not added a second time; paths are
                // compared ignoring case, as elsewhere in this form.
                var existing = candidatesList.Items.Cast<ListViewItem>().FirstOrDefault(i => string.Equals((string)i.Tag, full, StringComparison.OrdinalIgnoreCase));
                var item = existing ?? AddCandidate(full);
                if (existing == null)
                    await Measure(item);
                // Selecting after measuring lets SelectedIndexChanged enable Use if the
                // measurement succeeded.
                item.Selected = true;
                item.EnsureVisible();
            }
        }

        private async Task UseSelected()
        {
            if (busy || SelectedFit() == null)
                return;
            var selected = SelectedFit();
            var item = candidatesList.SelectedItems[0];
            string chosen = (string)item.Tag;
            var warnings = new List<string>();
            // Warns on a partial fit below 99.9 %, on any missing section, or on a fit worse than
            // the current GLOBAL; for example, a ratio of 0.9995 with no missing sections against
            // a current 0.99 passes without a warning.
            if (!selected.Fits && (selected.ConnectedRatio < 0.999 || selected.Missing != 0 || selected.ConnectedRatio < currentFit.ConnectedRatio))
                warnings.Add(string.Format(catalog.GetString("This GLOBAL matches only {0:0.0} % of the track data ({1:N0} disconnected joints, {2:N0} missing sections). It may be incompatible with this route and could prevent trains from running.\n\nDo you really want to copy and use it?"), selected.ConnectedRatio * 100, selected.Broken, selected.Missing));
            if (routeHasOpenRailsOverride)
                warnings.Add(catalog.GetString("This route has OpenRails/TSECTION.DAT, which takes priority over GLOBAL. Copying a GLOBAL can change models and textures, but will not change the track sections currently used by this route.\n\nContinue?"));
            // All warnings are shown in one box whose default button is No, and any answer other
            // than Yes cancels.
            if (warnings.Count > 0 && MessageBox.Show(this, string.Join("\n\n", warnings),
                    catalog.GetString("GLOBAL compatibility warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            Busy(true);
            progressBar.Visible = true;
            progressLabel.Visible = true;
            // Progress<T> posts its callback to the UI context it was created on; the IsDisposed
            // check drops reports that arrive after the form has gone.
            var progress = new Progress<GlobalCopyProgress>(p =>
            {
                if (IsDisposed)
                    return;
                // Maximum is kept at 1 or more and Value is clamped to it, so a zero total or an
                // overshooting count stays in range.
                progressBar.Maximum = Math.Max(1, p.Total);
                progressBar.Value = Math.Min(progressBar.Maximum, p.Done);
                progressLabel.Text = string.Format(catalog.GetString("Copying GLOBAL: {0:N0} / {1:N0} files"), p.Done, p.Total);
            });
            try
            {
                // On success the dialog closes with OK, which the FormClosing guard lets through.
                InstalledPath = await Task.Run(() => RouteGlobal.InstallIntoRoute(routePath, chosen, progress));
                Acknowledged = true;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // After a failure the dialog stays open, so the user can choose another GLOBAL or
                // keep the current one.
                MessageBox.Show(this, string.Format(catalog.GetString("Could not copy GLOBAL: {0}"), ex.Message), Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                progressBar.Visible = false;
                progressLabel.Visible = false;
                Busy(false);
            }
        }

        /// <summary>
        /// Switches the busy flag and the interactive controls together; Use comes back only when a
        /// measured row is selected.
        /// </summary>
        private void Busy(bool value)
        {
            busy = value;
            UseWaitCursor = value;
            candidatesList.Enabled = !value;
            useButton.Enabled = !value && SelectedFit() != null;
            browseButton.Enabled = !value;
            keepButton.Enabled = !value;
            doNotShowAgainCheckBox.Enabled = !value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Five rows hold the info text, the list taking the remaining height, the progress label,
        /// the progress bar and the footer with the checkbox above the buttons; the button panel
        /// flows right to left, so Keep, added first, sits at the right edge.
        /// </summary>
        private void InitializeComponent()
        {
            infoLabel = new Label();
            candidatesList = new ListView();
            nameColumn = new ColumnHeader();
            fitColumn = new ColumnHeader();
            browseButton = new Button();
            useButton = new Button();
            keepButton = new Button();
            progressBar = new ProgressBar();
            progressLabel = new Label();
            layout = new TableLayoutPanel();
            actions = new FlowLayoutPanel();
            footer = new TableLayoutPanel();
            doNotShowAgainCheckBox = new CheckBox();
            SuspendLayout();
            layout.SuspendLayout();
            actions.SuspendLayout();
            footer.SuspendLayout();

            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(730, 518);
            MinimumSize = new Size(650, 452);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            infoLabel.AutoSize = false;
            infoLabel.Dock = DockStyle.Fill;
            infoLabel.Padding = new Padding(8, 8, 8, 5);

            candidatesList.Dock = DockStyle.Fill;
            candidatesList.FullRowSelect = true;
            candidatesList.HideSelection = false;
            candidatesList.MultiSelect = false;
            candidatesList.View = View.Details;
            candidatesList.ShowItemToolTips = true;
            candidatesList.Columns.AddRange(new[] { nameColumn, fitColumn });
            nameColumn.Width = 440;
            fitColumn.Width = 250;

            progressLabel.Dock = DockStyle.Fill;
            progressLabel.AutoEllipsis = false;
            progressLabel.TextAlign = ContentAlignment.MiddleLeft;
            progressLabel.Margin = new Padding(8, 0, 8, 0);
            progressLabel.Visible = false;

            progressBar.Dock = DockStyle.Fill;
            progressBar.Visible = false;

            browseButton.AutoSize = true;
            useButton.AutoSize = true;
            keepButton.AutoSize = true;

            actions.Dock = DockStyle.Fill;
            actions.FlowDirection = FlowDirection.RightToLeft;
            actions.WrapContents = false;
            actions.Padding = new Padding(6, 4, 6, 4);
            actions.Controls.Add(keepButton);
            actions.Controls.Add(useButton);
            actions.Controls.Add(browseButton);

            doNotShowAgainCheckBox.AutoSize = true;
            doNotShowAgainCheckBox.Checked = false;
            doNotShowAgainCheckBox.Margin = new Padding(10, 7, 3, 3);
            doNotShowAgainCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            footer.Dock = DockStyle.Fill;
            footer.ColumnCount = 1;
            footer.RowCount = 2;
            footer.Margin = new Padding(0);
            footer.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            footer.RowStyles.Add(new RowStyle(SizeType.Absolute, 32f));
            footer.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            footer.Controls.Add(doNotShowAgainCheckBox, 0, 0);
            footer.Controls.Add(actions, 0, 1);

            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 1;
            layout.RowCount = 5;
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 112f));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24f));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 18f));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 82f));
            layout.Controls.Add(infoLabel, 0, 0);
            layout.Controls.Add(candidatesList, 0, 1);
            layout.Controls.Add(progressLabel, 0, 2);
            layout.Controls.Add(progressBar, 0, 3);
            layout.Controls.Add(footer, 0, 4);

            Controls.Add(layout);
            CancelButton = keepButton;

            layout.ResumeLayout(false);
            actions.ResumeLayout(false);
            footer.ResumeLayout(false);
            footer.PerformLayout();
            ResumeLayout(false);
        }
    }
}
