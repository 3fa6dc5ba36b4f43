/*
 * Shows a modal dialog over a shared UserSettings object, with a Windowed check box, OK and
 * Cancel. BorderlessMenuController adds a Borderless control to the same panel, loads both
 * controls from the settings, labels it, and on OK stores them back before the settings file is
 * written. Cancel closes the dialog without either save call.
 */
using System.Drawing;
using System.Windows.Forms;
using GNU.Gettext;
using NORVELIN.Settings;

namespace NORVELIN
{
    /// <summary>The options dialog: Windowed and Borderless, saved to the user's settings on OK.</summary>
    public class OptionsForm : Form
    {
        /// <summary>
        /// Supplies the translated texts of the dialog, as in the main form.
        /// </summary>
        private readonly GettextResourceManager catalog = new GettextResourceManager("Menu");

        public OptionsForm(UserSettings settings)
        {
            Text = catalog.GetString("Options");
            ClientSize = new Size(260, 180);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            var panel = new Panel { Dock = DockStyle.Fill };
            var windowed = new CheckBox { AutoSize = true, Location = new Point(12, 109), Name = "checkBoxWindowed", Text = catalog.GetString("Windowed") };
            // Its DialogResult closes the modal dialog after the Click handler below has run.
            var ok = new Button { Location = new Point(92, 145), Text = catalog.GetString("OK"), DialogResult = DialogResult.OK };
            var cancel = new Button { Location = new Point(173, 145), Text = catalog.GetString("Cancel"), DialogResult = DialogResult.Cancel };
            panel.Controls.AddRange(new Control[] { windowed, ok, cancel });
            Controls.Add(panel);
            AcceptButton = ok;
            CancelButton = cancel;
            // The control returned here is what Load, Localize and Save all take, so it must be
            // created before any of them is called.
            var borderless = BorderlessMenuController.Create(panel, windowed);
            BorderlessMenuController.Load(settings, windowed, borderless);
            BorderlessMenuController.Localize(borderless, catalog.GetString("Borderless"));
            ok.Click += (_, __) =>
            {
                BorderlessMenuController.Save(settings, windowed, borderless);
                // The controller's Save only writes values into the settings object. This call
                // writes them to Settings.txt.
                settings.Save();
            };
        }
    }
}
