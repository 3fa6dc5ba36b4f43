/*
 * Loads vehicle pictures for consist display on one background thread and keeps them in a small
 * in-memory cache, keyed case-insensitively by vehicle file path. Get and PreloadAsync answer from
 * the cache or the failure set under one lock. Otherwise they queue a Request through
 * EnqueueLocked, which starts the worker when none is running. The worker takes the newest request
 * first and tries a cached PNG before rendering a bitmap. It then records the result and fires
 * every ready callback and completion task attached to that request. Shared collections and
 * counters are touched only while Sync is held.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Media;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    // Bounded EVOLUTION renderer with its own low-priority worker thread; a full screen redraw cannot
    // dispatch another wagon render.
    internal static class ConsistVehiclePictureQueue
    {
        /// <summary>
        /// One queued load per vehicle file; callers asking for the same file while it is pending
        /// attach their callbacks and tasks here instead of queuing again.
        /// </summary>
        private sealed class Request
        {
            internal string Key;
            internal readonly List<Action> Ready = new List<Action>();
            internal readonly List<System.Threading.Tasks.TaskCompletionSource<bool>> Done =
                new List<System.Threading.Tasks.TaskCompletionSource<bool>>();
        }

        private sealed class Cached
        {
            internal ImageSource Image;
            /// <summary>
            /// Value of the shared tick counter at last use; the smallest value marks the entry
            /// evicted first.
            /// </summary>
            internal long Tick;
        }

        private static readonly object Sync = new object();

        private static readonly Dictionary<string, Cached> Pictures =
            new Dictionary<string, Cached>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Files whose picture could not be produced; nothing in this class removes entries, so a
        /// failure is remembered for as long as the process runs.
        /// </summary>
        private static readonly HashSet<string> Missing =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Holds a request from enqueue until the worker finishes it, including while it is being
        /// rendered, so a repeat call during rendering joins that request rather than starting
        /// another.
        /// </summary>
        private static readonly Dictionary<string, Request> Pending =
            new Dictionary<string, Request>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Order of pending work: new and re-requested files go to the end, and the worker takes
        /// from the end.
        /// </summary>
        private static readonly LinkedList<Request> Waiting = new LinkedList<Request>();
        private const int MaxMemoryPictures = 64;
        private const int MaxWaiting = 80;
        private static bool running;
        /// <summary>
        /// Incremented on each cache hit and each insert, giving a recency order for eviction.
        /// </summary>
        private static long tick;

        internal static System.Threading.Tasks.Task<bool> PreloadAsync(string vehicleFile)
        {
            if (string.IsNullOrWhiteSpace(vehicleFile))
                return System.Threading.Tasks.Task.FromResult(false);

            // Continuations run asynchronously, so completing the task from the worker does not
            // run awaiting code inline on that thread.
            System.Threading.Tasks.TaskCompletionSource<bool> task =
                new System.Threading.Tasks.TaskCompletionSource<bool>(
                    System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously);
            lock (Sync)
            {
                if (Pictures.ContainsKey(vehicleFile))
                    return System.Threading.Tasks.Task.FromResult(true);
                if (Missing.Contains(vehicleFile))
                    return System.Threading.Tasks.Task.FromResult(false);
                // The task is attached inside the lock, so the worker cannot finish the request
                // between enqueue and attachment.
                Request request = EnqueueLocked(vehicleFile);
                request.Done.Add(task);
            }
            return task.Task;
        }

        internal static ImageSource Get(string vehicleFile, Action ready)
        {
            if (string.IsNullOrWhiteSpace(vehicleFile))
                return null;

            lock (Sync)
            {
                Cached cached;
                if (Pictures.TryGetValue(vehicleFile, out cached))
                {
                    // Refreshes recency so pictures still being drawn survive eviction.
                    cached.Tick = ++tick;
                    return cached.Image;
                }

                // A failed extraction should not be retried for every redraw or focus change.
                if (Missing.Contains(vehicleFile))
                    return null;

                Request request = EnqueueLocked(vehicleFile);
                // The same delegate is stored once, so repeated redraws do not multiply
                // notifications.
                if (ready != null && !request.Ready.Contains(ready))
                    request.Ready.Add(ready);
                // The caller gets null now; its ready callback runs once the load finishes,
                // whether it succeeded or failed.
                return null;
            }
        }

        /// <summary>
        /// Must be called with Sync held; returns the existing or new request for the file.
        /// </summary>
        private static Request EnqueueLocked(string vehicleFile)
        {
            Request request;
            if (!Pending.TryGetValue(vehicleFile, out request))
            {
                // With 80 distinct files queued, the 81st drops the oldest one; its tasks complete
                // with false and its callbacks run on the thread pool, outside the lock.
                if (Waiting.Count >= MaxWaiting)
                {
                    Request removed = Waiting.First.Value;
                    Waiting.RemoveFirst();
                    Pending.Remove(removed.Key);
                    foreach (var waiter in removed.Done)
                        waiter.TrySetResult(false);
                    if (removed.Ready.Count > 0)
                    {
                        List<Action> callbacks = new List<Action>(removed.Ready);
                        System.Threading.ThreadPool.QueueUserWorkItem(_ => NotifyCallbacks(callbacks));
                    }
                }
                request = new Request { Key = vehicleFile };
                Pending.Add(vehicleFile, request);
                Waiting.AddLast(request);
            }
            else
            {
                // Focus changes can requeue the same vehicle repeatedly. Keep one slot and move it
                // to the current front instead of filling the queue with stale duplicates.
                var node = Waiting.Find(request);
                // Null when the worker has already taken the request off the list; it is then
                // being rendered and the caller simply joins it.
                if (node != null)
                {
                    Waiting.Remove(node);
                    Waiting.AddLast(request);
                }
            }
            // One low-priority worker completes the newest visible wagons without starving
            // normal background-thread pool jobs.
            if (!running)
            {
                // Set under the lock and cleared by the worker under the same lock only when the
                // queue is empty, so at most one worker runs at a time.
                running = true;
                new System.Threading.Thread(Work)
                {
                    IsBackground = true,
                    Priority = System.Threading.ThreadPriority.BelowNormal,
                    Name = "Evolution consist pictures"
                }.Start();
            }
            return request;
        }

        private static void NotifyCallbacks(IEnumerable<Action> callbacks)
        {
            foreach (var callback in callbacks)
            {
                try { callback(); }
                catch (Exception exception) when (!(exception is OutOfMemoryException))
                {
                    // A failing callback is logged and the remaining ones still run; out-of-memory
                    // is not caught.
                    Trace.TraceWarning("Picture update: {0}", exception.Message);
                }
            }
        }

        private static void Work()
        {
            for (;;)
            {
                Request request;
                lock (Sync)
                {
                    if (Waiting.Count == 0)
                    {
                        running = false;
                        break;
                    }
                    // Populate the wagon the user is currently looking at before old queued work.
                    request = Waiting.Last.Value;
                    Waiting.RemoveLast();
                }

                ImageSource picture = null;
                try
                {
                    // Any exception while reading metadata or rendering leaves picture null, so
                    // the file is added to Missing below.
                    EvolutionVehiclePictures.VehicleModel model = ReadVehicleModel(request.Key);
                    if (model != null)
                    {
                        // Prefer a previously cached PNG image before rendering.
                        string cachedPng = EvolutionVehiclePictures.FindCachedPng(model);
                        if (cachedPng != null)
                        {
                            try
                            {
                                using (var stream = new System.IO.FileStream(cachedPng,
                                    System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                                {
                                    // OnLoad reads all pixels before the stream is disposed, and
                                    // Freeze lets the frame be used from the UI thread.
                                    var decoder = new System.Windows.Media.Imaging.PngBitmapDecoder(stream,
                                        System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
                                        System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                                    var frame = decoder.Frames[0];
                                    frame.Freeze();
                                    picture = frame;
                                }
                            }
                            catch (Exception exception) when (!(exception is OutOfMemoryException))
                            {
                                Trace.TraceWarning("Cached vehicle PNG {0}: {1}", cachedPng, exception.Message);
                            }
                        }
                        // Reached when no cached PNG exists or decoding it failed.
                        if (picture == null)
                        {
                            using (System.Drawing.Bitmap bitmap = EvolutionVehiclePictures.Get(model))
                            {
                                if (bitmap != null)
                                    picture = ToFrozenImage(bitmap);
                            }
                        }
                    }
                }
                catch (Exception exception) when (!(exception is OutOfMemoryException))
                {
                    Trace.TraceWarning("Consist picture {0}: {1}", request.Key, exception.Message);
                }

                List<Action> callbacks;
                List<System.Threading.Tasks.TaskCompletionSource<bool>> done;
                lock (Sync)
                {
                    Pending.Remove(request.Key);
                    if (picture == null) Missing.Add(request.Key);
                    else
                    {
                        // With 64 pictures held, inserting a 65th scans every entry and removes
                        // the one with the smallest tick; the new entry has the largest tick, so
                        // it is never the one removed.
                        Pictures[request.Key] = new Cached { Image = picture, Tick = ++tick };
                        // Keep a modest bounded working set; evict the least recently used picture.
                        if (Pictures.Count > MaxMemoryPictures)
                        {
                            string oldest = null;
                            long oldestTick = long.MaxValue;
                            foreach (var item in Pictures)
                                if (item.Value.Tick < oldestTick)
                                { oldestTick = item.Value.Tick; oldest = item.Key; }
                            if (oldest != null) Pictures.Remove(oldest);
                        }
                    }
                    // Lists are copied under the lock, and tasks and callbacks are completed after
                    // releasing it so callback code does not hold up other callers.
                    callbacks = new List<Action>(request.Ready);
                    done = new List<System.Threading.Tasks.TaskCompletionSource<bool>>(request.Done);
                }
                foreach (var waiter in done)
                    waiter.TrySetResult(picture != null);
                NotifyCallbacks(callbacks);
            }
        }

        private static EvolutionVehiclePictures.VehicleModel ReadVehicleModel(string vehicleFile)
        {
            ConsistVehicleMetadata.Vehicle metadata = ConsistVehicleMetadata.Read(vehicleFile, true);
            return metadata == null ? null : metadata.ToPictureModel();
        }

        // Once frozen in the worker, WPF can retain and share the image on the UI thread safely.
        private static ImageSource ToFrozenImage(Bitmap bitmap)
        {
            // LockBits with Format32bppArgb yields bytes in blue, green, red, alpha order in
            // memory, which matches Bgra32 below; the buffer length is Stride times Height.
            var bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            var data = bitmap.LockBits(bounds,
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                var source = System.Windows.Media.Imaging.BitmapSource.Create(
                    bitmap.Width, bitmap.Height, 96, 96,
                    System.Windows.Media.PixelFormats.Bgra32, null,
                    data.Scan0, data.Stride * bitmap.Height, data.Stride);
                // BitmapSource.Create copies the pixels, so the bits can be unlocked in finally
                // once it returns.
                source.Freeze();
                return source;
            }
            finally { bitmap.UnlockBits(data); }
        }
    }
}
