using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Drives the 2D simulation of the saved activity: where in time to load it, run, pause, stop
    /// and speed, with the simulation clock and status shown as they change.
    /// </summary>
    internal sealed class ActivitySimulationWindow : Form
    {
        private readonly ActivitySimulationController simulation;
        private readonly TextBox startBox;
        private readonly NumericUpDown speedBox;
        private readonly Label clockLabel, statusLabel;
        private readonly Timer timer = new Timer { Interval = 250 };

        public ActivitySimulationWindow(ActivitySimulationController simulation, int defaultTimeSeconds)
        {
            this.simulation = simulation ?? throw new ArgumentNullException(nameof(simulation));
            Text = TrackViewer.catalog.GetString("2D activity simulation");
            ClientSize = new Size(560, 200);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // The default look: ActivityEditorVisualStyle holds WPF brushes, which stop it loading where WPF is missing.

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(10) };
            Label help = new Label { ForeColor = SystemColors.GrayText, AutoSize = true, MaximumSize = new Size(530, 0), Text = TrackViewer.catalog.GetString("Workflow: edit → save → Refresh simulation. Refresh keeps your map position and loads the newly saved activity.") };
            panel.Controls.Add(help);

            FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true };
            row.Controls.Add(new Label { Text = TrackViewer.catalog.GetString("Start simulation at:"), AutoSize = true, Margin = new Padding(3, 7, 3, 0) });
            startBox = new TextBox { Width = 80, Text = ActivityEventInfo.FormatTime(defaultTimeSeconds) };
            row.Controls.Add(startBox);
            row.Controls.Add(new Label { Text = TrackViewer.catalog.GetString("Speed:"), AutoSize = true, Margin = new Padding(12, 7, 3, 0) });
            speedBox = new NumericUpDown { Minimum = 0.1m, Maximum = 200, DecimalPlaces = 1, Increment = 1, Width = 70, Value = (decimal)simulation.SpeedFactor };
            speedBox.ValueChanged += delegate { this.simulation.SpeedFactor = (double)speedBox.Value; };
            row.Controls.Add(speedBox);
            panel.Controls.Add(row);

            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
            ActivityEventWindow.AddButton(buttons, "Refresh simulation", delegate { LoadSimulation(!this.simulation.IsPaused); });
            // Run loads the activity first when nothing is loaded yet.
            ActivityEventWindow.AddButton(buttons, "Run", delegate { if (this.simulation.IsLoaded) { this.simulation.Resume(); } else if (!this.simulation.IsLoading) { LoadSimulation(true); } });
            ActivityEventWindow.AddButton(buttons, "Pause", delegate { this.simulation.Pause(); });
            ActivityEventWindow.AddButton(buttons, "Stop", delegate { this.simulation.Stop(); });
            panel.Controls.Add(buttons);

            clockLabel = new Label { AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            statusLabel = new Label { AutoSize = true, MaximumSize = new Size(530, 0) };
            panel.Controls.Add(clockLabel);
            panel.Controls.Add(statusLabel);
            Controls.Add(panel);

            timer.Tick += delegate { ShowState(); };
            timer.Start();
            FormClosed += delegate { timer.Dispose(); };
            ShowState();
        }

        /// <summary>Loads the saved activity at the start time in the box, HH:MM:SS.</summary>
        private void LoadSimulation(bool startRunning)
        {
            string[] parts = startBox.Text.Split(':');
            int h, m, s = 0;
            if (parts.Length < 2 || parts.Length > 3 || !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out h) ||
                !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out m) || m > 59 ||
                parts.Length == 3 && (!int.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out s) || s > 59))
            {
                MessageBox.Show(this, TrackViewer.catalog.GetString("Enter the start time as HH:MM:SS."), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            simulation.Reload(h * 3600 + m * 60 + s, startRunning);
            ShowState();
        }

        private void ShowState()
        {
            clockLabel.Text = TrackViewer.catalog.GetString("Simulation time:") + " " + ActivityEventInfo.FormatTime((int)simulation.ClockTime);
            string error = simulation.ErrorText;
            statusLabel.Text = simulation.StatusText + (string.IsNullOrEmpty(error) ? string.Empty : "\n" + TrackViewer.catalog.GetString("Error:") + " " + error);
        }
    }
}
