/*
 * Builds summaries of train consists for activity editing. GetConsists scans the route's
 * TRAINS/CONSISTS folder for .con files, and Load parses each one. FromTrainCfg then resolves
 * every wagon to its .eng or .wag file and reads that file's width and length. Two static
 * dictionaries, each guarded by its own lock, cache results by path, and an entry is reused only
 * while the file's last-write time and length are unchanged. The per-folder consist cache is
 * replaced whole on every GetConsists call, while vehicle sizes are cached once for the whole
 * process across all folders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NORVELIN.Menu;
using Norvelin.Formats.Msts;
using Norvelin.Parsers.Msts;

namespace NORVELIN.TrackViewer.ActivityEditing
{
    internal sealed class ActivityConsistInfo
    {
        /// <summary>
        /// Guards ConsistCache. It is held only for a lookup or a swap, never while .con files are
        /// parsed.
        /// </summary>
        private static readonly object ConsistCacheLock = new object();
        /// <summary>
        /// Keyed by route folder path, compared case-insensitively.
        /// </summary>
        private static readonly Dictionary<string, ConsistCacheEntry> ConsistCache =
            new Dictionary<string, ConsistCacheEntry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Guards VehicleSizeCache, with the same short-hold pattern as ConsistCacheLock.
        /// </summary>
        private static readonly object VehicleSizeCacheLock = new object();
        /// <summary>
        /// Keyed by the full path of a resolved .eng or .wag file.
        /// </summary>
        private static readonly Dictionary<string, VehicleSizeCacheEntry> VehicleSizeCache =
            new Dictionary<string, VehicleSizeCacheEntry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stores one parse result together with the file stamp it came from. Failed reads are
        /// stored too, with HasDimensions false, so a file without a usable size block is not
        /// reparsed until its time or length changes.
        /// </summary>
        private sealed class VehicleSizeCacheEntry
        {
            public DateTime LastWriteTimeUtc;
            public long FileLength;
            public float WidthM;
            public float LengthM;
            public bool HasDimensions;
        }

        /// <summary>
        /// One parsed .con file together with the write time and length used to decide whether it
        /// can be reused.
        /// </summary>
        private sealed class ConsistCacheItem
        {
            internal DateTime LastWriteUtc;
            internal long Length;
            internal ActivityConsistInfo Consist;
        }

        /// <summary>
        /// Files maps each .con path to its item for reuse on the next scan. Items is the sorted
        /// result list from that scan.
        /// </summary>
        private sealed class ConsistCacheEntry
        {
            internal readonly Dictionary<string, ConsistCacheItem> Files =
                new Dictionary<string, ConsistCacheItem>(StringComparer.OrdinalIgnoreCase);
            internal List<ActivityConsistInfo> Items = new List<ActivityConsistInfo>();
        }

        /// <summary>
        /// Returns null, not an empty list, when no scan of this folder is cached. This lets
        /// callers tell "never scanned" apart from "scanned, nothing found". The list is a copy,
        /// but the consist objects inside it are shared with the cache.
        /// </summary>
        internal static List<ActivityConsistInfo> GetCachedConsists(Folder folder)
        {
            if (folder == null || String.IsNullOrWhiteSpace(folder.Path))
                return null;

            lock (ConsistCacheLock)
            {
                ConsistCacheEntry cached;
                if (!ConsistCache.TryGetValue(folder.Path, out cached))
                    return null;

                return new List<ActivityConsistInfo>(cached.Items);
            }
        }

        /// <summary>
        /// After removal, the next GetConsists finds no previous snapshot and reparses every .con
        /// file.
        /// </summary>
        internal static void InvalidateConsistCache(Folder folder)
        {
            if (folder == null || String.IsNullOrWhiteSpace(folder.Path))
                return;

            lock (ConsistCacheLock)
            {
                ConsistCache.Remove(folder.Path);
            }
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string FilePath { get; private set; }
        public List<ActivityVehicleInfo> Vehicles { get; private set; }
        /// <summary>
        /// Sum of LengthM over vehicles that have dimensions only. Vehicles without dimensions add
        /// nothing.
        /// </summary>
        public float TotalLengthM { get; private set; }
        /// <summary>
        /// Set as soon as any single vehicle lacks dimensions.
        /// </summary>
        public bool HasMissingDimensions { get; private set; }

        public int VehicleCount
        {
            get { return Vehicles == null ? 0 : Vehicles.Count; }
        }

        public string StatusText
        {
            get
            {
                if (!HasMissingDimensions)
                    return TrackViewer.catalog.GetString("OK");

                return TrackViewer.catalog.GetString("Missing dimensions");
            }
        }

        /// <summary>
        /// The format string goes through the catalog, so translations may reorder it. In English a
        /// result reads like "Name  [Id] | 3 cars | 54.2 m", with the missing-dimensions suffix
        /// appended when needed.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string missingText = HasMissingDimensions ? TrackViewer.catalog.GetString(" | DIMENSIONS MISSING") : String.Empty;
                return string.Format(CultureInfo.CurrentCulture,
                    TrackViewer.catalog.GetString("{0}  [{1}] | {2} cars | {3:0.0} m{4}"),
                    Name, Id, Vehicles.Count, TotalLengthM, missingText);
            }
        }

        /// <summary>
        /// Instances come only from FromTrainCfg, so Vehicles is never null.
        /// </summary>
        private ActivityConsistInfo()
        {
            Vehicles = new List<ActivityVehicleInfo>();
        }

        /// <summary>
        /// Never returns null. A missing folder or missing CONSISTS directory gives an empty list
        /// and leaves the cache untouched.
        /// </summary>
        public static List<ActivityConsistInfo> GetConsists(Folder folder)
        {
            List<ActivityConsistInfo> result = new List<ActivityConsistInfo>();
            if (folder == null || String.IsNullOrWhiteSpace(folder.Path))
                return result;

            string consistFolder = System.IO.Path.Combine(folder.Path, "TRAINS", "CONSISTS");
            if (!Directory.Exists(consistFolder))
                return result;

            string[] files = Directory.GetFiles(consistFolder, "*.con");
            // The sort fixes the order of the result list and of the cached Items.
            Array.Sort(files, StringComparer.CurrentCultureIgnoreCase);

            ConsistCacheEntry previousCache;
            // Only the previous snapshot is read under the lock, and parsing happens unlocked. Two
            // concurrent scans of the same folder each build their own cache, and the one that
            // stores last wins.
            lock (ConsistCacheLock)
            {
                ConsistCache.TryGetValue(folder.Path, out previousCache);
            }

            ConsistCacheEntry newCache = new ConsistCacheEntry();

            foreach (string filePath in files)
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(filePath);
                    DateTime lastWriteUtc = fileInfo.LastWriteTimeUtc;
                    long length = fileInfo.Length;

                    ConsistCacheItem cachedItem;
                    ActivityConsistInfo consist = null;

                    // Reuse requires the same path, the same write time and the same length. For
                    // example, a file edited within the same timestamp but changed in size is
                    // still reloaded.
                    if (previousCache != null
                        && previousCache.Files.TryGetValue(filePath, out cachedItem)
                        && cachedItem.LastWriteUtc == lastWriteUtc
                        && cachedItem.Length == length)
                    {
                        consist = cachedItem.Consist;
                    }
                    else
                    {
                        consist = Load(folder, filePath);
                    }

                    if (consist == null)
                        continue;

                    // Only successful loads enter the new cache. Files that threw, or that
                    // vanished since the last scan, drop out and are retried on the next call.
                    newCache.Files[filePath] = new ConsistCacheItem
                    {
                        LastWriteUtc = lastWriteUtc,
                        Length = length,
                        Consist = consist
                    };

                    result.Add(consist);
                }
                catch
                {
                    // Ignore malformed consists and keep the others usable.
                }
            }

            // Items is the very same list object as result, which is why the return below hands
            // out a copy.
            newCache.Items = result;

            lock (ConsistCacheLock)
            {
                ConsistCache[folder.Path] = newCache;
            }

            return new List<ActivityConsistInfo>(result);
        }

        /// <summary>
        /// Loads one consist by file name without the .con extension. It neither reads nor updates
        /// the consist cache, and any load failure yields null.
        /// </summary>
        public static ActivityConsistInfo TryLoad(Folder folder, string consistId)
        {
            if (folder == null || String.IsNullOrWhiteSpace(folder.Path) || String.IsNullOrWhiteSpace(consistId))
                return null;

            string filePath = System.IO.Path.Combine(folder.Path, "TRAINS", "CONSISTS", consistId + ".con");
            if (!File.Exists(filePath))
                return null;

            try
            {
                return Load(folder, filePath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Throws InvalidDataException when the file has no Train or TrainCfg. Id is always the
        /// file name, and Name is the trimmed consist name or, if that is blank, the file name.
        /// </summary>
        private static ActivityConsistInfo Load(Folder folder, string conFilePath)
        {
            ConsistFile consistFile = new ConsistFile(conFilePath);
            if (consistFile.Train == null || consistFile.Train.TrainCfg == null)
                throw new InvalidDataException(TrackViewer.catalog.GetString("Invalid consist: ") + conFilePath);

            string fileId = System.IO.Path.GetFileNameWithoutExtension(conFilePath);
            string displayName = String.IsNullOrWhiteSpace(consistFile.Name) ? fileId : consistFile.Name.Trim();
            return FromTrainCfg(folder, consistFile.Train.TrainCfg, fileId, displayName, conFilePath);
        }

        /// <summary>
        /// For a TrainCfg that does not come from a .con file. FilePath ends up empty.
        /// </summary>
        internal static ActivityConsistInfo FromTrainCfg(Folder folder, TrainCfg trainCfg, string id, string displayName)
        {
            return FromTrainCfg(folder, trainCfg, id, displayName, null);
        }

        /// <summary>
        /// Returns null only for a missing folder path or TrainCfg. Id and Name each fall back
        /// first to trainCfg.Name and then to "Static".
        /// </summary>
        private static ActivityConsistInfo FromTrainCfg(Folder folder, TrainCfg trainCfg, string id, string displayName, string sourceFile)
        {
            if (folder == null || String.IsNullOrWhiteSpace(folder.Path) || trainCfg == null)
                return null;

            ActivityConsistInfo result = new ActivityConsistInfo
            {
                Id = !String.IsNullOrWhiteSpace(id) ? id : (trainCfg.Name ?? "Static"),
                Name = !String.IsNullOrWhiteSpace(displayName) ? displayName : (trainCfg.Name ?? "Static"),
                FilePath = sourceFile ?? String.Empty
            };

            // With no wagon list the consist has zero vehicles, zero length and
            // HasMissingDimensions false.
            if (trainCfg.WagonList == null)
                return result;

            foreach (Wagon wagon in trainCfg.WagonList)
            {
                if (wagon == null)
                    continue;

                // An unresolved file leaves both sizes at zero, so that vehicle is marked as
                // missing dimensions.
                string wagonFile = ResolveVehicleFile(folder.Path, wagon);
                float rawWidthM = 0f;
                float rawLengthM = 0f;
                if (!String.IsNullOrEmpty(wagonFile))
                {
                    TryReadVehicleSizeCached(wagonFile, out rawWidthM, out rawLengthM);

                    // For servis1.eng, when either size read as zero or below, a 3.0 m width and
                    // 0.05 m length are used instead. ActivityVehicleInfo accepts any positive
                    // length for this file, so the vehicle counts as dimensioned and adds 0.05 m
                    // to the total.
                    if (IsService1EngineFile(wagonFile))
                    {
                        if (rawWidthM <= 0f || rawLengthM <= 0f)
                        {
                            rawWidthM = 3.0f;
                            rawLengthM = 0.05f;
                        }
                    }
                }

                ActivityVehicleInfo vehicle = new ActivityVehicleInfo(
                    wagon.Name,
                    wagon.Folder,
                    wagonFile,
                    wagon.IsEngine,
                    wagon.Flip,
                    wagon.UiD,
                    rawWidthM,
                    rawLengthM);

                result.Vehicles.Add(vehicle);

                if (vehicle.HasDimensions)
                {
                    result.TotalLengthM += vehicle.LengthM;
                }
                else
                {
                    result.HasMissingDimensions = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks three candidates in order and returns the first that exists, or null if none
        /// does. For an engine X in folder F the order is TRAINS/TRAINSET/F/OPENRAILSCZSK/X.eng,
        /// then .../F/OPENRAILS/X.eng, then .../F/X.eng. A null Folder or Name is treated as empty.
        /// </summary>
        private static string ResolveVehicleFile(string root, Wagon wagon)
        {
            if (wagon == null || String.IsNullOrWhiteSpace(root))
                return null;

            string extension = wagon.IsEngine ? ".eng" : ".wag";
            string folder = System.IO.Path.Combine(root, "TRAINS", "TRAINSET", wagon.Folder ?? String.Empty);

            string[] candidates = new string[]
            {
                System.IO.Path.Combine(folder, "OPENRAILSCZSK", (wagon.Name ?? String.Empty) + extension),
                System.IO.Path.Combine(folder, "OPENRAILS", (wagon.Name ?? String.Empty) + extension),
                System.IO.Path.Combine(folder, (wagon.Name ?? String.Empty) + extension)
            };

            foreach (string candidate in candidates)
            {
                if (File.Exists(candidate))
                    return candidate;
            }

            return null;
        }

        /// <summary>
        /// Compares the file name only, case-insensitively. It must stay in step with
        /// ActivityVehicleInfo.IsService1Engine.
        /// </summary>
        private static bool IsService1EngineFile(string filePath)
        {
            return !String.IsNullOrWhiteSpace(filePath)
                && String.Equals(System.IO.Path.GetFileName(filePath), "servis1.eng", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Stats the file first without holding the lock. A file that is missing or cannot be
        /// stat'ed returns false and is not cached. On a miss the parse runs unlocked, so two
        /// threads may parse the same file, but both store an equivalent entry.
        /// </summary>
        private static bool TryReadVehicleSizeCached(string filePath, out float widthM, out float lengthM)
        {
            widthM = 0f;
            lengthM = 0f;

            if (String.IsNullOrWhiteSpace(filePath))
                return false;

            DateTime lastWriteUtc;
            long length;

            try
            {
                FileInfo info = new FileInfo(filePath);
                if (!info.Exists)
                    return false;

                lastWriteUtc = info.LastWriteTimeUtc;
                length = info.Length;
            }
            catch
            {
                return false;
            }

            lock (VehicleSizeCacheLock)
            {
                VehicleSizeCacheEntry cached;
                if (VehicleSizeCache.TryGetValue(filePath, out cached)
                    && cached.LastWriteTimeUtc == lastWriteUtc
                    && cached.FileLength == length)
                {
                    widthM = cached.WidthM;
                    lengthM = cached.LengthM;
                    return cached.HasDimensions;
                }
            }

            // Even when this returns false, the out values may hold sizes that were read but fell
            // below the threshold, and those values are cached and passed on as they are.
            bool ok = TryReadVehicleSize(filePath, out widthM, out lengthM);

            lock (VehicleSizeCacheLock)
            {
                VehicleSizeCache[filePath] = new VehicleSizeCacheEntry
                {
                    LastWriteTimeUtc = lastWriteUtc,
                    FileLength = length,
                    WidthM = widthM,
                    LengthM = lengthM,
                    HasDimensions = ok
                };
            }

            return ok;
        }

        /// <summary>
        /// Scans STF items until the tree path "wagon(size" appears, then reads width, height and
        /// length in that order. It succeeds only when both width and length exceed 0.05 m. With no
        /// size block it returns false with zeros.
        /// </summary>
        private static bool TryReadVehicleSize(string filePath, out float widthM, out float lengthM)
        {
            widthM = 0f;
            lengthM = 0f;

            try
            {
                using (STFReader stf = new STFReader(filePath, true))
                {
                    while (!stf.Eof)
                    {
                        stf.ReadItem();
                        if (String.Equals(stf.Tree, "wagon(size", StringComparison.OrdinalIgnoreCase))
                        {
                            stf.MustMatch("(");
                            widthM = stf.ReadFloat(STFReader.UNITS.Distance, null);
                            stf.ReadFloat(STFReader.UNITS.Distance, null); // height
                            lengthM = stf.ReadFloat(STFReader.UNITS.Distance, null);
                            stf.SkipRestOfBlock();
                            // Uses the same 0.05 m threshold as ActivityVehicleInfo.HasDimensions
                            // for ordinary vehicles.
                            return widthM > 0.05f && lengthM > 0.05f;
                        }
                    }
                }
            }
            catch
            {
                // Resets the sizes so that values read before the exception are not reported.
                widthM = 0f;
                lengthM = 0f;
            }

            return false;
        }
    }
}
