/*
 * Wraps a BackgroundWavePlayer rooted at the CIR folder under the application's Content directory,
 * forwarding playback and disposal to it.
 */
using System.Windows.Forms;
using System.Threading.Tasks;
using System;

namespace Norvelin.Viewer3D.Debugging
{
    // Plays CIR prompt WAV files without blocking the simulation/UI flow.
    internal sealed class CIRSoundPlayer : IDisposable
    {
        public CIRSoundPlayer()
        {
            string contentDir = System.IO.Path.Combine(Application.StartupPath, "Content", "CIR");
            player = new BackgroundWavePlayer(contentDir, "CIR audio", 0);
        }

        public async Task PlayAsync(string filename)
        {
            // ConfigureAwait(true) resumes on the captured context, so a caller on the UI thread
            // continues there after playback.
            await player.PlayAsync(filename).ConfigureAwait(true);
        }

        private readonly BackgroundWavePlayer player;

        public void Dispose()
        {
            player.Dispose();
        }
    }
}
