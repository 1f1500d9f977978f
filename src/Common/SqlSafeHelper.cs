/*
 * Static helpers for an installer: they read the Windows registry to find MSI product codes and
 * details of installed products, compare installed versions with the bundled ones, and run SQL
 * against a caller-supplied SqlConnection to read or change a database's page-verify option and
 * recovery model and to delete tempdb rows. Every SqlCommand here takes its timeout from the
 * shared DefaultCommandTimout. On the registry side, checkIfSQLsafeIsAlreadyInstalled finds the
 * uninstall entry and passes its dictionary to getProductDetailsFromRegistry.
 * CheckSafeInstallation then compares the ProductVersion in that dictionary with the running
 * application's version.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Melretro.SQLsafe.Common.Helpers;
using TracerX;
using Microsoft.Win32;
using CWFInstallerService;

namespace Installer_form_application.Common
{
    public class SqlSafeHelper
    {
        /// <summary>
        /// Group lengths used by Reverse to turn a GUID into its registry form. They sum to 32, one
        /// for each hex digit of a GUID once its dashes are removed: 8, 4 and 4, then eight groups
        /// of 2.
        /// </summary>
        internal static readonly int[] GuidRegistryFormatPattern = new int[] { 8, 4, 4, 2, 2, 2, 2, 2, 2, 2, 2 };
        /// <summary>
        /// Seconds, as SqlCommand.CommandTimeout counts them. It is volatile because it is shared
        /// by all callers through the static property below.
        /// </summary>
        private static volatile int defaultCommandTimout = 30;
        private static readonly Logger Log = Logger.GetLogger("CommonSqlSafeHelper");
        public static string currentRecoveryModel;
        /// <summary>
        /// Returns true only when the user answers Yes in the exit dialog.
        /// </summary>
        public static bool ExitApplication()
        {
            return DialogResult.Yes == MessageBox.Show(Constants.ExitMessage, Constants.Exit, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
        }
        public static int DefaultCommandTimout
        {
            get { return defaultCommandTimout; }
            // The value is passed through ArgumentHelper.GetWithinRange with bounds 1 and 300
            // before it is stored.
            set { defaultCommandTimout = ArgumentHelper.GetWithinRange(value, 1, 300); }
        }
      

        /// <summary>
        /// Finds the UpgradeCode registry entry for upgradeCode and returns its value names. It
        /// returns null when the parent key is missing, when no subkey matches, or when anything
        /// throws.
        /// </summary>
        public static string[] GetProductCodes(Guid upgradeCode, bool is64Bit)
        {
            try
            {
                // For example, a code whose first dash-free group is "12345678" starts "87654321"
                // here, because each group is reversed in place.
                string updagradeCodeString = Reverse(upgradeCode, GuidRegistryFormatPattern);
                RegistryKey localKey;
                // In the false branch, Registry.LocalMachine uses the view that matches the
                // process's own bitness. The true branch always forces the 64-bit view.
                if (is64Bit)
                {
                    localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                }
                else
                {
                    localKey = Registry.LocalMachine;
                }
                using var upgradeCodeKey = localKey.OpenSubKey(Constants.UpgradeCodeRegistryKey);
                if (upgradeCodeKey == null)
                {
                    return null;
                }
                foreach (string subKeyName in upgradeCodeKey.GetSubKeyNames())
                {
                    using RegistryKey upgradeCodeEntriesKey = upgradeCodeKey.OpenSubKey(subKeyName);
                    // This is a case-insensitive substring test on the subkey's full path, hive
                    // prefix included. The first subkey that contains the string wins.
                    if (upgradeCodeEntriesKey != null && upgradeCodeEntriesKey.Name.IndexOf(updagradeCodeString, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return upgradeCodeEntriesKey.GetValueNames();
                    }
                }
            }
            catch (Exception)
            {

            }
            return null;
        }
        public static void SetPageVerifyOption(SqlConnection connection, string databaseName, string pageVerifyOption)
        {
            try
            {
                // The option is appended to the SQL unquoted, so only letters and underscores are
                // let through. "TORN_PAGE_DETECTION" passes, while "NONE;" makes the method return
                // without running anything.
                if (string.IsNullOrEmpty(pageVerifyOption) || !pageVerifyOption.All(c => char.IsLetter(c) || c == '_'))
                {
                    return;
                }
                // Closing brackets are doubled so the name stays one bracketed identifier. For
                // example, a]b becomes [a]]b].
                string sql = "ALTER DATABASE [" + databaseName.Replace("]", "]]") + "] SET PAGE_VERIFY " + pageVerifyOption;
                using (SqlCommand cmd = new SqlCommand(sql, connection))
                {
                    cmd.CommandTimeout = DefaultCommandTimout;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller gets no exception and no return value to
                // detect them.
                Log.Error("Set Page Verify unsuccessful." + ex.Message);
            }
        }

        public static string GetPageVerifyOption(SqlConnection connection, string databaseName)
        {
            // The caller can see three outcomes. A matching row gives its text, no matching row
            // gives null because ExecuteScalar returns null, and an exception leaves this empty
            // string.
            string result = "";
            try
            {
                string sql = "SELECT page_verify_option_desc FROM sys.databases where  name = @databaseName";
                using (SqlCommand cmd = new SqlCommand(sql, connection))
                {
                    cmd.CommandTimeout = DefaultCommandTimout;
                    // A null name becomes DBNull. Then name = NULL matches no row, so the result
                    // is null.
                    cmd.Parameters.AddWithValue("@databaseName", (object)databaseName ?? DBNull.Value);
                    result = cmd.ExecuteScalar() as string;
                }
            }
            catch(Exception ex)
            {
                Log.Error("SQLSAFE-13984: Get Page Verify unsuccessful." + ex.Message);
            }
            return result;
        }

        public static string GetRecoveryModel(SqlConnection connection, string databaseName)
        {
            // The outcomes are the same as in GetPageVerifyOption: the model text, null when no
            // row matches, or "" when an exception is caught.
            string result = "";

            try
            {
                string sql = "SELECT recovery_model_desc FROM sys.databases WHERE name = @databaseName";
                using (SqlCommand cmd = new SqlCommand(sql, connection))
                {
                    cmd.CommandTimeout = DefaultCommandTimout;
                    cmd.Parameters.AddWithValue("@databaseName", (object)databaseName ?? DBNull.Value);
                    result = cmd.ExecuteScalar() as string;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Get Recovery Model unsuccessful." + ex.Message);
            }
            return result;
        }


        /// <summary>
        /// Unlike the getters above, this lets SQL exceptions reach the caller. An enum value
        /// outside the three cases throws ArgumentOutOfRangeException before any command is built.
        /// </summary>
        public static void SetDatabaseRecoveryModel(SqlConnection connection, string databaseName, RecoveryModel recoveryModel)
        {
            ArgumentHelper.AssertNotNull(connection, "connection");
            ArgumentHelper.AssertNotNullOrEmpty(databaseName, "databaseName");

            String sql = String.Format("ALTER DATABASE [{0}] SET RECOVERY ", databaseName.Replace("]", "]]"));
            switch (recoveryModel)
            {
                case RecoveryModel.Simple:
                    sql += "SIMPLE";
                    break;
                case RecoveryModel.Full:
                    sql += "FULL";
                    break;
                case RecoveryModel.BulkLogged:
                    sql += "BULK_LOGGED";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("recoveryModel");
            }

            using (SqlCommand cmd = new SqlCommand(sql, connection))
            {
                cmd.CommandTimeout = DefaultCommandTimout;
                cmd.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// The statements run against whatever database the connection is currently using. They
        /// remove only rows named tempdb with sysdb=1, whatever databaseName holds.
        /// </summary>
        public static void RevertTempDBRecord(SqlConnection connection, string databaseName)
        {
            ArgumentHelper.AssertNotNull(connection, "connection");
            ArgumentHelper.AssertNotNullOrEmpty(databaseName, "databaseName");

            // backup_sets is cleared first because its subquery looks up database_id in databases.
            // Deleting the databases row first would leave the subquery with nothing to match.
            String sql = "DELETE FROM backup_sets WHERE database_id in (SELECT database_id FROM databases WHERE name = 'tempdb' and sysdb=1)" +
                         Environment.NewLine +
                         "DELETE FROM databases WHERE name = 'tempdb' and sysdb=1";

            using (SqlCommand cmd = new SqlCommand(sql, connection))
            {
                cmd.CommandTimeout = DefaultCommandTimout;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Strips dashes from value.ToString(), then cuts consecutive substrings of the given
        /// lengths, reverses each one and joins them. For example, "ab-cd" with pattern 2,2 gives
        /// "badc". If the text is too short, or value is null, the exception is swallowed and
        /// whatever was built so far is returned, possibly "".
        /// </summary>
        internal static string Reverse(object value, params int[] pattern)
        {
            StringBuilder builder = new StringBuilder();
            try
            {
                string stringValue = value.ToString().Replace("-", "");
                int index = 0;

                foreach (int length in pattern)
                {
                    // The LINQ Reverse yields chars, and ToArray lets Append take them as a
                    // char[].
                    builder.Append(stringValue.Substring(index, length).Reverse().ToArray());
                    index += length;
                }

            }
            catch (Exception)
            {

            }
            return builder.ToString();
        }

        /// <summary>
        /// Scans the Uninstall entries in the view that matches the OS bitness. On a 64-bit OS it
        /// accepts only "Melretro SQLsafe (x64)", and on a 32-bit OS "SQLsafe" or "Melretro
        /// SQLsafe". The first match records its DisplayVersion, adds the details read by
        /// getProductDetailsFromRegistry and ends the scan.
        /// </summary>
        public static Dictionary<string, string> checkIfSQLsafeIsAlreadyInstalled()
        {
            string UnInstallkeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            string softwareName, softwareVersion;
            Dictionary<string, string> installationDetails = new Dictionary<string, string>();
            using RegistryKey hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                (Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32));
            RegistryKey UnInstallKey = hk.OpenSubKey(UnInstallkeyPath);
            try
            {
                foreach (string subKeyName in UnInstallKey.GetSubKeyNames())
                {
                    using (RegistryKey productKey = UnInstallKey.OpenSubKey(subKeyName))
                    {
                        // The empty catch skips any entry that throws, such as a matching entry
                        // with no DisplayVersion value, and the scan moves on to the next subkey.
                        try
                        {
                            if (productKey.GetValue("DisplayName") != null)
                            {
                                softwareName = productKey.GetValue("DisplayName").ToString();

                                if ((Environment.Is64BitOperatingSystem && softwareName == "Melretro SQLsafe (x64)") || (!Environment.Is64BitOperatingSystem && softwareName == "SQLsafe") || (!Environment.Is64BitOperatingSystem && (softwareName == "Melretro SQLsafe")))
                                {
                                    softwareVersion = productKey.GetValue("DisplayVersion").ToString();
                                    installationDetails["ProductVersion"] = softwareVersion;
                                    installationDetails["Product"] = "SQLsafe";
                                    installationDetails = getProductDetailsFromRegistry(installationDetails);
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                }
            }
            finally
            {
                if (UnInstallKey != null)
                {
                    UnInstallKey.Dispose();
                }
            }
            // The dictionary is empty only when nothing matched. A match always adds
            // ProductVersion, Product and the three *Installed flags. This flag is lower-case
            // "true" or "false", unlike those flags, which are "True" or "False".
            if (installationDetails.Count == 0)
                installationDetails["isInstalled"] = "false";
            else
                installationDetails["isInstalled"] = "true";
            return installationDetails;
        }

        /// <summary>
        /// Adds entries to the dictionary it is given and returns that same dictionary. When
        /// productName is blank, it reads installationDetails["Product"], which must then exist.
        /// Values under the product key are copied under their own names and can overwrite entries
        /// such as ProductVersion. Values from the management service, console and backup agent
        /// keys get the prefixes MS, MC and BA so their names don't collide.
        /// </summary>
        public static Dictionary<string, string> getProductDetailsFromRegistry(Dictionary<string, string> installationDetails, string productName = null)
        {
            using RegistryKey hk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                (Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32));

            if (string.IsNullOrWhiteSpace(productName))
            {
                productName = installationDetails["Product"];
            }

            using RegistryKey productSubKey = hk.OpenSubKey("SOFTWARE\\Melretro\\" + productName);
            if (productSubKey != null)
            {
                string[] valueNames = productSubKey.GetValueNames();

                foreach (string valueName in valueNames)
                {
                    installationDetails[valueName] = productSubKey.GetValue(valueName).ToString();
                }
            }

            using RegistryKey managementService = hk.OpenSubKey(Constants.SqlSafeManagementRegistryKeyPath);
            if (managementService != null)
            {
                // Convert.ToString(bool) stores "True" or "False".
                installationDetails["ManagementServiceInstalled"] = Convert.ToString(true);
                string[] valueNames = managementService.GetValueNames();

                foreach (string valueName in valueNames)
                {
                    installationDetails["MS" + valueName] = managementService.GetValue(valueName).ToString();
                }
            }
            else
            {
                installationDetails["ManagementServiceInstalled"] = Convert.ToString(false);
            }

            using RegistryKey managementAddin = hk.OpenSubKey("SOFTWARE\\Melretro\\" + productName + "\\Management Console");

            if (managementAddin != null)
            {
                installationDetails["ManagementConsoleInstalled"] = Convert.ToString(true);
                string[] valueNames = managementAddin.GetValueNames();

                foreach (string valueName in valueNames)
                {
                    installationDetails["MC" + valueName] = managementAddin.GetValue(valueName).ToString();
                }
            }
            else
            {
                installationDetails["ManagementConsoleInstalled"] = Convert.ToString(false);
            }

            using RegistryKey backupAgent = hk.OpenSubKey("SOFTWARE\\Melretro\\" + productName + "\\Backup Agent");

            if (backupAgent != null)
            {
                string[] valueNames = backupAgent.GetValueNames();
                // Having the Backup Agent key is not enough. It counts as installed only if the
                // key holds a CurrentVersion value, although its values are copied either way.
                if (valueNames.Length > 0 && valueNames.Contains("CurrentVersion"))
                {
                    installationDetails["BackupAgentInstalled"] = Convert.ToString(true);
                }
                else
                {
                    installationDetails["BackupAgentInstalled"] = Convert.ToString(false);
                }
                foreach (string valueName in valueNames)
                {
                    installationDetails["BA" + valueName] = backupAgent.GetValue(valueName).ToString();
                }
            }
            else
            {
                installationDetails["BackupAgentInstalled"] = Convert.ToString(false);
            }
            return installationDetails;
        }

        /// <summary>
        /// Returns true only when InstallationHelper reports the platform's product name as
        /// installed and the registry version exactly equals the running application's version. An
        /// older or newer install gives false.
        /// </summary>
        public static bool CheckSafeInstallation()
        {
            Log.Info("## inside check safe installation");
            if ((Environment.Is64BitOperatingSystem && InstallationHelper.checkIfProductInstalledSuccessfully("Melretro SQLsafe (x64)")) || (!Environment.Is64BitOperatingSystem && InstallationHelper.checkIfProductInstalledSuccessfully("SQLsafe")))
            {
                Log.Info("## inside check safe installation condition");
                Dictionary<string, string> installationDetails = checkIfSQLsafeIsAlreadyInstalled();
                Version currentInstalledVersion = new Version(installationDetails["ProductVersion"]);
                Version installerVersion = Melretro.SQLsafe.Shared.SQLsafeVersion.ApplicationVersion;
                if (installerVersion != currentInstalledVersion)
                {
                    Log.Error("## The installer Version and Current Installed  Version are not same installerVersion :" + installerVersion + "currentInstalledVersion :" + currentInstalledVersion);
                    return false;
                }
                else
                {
                    Log.Error("## The installer Version and Current Installed  Version are same");
                    return true;
                }
                

            }
            Log.Info("## outside check safe installation condition");
            return false;
        }

        /// <summary>
        /// Unlike CheckSafeInstallation, any installed version at or above the bundled one counts.
        /// For example, installed 3.1 against bundled 3.0 returns true.
        /// </summary>
        public static bool CheckDashboardInstallation()
        {
            if (InstallationHelper.checkIfProductInstalledSuccessfully("Melretro Dashboard"))
            {
                Dictionary<string, string> installationDetails = InstallationHelper.checkIfDashboardIsAlreadyInstalled();
                Version bundledVersion = new Version(InstallationHelper.getCurrentVersion());
                Version installedVersion = new Version(installationDetails["ProductVersion"]);
                return installedVersion >= bundledVersion;
            }
            return false;
        }
    }
}
