// Stand-in for the product setups (Melretro SQLsafe [x64].exe, SQLsafeBackupService[-x64]Installer.exe) and msiexec (test scaffolding, not product code).
// One program acting as the setup it was started as (its file name, or a first argument "msiexec"): it reads the
// property list RemoteProgressStep passes, refuses (exit code 1603) when a required property is missing or empty, writes
// its log (/l*v), creates the install folder on the stand-in drive (C:\a\b is <working dir>/C:\/a/b) and records the
// product in the registry as Windows and the real setups do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Setups
{
    public static class Program
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private const string SafeKey = @"SOFTWARE\Melretro\SQLsafe";
        private const string DashboardKey = @"SOFTWARE\Melretro\CWF";
        private const string SafeVersion = "9.1.0.65";
        private const string SafeCodeX64 = "{ef7b512b-5a1b-4574-9f0a-f0f76c7af954}";
        private const string SafeCodeX86 = "{3504eb76-c309-41b6-9698-08370bf00d41}";
        private const string AgentCode = "{0f4c9e2a-7b15-4d3c-8e6f-1a2b3c4d5e6f}";

        // NAME=value, the value running to the next " NAME=" or " /" (values are unquoted and may hold spaces).
        private static readonly Regex Property = new Regex(@"(?<=^|\s)([A-Z0-9_]+)=(.*?)(?=\s+[A-Z0-9_]+=|\s+/|\s*$)");
        private static readonly Regex Option = new Regex(@"/(i|l\*v)\s+(""[^""]*""|\S+)", RegexOptions.IgnoreCase);

        private static readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
        private static readonly List<string> Log = new List<string>();

        private static int Main(string[] args)
        {
            string entry = Assembly.GetEntryAssembly().Location;
            bool msiexec = args.FirstOrDefault() == "msiexec";
            string name = msiexec ? "msiexec" : entry.Substring(entry.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            string line = string.Join(" ", msiexec ? args.Skip(1) : args);
            var options = new Dictionary<string, string>();
            foreach (Match match in Option.Matches(line))
                options[match.Groups[1].Value.ToLowerInvariant()] = match.Groups[2].Value.Trim('"');
            foreach (Match match in Property.Matches(line))
                Properties[match.Groups[1].Value] = match.Groups[2].Value.Trim().Trim('"');

            Log.Add($"=== Logging started: {DateTime.Now:G} === {name}");
            foreach (KeyValuePair<string, string> property in Properties)
                Log.Add($"Property(S): {property.Key} = {(property.Key.Contains("PASSWORD") ? "**********" : property.Value)}");
            int result = msiexec ? InstallDashboard(options.TryGetValue("i", out string package) ? package : null)
                : name.Contains("BackupService") ? InstallBackupAgent(name.Contains("x64"))
                : name.StartsWith("Melretro SQLsafe") ? InstallSqlSafe(name.Contains("x64"))
                : Refuse("unknown setup " + name);
            Log.Add(result == 0 ? "Installation completed successfully." : $"Installation failed: exit code {result}.");
            Log.Add($"=== Logging stopped: {DateTime.Now:G} ===");
            if (options.TryGetValue("l*v", out string logFile))
                File.WriteAllLines(logFile, Log);
            return result;
        }

        /// <summary>SQL Safe: a full setup, or (SETUPTYPE Custom) the features ADDLOCAL names.</summary>
        private static int InstallSqlSafe(bool x64)
        {
            bool custom = Get("SETUPTYPE") == "Custom";
            string[] features = (Get("ADDLOCAL") ?? string.Empty).Split(',');
            if (Missing(custom
                    ? new[] { "INSTALLDIR", "SETUPTYPE", "ADDLOCAL", "MANAGEMENT_SERVICE_CONSOLE" }
                    : new[] { "INSTALLDIR", "SETUPTYPE", "INSTANCE", "REPOSITORY", "SERVICE_USERNAME", "SERVICE_PASSWORD",
                              "SERVICE_USERNAME_AGENT", "SERVICE_PASSWORD_AGENT", "REST_SERVICE_PORT" }))
                return 1603;
            string dir = CreateInstallFolder();
            Record(UninstallKey + (x64 ? SafeCodeX64 : SafeCodeX86), "DisplayName", x64 ? "Melretro SQLsafe (x64)" : "Melretro SQLsafe",
                "DisplayVersion", SafeVersion, "InstallLocation", dir, "Publisher", "MELRETRO");
            Record(SafeKey, "InstallDirectory", dir, "CurrentVersion", SafeVersion, "RestServicePort", Get("REST_SERVICE_PORT"),
                "RepositoryInstance", Get("INSTANCE"), "RepositoryDatabase", Get("REPOSITORY"));
            if (!custom)
                Record(SafeKey + @"\Management Service", "CurrentVersion", SafeVersion, "ServiceAccount", Get("SERVICE_USERNAME"));
            if (!custom || features.Contains("SQLsafeGUI"))
                Record(SafeKey + @"\Management Console", "CurrentVersion", SafeVersion,
                    "ManagementServiceLocation", Get("MANAGEMENT_SERVICE_CONSOLE"));
            if (!custom || features.Contains("SQLsafeBackupService"))
                Record(SafeKey + @"\Backup Agent", "CurrentVersion", SafeVersion, "InstallDirectory", dir,
                    "ServiceAccount", Get("SERVICE_USERNAME_AGENT"));
            return 0;
        }

        private static int InstallBackupAgent(bool x64)
        {
            if (Missing(new[] { "INSTALLDIR", "BACKUP_SERVICE_USERNAME", "BACKUP_SERVICE_PASSWORD" }))
                return 1603;
            string dir = CreateInstallFolder();
            Record(UninstallKey + AgentCode, "DisplayName", "Melretro SQLsafe Backup Agent" + (x64 ? " (x64)" : string.Empty),
                "DisplayVersion", SafeVersion, "InstallLocation", dir, "Publisher", "MELRETRO");
            Record(SafeKey + @"\Backup Agent", "CurrentVersion", SafeVersion, "InstallDirectory", dir,
                "ServiceAccount", Get("BACKUP_SERVICE_USERNAME"));
            return 0;
        }

        /// <summary>msiexec /i: the package's Property table names the product; an upgrade keeps the settings it has.</summary>
        private static int InstallDashboard(string packageFile)
        {
            var package = new Dictionary<string, string>();
            if (packageFile != null && File.Exists(packageFile))
            {
                foreach (string[] row in File.ReadAllLines(packageFile).Where(l => !l.StartsWith("#")).Select(l => l.Split('\t')))
                    if (row.Length == 2)
                        package[row[0].Trim()] = row[1].Trim();
            }
            if (!package.TryGetValue("ProductCode", out string productCode))
            {
                Log.Add($"Error 1619: the installation package {packageFile} could not be opened.");
                return 1619;
            }
            bool upgrade;
            // Here an installed ProductCode marks the run as an upgrade, which needs fewer
            // properties. Windows Installer itself does not upgrade a product when /i is run again
            // with an already installed ProductCode: it goes into maintenance of that product or,
            // for a different package, fails with error 1638.
            using (RegistryKey machine = LocalMachine())
            using (RegistryKey installed = machine.OpenSubKey(UninstallKey + productCode))
                upgrade = installed != null;
            string[] required = { "INSTALLDIR", "SERVICE_ACCOUNT", "SERVICE_PASSWORD" };
            if (Missing(upgrade ? required : required.Concat(new[] { "REPOSITORY_INSTANCE", "REPOSITORY_CORE_DATABASE",
                    "COLLECTION_PORT", "WEBAPP_PORT", "WEBAPP_MONITOR_PORT", "WEBAPP_SSL_PORT" }).ToArray()))
                return 1603;
            if (!"yes".Equals(Get("IAGREETOLICENSE"), StringComparison.OrdinalIgnoreCase))
                return Refuse("the license agreement was not accepted (IAGREETOLICENSE=yes).");
            string dir = CreateInstallFolder();
            string Package(string name) => package.TryGetValue(name, out string value) ? value : null;
            string version = Package("ProductVersion");
            Record(UninstallKey + productCode, "DisplayName", Package("ProductName"), "DisplayVersion", version,
                "InstallLocation", dir, "Publisher", Package("Manufacturer"));
            Record(DashboardKey, "InstallDirectory", dir, "Version", version, "ServiceAccount", Get("SERVICE_ACCOUNT"),
                "RepositoryInstance", Get("REPOSITORY_INSTANCE"), "RepositoryCoreDatabase", Get("REPOSITORY_CORE_DATABASE"),
                "CoreServicesPort", Get("COLLECTION_PORT"), "WebAppPort", Get("WEBAPP_PORT"),
                "WebAppMonitorPort", Get("WEBAPP_MONITOR_PORT"), "WebAppSSLPort", Get("WEBAPP_SSL_PORT"));
            return 0;
        }

        private static string Get(string name)
        {
            return Properties.TryGetValue(name, out string value) ? value : null;
        }

        private static bool Missing(string[] names)
        {
            string[] missing = names.Where(n => string.IsNullOrEmpty(Get(n))).ToArray();
            foreach (string name in missing)
                Refuse($"the required property {name} is missing or empty.");
            return missing.Length > 0;
        }

        private static int Refuse(string why)
        {
            Log.Add("Error 1603: " + why);
            return 1603;
        }

        /// <summary>Creates INSTALLDIR on the stand-in drive: C:\a\b is the folder a/b in the folder "C:\" of the working directory.</summary>
        private static string CreateInstallFolder()
        {
            string dir = Get("INSTALLDIR").TrimEnd('\\');
            string[] parts = dir.Split('\\');
            Directory.CreateDirectory(Path.Combine(new[] { Directory.GetCurrentDirectory(), parts[0] + @"\" }.Concat(parts.Skip(1)).ToArray()));
            Log.Add("Installed to " + dir);
            return dir;
        }

        /// <summary>Sets the given values (null ones are left as they are) in the key, creating it.</summary>
        private static void Record(string path, params string[] namesAndValues)
        {
            using (RegistryKey machine = LocalMachine())
            using (RegistryKey key = machine.CreateSubKey(path))
            {
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    if (!string.IsNullOrEmpty(namesAndValues[i + 1]))
                        key.SetValue(namesAndValues[i], namesAndValues[i + 1]);
                }
                key.Flush();
            }
        }

        private static RegistryKey LocalMachine()
        {
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        }
    }
}
