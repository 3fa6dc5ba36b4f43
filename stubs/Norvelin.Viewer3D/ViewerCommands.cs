// Stands in for the viewer's commands bound to keys: the cab and outside views, the timetable
// autopilot toggle and the CTCS-3 driver display of the player train.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Norvelin.Viewer3D.AN;
using Norvelin.Viewer3D.Debugging;

namespace Norvelin.Viewer3D
{
    public static class ViewerCommands
    {
        public static readonly Dictionary<Keys, Action<Viewer>> Commands = new Dictionary<Keys, Action<Viewer>>
        {
            { Keys.D1, viewer => viewer.Camera.Style = Camera.Styles.Cab },
            { Keys.D2, viewer => viewer.Camera.Style = Camera.Styles.External },
            // Outside timetable mode there is nothing to fall back to: the stand-in's trains drive themselves.
            { Keys.A, viewer => ANTimetableAutopilotController.TryHandleToggle(viewer) },
            { Keys.F9, OpenCTCS3 },
        };

        public static void Run(Viewer viewer, Keys keys)
        {
            Action<Viewer> command;
            if (Commands.TryGetValue(keys, out command))
                command(viewer);
        }

        /// <summary>Opens the display once; it closes with the viewer's window.</summary>
        static void OpenCTCS3(Viewer viewer)
        {
            if (viewer.CTCS3 != null || viewer.PlayerLocomotive == null)
                return;
            try
            {
                viewer.CTCS3 = new CTCS3_300S(viewer);
            }
            catch (MissingMethodException error)
            {
                // Mono's Windows Forms lack Control.DeviceDpi, which the display sizes itself by.
                viewer.Simulator.Confirmer.Warning(error.Message);
                return;
            }
            viewer.CTCS3.Show();
            viewer.Game.FormClosed += (sender, e) => { viewer.CTCS3.Shutdown(); viewer.CTCS3.Close(); };
        }
    }
}
