/*
 * Makes the bundled typeface family available to the application without installing it
 * system-wide. LoadEmbeddedFonts copies the embedded font files into a fonts folder under the
 * user's roaming application-data folder. ReadEmbeddedFonts then builds a private font collection
 * from those copies, so it needs LoadEmbeddedFonts to have run at least once for this user.
 */
using System;
using System.Drawing.Text;
using System.IO;

namespace Installer_form_application.Helpers
{
    public class FontHelper
    {
        public static void LoadEmbeddedFonts()
        {
            // CreateDirectory builds any missing parent folders and does nothing when the folder
            // already exists, so repeated calls on later runs succeed. The extract target on the
            // next line adds the trailing separator that this call omits.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Idera\Fonts");
            var userfontfolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Idera\Fonts\";
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-Black.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-BlackIt.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-Bold.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-BoldIt.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-ExtraLight.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-ExtraLightIt.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-It.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-Light.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-LightIt.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-Regular.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-Semibold.otf", userfontfolder);
            EmbeddedResourceHelper.ExtractAssembly("Installer_form_application.Fonts", "SourceSansPro-SemiboldIt.otf", userfontfolder);
        }

        /// <summary>
        /// Returns a new collection on each call. The caller owns it, and since
        /// PrivateFontCollection is disposable, the caller should dispose it once the fonts are no
        /// longer used.
        /// </summary>
        public static PrivateFontCollection ReadEmbeddedFonts()
        {
            var fontCollection = new PrivateFontCollection();
            var userfontfolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Idera\Fonts\";
            // AddFontFile throws FileNotFoundException when a file is absent. A missing copy, for
            // example because LoadEmbeddedFonts never ran, therefore fails the whole call with no
            // collection returned.
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-Regular.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-Black.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-BlackIt.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-Bold.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-BoldIt.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-ExtraLight.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-ExtraLightIt.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-It.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-Light.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-LightIt.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-Semibold.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-LightIt.otf");
            fontCollection.AddFontFile(userfontfolder + @"\SourceSansPro-SemiboldIt.otf");
            return fontCollection;
        }
    }
}
