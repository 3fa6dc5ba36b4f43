/*
 * Plays WAV files one at a time on a dedicated below-normal-priority background thread, so callers
 * never wait for audio. PlayAsync and TryPlay put requests into a bounded queue, and PlaybackLoop
 * takes them off in order. For each request, PlayCore reads the file bytes once through
 * LoadWaveData, caches them, plays them synchronously and can pause afterwards. The shared
 * pendingOrPlaying counter lets TryPlay start a sound only when the player is idle. Dispose
 * refuses new requests, but queued ones still play before the loop ends.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Threading;
using System.Threading.Tasks;

namespace Norvelin.Viewer3D.Debugging
{
    internal sealed class BackgroundWavePlayer : IDisposable
    {
        private sealed class PlaybackRequest
        {
            public string FileName;
            public TaskCompletionSource<bool> Completion;

            public PlaybackRequest(string fileName, TaskCompletionSource<bool> completion)
            {
                FileName = fileName;
                Completion = completion;
            }
        }

        /// <summary>
        /// The capacity of 64 bounds the queue; once it is full, TryAdd returns false and the
        /// request is refused instead of blocking the caller.
        /// </summary>
        private readonly BlockingCollection<PlaybackRequest> requests =
            new BlockingCollection<PlaybackRequest>(64);
        /// <summary>
        /// An empty array here marks a file that failed to load, and it stays cached, so that file
        /// is not read again.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte[]> waveCache =
            new ConcurrentDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly string contentDirectory;
        private readonly int cooldownMilliseconds;
        private readonly Thread playbackThread;
        /// <summary>
        /// Incremented when a request is queued and decremented by the playback thread after that
        /// request finishes.
        /// </summary>
        private int pendingOrPlaying;
        private int disposed;

        public BackgroundWavePlayer(string contentDirectory, string threadName, int cooldownMilliseconds = 0)
        {
            this.contentDirectory = contentDirectory;
            this.cooldownMilliseconds = Math.Max(0, cooldownMilliseconds);
            playbackThread = new Thread(PlaybackLoop)
            {
                IsBackground = true,
                Priority = ThreadPriority.BelowNormal,
                Name = threadName
            };
            playbackThread.Start();
        }

        public Task PlayAsync(string filename)
        {
            TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>(
                TaskCreationOptions.RunContinuationsAsynchronously);

            if (Volatile.Read(ref disposed) != 0)
            {
                completion.TrySetResult(false);
                return completion.Task;
            }

            // Counting before TryAdd means the playback thread cannot decrement for this request
            // before it has been counted.
            Interlocked.Increment(ref pendingOrPlaying);
            try
            {
                // TryAdd returns false when 64 requests are waiting and throws
                // InvalidOperationException after Dispose has called CompleteAdding; either way
                // the count is undone and the task resolves false.
                if (!requests.TryAdd(new PlaybackRequest(filename, completion)))
                {
                    Interlocked.Decrement(ref pendingOrPlaying);
                    completion.TrySetResult(false);
                }
            }
            catch (InvalidOperationException)
            {
                Interlocked.Decrement(ref pendingOrPlaying);
                completion.TrySetResult(false);
            }

            return completion.Task;
        }

        public bool TryPlay(string filename)
        {
            if (Volatile.Read(ref disposed) != 0)
                return false;

            // The player is claimed only when the counter is exactly zero, so any call made while
            // something is queued or playing is dropped.
            if (Interlocked.CompareExchange(ref pendingOrPlaying, 1, 0) != 0)
                return false;

            try
            {
                if (!requests.TryAdd(new PlaybackRequest(filename, null)))
                {
                    Interlocked.Exchange(ref pendingOrPlaying, 0);
                    return false;
                }

                return true;
            }
            catch (InvalidOperationException)
            {
                Interlocked.Exchange(ref pendingOrPlaying, 0);
                return false;
            }
        }

        private void PlaybackLoop()
        {
            foreach (PlaybackRequest request in requests.GetConsumingEnumerable())
            {
                try
                {
                    PlayCore(request.FileName);
                }
                catch (Exception error)
                {
                    Trace.TraceWarning("后台播音文件 '{0}' 播放失败：{1}", request.FileName, error.Message);
                }
                finally
                {
                    // Resolves true once the request has been handled, even when loading or
                    // playing failed and was only traced.
                    request.Completion?.TrySetResult(true);
                    Interlocked.Decrement(ref pendingOrPlaying);
                }
            }
        }

        private void PlayCore(string filename)
        {
            byte[] wave = waveCache.GetOrAdd(filename, LoadWaveData);
            if (wave.Length == 0)
                return;

            using (MemoryStream stream = new MemoryStream(wave, false))
            using (SoundPlayer player = new SoundPlayer(stream))
            {
                player.Load();
                player.PlaySync();
            }

            if (cooldownMilliseconds > 0)
                Thread.Sleep(cooldownMilliseconds);
        }

        private byte[] LoadWaveData(string filename)
        {
            try
            {
                // A name with no extension gets ".wav" appended, so "alert" becomes "alert.wav",
                // and a relative path is combined with contentDirectory.
                string relativeFileName = Path.GetExtension(filename).Length == 0 ? filename + ".wav" : filename;
                string path = Path.IsPathRooted(relativeFileName) ? relativeFileName : Path.Combine(contentDirectory, relativeFileName);
                return File.ReadAllBytes(path);
            }
            catch (Exception error)
            {
                Trace.TraceWarning("后台播音文件 '{0}' 读取失败：{1}", filename, error.Message);
                return new byte[0];
            }
        }

        public void Dispose()
        {
            // Exchange makes repeated calls do nothing more.
            if (Interlocked.Exchange(ref disposed, 1) == 0)
                requests.CompleteAdding();
        }
    }
}
