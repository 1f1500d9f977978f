/*
 * Starts the installer: it applies command-line flags to the global settings, extracts the bundled
 * files, runs the wizard window, and deletes the extracted files when the window ends. Flags are
 * read before InstallForm is built, so its first step sees them, but Dashboard ports read from an
 * installed Dashboard there override the port flags.
 */
using System;
using System.Windows.Forms;
using Installer_form_application.Helpers;

namespace Installer_form_application
{
    internal static class Program
    {
        /// <summary>
        /// The installer's start: reads the command line flags, unpacks the setups and runs the wizard.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            ReadCommandLine(args);
            ExtractResourcesHelper.ExtractAllFiles();
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new InstallForm());
            }
            finally
            {
                // This sits in finally so the extracted files are removed even when the wizard
                // throws.
                ExtractResourcesHelper.DeleteAllFiles();
            }
        }

        /// <summary>
        /// -novalidation, and the Dashboard's ports: -dashboardWebAppPort N, -dashboardWebAppMonitorPort N,
        /// -dashboardWebAppSSLPort N, -dashboardCollectionPort N.
        /// </summary>
        internal static void ReadCommandLine(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string flag = args[i];
                if (flag.Equals(Constants.NoValidation, StringComparison.OrdinalIgnoreCase))
                {
                    properties.installSettings.NoValidationRequired = true;
                    continue;
                }
                // A port flag needs an integer after it. Otherwise the flag is ignored and the
                // next argument is examined as a flag; all matching ignores case.
                if (i + 1 >= args.Length || !int.TryParse(args[i + 1], out int port))
                    continue;
                if (flag.Equals(Constants.DashboardWebAppPort, StringComparison.OrdinalIgnoreCase))
                    properties.DashboardOptions.WebAppServicePort = port;
                else if (flag.Equals(Constants.DashboardWebAppMonitorPort, StringComparison.OrdinalIgnoreCase))
                    properties.DashboardOptions.WebAppMonitorPort = port;
                else if (flag.Equals(Constants.DashboardWebAppSSLPort, StringComparison.OrdinalIgnoreCase))
                    properties.DashboardOptions.WebAppSSLPort = port;
                else if (flag.Equals(Constants.DashboardCollectionPort, StringComparison.OrdinalIgnoreCase))
                    properties.DashboardOptions.CoreServicesPort = port;
                else
                    continue;
                // Skips the consumed value: "-dashboardWebAppPort 9500 -novalidation" sets the
                // port to 9500, then reads -novalidation.
                i++;
            }
        }
    }
}
