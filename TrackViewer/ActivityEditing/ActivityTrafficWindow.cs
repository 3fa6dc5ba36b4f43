/*
 * A WinForms window over the activity editor controller. It shows the traffic ID in an editable
 * box and lists the AI trains by their display names. Edit and Remove pass the list's selected
 * index to the controller, while Add only asks the controller to start a new service. The list and
 * the ID box are rebuilt from the controller when the window opens, each time it is activated
 * again, and after a removal, keeping the earlier selection where it still fits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// The AI traffic manager: the activity's traffic ID and its AI trains. List positions are
    /// passed to the controller as indices, so the list order must match GetTrafficServicesForUi.
    /// </summary>
    internal sealed class ActivityTrafficWindow : Form
    {
        private readonly ActivityEditorController controller;
        private readonly TextBox trafficIdBox;
        private readonly ListBox list;
        private readonly Button editButton, removeButton;

        public ActivityTrafficWindow(ActivityEditorController controller)
        {
            // The controller is checked first because the constructor reads the traffic ID and the
            // service list from it before returning.
            if (controller == null) { throw new ArgumentNullException("controller"); }
            this.controller = controller;
            Text = TrackViewer.catalog.GetString("Activity Editor - AI traffic");
            ClientSize = new Size(700, 360);
            MinimumSize = new Size(560, 280);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // The default look: ActivityEditorVisualStyle holds WPF brushes, which stop it loading where WPF is missing.

            Label help = new Label { ForeColor = SystemColors.GrayText,
                Dock = DockStyle.Top, Height = 40, Padding = new Padding(10, 8, 10, 0),
                Text = TrackViewer.catalog.GetString("Each AI train has its own .srv and .pat. All AI services in this activity are written to one .trf file and also to Traffic_Definition in the .act file.")
            };
            FlowLayoutPanel idRow = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 4, 6, 4) };
            idRow.Controls.Add(new Label { Text = TrackViewer.catalog.GetString("Traffic ID (.trf):"), AutoSize = true, Margin = new Padding(3, 8, 3, 0) });
            trafficIdBox = new TextBox { Width = 260, Text = controller.GetTrafficIdForUi() };
            idRow.Controls.Add(trafficIdBox);
            Button applyButton = new Button { Text = TrackViewer.catalog.GetString("Apply"), AutoSize = true };
            // A refused ID gives back the one in force.
            applyButton.Click += delegate { if (!this.controller.TrySetTrafficId(trafficIdBox.Text)) { trafficIdBox.Text = this.controller.GetTrafficIdForUi(); } };
            idRow.Controls.Add(applyButton);

            list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };
            list.SelectedIndexChanged += delegate { UpdateButtons(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, Padding = new Padding(6, 6, 6, 8) };
            // Adding or editing a train goes on in the map, so this window refreshes when it is
            // activated again.
            ActivityEventWindow.AddButton(buttons, "Add AI train...", delegate { this.controller.BeginNewTrafficService(); });
            editButton = ActivityEventWindow.AddButton(buttons, "Edit AI train...", delegate { this.controller.BeginEditTrafficService(list.SelectedIndex); });
            removeButton = ActivityEventWindow.AddButton(buttons, "Remove", RemoveButton_Click);
            ActivityEventWindow.AddButton(buttons, "Close", delegate { Close(); });

            // WinForms lays out docking from the last added control back to the first, so buttons
            // take the bottom, help the top, idRow goes below help, and the list, added first,
            // fills what remains.
            Controls.Add(list);
            Controls.Add(idRow);
            Controls.Add(help);
            Controls.Add(buttons);
            Activated += delegate { RefreshServices(); };
            RefreshServices();
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            ActivityTrafficService service = controller.GetTrafficServiceForUi(list.SelectedIndex);
            // A null service ends the click without asking anything.
            if (service == null) { return; }
            if (MessageBox.Show(this, TrackViewer.catalog.GetString("Remove AI train '") + service.ServiceId +
                TrackViewer.catalog.GetString("'?\n\nThe editor will remove its Traffic entry and also its own .srv and .pat files."),
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                controller.DeleteTrafficService(list.SelectedIndex);
                // The list is refreshed at once instead of waiting for the next activation.
                RefreshServices();
            }
        }

        private void RefreshServices()
        {
            // Read before Clear, because clearing the items resets the selection to -1.
            int selected = list.SelectedIndex;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (ActivityTrafficService service in controller.GetTrafficServicesForUi())
                list.Items.Add(service == null ? "?" : service.ListDisplayName);
            list.EndUpdate();
            if (list.Items.Count > 0)
                list.SelectedIndex = Math.Max(0, Math.Min(selected, list.Items.Count - 1));
            // While the box has focus it is left alone, so an ID still being typed is not
            // overwritten by a refresh on activation.
            if (!trafficIdBox.Focused)
                trafficIdBox.Text = controller.GetTrafficIdForUi();
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Both actions need a valid list index, so they are enabled only while a row is
            // selected.
            editButton.Enabled = removeButton.Enabled = list.SelectedIndex >= 0;
        }
    }
}
