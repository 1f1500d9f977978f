/*
 * Reads values from the Property table of a Windows Installer package to report the version of the
 * dashboard package found next to the running installer. GetMsiFileVersion narrows the general
 * lookup to ProductVersion. MsiDashboardVersion uses a fixed fallback version when that package
 * file is absent.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Installer_form_application;
using Microsoft.Deployment.WindowsInstaller;

namespace Melretro.SQLInventoryManager.Install.Helpers
{
    public class MsiHelper
    {
        #region Private consts

        private const string MsiFileVersionPropertyName = "ProductVersion";

        #endregion

        #region Public static methods

        /// <summary>
        /// Passes the property name as a Record parameter to the query and returns the first column
        /// of the matching row as a string, or null if that value is not a string; the database and
        /// record are disposed before returning.
        /// </summary>
        public static string GetMsiProperty(string msiFile, string property)
        {
            string result;
            using (var database = new Database(msiFile))
            using (var record = new Record(property))
            {
                result = database.ExecuteScalar("SELECT `Value` FROM `Property` WHERE `Property` = ?", record) as string;
            }
            return result;
        }

        public static string GetMsiFileVersion(string msiFile)
        {
            return GetMsiProperty(msiFile, MsiFileVersionPropertyName);
        }

        #endregion

        #region Public static properties

        #region Paths

        public static Version MsiDashboardVersion
        {
            get
            {
                var msiDashboardPath = MelretroDashboardMsiPath;

                if (File.Exists(msiDashboardPath))
                {
                    return new Version(GetMsiFileVersion(msiDashboardPath));
                }

                return new Version("4.6.0.9");
            }
        }


        #endregion

        #endregion

        #region Private properties

        /// <summary>
        /// If the executable's directory comes back null, the empty string makes the result just
        /// the package file name.
        /// </summary>
        private static string MelretroDashboardMsiPath
        {
            get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath) ?? string.Empty, Constants.MelretroDashboardMsiName); }
        }

        #endregion
    }
}
