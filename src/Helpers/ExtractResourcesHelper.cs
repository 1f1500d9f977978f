/*
 * Copies the installers, support libraries and data files embedded in this assembly out to disk,
 * removes them again, and loads the embedded libraries straight into the process. Static fields
 * pick the resource folder and the three installer file names once, based on whether the operating
 * system is 64-bit, and every method shares them. ExtractAllFiles and DeleteAllFiles cover the
 * same file set in the application's own folder. ExtractInstallers and DeleteAllFiles_Old work
 * over a temporary folder. A delete pass finds a file only when it builds the same name its
 * extract pass wrote. LoadAllAssembly reads libraries from the same resource folder without
 * writing them to disk.
 */
using System;
using System.IO;
using Melretro.SQLsafe.Setup.InstallationLibraries;

namespace Installer_form_application.Helpers
{
    public class ExtractResourcesHelper
    {
        //Melretro SQLsafe
        public static string iderasqlsafeEXEname = "Melretro SQLsafe" + (Environment.Is64BitOperatingSystem ? " x64" : string.Empty) + ".exe";

        //SQLsafe Backup Service installer
        public static string SQLsafeBackupServiceEXEname = "SQLsafeBackupService" + (Environment.Is64BitOperatingSystem ? "-x64Installer" : "Installer") + ".exe";

        //Melretro SafeToSQL
        public static string melretroSafeToSqlEXEname = "Melretro SafeToSQL" + (Environment.Is64BitOperatingSystem ? " x64" : string.Empty) + ".exe";

        /// <summary>
        /// Names the resource sub-namespace that every extract and load call reads from. On a
        /// 64-bit operating system the prefix becomes Installer_form_application.Output.x64,
        /// otherwise Installer_form_application.Output.x86. Like the three installer names above,
        /// it follows the operating system, not the bitness of this process, so a 32-bit process on
        /// 64-bit Windows still gets the x64 files.
        /// </summary>
        public static string targetplatform = Environment.Is64BitOperatingSystem ? "x64" : "x86";

        /// <summary>
        /// Writes each listed resource into the folder that holds this assembly, in order. Nothing
        /// here catches, so an exception from ExtractAssembly leaves the earlier files on disk and
        /// the later ones unwritten.
        /// </summary>
        public static void ExtractAllFiles()
        {
            // The installer names come from the static fields, so on a 64-bit system the
            // backup-service entry carries the -x64Installer suffix in place of Installer.
            // DeleteAllFiles builds its paths from the same fields, which keeps the extract and
            // delete passes matched.
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", Constants.MelretroDashboardMsiName, Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", iderasqlsafeEXEname, Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", SQLsafeBackupServiceEXEname, Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", melretroSafeToSqlEXEname, Constants.CurrentAssemblyLocation + @"\");
            // The remaining entries are fixed file names. Any name added here also needs a
            // matching Delete line in DeleteAllFiles, or the file stays behind after cleanup.
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Bamboo.Prevalence.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Bamboo.Prevalence.Util.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "CWFInstallerService.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Infragistics2.Shared.v6.1.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Infragistics2.Win.UltraWinTabControl.v6.1.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Infragistics2.Win.v6.1.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "License4Net.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "log4net.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Microsoft.Deployment.WindowsInstaller.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Newtonsoft.Json.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Newtonsoft.Json.xml", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "PluginCommon.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "SqlSafe.zip", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "SQLsafeCommon.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "SqlSafeCWFCommons.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "SqlSafeRestServiceCommon.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "SQLsafeShared.dll", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "TracerX.exe", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "TracerX.xml", Constants.CurrentAssemblyLocation + @"\");
        }

        /// <summary>
        /// Removes from the assembly folder the files ExtractAllFiles writes, building each path as
        /// folder, backslash and file name. Delete passes over files that are absent or cannot be
        /// removed, so this can run before any extraction or more than once.
        /// </summary>
        public static void DeleteAllFiles()
        {
            Delete(Constants.CurrentAssemblyLocation + @"\" + Constants.MelretroDashboardMsiName);
            Delete(Constants.CurrentAssemblyLocation + @"\" + iderasqlsafeEXEname);
            Delete(Constants.CurrentAssemblyLocation + @"\" + SQLsafeBackupServiceEXEname);
            Delete(Constants.CurrentAssemblyLocation + @"\" + melretroSafeToSqlEXEname);
            Delete(Constants.CurrentAssemblyLocation + @"\Bamboo.Prevalence.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\Bamboo.Prevalence.Util.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\CWFInstallerService.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\Infragistics2.Shared.v6.1.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\Infragistics2.Win.UltraWinTabControl.v6.1.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\Infragistics2.Win.v6.1.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\License4Net.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\log4net.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\Microsoft.Deployment.WindowsInstaller.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\Newtonsoft.Json.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\Newtonsoft.Json.xml");
            Delete(Constants.CurrentAssemblyLocation + @"\PluginCommon.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\SqlSafe.zip");
            Delete(Constants.CurrentAssemblyLocation + @"\SQLsafeCommon.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\SqlSafeCWFCommons.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\SqlSafeRestServiceCommon.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\SqlSafeRestServiceCommon.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\SQLsafeShared.dll");
            Delete(Constants.CurrentAssemblyLocation + @"\TracerX.exe");
            Delete(Constants.CurrentAssemblyLocation + @"\TracerX.xml");
        }

        /// <summary>
        /// Extracts only the four fixed-name files listed below into the assembly folder.
        /// DeleteAllFiles_Old removes these same four.
        /// </summary>
        public static void ExtractAllFiles_Old()
        {
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "Newtonsoft.Json.xml", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "SqlSafe.zip", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "TracerX.exe", Constants.CurrentAssemblyLocation + @"\");
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", "TracerX.xml", Constants.CurrentAssemblyLocation + @"\");
        }

        /// <summary>
        /// Extracts just the three installers into the temporary folder, creating the folder first.
        /// DeleteAllFiles_Old removes the same three names.
        /// </summary>
        public static void ExtractInstallers()
        {
            // Directory.CreateDirectory also builds any missing parent folders, so a nested
            // temporary path works.
            if (!Directory.Exists(Constants.TempAssemblyLocation))
                Directory.CreateDirectory(Constants.TempAssemblyLocation);

            // Unlike the assembly-folder calls, no separator is added here, and DeleteAllFiles_Old
            // joins TempAssemblyLocation and the name directly. The two stay consistent only while
            // TempAssemblyLocation itself ends with a separator.
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", Constants.MelretroDashboardMsiName, Constants.TempAssemblyLocation);
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", iderasqlsafeEXEname, Constants.TempAssemblyLocation);
            EmbeddedResourceHelper.ExtractAssembly($"Installer_form_application.Output.{targetplatform}", SQLsafeBackupServiceEXEname, Constants.TempAssemblyLocation);
        }

        /// <summary>
        /// Undoes ExtractInstallers and ExtractAllFiles_Old together: first the three installers
        /// from the temporary folder, then the four fixed-name files from the assembly folder. The
        /// temporary folder itself is left in place.
        /// </summary>
        public static void DeleteAllFiles_Old()
        {
            Delete(Constants.TempAssemblyLocation + Constants.MelretroDashboardMsiName);
            Delete(Constants.TempAssemblyLocation + iderasqlsafeEXEname);
            Delete(Constants.TempAssemblyLocation + SQLsafeBackupServiceEXEname);
            Delete(Constants.CurrentAssemblyLocation + @"\Newtonsoft.Json.xml");
            Delete(Constants.CurrentAssemblyLocation + @"\SqlSafe.zip");
            Delete(Constants.CurrentAssemblyLocation + @"\TracerX.exe");
            Delete(Constants.CurrentAssemblyLocation + @"\TracerX.xml");
        }

        /// <summary>
        /// Loads the dependent libraries into the process from embedded resources without writing
        /// them to disk. Each call passes the full resource name (resource folder, a dot, then the
        /// file name) along with the plain file name. On x64, for example, the first call uses
        /// Installer_form_application.Output.x64.Bamboo.Prevalence.dll.
        /// </summary>
        public static void LoadAllAssembly()
        {
            // All loads share one try block. An exception from any call skips the rest of the list
            // and is not passed to the caller, so a caller cannot learn from this method how many
            // libraries loaded.
            try
            {
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.Bamboo.Prevalence.dll", "Bamboo.Prevalence.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.Bamboo.Prevalence.Util.dll", "Bamboo.Prevalence.Util.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.CWFInstallerService.dll", "CWFInstallerService.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.Infragistics2.Shared.v6.1.dll", "Infragistics2.Shared.v6.1.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.Infragistics2.Win.UltraWinTabControl.v6.1.dll", "Infragistics2.Win.UltraWinTabControl.v6.1.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.Infragistics2.Win.v6.1.dll", "Infragistics2.Win.v6.1.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.License4Net.dll", "License4Net.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.log4net.dll", "log4net.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.Microsoft.Deployment.WindowsInstaller.dll", "Microsoft.Deployment.WindowsInstaller.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.Newtonsoft.Json.dll", "Newtonsoft.Json.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.PluginCommon.dll", "PluginCommon.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.SQLsafeCommon.dll", "SQLsafeCommon.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.SqlSafeCWFCommons.dll", "SqlSafeCWFCommons.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.SqlSafeRestServiceCommon.dll", "SqlSafeRestServiceCommon.dll");
                EmbeddedAssembly.Load($"Installer_form_application.Output.{targetplatform}.SQLsafeShared.dll", "SQLsafeShared.dll");
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Deletes one file if it exists. Any exception, such as a locked file or denied access, is
        /// caught and ignored, which lets the cleanup lists carry on past a file that cannot be
        /// removed.
        /// </summary>
        private static void Delete(string path)
        {
            try
            {
                // The existence check means a missing file does nothing. File.Delete itself does
                // not throw for a missing file, but it does throw when the folder in the path is
                // missing, and the catch below absorbs that.
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {
            }
        }

    }
}
