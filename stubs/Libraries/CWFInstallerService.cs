// Stand-in for CWFInstallerService.dll: Validator, CWFBaseException, InstallationHelper, the setups' argument lists
// and Constants. Remote machines can't be administered from here: the remote helpers serve this machine only.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace CWFInstallerService
{
    public static class Constants
    {
        public const string melretroVideoLink = "http://wiki.example/display/SQLSAFE/SQL+Safe+installation+video";
    }

    public class CWFBaseException : Exception
    {
        public CWFBaseException(int errorCode, string errorMessage, Exception inner = null) : base(errorMessage, inner)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public int ErrorCode { get; }
        public string ErrorMessage { get; }
    }

    public static class Validator
    {
        /// <summary>Free space that an install needs on its drive.</summary>
        private const long RequiredFreeBytes = 200L * 1024 * 1024;

        private static readonly Regex WindowsPath = new Regex(@"^[A-Za-z]:\\([^<>:""/|?*\x00-\x1F]*)$");

        public static void ValidateRepositoryConnection(string server, string database, bool sqlAuth, string user, string password,
            bool clusterServer, ref bool dbExists, string product)
        {
            var builder = new SqlConnectionStringBuilder { DataSource = server, InitialCatalog = "master", ConnectTimeout = 15 };
            if (sqlAuth)
            {
                builder.UserID = user;
                builder.Password = password;
            }
            else
            {
                builder.IntegratedSecurity = true;
            }
            try
            {
                using (var connection = new SqlConnection(builder.ConnectionString))
                using (var command = new SqlCommand("SELECT name FROM sys.databases WHERE name = @name", connection))
                {
                    connection.Open();
                    command.Parameters.AddWithValue("@name", database);
                    dbExists = command.ExecuteScalar() != null;
                }
            }
            catch (SqlException ex)
            {
                throw new CWFBaseException(ex.Number, $"Unable to connect to the {product} repository on {server}: {ex.Message}", ex);
            }
        }

        public static void validatePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !WindowsPath.IsMatch(path.Trim()))
            {
                throw new CWFBaseException(1001, "Invalid path: " + path);
            }
        }

        /// <summary>The drive ("C:") must exist and have the free space an install needs.</summary>
        public static void ValidateDiskSpaceForDashboard(string drive)
        {
            string root = Path.GetFullPath(drive.TrimEnd('\\') + @"\");
            if (!Directory.Exists(root))
            {
                throw new CWFBaseException(1002, "The drive " + drive + " does not exist.");
            }
            DriveInfo volume = DriveInfo.GetDrives()
                .Where(d => d.IsReady && root.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
                .OrderByDescending(d => d.RootDirectory.FullName.Length)
                .FirstOrDefault();
            if (volume != null && volume.AvailableFreeSpace < RequiredFreeBytes)
            {
                throw new CWFBaseException(1003, $"Not enough disk space on {drive}: {RequiredFreeBytes / (1024 * 1024)} MB are needed.");
            }
        }

        public static void ValidateIfDotNet40FullInstalled()
        {
            if (Environment.Version.Major < 4)
            {
                throw new CWFBaseException(1004, ".NET Framework 4.0 Full must be installed prior to installation of this product.");
            }
        }

        public static void ValidateIfOperatingSystemCompatible()
        {
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform == PlatformID.Win32NT && os.Version < new Version(6, 1))
            {
                throw new CWFBaseException(1005, "This product needs Windows 7 / Windows Server 2008 R2 or later.");
            }
        }
    }

    public static class InstallationHelper
    {
        private const string UninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string DashboardDisplayName = "Melretro Dashboard";
        private const string DashboardKeyPath = @"SOFTWARE\Melretro\CWF";
        private const string DashboardMsiName = "MelretroDashboard.msi";

        private static RegistryKey LocalMachine
        {
            get
            {
                return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                    Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
            }
        }

        /// <summary>Whether Windows lists the product (by its display name) as installed.</summary>
        public static bool checkIfProductInstalledSuccessfully(string displayName)
        {
            return FindUninstallEntry(displayName) != null;
        }

        /// <summary>isInstalled, ProductVersion, InstallLocation and the Dashboard's own settings (SOFTWARE\Melretro\CWF).</summary>
        public static Dictionary<string, string> checkIfDashboardIsAlreadyInstalled()
        {
            var details = new Dictionary<string, string>();
            Dictionary<string, string> entry = FindUninstallEntry(DashboardDisplayName);
            if (entry != null)
            {
                details["ProductVersion"] = entry["DisplayVersion"];
                details["InstallLocation"] = entry.ContainsKey("InstallLocation") ? entry["InstallLocation"] : string.Empty;
                using (RegistryKey key = LocalMachine.OpenSubKey(DashboardKeyPath))
                {
                    foreach (string name in key?.GetValueNames() ?? new string[0])
                    {
                        details[name] = Convert.ToString(key.GetValue(name));
                    }
                }
            }
            details["isInstalled"] = entry != null ? "true" : "false";
            return details;
        }

        /// <summary>The version of the Dashboard package that ships with this installer.</summary>
        public static string getCurrentVersion()
        {
            string msi = Path.Combine(Path.GetDirectoryName(typeof(InstallationHelper).Assembly.Location), DashboardMsiName);
            using (var database = new Database(msi))
            using (var record = new Record("ProductVersion"))
            {
                return (string)database.ExecuteScalar("SELECT `Value` FROM `Property` WHERE `Property` = ?", record);
            }
        }

        public static void checkIfRemotePathIsValid(string user, string password, string host, string path)
        {
            RequireThisMachine(host);
            Validator.validatePath(path);
            Validator.ValidateDiskSpaceForDashboard(path.Trim().Split('\\')[0]);
        }

        /// <summary>Copies the package to C:\temp on the host (the only host reachable here is this machine).</summary>
        public static bool copyMsiToRemote(string user, string password, string host, string msiName)
        {
            try
            {
                RequireThisMachine(host);
                Directory.CreateDirectory(@"C:\temp");
                File.Copy(msiName, @"C:\temp\" + msiName, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool install_msi_on_remote(string user, string password, string host, string arguments)
        {
            try
            {
                RequireThisMachine(host);
                using (Process process = Process.Start("msiexec", arguments))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void RequireThisMachine(string host)
        {
            bool local = string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || host == "."
                         || string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                         || (IPAddress.TryParse(host, out IPAddress address) && IPAddress.IsLoopback(address));
            if (!local)
            {
                throw new CWFBaseException(1010, "Could not connect to remote machine " + host + ".");
            }
        }

        private static Dictionary<string, string> FindUninstallEntry(string displayName)
        {
            using (RegistryKey uninstall = LocalMachine.OpenSubKey(UninstallKeyPath))
            {
                foreach (string productCode in uninstall?.GetSubKeyNames() ?? new string[0])
                {
                    using (RegistryKey product = uninstall.OpenSubKey(productCode))
                    {
                        if (product != null && displayName.Equals(product.GetValue("DisplayName") as string))
                        {
                            return product.GetValueNames().ToDictionary(n => n, n => Convert.ToString(product.GetValue(n)));
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>A setup's public properties as NAME=value pairs; unset ones are left out.</summary>
    public abstract class SetupArguments
    {
        protected abstract IEnumerable<KeyValuePair<string, object>> Properties { get; }

        protected virtual string Quote(string value)
        {
            return value;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (var property in Properties)
            {
                string value = property.Value is int number ? (number != 0 ? number.ToString() : null) : (string)property.Value;
                if (!string.IsNullOrEmpty(value))
                {
                    builder.Append(' ').Append(property.Key).Append('=').Append(Quote(value));
                }
            }
            return builder.ToString();
        }

        protected static KeyValuePair<string, object> P(string name, object value)
        {
            return new KeyValuePair<string, object>(name, value);
        }
    }

    /// <summary>The Dashboard package's properties, given to msiexec directly: values are quoted.</summary>
    public class DashboardArguments : SetupArguments
    {
        public string InstallDir { get; set; }
        public string AgreeToLicence { get; set; }
        public string ServiceAccount { get; set; }
        public string ServicePassword { get; set; }
        public string RepositoryCoreDatabase { get; set; }
        public string RepositoryInstance { get; set; }
        public int WebAppPort { get; set; }
        public int WebAppMonitorPort { get; set; }
        public int WebAppSSLPort { get; set; }
        public int CollectionPort { get; set; }
        public string RepositorySQLAUTH { get; set; }
        public string RepositorySQLUSERNAME { get; set; }
        public string RepositorySQLPASSWORD { get; set; }

        protected override string Quote(string value)
        {
            return "\"" + value + "\"";
        }

        protected override IEnumerable<KeyValuePair<string, object>> Properties
        {
            get
            {
                yield return P("INSTALLDIR", InstallDir);
                yield return P("IAGREETOLICENSE", AgreeToLicence);
                yield return P("SERVICE_ACCOUNT", ServiceAccount);
                yield return P("SERVICE_PASSWORD", ServicePassword);
                yield return P("REPOSITORY_CORE_DATABASE", RepositoryCoreDatabase);
                yield return P("REPOSITORY_INSTANCE", RepositoryInstance);
                yield return P("WEBAPP_PORT", WebAppPort);
                yield return P("WEBAPP_MONITOR_PORT", WebAppMonitorPort);
                yield return P("WEBAPP_SSL_PORT", WebAppSSLPort);
                yield return P("COLLECTION_PORT", CollectionPort);
                yield return P("REPOSITORY_SQLAUTH", RepositorySQLAUTH);
                yield return P("REPOSITORY_SQLUSERNAME", RepositorySQLUSERNAME);
                yield return P("REPOSITORY_SQLPASSWORD", RepositorySQLPASSWORD);
            }
        }
    }

    /// <summary>SQL Safe's setup properties, passed inside the setup's /v"..." list: the caller quotes what needs it.</summary>
    public class SQLsafeArguments : SetupArguments
    {
        public string InstallDir { get; set; }
        public string SetupType { get; set; }
        public string AddLocal { get; set; }
        public string ManageServiceConsole { get; set; }
        public string Instance { get; set; }
        public string EscapedRepository { get; set; }
        public string Repository { get; set; }
        public string SQLServerAuthentication { get; set; }
        public string SQLServerUsername { get; set; }
        public string SQLServerPassword { get; set; }
        public string ServiceUsername { get; set; }
        public string ServicePassword { get; set; }
        public string ServiceSQLAuthentication { get; set; }
        public string MSRepositoryCommUsername { get; set; }
        public string MSRepositoryCommPassword { get; set; }
        public string ServiceUsernameAgent { get; set; }
        public string ServicePasswordAgent { get; set; }
        public string InstallXSP { get; set; }
        public string XSPSQLServerAuthentication { get; set; }
        public string XSPSQLServerUsername { get; set; }
        public string XSPSQLServerPassword { get; set; }
        public string BackupLocation { get; set; }
        public string BackupLocal { get; set; }
        public string BackupUNC { get; set; }
        public int RestServicePort { get; set; }

        protected override IEnumerable<KeyValuePair<string, object>> Properties
        {
            get
            {
                yield return P("INSTALLDIR", InstallDir);
                yield return P("SETUPTYPE", SetupType);
                yield return P("ADDLOCAL", AddLocal);
                yield return P("MANAGEMENT_SERVICE_CONSOLE", ManageServiceConsole);
                yield return P("INSTANCE", Instance);
                yield return P("ESCAPED_REPOSITORY", EscapedRepository);
                yield return P("REPOSITORY", Repository);
                yield return P("SQLSERVER_AUTHENTICATION", SQLServerAuthentication);
                yield return P("SQLSERVER_USERNAME", SQLServerUsername);
                yield return P("SQLSERVER_PASSWORD", SQLServerPassword);
                yield return P("SERVICE_USERNAME", ServiceUsername);
                yield return P("SERVICE_PASSWORD", ServicePassword);
                yield return P("SERVICE_SQL_AUTHENTICATION", ServiceSQLAuthentication);
                yield return P("MS_REPOSITORY_COMM_USERNAME", MSRepositoryCommUsername);
                yield return P("MS_REPOSITORY_COMM_PASSWORD", MSRepositoryCommPassword);
                yield return P("SERVICE_USERNAME_AGENT", ServiceUsernameAgent);
                yield return P("SERVICE_PASSWORD_AGENT", ServicePasswordAgent);
                yield return P("INSTALL_XSP", InstallXSP);
                yield return P("XSP_SQLSERVER_AUTHENTICATION", XSPSQLServerAuthentication);
                yield return P("XSP_SQLSERVER_USERNAME", XSPSQLServerUsername);
                yield return P("XSP_SQLSERVER_PASSWORD", XSPSQLServerPassword);
                yield return P("BACKUP_LOCATION", BackupLocation);
                yield return P("BACKUP_LOCAL", BackupLocal);
                yield return P("BACKUP_UNC", BackupUNC);
                yield return P("REST_SERVICE_PORT", RestServicePort);
            }
        }
    }

    /// <summary>The Backup Agent setup's properties, passed inside its /v"..." list.</summary>
    public class BackupAgentArguments : SetupArguments
    {
        public string InstallDir { get; set; }
        public string BackupServiceUsername { get; set; }
        public string BackupServicePassword { get; set; }
        public string InstallXSP { get; set; }
        public string XSPSQLServerAuthentication { get; set; }
        public string XSPSQLServerUsername { get; set; }
        public string XSPSQLServerPassword { get; set; }

        protected override IEnumerable<KeyValuePair<string, object>> Properties
        {
            get
            {
                yield return P("INSTALLDIR", InstallDir);
                yield return P("BACKUP_SERVICE_USERNAME", BackupServiceUsername);
                yield return P("BACKUP_SERVICE_PASSWORD", BackupServicePassword);
                yield return P("INSTALL_XSP", InstallXSP);
                yield return P("XSP_SQLSERVER_AUTHENTICATION", XSPSQLServerAuthentication);
                yield return P("XSP_SQLSERVER_USERNAME", XSPSQLServerUsername);
                yield return P("XSP_SQLSERVER_PASSWORD", XSPSQLServerPassword);
            }
        }
    }
}
