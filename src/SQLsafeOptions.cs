/*
 * Plain data holder for one product's install choices, with every default set in a field
 * initializer. Each nested options object is created along with the outer one, and other code,
 * such as the SQL login dialog, reads and writes their fields directly.
 */
using System;
using System.Collections.Generic;

namespace Installer_form_application
{
    /// <summary>
    /// SQL Safe Backup's choices: install folder, repository, service accounts, extended stored procedures.
    /// </summary>
    public class SQLsafeOptions
    {
        public string InstallDirectory = @"C:\Program Files\MELRETRO\SQLSafe";
        public bool IsSQLsafeInstalled;
        public bool IsUpgrade;
        public RepositoryOptions Repository = new RepositoryOptions();
        public ManagementServiceOptions ManagementService = new ManagementServiceOptions();
        public BackupAgentOptions BackupAgent = new BackupAgentOptions();
        public ExtendedSPOptions ExtendedSP = new ExtendedSPOptions();
        public List<string> newLicenses = new List<string>();

        public class RepositoryOptions
        {
            /// <summary>
            /// (local) is SQL Server shorthand for the default instance on this machine.
            /// </summary>
            public string InstanceName = "(local)";
            public string DatabaseName = "SQLsafeRepository";
            /// <summary>
            /// Defaults to false. SQLUsername and SQLPassword start empty rather than null, so they
            /// can be read before any login is entered.
            /// </summary>
            public bool SQLAuth;
            public string SQLUsername = string.Empty;
            public string SQLPassword = string.Empty;
            public bool dbExists;
            public Version repositoryVersion;
            public bool isCentralizedLicensingModel;
        }

        public class ManagementServiceOptions
        {
            /// <summary>
            /// Read from the machine name at the moment the options object is constructed.
            /// </summary>
            public string Location = Environment.MachineName;
            public string SPSUsername = string.Empty;
            public string SPSPassword = string.Empty;
            public bool SQLAuth;
            public string SQLUsername = string.Empty;
            public string SQLPassword = string.Empty;
        }

        public class BackupAgentOptions
        {
            public string BAUsername = string.Empty;
            public string BAPassword = string.Empty;
            public bool BackupPathUNC;
            /// <summary>
            /// A separate literal, so changing InstallDirectory does not move this default backup
            /// folder.
            /// </summary>
            public string BackupLocalPath = @"C:\Program Files\MELRETRO\SQLSafe\Backups";
            public string BackupUNCPath = string.Empty;
        }

        public class ExtendedSPOptions
        {
            /// <summary>
            /// The only flag here that defaults to true.
            /// </summary>
            public bool InstallXSP = true;
            public bool SQLAuth;
            public string SQLUsername = string.Empty;
            public string SQLPassword = string.Empty;
        }
    }
}
