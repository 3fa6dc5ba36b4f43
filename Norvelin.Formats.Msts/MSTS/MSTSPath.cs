using System;
using System.IO;
using System.Linq;

namespace MSTS
{
    public static class MSTSPath
    {
        /// <summary>The route's .trk file: the first in name order in the route folder.</summary>
        public static string GetTRKFileName(string routeFolderPath)
        {
            var file = Directory.GetFiles(routeFolderPath).Where(f => Path.GetExtension(f).Equals(".trk", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).FirstOrDefault();
            if (file == null) throw new FileNotFoundException("The route folder holds no .trk file: " + routeFolderPath);
            return file;
        }
    }
}
