using System;
using System.Linq;
using System.Windows.Forms;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal static class ActivityEventWindowPlacement
    {
        /// <summary>
        /// Centres the window on the working area of the screen that shows the event manager (or
        /// the window itself when no event manager is open), kept inside that area.
        /// </summary>
        public static void CenterOnEventManagerWorkingArea(Form form)
        {
            if (form == null || form.IsDisposed)
                return;
            Form manager = Application.OpenForms.OfType<ActivityEventWindow>().FirstOrDefault();
            System.Drawing.Rectangle area = Screen.FromControl(manager ?? form).WorkingArea;
            form.Location = new System.Drawing.Point(
                area.Left + Math.Max(0, (area.Width - form.Width) / 2),
                area.Top + Math.Max(0, (area.Height - form.Height) / 2));
        }
    }
}
