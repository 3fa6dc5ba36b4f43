/*
 * Lists the routes of an install folder and the .act files of the chosen route, then launches
 * RunActivity.exe from the menu's own folder on the selected activity. A chain of events fills the
 * form: a change to the folder text relists the routes and selects the first one, that selection
 * lists its activities and selects the first, and Start is enabled only when an activity is
 * listed. The same options list feeds UserSettings, which applies the "/Name=value" entries for
 * this run, and is also appended to the simulator's command line. Start asks
 * RouteGlobalPreflight.BeforeLaunch first and launches nothing when it returns false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GNU.Gettext;
using NORVELIN.Menu;
using NORVELIN.Settings;

namespace NORVELIN
{
    /// <summary>
    /// The menu: an install folder, its routes and the chosen route's activities. Start checks the
    /// route's GLOBAL, then runs the simulator on the activity with the menu's settings options.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Every visible string is looked up in the "Menu" catalog through GetString.
        /// </summary>
        private readonly GettextResourceManager catalog = new GettextResourceManager("Menu");
        /// <summary>
        /// Kept as given, so options that name no setting still reach the simulator.
        /// </summary>
        private readonly List<string> options;
        private readonly UserSettings settings;
        private readonly TextBox folderBox = new TextBox { Location = new Point(12, 28), Width = 380 };
        private readonly ListBox routeList = new ListBox { Location = new Point(12, 76), Size = new Size(220, 240), FormattingEnabled = true };
        private readonly ListBox activityList = new ListBox { Location = new Point(244, 76), Size = new Size(230, 240) };
        /// <summary>
        /// Created disabled. The folder handler disables it again on every change, and only the
        /// route handler turns it on.
        /// </summary>
        private readonly Button startButton = new Button { Location = new Point(398, 328), Enabled = false };

        /// <summary>
        /// Null when no route is selected.
        /// </summary>
        public Route SelectedRoute { get { return routeList.SelectedItem as Route; } }

        public MainForm(List<string> options)
        {
            this.options = options;
            // Built from the same options, so a value set by an option shows in the Options dialog
            // and is not written back when the settings are saved.
            settings = new UserSettings(options);
            Text = "Norvelin";
            ClientSize = new Size(486, 362);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            var changeButton = new Button { Location = new Point(398, 26), Text = catalog.GetString("Change...") };
            var optionsButton = new Button { Location = new Point(12, 328), Text = catalog.GetString("Options") };
            startButton.Text = catalog.GetString("Start");
            Controls.AddRange(new Control[] { folderBox, changeButton, routeList, activityList, optionsButton, startButton,
                new Label { AutoSize = true, Location = new Point(12, 9), Text = catalog.GetString("Installation profile:") },
                new Label { AutoSize = true, Location = new Point(12, 58), Text = catalog.GetString("Route:") },
                new Label { AutoSize = true, Location = new Point(244, 58), Text = catalog.GetString("Activity:") } });
            // The list holds Route objects and shows only their Name, so SelectedItem can still be
            // cast back to Route.
            routeList.Format += (_, e) => e.Value = ((Route)e.ListItem).Name;
            changeButton.Click += (_, __) =>
            {
                // The dialog opens at the typed path. Accepting it writes folderBox.Text, which
                // raises TextChanged and relists the routes.
                using (var dialog = new FolderBrowserDialog { SelectedPath = folderBox.Text })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        folderBox.Text = dialog.SelectedPath;
            };
            // Only an existing folder is listed, so typing a path lists its routes once it is whole.
            // Clearing the routes raises no selection change under Mono, so their activities and Start are cleared here too.
            folderBox.TextChanged += (_, __) =>
            {
                routeList.Items.Clear();
                activityList.Items.Clear();
                startButton.Enabled = false;
                if (Directory.Exists(folderBox.Text))
                    routeList.Items.AddRange(Route.GetRoutes(new Folder(folderBox.Text)).ToArray());
                // Selecting the first route raises SelectedIndexChanged, which fills the
                // activities. With no routes, Start stays disabled from the step above.
                if (routeList.Items.Count > 0)
                    routeList.SelectedIndex = 0;
            };
            // The route's activities are the .act files of its ACTIVITIES folder, by file name.
            routeList.SelectedIndexChanged += (_, __) =>
            {
                activityList.Items.Clear();
                // Activities are looked up in an ACTIVITIES folder directly under the route
                // folder.
                var directory = System.IO.Path.Combine(SelectedRoute.Path, "ACTIVITIES");
                // The extension test ignores case, so "RUN.ACT" is listed. The names are sorted
                // with the default string comparer.
                if (Directory.Exists(directory))
                    activityList.Items.AddRange(Directory.GetFiles(directory).Select(System.IO.Path.GetFileName)
                        .Where(f => System.IO.Path.GetExtension(f).Equals(".act", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f).ToArray());
                if (activityList.Items.Count > 0)
                    activityList.SelectedIndex = 0;
                // Start is enabled only when the route has at least one activity, and the first
                // one is already selected.
                startButton.Enabled = activityList.Items.Count > 0;
            };
            optionsButton.Click += (_, __) =>
            {
                // The dialog edits the shared settings object in place and saves it itself when OK
                // is pressed.
                using (var form = new OptionsForm(settings))
                    form.ShowDialog(this);
            };
            startButton.Click += (_, __) => Start();
        }

        private void Start()
        {
            // This form is passed in as the owner. A false result ends the launch before the
            // program is even looked for.
            if (!RouteGlobalPreflight.BeforeLaunch(this))
                return;
            // The simulator is expected in the same folder as the menu's executable.
            var program = System.IO.Path.Combine(Application.StartupPath, "RunActivity.exe");
            if (!File.Exists(program))
            {
                MessageBox.Show(this, string.Format(catalog.GetString("{0} is missing."), program), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Rebuilds the full path from the route folder and the listed file name, because the
            // list shows file names only.
            var activity = System.IO.Path.Combine(SelectedRoute.Path, "ACTIVITIES", (string)activityList.SelectedItem);
            // The activity comes first, then each option, each wrapped in double quotes and joined
            // by spaces. For example, C:\R\ACTIVITIES\a.act with /Windowed gives
            // "C:\R\ACTIVITIES\a.act" "/Windowed".
            var arguments = string.Join(" ", new[] { activity }.Concat(options).Select(a => "\"" + a + "\""));
            // Elsewhere than on Windows the program runs in Mono.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("mono", "\"" + program + "\" " + arguments);
            else
                Process.Start(program, arguments);
        }
    }
}
