/*
 * Gives the activity editor's dialogs one look in both WPF and Windows Forms. WPF windows get
 * their font, background and pixel snapping from Apply(Window), and CreateInfoBox builds bordered
 * hint panels from the shared brushes. For Windows Forms, Apply(Form) styles the form itself and
 * then walks its control tree, restyling buttons and subscribing to ControlAdded so that controls
 * added later are styled too. StyleInfoLabel turns a label into a bordered, wrapping hint panel
 * whose height is recomputed whenever its text, its parent or the parent's size changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using sd = System.Drawing;
using swm = System.Windows.Media;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using Control = System.Windows.Forms.Control;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    /// <summary>
    /// Shared look for the activity editor's WPF and Windows Forms dialogs. The brushes are static,
    /// so every window uses the same instances. They are made when first read and kept as objects,
    /// so the Windows Forms helpers load no WPF.
    /// </summary>
    internal static class ActivityEditorVisualStyle
    {
        private static object borderBrush, windowBackground, infoBackground;
        /// <summary>
        /// Each getter fills its field on first read and returns that same brush on every later
        /// read.
        /// </summary>
        internal static swm.Brush BorderBrush { get { return (swm.Brush)(borderBrush ?? (borderBrush = new swm.SolidColorBrush(swm.Color.FromRgb(190, 190, 190)))); } }
        internal static swm.Brush WindowBackground { get { return (swm.Brush)(windowBackground ?? (windowBackground = new swm.SolidColorBrush(swm.Color.FromRgb(250, 250, 250)))); } }
        internal static swm.Brush InfoBackground { get { return (swm.Brush)(infoBackground ?? (infoBackground = new swm.SolidColorBrush(swm.Color.FromRgb(255, 253, 245)))); } }

        /// <summary>
        /// A null window is ignored; otherwise the window gets Segoe UI at 12, the shared
        /// background brush and device-pixel snapping.
        /// </summary>
        internal static void Apply(Window window)
        {
            if (window == null) return;
            window.FontFamily = new swm.FontFamily("Segoe UI");
            window.FontSize = 12;
            window.Background = WindowBackground;
            window.UseLayoutRounding = true;
            window.SnapsToDevicePixels = true;
            window.ShowInTaskbar = true;
        }

        /// <summary>
        /// Null text is shown as empty; the bottom margin of 10 separates the box from whatever
        /// follows it in a stack.
        /// </summary>
        internal static Border CreateInfoBox(string text)
        {
            return new Border
            {
                BorderBrush = BorderBrush,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(3),
                Background = InfoBackground,
                Padding = new Thickness(9),
                Margin = new Thickness(0, 0, 0, 10),
                Child = new TextBlock { Text = text ?? string.Empty, TextWrapping = TextWrapping.Wrap },
            };
        }

        /// <summary>
        /// The background uses the same 250,250,250 value as WindowBackground, written as a
        /// System.Drawing colour for Windows Forms.
        /// </summary>
        internal static void Apply(Form form)
        {
            if (form == null) return;
            form.Font = new sd.Font("Segoe UI", 9f);
            form.BackColor = sd.Color.FromArgb(250, 250, 250);
            form.ShowInTaskbar = true;
            // Tracking starts at the form, so buttons already on it are styled now and controls
            // added later are caught through ControlAdded.
            TrackWinFormsControl(form);
            // Any exception while reading the executable's icon is swallowed, and the form keeps
            // the icon it already had.
            try
            {
                sd.Icon icon = sd.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                if (icon != null) form.Icon = icon;
            }
            catch { }
        }

        /// <summary>
        /// Styles the control, subscribes to its ControlAdded, then recurses into each child, so a
        /// whole nested tree is covered.
        /// </summary>
        private static void TrackWinFormsControl(Control control)
        {
            if (control == null) return;
            StyleWinFormsControl(control);
            control.ControlAdded += WinFormsControlAdded;
            foreach (Control child in control.Controls)
                TrackWinFormsControl(child);
        }

        /// <summary>
        /// A control added at run time is tracked along with its own children, so a panel full of
        /// buttons added later is styled as well.
        /// </summary>
        private static void WinFormsControlAdded(object sender, ControlEventArgs e)
        {
            TrackWinFormsControl(e.Control);
        }

        /// <summary>
        /// Only buttons change: flat style with a grey one-pixel border and a near-white face;
        /// every other control is left as it is.
        /// </summary>
        private static void StyleWinFormsControl(Control control)
        {
            Button button = control as Button;
            if (button == null) return;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 1;
            button.FlatAppearance.BorderColor = sd.Color.FromArgb(150, 150, 150);
            button.BackColor = sd.Color.FromArgb(248, 248, 248);
            button.UseVisualStyleBackColor = false;
        }

        /// <summary>
        /// The back colour 255,253,245 matches InfoBackground. AutoSize is off and the label is
        /// docked to the top, so FitInfoLabel alone decides its size.
        /// </summary>
        internal static void StyleInfoLabel(System.Windows.Forms.Label label)
        {
            if (label == null) return;
            label.ForeColor = sd.SystemColors.ControlText;
            label.BackColor = sd.Color.FromArgb(255, 253, 245);
            label.BorderStyle = BorderStyle.FixedSingle;
            label.Padding = new System.Windows.Forms.Padding(9);
            label.AutoSize = false;
            label.Dock = DockStyle.Top;
            label.MaximumSize = sd.Size.Empty;
            // When the label moves to a parent, that parent's resizes are hooked and the label is
            // fitted at once; a text change refits it.
            label.ParentChanged += delegate { HookInfoLabelParent(label); FitInfoLabel(label); };
            label.TextChanged += delegate { FitInfoLabel(label); };
        }

        private static void HookInfoLabelParent(System.Windows.Forms.Label label)
        {
            if (label == null || label.Parent == null) return;
            // Removing the handler before adding it keeps one subscription even if the label is
            // attached to the same parent more than once.
            label.Parent.SizeChanged -= InfoLabelParentSizeChanged;
            label.Parent.SizeChanged += InfoLabelParentSizeChanged;
        }

        /// <summary>
        /// One handler serves every parent, so it finds hint labels by what StyleInfoLabel sets: a
        /// single-line border and a left padding of 9.
        /// </summary>
        private static void InfoLabelParentSizeChanged(object sender, System.EventArgs e)
        {
            Control parent = sender as Control;
            if (parent == null) return;
            foreach (Control child in parent.Controls)
            {
                System.Windows.Forms.Label label = child as System.Windows.Forms.Label;
                if (label != null && label.BorderStyle == BorderStyle.FixedSingle && label.Padding.Left == 9)
                    FitInfoLabel(label);
            }
        }

        /// <summary>
        /// Worked example: a parent with client width 400 and horizontal padding 20, and a label
        /// margin of 6, gives an available width of 374 and a content width of 374 - 18 - 2 = 354.
        /// The text is measured with word wrapping at that width, and the height becomes the text
        /// height plus 18 of padding plus 2 for the one-pixel border on each side. The floors of 80
        /// and 40 keep the measuring width positive when the parent is very small.
        /// </summary>
        private static void FitInfoLabel(System.Windows.Forms.Label label)
        {
            if (label == null || label.Parent == null) return;
            int availableWidth = System.Math.Max(80, label.Parent.ClientSize.Width - label.Parent.Padding.Horizontal - label.Margin.Horizontal);
            int contentWidth = System.Math.Max(40, availableWidth - label.Padding.Horizontal - 2);
            sd.Size textSize = System.Windows.Forms.TextRenderer.MeasureText(
                label.Text ?? string.Empty,
                label.Font,
                new sd.Size(contentWidth, int.MaxValue),
                System.Windows.Forms.TextFormatFlags.WordBreak | System.Windows.Forms.TextFormatFlags.TextBoxControl);
            label.Width = availableWidth;
            label.Height = textSize.Height + label.Padding.Vertical + 2;
        }
    }
}
