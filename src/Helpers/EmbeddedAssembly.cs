using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Melretro.SQLsafe.Setup.InstallationLibraries
{
    /// <summary>
    /// Loads assemblies that the installer carries as embedded resources.
    /// </summary>
    public class EmbeddedAssembly
    {
        private static readonly Dictionary<string, Assembly> Loaded = new Dictionary<string, Assembly>();

        /// <summary>Loads the embedded resource as an assembly, once; a resource that is not there is skipped.</summary>
        public static void Load(string embeddedResource, string fileName)
        {
            if (Loaded.ContainsKey(fileName))
                return;
            using (Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedResource))
            {
                if (resource == null)
                    return;
                var bytes = new byte[resource.Length];
                resource.Read(bytes, 0, bytes.Length);
                Loaded[fileName] = Assembly.Load(bytes);
            }
        }
    }
}
