using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace NORVELIN.Evolution
{
    internal static class EVGlobalStartupSplash
    {
        /// <summary>Shows a small window with the title while work runs on the thread pool; returns its result or rethrows its exception.</summary>
        internal static T Run<T>(Icon icon, string title, Func<T> work)
        {
            var task = Task.Run(work);
            using (var splash = new Form { Icon = icon, Text = title, ClientSize = new Size(320, 60), ControlBox = false,
                FormBorderStyle = FormBorderStyle.FixedDialog, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen })
            {
                splash.Controls.Add(new Label { Text = title, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                // The window closes itself once the work ends, however it ends.
                splash.Shown += async (_, __) =>
                {
                    try { await task; }
                    catch { }
                    splash.Close();
                };
                splash.ShowDialog();
            }
            return task.GetAwaiter().GetResult();
        }
    }
}
