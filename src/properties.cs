namespace Installer_form_application
{
    /// <summary>
    /// What the user chose and what is installed, shared by all wizard steps.
    /// </summary>
    public static class properties
    {
        public static SQLsafeOptions SQLsafeOptions = new SQLsafeOptions();
        public static DashboardOptions DashboardOptions = new DashboardOptions();
        public static InstallSettings installSettings = new InstallSettings(false, false, false, false, false, false, false);

        /// <summary>MELRETRO Dashboard is already installed on this machine.</summary>
        public static bool IsDashboardInstalledLocally;

        /// <summary>The REST service port of the SQL Safe that is already installed, if any.</summary>
        public static string installedRestServicePort;

        public static bool AGREETOLICENSE;
    }
}
