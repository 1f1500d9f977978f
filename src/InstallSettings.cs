/*
 * Holds the component choices as read-only flags and derives one installation type from them in a
 * fixed order of precedence. NoValidationRequired is the exception, since the command line can set
 * it later. The Is... helpers each compare against that derived type.
 */
namespace Installer_form_application
{
    /// <summary>
    /// The components chosen on the first screen.
    /// </summary>
    public class InstallSettings
    {
        public InstallSettings(bool fullSetup, bool customSetup, bool dashboard, bool backupAgent, bool sqlSafe,
            bool managementConsole, bool noValidation)
        {
            // && binds tighter than ||, so full setup is also chosen when SQL Safe and Dashboard
            // are both picked; for example, fullSetup false with sqlSafe and dashboard true gives
            // true.
            InstallFullSetup = fullSetup || sqlSafe && dashboard;
            InstallCustomSetup = customSetup;
            InstallDashboard = dashboard;
            InstallBackupAgent = backupAgent;
            InstallSQLsafe = sqlSafe;
            InstallManagementConsole = managementConsole;
            NoValidationRequired = noValidation;
        }

        /// <summary>SQL Safe Backup and MELRETRO Dashboard.</summary>
        public bool InstallFullSetup { get; }
        public bool InstallCustomSetup { get; }
        public bool InstallDashboard { get; }
        public bool InstallBackupAgent { get; }
        public bool InstallSQLsafe { get; }
        public bool InstallManagementConsole { get; }

        /// <summary>-novalidation: no connection or path checks.</summary>
        public bool NoValidationRequired { get; set; }

        /// <summary>
        /// The first match wins: full setup, then SQL Safe, then Management Console, then Backup
        /// Agent, each paired with the Dashboard choice; when nothing is chosen the type is Custom.
        /// </summary>
        public InstallationType InstallType
        {
            get
            {
                if (InstallFullSetup)
                    return InstallationType.Typical;
                if (InstallSQLsafe)
                    return InstallationType.SafeOnly;
                if (InstallManagementConsole)
                    return InstallDashboard ? InstallationType.MgmtconsoleAndDashboard : InstallationType.MgmtConsoleOnly;
                if (InstallBackupAgent)
                    return InstallDashboard ? InstallationType.BackupAndDashboard : InstallationType.BackupAgentOnly;
                return InstallDashboard ? InstallationType.DashboardOnly : InstallationType.Custom;
            }
        }

        /// <summary>
        /// Because of that order, SQL Safe plus Backup Agent without the Dashboard still counts as
        /// safe-only here.
        /// </summary>
        public bool IsInstallSafeOnly()
        {
            return InstallType == InstallationType.SafeOnly;
        }

        public bool IsInstallDashboardOnly()
        {
            return InstallType == InstallationType.DashboardOnly;
        }

        public bool IsInstallMgmtConsoleOnly()
        {
            return InstallType == InstallationType.MgmtConsoleOnly;
        }

        public bool IsInstallBackupOnly()
        {
            return InstallType == InstallationType.BackupAgentOnly;
        }
    }
}
