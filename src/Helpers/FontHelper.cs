using System;
using System.Drawing.Text;
using System.IO;

namespace Installer_form_application.Helpers
{
    public class FontHelper
    {
        public static void LoadEmbeddedFonts()
        {
            var melretro = Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Idera\Fonts");
            var userfontfolder = $@"{Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Idera\Fonts\")}";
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

        public static PrivateFontCollection ReadEmbeddedFonts()
        {
            var prifonCol = new PrivateFontCollection();
            var userfontfolder = $@"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Idera\Fonts\"}";
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-Regular.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-Black.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-BlackIt.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-Bold.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-BoldIt.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-ExtraLight.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-ExtraLightIt.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-It.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-Light.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-LightIt.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-Semibold.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-LightIt.otf");
            prifonCol.AddFontFile(userfontfolder + @"\SourceSansPro-SemiboldIt.otf");
            return prifonCol;
        }
    }
}
