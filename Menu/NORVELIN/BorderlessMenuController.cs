/*
 * Adds a "Borderless" check box next to an existing windowed check box and keeps the two mutually
 * exclusive by disabling whichever one cannot be checked while the other is. Load maps the saved
 * settings onto the pair, with FastFullScreenAltTab taking precedence over FullScreen, and Save
 * writes them back. Create has to run first, because it supplies the borderless box that Load and
 * Save take and it wires the handlers that keep the enabled state in step as Load changes values.
 */
using System.Drawing;
using System.Windows.Forms;
using NORVELIN.Settings;

namespace NORVELIN
{
    internal static class BorderlessMenuController
    {
        internal static CheckBox Create(Panel parent, CheckBox windowedCheckBox)
        {
            var borderlessCheckBox = new CheckBox
            {
                AutoSize = true,
                Location = new Point(145, 109),
                Margin = new Padding(4),
                Name = "checkBoxBorderless",
                Size = new Size(88, 20),
                TabIndex = 3,
                Text = "Borderless",
                UseVisualStyleBackColor = true,
            };

            parent.Controls.Add(borderlessCheckBox);
            // Both boxes react to either one changing, and the direct call afterwards sets the
            // starting enabled state from whatever the windowed box already shows.
            windowedCheckBox.CheckedChanged += (_, __) => UpdateEnabledState(windowedCheckBox, borderlessCheckBox);
            borderlessCheckBox.CheckedChanged += (_, __) => UpdateEnabledState(windowedCheckBox, borderlessCheckBox);
            UpdateEnabledState(windowedCheckBox, borderlessCheckBox);
            return borderlessCheckBox;
        }

        internal static void Load(UserSettings settings, CheckBox windowedCheckBox, CheckBox borderlessCheckBox)
        {
            // When borderless is stored, windowed is cleared first, so the borderless box is
            // enabled again before it is checked.
            if (settings.FastFullScreenAltTab)
            {
                windowedCheckBox.Checked = false;
                borderlessCheckBox.Checked = true;
            }
            else
            {
                // Clearing borderless first re-enables the windowed box before its value is
                // restored from FullScreen.
                borderlessCheckBox.Checked = false;
                windowedCheckBox.Checked = !settings.FullScreen;
            }
        }

        internal static void Save(UserSettings settings, CheckBox windowedCheckBox, CheckBox borderlessCheckBox)
        {
            // Example: windowed off and borderless on saves FullScreen true and
            // FastFullScreenAltTab true.
            settings.FullScreen = !windowedCheckBox.Checked;
            settings.FastFullScreenAltTab = borderlessCheckBox.Checked;
        }

        private static void UpdateEnabledState(CheckBox windowedCheckBox, CheckBox borderlessCheckBox)
        {
            // Each box is disabled while the other is checked, so only one can be turned on from
            // the UI.
            borderlessCheckBox.Enabled = !windowedCheckBox.Checked;
            windowedCheckBox.Enabled = !borderlessCheckBox.Checked;
        }


        internal static void Localize(CheckBox borderlessCheckBox, string translatedText)
        {
            // A null box or an empty translation leaves the current text in place.
            if (borderlessCheckBox != null && !string.IsNullOrEmpty(translatedText))
                borderlessCheckBox.Text = translatedText;
        }
    }
}
