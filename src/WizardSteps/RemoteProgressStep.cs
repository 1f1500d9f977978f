/*
 * Runs the install phase of the setup wizard as one step. On load it writes a port reference text
 * file, then starts one of two background workers, chosen by whether the dashboard is installed
 * locally. Both workers call installProduct, which launches the bundled main product, dashboard
 * and backup agent installers in turn and waits for each. They then check what actually got
 * installed and, where needed, register the main product with the dashboard. Status text crosses
 * from the worker thread to the UI through setProgressStatus. The outcome reaches the completion
 * handlers through the worker result or the remoteRegister field, with the reason kept in error,
 * and those handlers move the wizard to the finish or failure step.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Forms;

using CWFInstallerService;

using Melretro.SQLsafe.Common.Helpers;
using Melretro.SQLsafe.CWFPlugin.Common;
using Melretro.SQLsafe.CWFPlugin.Common.Models;
using Melretro.SQLsafe.Shared;

using Installer_form_application.ButtonsTypes;
using Installer_form_application.Common;
using Installer_form_application.CWFPlugin;

using Microsoft.Win32;

using PluginCommon;

namespace Installer_form_application.WizardSteps
{
    public class RemoteProgressStep : BaseStep
    {
        bool installSuccessfull = true;
        
        /// <summary>
        /// Failure reason handed to InstallationFailureStep. The workers set it before reporting
        /// failure, and it stays empty when no branch sets a reason.
        /// </summary>
        string error = string.Empty;

        /// <summary>
        /// Outcome of the remote worker, read by backgroundWorkerRemote_RunWorkerCompleted instead
        /// of e.Result. True leads to FinishStep. As a field it starts false, so a path that never
        /// assigns it counts as failure.
        /// </summary>
        private bool remoteRegister;

        /// <summary>
        /// Named logger for this step; install errors and the quoted install paths are written
        /// here.
        /// </summary>
        private TracerX.Logger Log = TracerX.Logger.GetLogger("RemoteProgress");

        /// <summary>
        /// Designer container, disposed in Dispose only when it is not null.
        /// </summary>
        private IContainer components;
        private ProgressBar progressBarRemote;
        private Label labelStatus;
        private BackgroundWorker backgroundWorkerLocal;
        private BackgroundWorker backgroundWorkerRemote;
        private Panel panel1;
        private Panel panel2;
        private LinkLabel linkLabel2;
        private LinkLabel labelProgress;
        private Label lblInstallingHeading;

        /// <summary>
        /// SetHeading reads the inherited properties during construction, so the install settings
        /// must already be in place when this step is created. Closing is blocked here and allowed
        /// again in RemoteProgress_Load.
        /// </summary>
        public RemoteProgressStep()
        {
            InitializeComponent();
            Name = Constants.RemoteProgressStep;
            Text = Constants.SQLsafeSetup;
            progressBarRemote.Visible = true;
            SendCanClose(false);
            SetHeading();
        }

        /// <summary>
        /// No Back or Next button while installers run. The step leaves only by sending itself to
        /// the finish or failure step, or through Cancel.
        /// </summary>
        public override BackBtnType BackBtn
        {
            get { return BackBtnType.None; }
        }

        public override NextBtnType NextBtn
        {
            get { return NextBtnType.None; }
        }

        /// <summary>
        /// Cancel is the only button offered during this step.
        /// </summary>
        public override CloseBtnType CloseBtn
        {
            get { return CloseBtnType.Cancel; }
        }


        #region Helpers

        /// <summary>
        /// Picks the heading text from the install settings by ordered checks, where the first
        /// match wins and returns. It is reset to empty first, so a combination that matches no
        /// check shows no heading.
        /// </summary>
        private void SetHeading()
        {
            lblInstallingHeading.Text = "";
            // Full setup is tested before any custom combination, so it overrides whatever
            // component flags are also set.
            if (properties.installSettings.InstallFullSetup)
            {
                lblInstallingHeading.Text = Constants.RemoteProgressInstallFullHeading;
                return;
            }

            // Example: a custom setup with dashboard and management console but neither backup
            // agent nor main product gets the combined heading. Adding the main product to that
            // selection falls through to the later checks instead.
            if (properties.installSettings.InstallCustomSetup && properties.installSettings.InstallDashboard &&
                properties.installSettings.InstallManagementConsole && !properties.installSettings.InstallBackupAgent && !properties.installSettings.InstallSQLsafe)
            {
                lblInstallingHeading.Text = Constants.RemoteProgressCustomInstallDashboardAndMgmtConsoleHeading;
                return;
            }

            if (properties.installSettings.InstallCustomSetup && properties.installSettings.InstallDashboard &&
                properties.installSettings.InstallBackupAgent && !properties.installSettings.InstallManagementConsole && !properties.installSettings.InstallSQLsafe)
            {
                lblInstallingHeading.Text = Constants.RemoteProgressCustomInstallDashboardAndAgentComponentsHeading;
                return;
            }

            // The single-component helpers are tried in this order, and the first one that returns
            // true sets the heading.
            if (properties.installSettings.IsInstallSafeOnly())
            {
                lblInstallingHeading.Text = Constants.RemoteProgressCustomInstallBackupHeading;
                return;
            }

            if (properties.installSettings.IsInstallDashboardOnly())
            {
                lblInstallingHeading.Text = Constants.RemoteProgressCustomInstallDashboardHeading;
                return;
            }

            if (properties.installSettings.IsInstallMgmtConsoleOnly())
            {
                lblInstallingHeading.Text = Constants.RemoteProgressCustomInstallMgmtConsoleHeading;
                return;
            }

            if (properties.installSettings.IsInstallBackupOnly())
            {
                lblInstallingHeading.Text = Constants.RemoteProgressCustomInstallAgentComponentsHeading;
            }
        }

        /// <summary>
        /// Runs when the step loads. It allows closing again and writes the port file before any
        /// installer starts, then starts exactly one worker. When InstallLocal is true, the local
        /// worker runs and judges success by component checks. Otherwise the remote worker runs,
        /// which also compares the installed version with the setup version.
        /// </summary>
        private void RemoteProgress_Load(object sender, EventArgs e)
        {
            SendCanClose(true);
            this.GenerateSQLSafe_FirewallConfigurationInformation();

            if (properties.DashboardOptions.InstallLocal)
            {
                backgroundWorkerLocal.RunWorkerAsync();
            }
            else
            {
                backgroundWorkerRemote.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Can be called from any thread. On a worker thread it re-enters itself through Invoke,
        /// which blocks until the UI thread has set the label, so status lines appear in call
        /// order.
        /// </summary>
        public void setProgressStatus(string status)
        {
            if (labelProgress.InvokeRequired)
            {
                labelProgress.Invoke(new Action<string>(setProgressStatus), new object[] {status});
            }
            else
            {
                labelProgress.Text = status;
            }
        }

        /// <summary>
        /// Runs the selected installers one after another on the calling worker thread. Each launch
        /// blocks until its installer exits, and the status line is set before each one. Which
        /// installers run depends on the install settings, on whether the main product is already
        /// present or being upgraded, and on whether the dashboard is local.
        /// </summary>
        private void installProduct()
        {
            LogOnServiceUtility logOnServiceUtility = new LogOnServiceUtility();

            // Logon rights of the dashboard service account are checked before any installer runs.
            logOnServiceUtility.CheckLogonRights(properties.DashboardOptions.IDSUsername);
            // All three installer files are looked up next to this assembly. On a 64-bit OS the
            // two exe names take their x64 suffixes, on a 32-bit OS they don't, so the bundle must
            // match the machine to pass the File.Exists check below.
            string dashboardMsiFileLocation = Constants.CurrentAssemblyLocation + @"\MelretroDashboard.msi";
            string safeExeFileLocation =
                Constants.CurrentAssemblyLocation + @"\Melretro SQLsafe" + (Environment.Is64BitOperatingSystem ? " x64" : string.Empty) + ".exe";
            string agentExeFileLocation =
                Constants.CurrentAssemblyLocation + @"\SQLsafeBackupService" + (Environment.Is64BitOperatingSystem ? "-x64Installer" : "Installer") + ".exe";

            // Nothing is installed unless all three files exist, even when only one component is
            // selected.
            if (File.Exists(dashboardMsiFileLocation) && File.Exists(safeExeFileLocation) && File.Exists(agentExeFileLocation))
            {
                // For main product plus dashboard, the dashboard is installed only if
                // CheckSafeInstallation confirms the main product after its installer has exited.
                if (properties.installSettings.InstallSQLsafe && properties.DashboardOptions.installDashboard)
                {
                    // Skips the main installer only when the product is already installed and no
                    // upgrade was chosen. Installed with upgrade runs it, installed without
                    // upgrade skips it, and not installed runs it.
                    if (properties.SQLsafeOptions.IsUpgrade && properties.SQLsafeOptions.IsSQLsafeInstalled ||
                        !properties.SQLsafeOptions.IsSQLsafeInstalled)
                    {
                        setProgressStatus(Constants.InstallSqlSafeStatus);
                        this.installSQLsafe();
                    }

                    // The dashboard install depends on the main product being present, whether it
                    // was just installed or was already there.
                    if (SqlSafeHelper.CheckSafeInstallation())
                    {
                        setProgressStatus(Constants.InstallDashboardStatus);
                        this.installDashboard();
                    }

                }
                else
                {
                    // The management console comes from the main installer too, so either flag
                    // starts it, under the same skip rule as above.
                    if (properties.installSettings.InstallSQLsafe || properties.installSettings.InstallManagementConsole)
                    {
                        if (properties.SQLsafeOptions.IsUpgrade && properties.SQLsafeOptions.IsSQLsafeInstalled ||
                            !properties.SQLsafeOptions.IsSQLsafeInstalled)
                        {
                            setProgressStatus(Constants.InstallSqlSafeStatus);
                            this.installSQLsafe();
                        }
                       
                    }

                    // The dashboard is installed here only when installing locally, and only when
                    // upgrading or when it is not yet on this machine.
                    if (properties.installSettings.InstallDashboard && properties.DashboardOptions.InstallLocal)
                    {
                        if (properties.DashboardOptions.upgrading || !properties.IsDashboardInstalledLocally)
                        {
                            setProgressStatus(Constants.InstallDashboardStatus);
                            this.installDashboard();
                        }
                    }

                    // The standalone backup agent installer runs only when the main product is not
                    // selected.
                    if (!properties.installSettings.InstallSQLsafe &&
                             properties.installSettings.InstallBackupAgent)
                    {
                        setProgressStatus(Constants.InstallBackupAgentStatus);
                        this.installBackupAgent();
                    }
                }
            }
            else
            {
                // Missing files end the wizard through SendClose. The calling worker still carries
                // on with its post-install checks after this method returns.
                Log.Error("RemoteProgess.installProduct() : Exception : Installation file(/s) missing.");
                MessageBox.Show(Constants.FilesMissing, "Error",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error);
                SendClose();
            }
            // Clears the status line on every path once the installers are done.
            setProgressStatus(string.Empty);
        }

        /// <summary>
        /// Builds plugin connection info from the dashboard and repository options and asks
        /// InstanceRegistrationHelper whether a product instance with this display name already
        /// exists. Returns false only when one exists and the user presses Cancel; otherwise it
        /// returns true.
        /// </summary>
        private bool CheckInstalledProducts()
        {
            ManagementServiceRepositoryInfo repo = new ManagementServiceRepositoryInfo();
            CwfPluginInfo info = new CwfPluginInfo();

            info.Instance = properties.DashboardOptions.DisplayName;
            info.RepositoryInfo = repo;
            info.RepositoryInfo.DatabaseName = properties.SQLsafeOptions.Repository.DatabaseName;
            info.RepositoryInfo.DatabaseServerInstance = properties.SQLsafeOptions.Repository.InstanceName;

            // Locally, the dashboard service credentials are used. Remotely, a new server info is
            // built with the remote host name and remote credentials.
            if (properties.DashboardOptions.InstallLocal)
            {   
                info.ServerInfo.ServiceAccount = properties.DashboardOptions.IDSUsername;
                info.ServerInfo.ServiceAccountPass = properties.DashboardOptions.IDSPassword;
            }
            else
            {
                info.ServerInfo = new CwfServerInfo();
                info.ServerInfo.ServiceAccount = properties.DashboardOptions.RemoteUsername;
                info.ServerInfo.ServiceAccountPass = properties.DashboardOptions.RemotePassword;
                HostUrlData url = new HostUrlData();
                url.HostName = properties.DashboardOptions.RemoteHostname;
                info.ServerInfo.HostUrl = url;
            }

               // Both branches put the core services port on the host URL.
               info.ServerInfo.HostUrl.PortNumber = properties.DashboardOptions.CoreServicesPort;

               InstanceRegistrationHelper helper = new InstanceRegistrationHelper(info);

            // A non-null product means an instance with this display name is already registered.
            // OK continues and Cancel stops.
            Product product = helper.GetSafeProduct(Constants.ProductName, info.Instance);

            if (product != null)
            {
                DialogResult res = MessageBox.Show(Constants.SafeInstanceExists, "Message", MessageBoxButtons.OKCancel,
                                                  MessageBoxIcon.Information);

                if (res == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Probes registry access, then installs the dashboard MSI either on this machine through
        /// installNewMSI, or copies it to the remote host and installs it there. Any failure shows
        /// a message and closes the wizard.
        /// </summary>
        private void installDashboard()
        {
            using RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

            try
            {
                // Opening and closing the key under the 64-bit HKLM view tests read access. A
                // missing key gives null and is not an error, while an exception stops the install
                // and closes the wizard.
                rk.OpenSubKey(@"SOFTWARE\Melretro\CWF")?.Close();
            }
            catch (SecurityException se)
            {
                Log.Error("RemoteProgress.installDashboard() : Exception: " + se.GetAllErrorMessages(true));
                MessageBox.Show(Constants.AdminUser + " Security Exception: " + se);
                SendClose();
                return;
            }
            catch (Exception e)
            {
                Log.Error("RemoteProgress.installDashboard() : Exception: " + e.GetAllErrorMessages(true));
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SendClose();
                return;
            }

            // Any earlier log with this name in the current directory is deleted before the run.
            string loggingFile = "installLogs_Dashboard.log";
            if (File.Exists(loggingFile))
            {
                File.Delete(loggingFile);
            }
            // /l*V asks msiexec for a verbose log with all messages; /passive shows only a
            // progress bar and no prompts.
            string productArgs = " /l*V installLogs_Dashboard.log /passive ";

            DashboardArguments dashboardArguments = new DashboardArguments();
            dashboardArguments.InstallDir = properties.DashboardOptions.InstallDirectory;
            dashboardArguments.AgreeToLicence = "yes";
            dashboardArguments.ServiceAccount = properties.DashboardOptions.IDSUsername;
            dashboardArguments.ServicePassword = properties.DashboardOptions.IDSPassword;

            // On upgrade only the directory, licence flag and service account are passed.
            // Repository, ports and SQL credentials are left unset.
            if (!properties.DashboardOptions.upgrading)
            {
                dashboardArguments.RepositoryCoreDatabase = properties.DashboardOptions.IDDBName;
                dashboardArguments.RepositoryInstance = properties.DashboardOptions.IDInstance;
                dashboardArguments.WebAppPort = properties.DashboardOptions.WebAppServicePort;
                dashboardArguments.WebAppMonitorPort = properties.DashboardOptions.WebAppMonitorPort;
                dashboardArguments.WebAppSSLPort = properties.DashboardOptions.WebAppSSLPort;
                dashboardArguments.CollectionPort = properties.DashboardOptions.CoreServicesPort;

                if (properties.DashboardOptions.SQLAuth)
                {
                    dashboardArguments.RepositorySQLAUTH = "1";
                    dashboardArguments.RepositorySQLUSERNAME = properties.DashboardOptions.SQLUsername;
                    dashboardArguments.RepositorySQLPASSWORD = properties.DashboardOptions.SQLPassword;
                }
            }

            // A local install, or any dashboard selection, runs the MSI on this machine. The
            // remote path is taken only when both flags are false.
            if (properties.DashboardOptions.InstallLocal || properties.installSettings.InstallDashboard)
            {
                // The result is /i and the quoted MSI name, then the log and passive switches,
                // then the property text from DashboardArguments.ToString().
                productArgs = @" /i ""MelretroDashboard.msi""" + productArgs + dashboardArguments.ToString();
                this.installNewMSI(productArgs);
            }
            else
            {
                // The remote branch does nothing when the dashboard is already on the remote host.
                // Otherwise the MSI is copied and then installed there, and either step failing
                // shows the connection error and closes the wizard.
                if (!properties.DashboardOptions.RemoteDashboardInstalled)
                {
                    bool success = InstallationHelper.copyMsiToRemote(properties.DashboardOptions.RemoteUsername,
                                                                       properties.DashboardOptions.RemotePassword,
                                                                       properties.DashboardOptions.RemoteHostname,
                                                                       @"MelretroDashboard.msi");
                    if (!success)
                    {
                        MessageBox.Show(Constants.RemoteConnectUnsuccessful, "Error",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        SendClose();
                        return;
                    }
                    // The remote install refers to the MSI under C:\temp rather than this
                    // machine's assembly folder.
                    productArgs = @" /i C:\temp\MelretroDashboard.msi" + productArgs + dashboardArguments.ToString();
                    success = InstallationHelper.install_msi_on_remote(properties.DashboardOptions.RemoteUsername,
                                                                       properties.DashboardOptions.RemotePassword,
                                                                       properties.DashboardOptions.RemoteHostname,
                                                                       productArgs);
                    if (!success)
                    {
                        MessageBox.Show(Constants.RemoteConnectUnsuccessful, "Error",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        SendClose();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the argument line for the main product setup exe from the repository, service
        /// account, extended stored procedure and backup location options, then runs it and waits.
        /// After that it adds the new licences to the repository instance.
        /// </summary>
        private void installSQLsafe()
        {
            string loggingFile = "installLogs_SQLsafe.log";
            if (File.Exists(loggingFile))
            {
                File.Delete(loggingFile);
            }
            // Everything after /v inside the outer quotes forms one argument. The log name's own
            // quotes are escaped with backslashes so they survive inside it, and /l*v requests a
            // verbose log.
            String productArgs = @" /v""/l*v \";
            productArgs += @"""installLogs_SQLsafe.log\"" ";


           

            SQLsafeArguments sqlsafeArguments = new SQLsafeArguments();
            string quotedInstallDirectory;
            // Takes the last character of the directory; an empty InstallDirectory makes
            // Substring(-1) throw ArgumentOutOfRangeException.
            string lastCharOfSQLsafeInstallDirProperty = properties.SQLsafeOptions.InstallDirectory.Substring(properties.SQLsafeOptions.InstallDirectory.Length - 1);
            // A trailing backslash is dropped because, before a closing quote, the usual Windows
            // argument rules read backslash-quote as an escaped quote. Example: C:\Apps\Safe\
            // becomes ""C:\Apps\Safe"", with two quote characters on each side because the path
            // sits inside the already quoted /v argument.
            if(lastCharOfSQLsafeInstallDirProperty.Equals("\\"))
            {
                string installDirectoryWithoutTrailingSlash = properties.SQLsafeOptions.InstallDirectory.Substring(0
                    , properties.SQLsafeOptions.InstallDirectory.Length - 1);

                quotedInstallDirectory = @"""""" + installDirectoryWithoutTrailingSlash + @"""""";
            }
            else
            {
                quotedInstallDirectory = @"""""" + properties.SQLsafeOptions.InstallDirectory + @"""""";
            }


            sqlsafeArguments.InstallDir = quotedInstallDirectory;
            Log.Info("SQLSAFE-13242 Safe Install Path = {0}", quotedInstallDirectory);

            // Console-only install types run a Custom setup with a fixed feature list and point
            // the console at the configured management service host. Repository, service account
            // and extended stored procedure settings are not passed.
            if (properties.installSettings.InstallType == InstallationType.MgmtConsoleOnly
                || properties.installSettings.InstallType == InstallationType.MgmtconsoleAndDashboard)
            {
                sqlsafeArguments.SetupType = "Custom";
                sqlsafeArguments.AddLocal =
                    "RequiredFiles,SQLsafeCmd,SQLsafeGUI,SQLsafeMaintenancePlanWizard,SQLvdbCmd,SQLsafeBackupService";
                sqlsafeArguments.ManageServiceConsole = properties.SQLsafeOptions.ManagementService.Location;
            }
            else
            {
                // All other types manage from this machine and use the enum name as the setup
                // type.
                sqlsafeArguments.ManageServiceConsole = Environment.MachineName;
                sqlsafeArguments.SetupType = properties.installSettings.InstallType.ToString();
                sqlsafeArguments.Instance = properties.SQLsafeOptions.Repository.InstanceName;
                sqlsafeArguments.EscapedRepository = properties.SQLsafeOptions.Repository.DatabaseName;
                sqlsafeArguments.Repository = properties.SQLsafeOptions.Repository.DatabaseName;

                // Repository SQL credentials are added only with SQL authentication; otherwise
                // these properties stay unset.
                if (properties.SQLsafeOptions.Repository.SQLAuth)
                {
                    sqlsafeArguments.SQLServerAuthentication = "1";
                    sqlsafeArguments.SQLServerUsername = properties.SQLsafeOptions.Repository.SQLUsername;
                    sqlsafeArguments.SQLServerPassword = properties.SQLsafeOptions.Repository.SQLPassword;
                }

                sqlsafeArguments.ServiceUsername = properties.SQLsafeOptions.ManagementService.SPSUsername;
                sqlsafeArguments.ServicePassword = properties.SQLsafeOptions.ManagementService.SPSPassword;

                // Unlike the repository flag, this one is always written explicitly, as 1 or 0.
                if (properties.SQLsafeOptions.ManagementService.SQLAuth)
                {
                    sqlsafeArguments.ServiceSQLAuthentication = "1";
                    sqlsafeArguments.MSRepositoryCommUsername = properties.SQLsafeOptions.ManagementService.SQLUsername;
                    sqlsafeArguments.MSRepositoryCommPassword = properties.SQLsafeOptions.ManagementService.SQLPassword;
                }
                else
                {
                    sqlsafeArguments.ServiceSQLAuthentication = "0";
                }


                sqlsafeArguments.ServiceUsernameAgent = properties.SQLsafeOptions.BackupAgent.BAUsername;
                sqlsafeArguments.ServicePasswordAgent = properties.SQLsafeOptions.BackupAgent.BAPassword;

                // The extended stored procedure flag is always 1 or 0, and its SQL credentials are
                // added only with SQL authentication.
                if (properties.SQLsafeOptions.ExtendedSP.InstallXSP)
                {
                    sqlsafeArguments.InstallXSP = "1";
                    if (properties.SQLsafeOptions.ExtendedSP.SQLAuth)
                    {
                        sqlsafeArguments.XSPSQLServerAuthentication = "1";
                        sqlsafeArguments.XSPSQLServerUsername = properties.SQLsafeOptions.ExtendedSP.SQLUsername;
                        sqlsafeArguments.XSPSQLServerPassword = properties.SQLsafeOptions.ExtendedSP.SQLPassword;
                    }
                    else
                    {
                        sqlsafeArguments.XSPSQLServerAuthentication = "0";
                    }
                }
                else
                {
                    sqlsafeArguments.InstallXSP = "0";
                }
            }

            // The backup location applies to every setup type. 0 uses the local path and 1 the UNC
            // path, and only the matching path is set.
            if (!properties.SQLsafeOptions.BackupAgent.BackupPathUNC)
            {
                sqlsafeArguments.BackupLocation = "0";
                sqlsafeArguments.BackupLocal = properties.SQLsafeOptions.BackupAgent.BackupLocalPath;
            }
            else
            {
                sqlsafeArguments.BackupLocation = "1";
                sqlsafeArguments.BackupUNC = properties.SQLsafeOptions.BackupAgent.BackupUNCPath;
            }

            sqlsafeArguments.RestServicePort = properties.DashboardOptions.SqlSafeRestServicePort;

            // The trailing quote closes the /v argument opened at the start of productArgs.
            productArgs += sqlsafeArguments.ToString() + " /quiet\"";
            string installationFile = "Melretro SQLsafe" + (Environment.Is64BitOperatingSystem ? " x64" : string.Empty) + ".exe";
            // Blocks until the setup exe exits. Its exit code is not read, so licences are added
            // next whatever the outcome, and success is judged later by the worker's checks.
            this.executeExe(productArgs, installationFile);
            LicenseHelper.AddLicenses(properties.SQLsafeOptions.newLicenses, properties.SQLsafeOptions.Repository.InstanceName);
        }

        /// <summary>
        /// Runs the backup agent setup exe with the same /v log wrapping and install directory
        /// quoting as installSQLsafe. It passes the backup service account and the extended stored
        /// procedure choice.
        /// </summary>
        private void installBackupAgent()
        {
            string loggingFile = "installLogs_BackupAgent.log";
            if (File.Exists(loggingFile))
            {
                File.Delete(loggingFile);
            }
            String productArgs = @" /v""/l*v \";
            productArgs += @"""installLogs_BackupAgent.log\"" ";

            BackupAgentArguments backupAgentArguments = new BackupAgentArguments();
            string quotedInstallDirectory;
            // Same trailing-backslash removal and double quoting as in installSQLsafe; an empty
            // directory throws here too.
            string lastCharOfSQLsafeInstallDirProperty = properties.SQLsafeOptions.InstallDirectory.Substring(properties.SQLsafeOptions.InstallDirectory.Length - 1);
            if (lastCharOfSQLsafeInstallDirProperty.Equals("\\"))
            {
                string installDirectoryWithoutTrailingSlash = properties.SQLsafeOptions.InstallDirectory.Substring(0
                    , properties.SQLsafeOptions.InstallDirectory.Length - 1);

                quotedInstallDirectory = @"""""" + installDirectoryWithoutTrailingSlash + @"""""";
            }
            else
            {
                quotedInstallDirectory = @"""""" + properties.SQLsafeOptions.InstallDirectory + @"""""";
            }

            backupAgentArguments.InstallDir = quotedInstallDirectory;
            Log.Info("SQLSAFE-13242 Agent Install Path = {0}", quotedInstallDirectory);


            /* Backup Service Account */
            backupAgentArguments.BackupServiceUsername = properties.SQLsafeOptions.BackupAgent.BAUsername;
            backupAgentArguments.BackupServicePassword = properties.SQLsafeOptions.BackupAgent.BAPassword;

            // The flag is always written as 1 or 0; credentials are added only with SQL
            // authentication.
            if (properties.SQLsafeOptions.ExtendedSP.InstallXSP)
            {
                backupAgentArguments.InstallXSP = "1";
                if (properties.SQLsafeOptions.ExtendedSP.SQLAuth)
                {
                    backupAgentArguments.XSPSQLServerAuthentication = "1";
                    backupAgentArguments.XSPSQLServerUsername = properties.SQLsafeOptions.ExtendedSP.SQLUsername;
                    backupAgentArguments.XSPSQLServerPassword = properties.SQLsafeOptions.ExtendedSP.SQLPassword;
                }
                else
                {
                    backupAgentArguments.XSPSQLServerAuthentication = "0";
                }
            }
            else
            {
                backupAgentArguments.InstallXSP = "0";
            }

            productArgs += backupAgentArguments.ToString() + " /quiet\"";
            string installationFile = "SQLsafeBackupService" + (Environment.Is64BitOperatingSystem ? "-x64Installer" : "Installer") + ".exe";
            this.executeExe(productArgs, installationFile);
        }

        /// <summary>
        /// Starts msiexec from the assembly folder, so the relative MSI name in productArgs is
        /// found there. It blocks the calling worker thread until msiexec exits, then releases the
        /// process handle without reading the exit code.
        /// </summary>
        private void installNewMSI(string productArgs)
        {
            Process proc = new Process();
            proc.StartInfo.WorkingDirectory = Constants.CurrentAssemblyLocation + @"\";
            proc.StartInfo.FileName = "msiexec";
            proc.StartInfo.Arguments = productArgs;
            proc.Start();
            proc.WaitForExit();
            proc.Close();
        }

        /// <summary>
        /// Starts the named installer from the assembly folder with productArgs and blocks until it
        /// exits. Callers learn the outcome only through later installation checks, since the exit
        /// code is not read.
        /// </summary>
        private void executeExe(string productArgs, string filename)
        {
            Process proc = new Process();
            proc.StartInfo.WorkingDirectory = Constants.CurrentAssemblyLocation + @"\";
            proc.StartInfo.FileName = filename;
            proc.StartInfo.Arguments = productArgs;
            proc.Start();
            proc.WaitForExit();
            proc.Close();
        }

        #endregion

        #region Events

        /// <summary>
        /// Remote path: installs, then confirms the main product, checks that its version equals
        /// this setup's version, and registers it. The result goes into remoteRegister and error
        /// rather than e.Result. When the main product was not selected, the step succeeds without
        /// checks.
        /// </summary>
        private void backgroundWorkerRemote_DoWork(object sender, DoWorkEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.installProduct();


            if (properties.installSettings.InstallSQLsafe)
            {
                if (SqlSafeHelper.CheckSafeInstallation())
                {
                    // ProductVersion must parse as a Version, or the constructor throws.
                    var values = SqlSafeHelper.checkIfSQLsafeIsAlreadyInstalled();

                    Version installedVersion = new Version(values["ProductVersion"]);
                    Version setupVersion = SQLsafeVersion.ApplicationVersion;

                    if (setupVersion != installedVersion)
                    {
                        e.Result = false;
                        error = Constants.SafeUnsuccessfull;
                        return;
                    }

                    // Registration runs only after the versions match, and its result sets
                    // remoteRegister.
                    setProgressStatus(Constants.RegisterSqlSafe);
                    var reigstrationInstance = new SafeRegistration();

                    if (reigstrationInstance.RegisterSafe())
                    {
                        remoteRegister = true;
                    }
                    else
                    {
                        remoteRegister = false;
                        error = Constants.RegistrationFailed;    
                    }
                }
                else
                {
                    remoteRegister = false;
                    error = Constants.SafeUnsuccessfull;
                }
            }
            else
            {
                // With the main product not selected there is nothing to register, so the step
                // counts as successful.
                remoteRegister = true;
            }
        }

        /// <summary>
        /// Runs only if ReportProgress is called; it sets the marquee to advance every 30
        /// milliseconds.
        /// </summary>
        private void backgroundWorkerRemote_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBarRemote.MarqueeAnimationSpeed = 30;
        }

        /// <summary>
        /// Chooses the next step from remoteRegister alone; e.Result and e.Error are not read here.
        /// </summary>
        private void backgroundWorkerRemote_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor.Current = Cursors.AppStarting;
            if (remoteRegister)
            {
                SendNextStep(new FinishStep());
            }
            else
            {
                SendNextStep(new InstallationFailureStep(error));
            }
        }


        /// <summary>
        /// Local path: installs, then confirms each selected component with SqlSafeHelper and
        /// registers the main product with the dashboard where required. Success is reported
        /// through e.Result, and the reason for any failure through error.
        /// </summary>
        private void backgroundWorkerLocal_DoWork(object sender, DoWorkEventArgs e)
        {
            // Starts as failure, so a combination that no branch below covers, such as nothing
            // selected, ends on the failure step with an empty reason.
            e.Result = false;
            Cursor.Current = Cursors.WaitCursor;
            this.installProduct();
            
            // Main product plus dashboard needs both install checks to pass, and then a successful
            // registration.
            if (properties.installSettings.InstallSQLsafe &&
                properties.installSettings.InstallDashboard)
            {
                if (SqlSafeHelper.CheckSafeInstallation())
                {
                    if (SqlSafeHelper.CheckDashboardInstallation())
                    {
                        setProgressStatus(Constants.RegisterSqlSafe);
                        var reigstrationInstance = new SafeRegistration();

                        if (reigstrationInstance.RegisterSafe())
                        {
                            e.Result = true;
                        }
                        else
                        {
                            e.Result = false;
                            error = Constants.RegistrationFailed;
                        }
                    }
                    else
                    {
                        e.Result = false;
                        error = Constants.DashboardUnsuccessfull;
                    }
                }
                else
                {
                    e.Result = false;
                    error = Constants.SafeUnsuccessfull;
                }
            }
            else
            {
                // For the main product or console, registration happens only when
                // RegisterWithDashboard is set; otherwise a confirmed install is enough.
                if (properties.installSettings.InstallSQLsafe ||
                    properties.installSettings.InstallManagementConsole)
                {
                    if (SqlSafeHelper.CheckSafeInstallation())
                    {
                        if (properties.DashboardOptions.RegisterWithDashboard)
                        {
                            var reigstrationInstance = new SafeRegistration();

                            if (reigstrationInstance.RegisterSafe())
                            {
                                e.Result = true;
                            }
                            else
                            {
                                e.Result = false;
                                error = Constants.RegistrationFailed;
                            }
                        }
                        else
                        {
                            e.Result = true;
                        }
                    }
                    else
                    {
                        e.Result = false;
                        error = Constants.SafeUnsuccessfull;
                    }
                }
                else
                {
                    // A dashboard alone is confirmed by CheckDashboardInstallation, while a backup
                    // agent alone counts as success without any check.
                    if (properties.installSettings.InstallDashboard)
                    {
                        if (SqlSafeHelper.CheckDashboardInstallation())
                        {
                            e.Result = true;
                        }
                        else
                        {
                            e.Result = false;
                            error = Constants.DashboardUnsuccessfull;
                        }
                    }
                    else if (properties.installSettings.InstallBackupAgent)
                    {
                        e.Result = true;
                    }
                }
            }
        }

        private void backgroundWorkerLocal_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBarRemote.MarqueeAnimationSpeed = 30;
        }

        /// <summary>
        /// The e.Error test comes first because reading e.Result after DoWork threw raises an
        /// exception.
        /// </summary>
        private void backgroundWorkerLocal_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && (bool) e.Result)
            {
                SendNextStep(new FinishStep());
            }
            else
            {
                // An exception message takes precedence over the error field as the reason shown.
                SendNextStep(new InstallationFailureStep(e.Error?.Message ?? error));
            }
        }


        /// <summary>
        /// Writes a plain-text table of service ports to a file in the current directory, replacing
        /// any earlier file of that name. The backup service ports are fixed text, and the
        /// dashboard ports are taken from DashboardOptions. Any exception is swallowed, so a failed
        /// write never stops the install.
        /// </summary>
        private void GenerateSQLSafe_FirewallConfigurationInformation()
        {
            try
            {
                /* For SQL Safe */
                using (StreamWriter writer = new StreamWriter("SQLSafe_FirewallConfigurationInformation.txt"))
                {
                    string firewallInformation = "---------- MELRETRO SQL SAFE BACKUP PORTS ----------";

                    firewallInformation += "\r\nThe SQL Safe services use specific ports to communicate to each other as well as other SQL Safe components.\r\n" +
                                          "Ensure the following ports are avaiable:";

                    firewallInformation += "\r\n\r\n";
                    firewallInformation += "\r\n+------------------------------+--------------------+--------------------------+";
                    firewallInformation += "\r\n| Service                      |  Trusted Domains   |  Non-trusted Domains     |";
                    firewallInformation += "\r\n+------------------------------+--------------------+--------------------------+";
                    firewallInformation += "\r\n| SQL Safe Backup Service      |       5164         |           5165           |";
                    firewallInformation += "\r\n+------------------------------+--------------------+--------------------------+";
                    firewallInformation += "\r\n| SQL Safe Collection Service  |       9299         |           9299           |";
                    firewallInformation += "\r\n+------------------------------+--------------------+--------------------------+";
                    firewallInformation += "\r\n| SQL Safe Management Service  |       5162         |           5163           |";
                    firewallInformation += "\r\n+------------------------------+--------------------+--------------------------+";
                    firewallInformation += "\r\n| SQL Safe Rest Service        |       9998         |           9998           |";
                    firewallInformation += "\r\n+------------------------------+--------------------+--------------------------+";
                    firewallInformation += "\r\n";
                    firewallInformation += "\r\nSQL Safe automatically detects whether its components have been installed in trusted or non-trusted domains";

                    /* For Dashboard */
                    firewallInformation += "\r\n";
                    firewallInformation += "\r\n----------------- MELRETRO Dashboard Ports --------------------";
                    firewallInformation += "\r\nThe MELRETRO Dashboard services use specific ports for communication.";
                    firewallInformation += "\r\nEnsure the following ports are available:";
                    firewallInformation += "\r\n";
                    firewallInformation += "\r\n+-------------------------------------------------------+-----------+";
                    firewallInformation += "\r\n| Service                                               |    Port   |";
                    firewallInformation += "\r\n+-------------------------------------------------------+-----------+";
                    // These port values come from DashboardOptions, the same values
                    // installDashboard passes to a new dashboard install.
                    firewallInformation += "\r\n| MELRETRO Dashboard Core Service                          |    " + properties.DashboardOptions.CoreServicesPort + "   |";
                    firewallInformation += "\r\n+-------------------------------------------------------+-----------+";
                    firewallInformation += "\r\n| MELRETRO Dashboard Web Application Service (HTTP)        |    " + properties.DashboardOptions.WebAppServicePort + "   |";
                    firewallInformation += "\r\n+-------------------------------------------------------+-----------+";
                    firewallInformation += "\r\n| MELRETRO Dashboard Web Application Service (HTTPS)       |    " + properties.DashboardOptions.WebAppSSLPort + "   |";
                    firewallInformation += "\r\n+-------------------------------------------------------+-----------+";
                    firewallInformation += "\r\n| MELRETRO Dashboard Web Application Service (Monitor)     |    " + properties.DashboardOptions.WebAppMonitorPort + "   |";
                    firewallInformation += "\r\n+-------------------------------------------------------+-----------+";

                    writer.WriteLine(firewallInformation);
                }
            }
            catch (Exception)
            {
                /* Ignore Exceptions */
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base class release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the heading panel and the body panel with the marquee progress bar and status
        /// labels. It wires both workers' DoWork, ProgressChanged and RunWorkerCompleted handlers
        /// and hooks RemoteProgress_Load to Load. Layout is suspended while controls are added and
        /// resumed at the end. labelStatus starts hidden, and labelProgress is the label
        /// setProgressStatus updates.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBarRemote = new ProgressBar();
            this.labelStatus = new Label();
            this.backgroundWorkerLocal = new BackgroundWorker();
            this.backgroundWorkerRemote = new BackgroundWorker();
            this.panel1 = new Panel();
            this.lblInstallingHeading = new Label();
            this.panel2 = new Panel();
            this.labelProgress = new LinkLabel();
            this.linkLabel2 = new LinkLabel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBarRemote
            // 
            this.progressBarRemote.ForeColor = Color.FromArgb(126, 211, 33);
            this.progressBarRemote.Location = new Point(20, 85);
            this.progressBarRemote.Margin = new Padding(3, 3, 80, 3);
            this.progressBarRemote.Name = "progressBarRemote";
            this.progressBarRemote.Size = new Size(524, 23);
            this.progressBarRemote.Style = ProgressBarStyle.Marquee;
            this.progressBarRemote.TabIndex = 3;
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.BackColor = Color.Transparent;
            this.labelStatus.Location = new Point(20, 43);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(40, 13);
            this.labelStatus.TabIndex = 2;
            this.labelStatus.Text = "Status:";
            this.labelStatus.Visible = false;
            // 
            // backgroundWorkerLocal
            // 
            this.backgroundWorkerLocal.DoWork += new DoWorkEventHandler(this.backgroundWorkerLocal_DoWork);
            this.backgroundWorkerLocal.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorkerLocal_ProgressChanged);
            this.backgroundWorkerLocal.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorkerLocal_RunWorkerCompleted);
            // 
            // backgroundWorkerRemote
            // 
            this.backgroundWorkerRemote.DoWork += new DoWorkEventHandler(this.backgroundWorkerRemote_DoWork);
            this.backgroundWorkerRemote.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorkerRemote_ProgressChanged);
            this.backgroundWorkerRemote.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorkerRemote_RunWorkerCompleted);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(243, 243, 243);
            this.panel1.Controls.Add(this.lblInstallingHeading);
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 64);
            this.panel1.TabIndex = 2;
            // 
            // lblInstallingHeading
            // 
            this.lblInstallingHeading.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblInstallingHeading.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblInstallingHeading.Location = new Point(20, 23);
            this.lblInstallingHeading.Name = "lblInstallingHeading";
            this.lblInstallingHeading.Size = new Size(515, 30);
            this.lblInstallingHeading.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelProgress);
            this.panel2.Controls.Add(this.linkLabel2);
            this.panel2.Controls.Add(this.labelStatus);
            this.panel2.Controls.Add(this.progressBarRemote);
            this.panel2.Location = new Point(0, 64);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(569, 409);
            this.panel2.TabIndex = 1;
            // 
            // labelProgress
            // 
            this.labelProgress.BackColor = Color.Transparent;
            this.labelProgress.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelProgress.ForeColor = Color.FromArgb(72, 62, 47);
            this.labelProgress.ImeMode = ImeMode.NoControl;
            this.labelProgress.LinkArea = new LinkArea(346, 4);
            this.labelProgress.LinkBehavior = LinkBehavior.NeverUnderline;
            this.labelProgress.LinkColor = Color.FromArgb(72, 62, 47);
            this.labelProgress.Location = new Point(21, 117);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new Size(493, 65);
            this.labelProgress.TabIndex = 0;
            this.labelProgress.Text = "Installing SQL Safe Backup....";
            this.labelProgress.UseCompatibleTextRendering = true;
            // 
            // linkLabel2
            // 
            this.linkLabel2.BackColor = Color.Transparent;
            this.linkLabel2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel2.ForeColor = Color.FromArgb(72, 62, 47);
            this.linkLabel2.ImeMode = ImeMode.NoControl;
            this.linkLabel2.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabel2.Location = new Point(37, 149);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new Size(476, 111);
            this.linkLabel2.TabIndex = 1;
            // 
            // RemoteProgressStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "RemoteProgressStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.RemoteProgress_Load);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
