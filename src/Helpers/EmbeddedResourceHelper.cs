using System.IO;
using System.Reflection;

namespace Installer_form_application.Helpers
{
    public class EmbeddedResourceHelper
    {
        /// <summary>
        /// Writes the embedded resource "nameSpace.fileName" to folder + fileName; a resource that is not there is skipped.
        /// </summary>
        public static void ExtractAssembly(string nameSpace, string fileName, string folder)
        {
            using (Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(nameSpace + "." + fileName))
            {
                if (resource == null)
                    return;
                using (FileStream file = File.Create(folder + fileName))
                {
                    resource.CopyTo(file);
                }
            }
        }
    }
}
