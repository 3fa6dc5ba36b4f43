/*
 * Polls the shared MPManager.OLEvents list under its lock and treats the newest entry as a pending
 * command. It does so only when the list length changed since the last poll, and the entry holds
 * the command marker and the user name but not the exclusion marker.
 */
using Norvelin.MultiPlayer;

namespace Norvelin.Viewer3D.Debugging
{
    // Detects new dispatcher orders by monitoring the existing MultiPlayer
    // OLEvents list.
    internal sealed class CIROperationalEventMonitor
    {
        private int lastEventCount;

        public bool TryGetPendingCommand(string userName, out string command)
        {
            command = null;
            string entry = null;
            lock (MPManager.OLEventsSync)
            {
                // Only the last entry is checked, so several events arriving between polls yield
                // just the newest one, and a list that shrank also counts as a change.
                if (MPManager.OLEvents.Count != lastEventCount &&
                    MPManager.OLEvents.Count > 0)
                    entry = MPManager.OLEvents[MPManager.OLEvents.Count - 1];
                lastEventCount = MPManager.OLEvents.Count;
            }

            if (string.IsNullOrEmpty(entry) ||
                entry.IndexOf("已签收", System.StringComparison.Ordinal) >= 0 ||
                entry.IndexOf("调令", System.StringComparison.Ordinal) < 0 ||
                entry.IndexOf(userName, System.StringComparison.Ordinal) < 0)
                return false;

            int index = entry.IndexOf("调令", System.StringComparison.Ordinal);
            if (index < 0)
                return false;

            // The returned command starts at the first command marker and keeps everything after
            // it, dropping any prefix.
            command = entry.Substring(index);
            return true;
        }
    }
}
