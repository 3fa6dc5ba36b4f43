/*
 * Refreshes a local folder of loading images from a host. It fetches the image list, keeps up to
 * three entries with an Id and URL, and downloads each one under a shared 20-second timeout. It
 * then deletes other cached files that match the search pattern. It returns true only when at
 * least one image was stored, and any exception yields false.
 */
namespace Menu;

internal static class LoadingImageCache
{
    private static string CacheDirectory => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), h.ch.ul(), h.ch.um());
    private const int MaximumImageCount = 3;
    private const int MaximumImageBytes = 1024 * 1024;

    public static bool Refresh(string host)
    {
        try
        {
            Directory.CreateDirectory(CacheDirectory);
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(20));
            using var client = new OrolApiClient(host);
            var images = client.GetLoadingImagesAsync(timeout.Token).GetAwaiter().GetResult()
                .Where(image => image != null && image.Id != Guid.Empty && !string.IsNullOrWhiteSpace(image.Url))
                .Take(MaximumImageCount)
                .ToArray();
            // If no listed image passes the filters, it returns before downloading anything, so
            // the existing cache is left untouched.
            if (images.Length == 0) return false;

            var downloadedPaths = new List<string>();
            foreach (var image in images)
            {
                var data = client.GetBytesAsync(image.Url, timeout.Token).GetAwaiter().GetResult();
                // Empty bodies or ones over 1,048,576 bytes are skipped rather than failing the
                // whole refresh.
                if (data.Length == 0 || data.Length > MaximumImageBytes) continue;
                var baseName = image.Id.ToString(h.ch.un()) + h.ch.uo();
                var temporaryPath = Path.Combine(CacheDirectory, baseName + h.ch.up());
                var cachedPath = Path.Combine(CacheDirectory, baseName);
                File.WriteAllBytes(temporaryPath, data);
                File.Copy(temporaryPath, cachedPath, overwrite: true);
                File.Delete(temporaryPath);
                downloadedPaths.Add(cachedPath);
            }

            if (downloadedPaths.Count == 0) return false;
            // A case-insensitive set of the paths written in this run; matching files not in it
            // are deleted below.
            var retained = new HashSet<string>(downloadedPaths, StringComparer.OrdinalIgnoreCase);
            foreach (var existing in Directory.GetFiles(CacheDirectory, h.ch.uq()))
                if (!retained.Contains(existing)) File.Delete(existing);
            return true;
        }
        catch { return false; }
    }
}
