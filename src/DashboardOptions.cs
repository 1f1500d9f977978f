using System;

namespace Installer_form_application
{
    /// <summary>
    /// MELRETRO Dashboard's choices: where it is installed or which remote Dashboard SQL Safe registers with,
    /// its repository, service account and ports.
    /// </summary>
    public class DashboardOptions
    {
        public string InstallDirectory = @"C:\Program Files\MELRETRO\Dashboard";

        /// <summary>The Dashboard is (or will be) on this machine; otherwise it is RemoteHostname.</summary>
        public bool InstallLocal = true;
        public bool upgrading;
        public bool RemoteDashboardInstalled;
        public bool RegisterWithDashboard;

        public string IDSUsername = string.Empty;
        public string IDSPassword = string.Empty;
        public string RemoteHostname = string.Empty;
        public string RemoteUsername = string.Empty;
        public string RemotePassword = string.Empty;
        public string DisplayName = Environment.MachineName;

        public string IDInstance = "(local)";
        public string IDDBName = "MelretroDashboardRepository";
        public bool SQLAuth;
        public string SQLUsername = string.Empty;
        public string SQLPassword = string.Empty;

        public int CoreServicesPort = 9292;
        public int WebAppServicePort = 9290;
        public int WebAppMonitorPort = 9094;
        public int WebAppSSLPort = 9291;
        public int SqlSafeRestServicePort = 9998;

        /// <summary>The same choice as installSettings.InstallDashboard.</summary>
        public bool installDashboard
        {
            get { return properties.installSettings.InstallDashboard; }
        }
    }
}
