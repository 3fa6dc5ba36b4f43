using System;
using System.IO;
using System.Reflection;

namespace Norvelin
{
    /// <summary>
    /// Supplies the Concentus Opus decoder as an embedded assembly, loaded in-process on first use.
    /// </summary>
    static class EmbeddedConcentus
    {
        /// <summary>
        /// Only the exact resource name is looked up; a missing resource throws on first use.
        /// </summary>
        const string ResourceName = "Norvelin.Embedded.Concentus.dll";

        internal static void Register()
        {
            // Has to be registered before anything first needs a Concentus type; a resolve that
            // fails earlier is not retried through this handler.
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;
        }

        static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            // Accepts both the bare simple name and a full display name ("Concentus,
            // Version=..."); any other request returns null so normal resolution continues.
            if(!string.Equals(args.Name, "Concentus", StringComparison.OrdinalIgnoreCase) && !args.Name.StartsWith("Concentus,", StringComparison.OrdinalIgnoreCase))
                return null;
            return DecoderAssembly.Value;
        }

        // AssemblyResolve can fire on whatever thread triggers the first Opus decode - a worker
        // thread, not necessarily the main one - so the loaded assembly is shared thread-safely.
        static readonly System.Lazy<Assembly> DecoderAssembly = new System.Lazy<Assembly>(() =>
        {
            using(var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName))
            {
                if(stream == null)
                    throw new FileNotFoundException("Embedded Concentus resource not found: " + ResourceName);
                using(var buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    // The bytes are copied out first because Assembly.Load takes an array, not a
                    // stream.
                    return Assembly.Load(buffer.ToArray());
                }
            }
        }, true);
    }
}
