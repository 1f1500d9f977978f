/*
 * A wizard page where the user picks install folders for the dashboard and for the backup
 * components, sees only the folder rows that the chosen install mode needs, has those paths
 * checked, and is sent on to the next page. Description_Load runs when the control loads and again
 * each time it becomes visible. It calls SetControlsVisibility, moves the backup row when the
 * dashboard row is hidden (keeping the original positions in locationMemento so they can be put
 * back), and refills and locks the text boxes from the shared properties object. NextButtonClicked
 * trims both paths, stores them in properties, disables navigation and runs DoWork. On success it
 * calls SetNextStep, which may ask about an existing registration through CheckInstalledProducts
 * before handing _nextStep to SendNextStep. BackButtonClicked stores the raw text, so the next
 * load shows the user's edits.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CWFInstallerService;
using Melretro.SQLsafe.CWFPlugin.Common;
using Melretro.SQLsafe.CWFPlugin.Common.Models;
using Melretro.SQLsafe.Common.Helpers;
using Melretro.SQLsafe.Shared;
using Installer_form_application.CustomControls;
using PluginCommon;
using TracerX;
using static System.Security.Principal.WindowsIdentity;

#endregion

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// Wizard page for the install folders. It reads and writes the shared properties object that
    /// BaseStep exposes, and it moves to the next step through the SendNextStep, SendCanGoBack and
    /// SendCanGoNext calls.
    /// </summary>
    public class DescriptionStep : BaseStep
    {
        /// <summary>
        /// One logger for the class. The Log.Info and Log.Error calls below record the chosen paths
        /// and the full exception text under this category.
        /// </summary>
        private static readonly Logger Log = Logger.GetLogger("Description");
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtDashboardFolder;
        private System.Windows.Forms.TextBox txtSQLsafeFolder;
        private FolderBrowserDialog folderBrowserSqlSafe;
        private FolderBrowserDialog folderBrowserDashboard;
        private LinkLabel lblSQLsafeFolder;
        private LinkLabel lblDashboardFolder;
        private Panel panel1;
        private Panel panel2;
        private ButtonBrowse buttonBrowseDashboardLoc;
        private ButtonBrowse buttonBrowseBackupLoc;
        private System.Windows.Forms.Label lblInstallDirHeading;

        /// <summary>
        /// Each read builds a new step object. The checks run in order, so management-console-only
        /// wins over backup-only, and every other mode goes to the repository details step.
        /// </summary>
        private BaseStep _nextStep
        {
            get
            {
                if (properties.installSettings.IsInstallMgmtConsoleOnly())
                    return new ManagementServiceLocationStep();
                if (properties.installSettings.IsInstallBackupOnly())
                    return new ServiceAccountStep();
                return new RepositoryDetailsStep();
            }
        }

        public DescriptionStep()
        {
            // InitializeComponent must run first, because the controls and the heading label must
            // exist before the name and the heading text are set.
            InitializeComponent();
            Name = Constants.DescriptionStep;
            SetLblHead(Constants.Description);
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The child controls belong to the
            // Controls collection and are disposed by the base call.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtDashboardFolder = new System.Windows.Forms.TextBox();
            this.txtSQLsafeFolder = new System.Windows.Forms.TextBox();
            this.lblDashboardFolder = new System.Windows.Forms.LinkLabel();
            this.lblSQLsafeFolder = new System.Windows.Forms.LinkLabel();
            this.folderBrowserSqlSafe = new System.Windows.Forms.FolderBrowserDialog();
            this.folderBrowserDashboard = new System.Windows.Forms.FolderBrowserDialog();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblInstallDirHeading = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonBrowseDashboardLoc = new Installer_form_application.CustomControls.ButtonBrowse();
            this.buttonBrowseBackupLoc = new Installer_form_application.CustomControls.ButtonBrowse();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtDashboardFolder
            // 
            this.txtDashboardFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDashboardFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDashboardFolder.Location = new System.Drawing.Point(137, 83);
            this.txtDashboardFolder.Margin = new System.Windows.Forms.Padding(3, 3, 80, 3);
            this.txtDashboardFolder.Multiline = true;
            this.txtDashboardFolder.Name = "txtDashboardFolder";
            this.txtDashboardFolder.Size = new System.Drawing.Size(300, 23);
            this.txtDashboardFolder.TabIndex = 2;
            this.txtDashboardFolder.Text = "C:\\Program Files\\MELRETRO\\Dashboard";
            // 
            // txtSQLsafeFolder
            // 
            this.txtSQLsafeFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSQLsafeFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSQLsafeFolder.Location = new System.Drawing.Point(137, 32);
            this.txtSQLsafeFolder.Margin = new System.Windows.Forms.Padding(0);
            this.txtSQLsafeFolder.Multiline = true;
            this.txtSQLsafeFolder.Name = "txtSQLsafeFolder";
            this.txtSQLsafeFolder.Size = new System.Drawing.Size(300, 23);
            this.txtSQLsafeFolder.TabIndex = 0;
            this.txtSQLsafeFolder.Text = "C:\\Program Files\\MELRETRO\\SQLSafe";
            // 
            // lblDashboardFolder
            // 
            this.lblDashboardFolder.BackColor = System.Drawing.Color.Transparent;
            this.lblDashboardFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDashboardFolder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(62)))), ((int)(((byte)(47)))));
            this.lblDashboardFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDashboardFolder.LinkArea = new System.Windows.Forms.LinkArea(346, 4);
            this.lblDashboardFolder.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblDashboardFolder.Location = new System.Drawing.Point(20, 86);
            this.lblDashboardFolder.Name = "lblDashboardFolder";
            this.lblDashboardFolder.Size = new System.Drawing.Size(113, 18);
            this.lblDashboardFolder.TabIndex = 4;
            this.lblDashboardFolder.Text = "MELRETRO Dashboard:";
            this.lblDashboardFolder.UseCompatibleTextRendering = true;
            // 
            // lblSQLsafeFolder
            // 
            this.lblSQLsafeFolder.BackColor = System.Drawing.Color.Transparent;
            this.lblSQLsafeFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSQLsafeFolder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(62)))), ((int)(((byte)(47)))));
            this.lblSQLsafeFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblSQLsafeFolder.LinkArea = new System.Windows.Forms.LinkArea(346, 4);
            this.lblSQLsafeFolder.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblSQLsafeFolder.Location = new System.Drawing.Point(20, 37);
            this.lblSQLsafeFolder.Name = "lblSQLsafeFolder";
            this.lblSQLsafeFolder.Size = new System.Drawing.Size(113, 18);
            this.lblSQLsafeFolder.TabIndex = 5;
            this.lblSQLsafeFolder.Text = "SQL Safe Backup:";
            this.lblSQLsafeFolder.UseCompatibleTextRendering = true;
            // 
            // folderBrowserSqlSafe
            // 
            this.folderBrowserSqlSafe.HelpRequest += new System.EventHandler(this.folderBrowserSqlSafe_HelpRequest);
            // 
            // folderBrowserDashboard
            // 
            this.folderBrowserDashboard.HelpRequest += new System.EventHandler(this.folderBrowserDashboard_HelpRequest);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.panel1.Controls.Add(this.lblInstallDirHeading);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(569, 72);
            this.panel1.TabIndex = 2;
            // 
            // lblInstallDirHeading
            // 
            this.lblInstallDirHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInstallDirHeading.Location = new System.Drawing.Point(20, 34);
            this.lblInstallDirHeading.Name = "lblInstallDirHeading";
            this.lblInstallDirHeading.Size = new System.Drawing.Size(485, 26);
            this.lblInstallDirHeading.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.buttonBrowseDashboardLoc);
            this.panel2.Controls.Add(this.buttonBrowseBackupLoc);
            this.panel2.Controls.Add(this.lblDashboardFolder);
            this.panel2.Controls.Add(this.lblSQLsafeFolder);
            this.panel2.Controls.Add(this.txtDashboardFolder);
            this.panel2.Controls.Add(this.txtSQLsafeFolder);
            this.panel2.Location = new System.Drawing.Point(0, 70);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(569, 416);
            this.panel2.TabIndex = 1;
            // 
            // buttonBrowseDashboardLoc
            // 
            this.buttonBrowseDashboardLoc.BackColor = System.Drawing.Color.LightGray;
            this.buttonBrowseDashboardLoc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonBrowseDashboardLoc.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.buttonBrowseDashboardLoc.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.buttonBrowseDashboardLoc.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.buttonBrowseDashboardLoc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBrowseDashboardLoc.Location = new System.Drawing.Point(461, 83);
            this.buttonBrowseDashboardLoc.Name = "buttonBrowseDashboardLoc";
            this.buttonBrowseDashboardLoc.Size = new System.Drawing.Size(64, 27);
            this.buttonBrowseDashboardLoc.TabIndex = 3;
            this.buttonBrowseDashboardLoc.Text = "Browse";
            this.buttonBrowseDashboardLoc.UseVisualStyleBackColor = false;
            this.buttonBrowseDashboardLoc.Click += new System.EventHandler(this.buttonBrowseDashboardLoc_Click);
            this.buttonBrowseDashboardLoc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonBrowseDashboardLoc_KeyDown);
            this.buttonBrowseDashboardLoc.MouseEnter += new System.EventHandler(this.buttonBrowseDashboardLoc_MouseEnter);
            this.buttonBrowseDashboardLoc.MouseLeave += new System.EventHandler(this.buttonBrowseDashboardLoc_MouseLeave);
            // 
            // buttonBrowseBackupLoc
            // 
            this.buttonBrowseBackupLoc.BackColor = System.Drawing.Color.LightGray;
            this.buttonBrowseBackupLoc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonBrowseBackupLoc.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.buttonBrowseBackupLoc.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.buttonBrowseBackupLoc.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.buttonBrowseBackupLoc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBrowseBackupLoc.Location = new System.Drawing.Point(461, 32);
            this.buttonBrowseBackupLoc.Name = "buttonBrowseBackupLoc";
            this.buttonBrowseBackupLoc.Size = new System.Drawing.Size(64, 27);
            this.buttonBrowseBackupLoc.TabIndex = 1;
            this.buttonBrowseBackupLoc.Text = "Browse";
            this.buttonBrowseBackupLoc.UseVisualStyleBackColor = false;
            this.buttonBrowseBackupLoc.Click += new System.EventHandler(this.buttonBrowseBackupLoc_Click);
            this.buttonBrowseBackupLoc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonBrowseBackupLoc_KeyDown);
            this.buttonBrowseBackupLoc.MouseEnter += new System.EventHandler(this.buttonBrowseBackupLoc_MouseEnter);
            this.buttonBrowseBackupLoc.MouseLeave += new System.EventHandler(this.buttonBrowseBackupLoc_MouseLeave);
            // 
            // DescriptionStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "DescriptionStep";
            this.Size = new System.Drawing.Size(569, 486);
            this.Load += new System.EventHandler(this.Description_Load);
            this.VisibleChanged += new System.EventHandler(this.DescriptionStep_VisibleChanged);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Holds the original positions of the three backup-row controls. It is empty until the
        /// dashboard row is first hidden, and after that it is never overwritten, so the designer
        /// positions can always be put back.
        /// </summary>
        private Dictionary<Control, Point> locationMemento = new Dictionary<Control, Point>();

        /// <summary>
        /// Lays out and fills the page. It is wired to Load and is also called from
        /// DescriptionStep_VisibleChanged, so it must give the same result when it runs many times
        /// on the same instance.
        /// </summary>
        private void Description_Load(object sender, EventArgs e)
        {
            // Must run before the branch below, because the branch reads the dashboard label's
            // Visible flag, which SetControlsVisibility has just set.
            SetControlsVisibility();
            if (!lblDashboardFolder.Visible)
            {
                // Positions are captured only the first time. On later runs the row may already be
                // moved, and saving it again would lose the designer positions.
                if (!locationMemento.Any())
                {
                    // memento pattern used to store and retain original control locations.
                    locationMemento[lblSQLsafeFolder] = lblSQLsafeFolder.Location;
                    locationMemento[txtSQLsafeFolder] = txtSQLsafeFolder.Location;
                    locationMemento[buttonBrowseBackupLoc] = buttonBrowseBackupLoc.Location;
                }

                // With the designer values, txtSQLsafeFolder is at Y 32 and txtDashboardFolder at
                // Y 83, so deltaY is -51 and the row moves down by 51 into the dashboard row's
                // place. On a second run both boxes are at 83, deltaY is 0 and nothing moves.
                var deltaY = txtSQLsafeFolder.Location.Y - txtDashboardFolder.Location.Y;
                lblSQLsafeFolder.Location = new Point(lblSQLsafeFolder.Location.X, lblSQLsafeFolder.Location.Y - deltaY);
                txtSQLsafeFolder.Location = new Point(txtSQLsafeFolder.Location.X, txtSQLsafeFolder.Location.Y - deltaY);
                buttonBrowseBackupLoc.Location = new Point(buttonBrowseBackupLoc.Location.X, buttonBrowseBackupLoc.Location.Y - deltaY);
            }
            else
            {
                // In dashboard-only mode the backup row stays hidden and keeps whatever position
                // it has.
                if (properties.installSettings.IsInstallDashboardOnly())
                {
                    lblSQLsafeFolder.Visible = false;
                    txtSQLsafeFolder.Visible = false;
                    buttonBrowseBackupLoc.Visible = false;
                }
                else if (locationMemento.Any())
                {
                    // This runs when the page was earlier shown with the dashboard row hidden and
                    // is now shown with it visible, so the memento puts the moved backup row back
                    // in its designer position.
                    lblSQLsafeFolder.Location = locationMemento[lblSQLsafeFolder];
                    txtSQLsafeFolder.Location = locationMemento[txtSQLsafeFolder];
                    buttonBrowseBackupLoc.Location = locationMemento[buttonBrowseBackupLoc];
                }
            }

            // Both boxes are refilled from properties each time the page is shown. What Back or
            // Next stored last is what the user sees.
            txtDashboardFolder.Text = properties.DashboardOptions.InstallDirectory;

            txtSQLsafeFolder.Text = properties.SQLsafeOptions.InstallDirectory;

            // When upgrading, or when the dashboard is already installed locally, the folder is
            // fixed, so the box and its Browse button are locked.
            if (properties.DashboardOptions.upgrading || properties.IsDashboardInstalledLocally)
            {
                txtDashboardFolder.Enabled = false;
                buttonBrowseDashboardLoc.Enabled = false;
                txtDashboardFolder.Text = properties.DashboardOptions.InstallDirectory;
            }

            // An existing install fixes the backup folder whenever any backup component is
            // selected. The field is refilled and locked the same way as the dashboard field.
            if (properties.SQLsafeOptions.IsSQLsafeInstalled)
            {
                if (properties.installSettings.InstallSQLsafe || properties.installSettings.InstallManagementConsole ||
                    properties.installSettings.InstallBackupAgent)
                {
                    txtSQLsafeFolder.Text = properties.SQLsafeOptions.InstallDirectory;
                    txtSQLsafeFolder.Enabled = false;
                    buttonBrowseBackupLoc.Enabled = false;
                    // The registration lookup runs only when a REST service port was recorded for
                    // the existing install. Any error inside it is logged and shown in a message
                    // box, and the page still loads.
                    if (!string.IsNullOrEmpty(properties.installedRestServicePort))
                    {
                        IsAnotherSqlSafeRegistered();
                    }
                }
            }

            // Clears any wait cursor left on from earlier work, so the page is usable once it is
            // filled.
            UseWaitCursor = false;
        }

        public override void BackButtonClicked()
        {
            // The text is stored untrimmed, before base navigation runs, so coming back to this
            // page restores exactly what was typed.
            properties.DashboardOptions.InstallDirectory = txtDashboardFolder.Text;
            properties.SQLsafeOptions.InstallDirectory = txtSQLsafeFolder.Text;
            base.BackButtonClicked();
        }

        /// <summary>
        /// Handles Next. It checks and saves the paths, runs DoWork and moves on only if DoWork
        /// returns true. Exceptions thrown here or by SetNextStep are logged and shown, and the
        /// user stays on the page.
        /// </summary>
        public override void NextButtonClicked()
        {
            try
            {
                // Both boxes are checked whether or not their rows are visible. A value made only
                // of spaces counts as blank after Trim.
                if (string.IsNullOrEmpty(txtDashboardFolder.Text.Trim()) || string.IsNullOrEmpty(txtSQLsafeFolder.Text.Trim()))
                {
                    MessageBox.Show(@"Path cannot be blank. Please enter a valid path for repositories.",
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                properties.DashboardOptions.InstallDirectory = txtDashboardFolder.Text.Trim();
                properties.SQLsafeOptions.InstallDirectory = txtSQLsafeFolder.Text.Trim();
                Log.Info($"Desciption.Install Locations :\nDashboard destination : {properties.DashboardOptions.InstallDirectory}\nSQL Safe destination : {properties.SQLsafeOptions.InstallDirectory}");

                // Navigation is disabled while the paths are checked. The else branch turns it
                // back on after a failure, and SetNextStep turns it on again before it moves on.
                SendCanGoBack(false);
                SendCanGoNext(false);
                if (DoWork())
                {
                    SetNextStep(); // specific to description screen before next
                }
                else
                {
                    SendCanGoBack(true);
                    SendCanGoNext(true);
                }
            }
            catch (CWFBaseException ex)
            {
                // CWFBaseException is caught before the general Exception so that its error code
                // and message reach the user. A plain exception shows only its Message.
                Log.Error("Description.buttonNext_Click() : Exception :" +
                          ExceptionHelper.GetAllErrorMessages(ex, true));
                MessageBox.Show(ex.ErrorCode + @" - " + ex.ErrorMessage, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                Log.Error("Description.buttonNext_Click() : Exception :" + ExceptionHelper.GetAllErrorMessages(ex, true));
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds a plugin description from the dashboard display name, credentials, host and port,
        /// creates an InstanceRegistrationHelper, and returns false. Any exception while building
        /// it is logged and shown, and false is still returned.
        /// </summary>
        private bool IsDisplayNameDuplicate()
        {
            try
            {
                var repoInfo = new ManagementServiceRepositoryInfo();
                var plugin = new CwfPluginInfo();

                plugin.Instance = properties.DashboardOptions.DisplayName;
                plugin.RepositoryInfo = repoInfo;

                // The local branch fills the ServerInfo object that the new CwfPluginInfo already
                // holds. The remote branch replaces it with a new CwfServerInfo and a HostUrlData
                // that carries the remote host name.
                if (properties.DashboardOptions.InstallLocal)
                {
                    plugin.ServerInfo.ServiceAccount = properties.DashboardOptions.IDSUsername;
                    plugin.ServerInfo.ServiceAccountPass = properties.DashboardOptions.IDSPassword;
                }
                else
                {
                    plugin.ServerInfo = new CwfServerInfo();
                    plugin.ServerInfo.ServiceAccount = properties.DashboardOptions.RemoteUsername;
                    plugin.ServerInfo.ServiceAccountPass = properties.DashboardOptions.RemotePassword;
                    plugin.ServerInfo.HostUrl = new HostUrlData
                    {
                        HostName = properties.DashboardOptions.RemoteHostname
                    };
                }

                // The port is set after either branch. In the local branch this writes to the
                // HostUrl that comes with the plugin's own ServerInfo.
                plugin.ServerInfo.HostUrl.PortNumber = properties.DashboardOptions.CoreServicesPort;

                var helper = new InstanceRegistrationHelper(plugin);

                var version = SQLsafeVersion.ApplicationVersion.ToString();
            }
            catch (Exception ex)
            {
                Log.Error("Description.IsDisplayNameDuplicate() : Exception :" +
                          ExceptionHelper.GetAllErrorMessages(ex, true));
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return false;
        }

        /// <summary>
        /// Returns true when the dashboard reports at least one product registered under
        /// Constants.ProductName, with an empty instance filter. A null or empty list gives false.
        /// Any exception is logged and shown, and it also gives false.
        /// </summary>
        private bool IsAnotherSqlSafeRegistered()
        {
            try
            {
                var repoInfo = new ManagementServiceRepositoryInfo();
                var plugin = new CwfPluginInfo();

                plugin.Instance = properties.DashboardOptions.DisplayName;
                plugin.RepositoryInfo = repoInfo;
                plugin.RepositoryInfo.DatabaseName = properties.SQLsafeOptions.Repository.DatabaseName;
                // The repository database and server instance come from the backup options, so the
                // lookup targets the backup product's repository.
                plugin.RepositoryInfo.DatabaseServerInstance = properties.SQLsafeOptions.Repository.InstanceName;

                if (properties.DashboardOptions.InstallLocal)
                {
                    // For a local dashboard with no IDS user name entered, the name of the Windows
                    // identity running the installer is used instead.
                    plugin.ServerInfo.ServiceAccount = !string.IsNullOrEmpty(properties.DashboardOptions.IDSUsername)
                        ? properties.DashboardOptions.IDSUsername
                        : GetCurrent().Name;
                    plugin.ServerInfo.ServiceAccountPass = properties.DashboardOptions.IDSPassword;
                }
                else
                {
                    plugin.ServerInfo = new CwfServerInfo();
                    plugin.ServerInfo.ServiceAccount = properties.DashboardOptions.RemoteUsername;
                    plugin.ServerInfo.ServiceAccountPass = properties.DashboardOptions.RemotePassword;
                    plugin.ServerInfo.HostUrl = new HostUrlData
                    {
                        HostName = properties.DashboardOptions.RemoteHostname
                    };
                }

                plugin.ServerInfo.HostUrl.PortNumber = properties.DashboardOptions.CoreServicesPort;
                var helper = new InstanceRegistrationHelper(plugin);

                // The empty string is passed as the second argument, so the lookup is not tied to
                // one display name.
                var products = helper.GetSafeProducts(Constants.ProductName, "");
                if (products != null && products.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Description.IsAnotherSqlSafeRegistered() : Exception :" +
                          ExceptionHelper.GetAllErrorMessages(ex, true));
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return false;
        }

        /// <summary>
        /// Asks the user to confirm when a product is already registered on the dashboard. It
        /// returns false only when the user picks Cancel. It has no try block, so connection errors
        /// reach the handlers in NextButtonClicked.
        /// </summary>
        private bool CheckInstalledProducts()
        {
            var repoInfo = new ManagementServiceRepositoryInfo();
            var plugin = new CwfPluginInfo();

            plugin.RepositoryInfo = repoInfo;
            plugin.RepositoryInfo.DatabaseName = properties.SQLsafeOptions.Repository.DatabaseName;
            plugin.RepositoryInfo.DatabaseServerInstance = properties.SQLsafeOptions.Repository.InstanceName;

            if (properties.DashboardOptions.InstallLocal)
            {
                plugin.ServerInfo.ServiceAccount = properties.DashboardOptions.IDSUsername;
                plugin.ServerInfo.ServiceAccountPass = properties.DashboardOptions.IDSPassword;
            }
            else
            {
                plugin.ServerInfo = new CwfServerInfo();
                plugin.ServerInfo.ServiceAccount = properties.DashboardOptions.RemoteUsername;
                plugin.ServerInfo.ServiceAccountPass = properties.DashboardOptions.RemotePassword;
                plugin.ServerInfo.HostUrl = new HostUrlData
                {
                    HostName = properties.DashboardOptions.RemoteHostname
                };
            }

            plugin.ServerInfo.HostUrl.PortNumber = properties.DashboardOptions.CoreServicesPort;
            var helper = new InstanceRegistrationHelper(plugin);
            // Instance is cleared after the helper is built and is then passed as the instance
            // argument, so the query uses an empty instance name.
            plugin.Instance = string.Empty;
            var product = helper.GetSafeProduct(Constants.ProductName, plugin.Instance);
            if (product != null)
            {
                // Any non-null product means an upgrade of the existing registration. OK goes on
                // and Cancel keeps the user on this page.
                var dsr = MessageBox.Show(
                    @"Installation process found an existing SQL Safe product registered on this dashboard."
                    + "The current instance will be upgraded.\n" + "Click Ok to continue and cancel to return.",
                    @"Message", MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Information);
                if (dsr == DialogResult.Cancel)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Sets which rows are visible and the heading text for the current install mode. It always
        /// starts from ResetComponents, so rows shown for an earlier mode do not stay visible.
        /// </summary>
        private void SetControlsVisibility()
        {
            ResetComponents();

            // Dashboard-only shows just the dashboard row. The backup row stays hidden from the
            // reset.
            if (properties.installSettings.IsInstallDashboardOnly())
            {
                lblDashboardFolder.Visible =
                    txtDashboardFolder.Visible = buttonBrowseDashboardLoc.Visible = true;
                lblInstallDirHeading.Text =
                    "Where do you want MELRETRO Dashboard installed?";
            }
            else if (properties.installSettings.IsInstallSafeOnly() ||
                     properties.installSettings.IsInstallBackupOnly() ||
                     properties.installSettings.IsInstallMgmtConsoleOnly())
            {
                // The safe-only, backup-only and management-console-only modes all show only the
                // backup folder row.
                lblSQLsafeFolder.Visible =
                    txtSQLsafeFolder.Visible = buttonBrowseBackupLoc.Visible = true;
                lblDashboardFolder.Visible =
                    txtDashboardFolder.Visible = buttonBrowseDashboardLoc.Visible = false;
                lblInstallDirHeading.Text =
                    "Where do you want SQL Safe Backup installed?";
            }
            else
            {
                // Any other mode shows both rows together.
                lblDashboardFolder.Visible =
                    txtDashboardFolder.Visible =
                        buttonBrowseBackupLoc.Visible =
                            lblSQLsafeFolder.Visible =
                                txtSQLsafeFolder.Visible =
                                    buttonBrowseDashboardLoc.Visible = true;
                lblInstallDirHeading.Text =
                    "Where do you want SQL Safe Backup and MELRETRO Dashboard installed?";
            }

            // The heading is hidden in ResetComponents, so it is shown again at the end of every
            // branch.
            lblInstallDirHeading.Visible = true;
            lblInstallDirHeading.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Checks the stored paths against the file system. It throws inside the try block on the
        /// first problem, and the catch blocks log it, show it and return false. It returns true
        /// only when every check that applies has passed.
        /// </summary>
        private bool DoWork()
        {
            try
            {
                if (properties.DashboardOptions.InstallLocal)
                {
                    // A local dashboard path is checked only on a fresh install. When upgrading or
                    // already installed, the path is fixed and locked.
                    if (!properties.DashboardOptions.upgrading && !properties.IsDashboardInstalledLocally)
                    {
                        if (properties.DashboardOptions.InstallDirectory == string.Empty)
                        {
                            throw new Exception(Constants.ValidDashboardPath);
                        }

                        // At least three characters are needed so that a drive root such as "C:\"
                        // can be cut from the start of the path.
                        if (properties.DashboardOptions.InstallDirectory.Length < 3)
                        {
                            throw new Exception(Constants.DashboardDrive);
                        }

                        // For "D:\Apps\Dash", driveRoot is "D:\". If that root does not exist, the
                        // path is rejected. If it exists, the full path is checked and the disk
                        // space for "D:" (the part before the first backslash) is checked.
                        var driveRoot = properties.DashboardOptions.InstallDirectory.Trim().Substring(0, 3);

                        //check if directory is already present
                        if (Directory.Exists(driveRoot))
                        {
                            // When NoValidationRequired is set, only the drive root has to exist.
                            if (!properties.installSettings.NoValidationRequired)
                            {
                                Validator.validatePath(properties.DashboardOptions.InstallDirectory.Trim());
                                var drive = properties.DashboardOptions.InstallDirectory.Trim().Split('\\')[0];
                                Validator.ValidateDiskSpaceForDashboard(drive);
                            }
                        }
                        else
                        {
                            throw new Exception(Constants.InvalidDashboardPath);
                        }
                    }
                }
                else
                {
                    // A remote dashboard path is checked on the remote host only when the
                    // dashboard is not being installed and not upgraded. Any failure of that check
                    // becomes the single InvalidRemoteDashboard message.
                    if (!properties.DashboardOptions.InstallLocal && !properties.installSettings.InstallDashboard &&
                        !properties.DashboardOptions.upgrading)
                        try
                        {
                            InstallationHelper.checkIfRemotePathIsValid(properties.DashboardOptions.RemoteUsername,
                                properties.DashboardOptions.RemotePassword, properties.DashboardOptions.RemoteHostname,
                                properties.DashboardOptions.InstallDirectory);
                        }
                        catch (Exception)
                        {
                            throw new Exception(Constants.InvalidRemoteDashboard);
                        }
                }


                // The backup folder is checked whenever any backup component is selected. Each
                // error message depends on whether InstallSQLsafe is set (a safe message) or not
                // (an agent message).
                if (properties.installSettings.InstallSQLsafe || properties.installSettings.InstallBackupAgent ||
                    properties.installSettings.InstallManagementConsole)
                {
                    if (properties.SQLsafeOptions.InstallDirectory == string.Empty)
                    {
                        throw new Exception(properties.installSettings.InstallSQLsafe
                            ? Constants.ValidSafePath
                            : Constants.ValidAgentPath);
                    }

                    if (properties.SQLsafeOptions.InstallDirectory.Length < 3)
                    {
                        throw new Exception(properties.installSettings.InstallSQLsafe
                            ? Constants.SafeDrive
                            : Constants.AgentDrive);
                    }

                    // The same drive-root rule as for the dashboard applies. For "E:\Backup", the
                    // root "E:\" must exist, and the drive "E:" is then checked for space.
                    var driveRoot = properties.SQLsafeOptions.InstallDirectory.Trim().Substring(0, 3);

                    //check if directory is already present
                    if (Directory.Exists(driveRoot))
                    {
                        if (!properties.installSettings.NoValidationRequired)
                        {
                            Validator.validatePath(properties.SQLsafeOptions.InstallDirectory.Trim());
                            var drive = properties.SQLsafeOptions.InstallDirectory.Trim().Split('\\')[0];
                            Validator.ValidateDiskSpaceForDashboard(drive);
                        }
                    }
                    else
                    {
                        throw new Exception(properties.installSettings.InstallSQLsafe
                            ? Constants.InvalidSafePath
                            : Constants.InvalidAgentPath);
                    }
                }
            }
            catch (CWFBaseException ex)
            {
                // As in NextButtonClicked, a CWFBaseException shows its code and message.
                // Returning false keeps the user on the page, and the caller turns navigation back
                // on.
                Log.Error("Description.backgroundWorker_DoWork() : Exception :" +
                          ExceptionHelper.GetAllErrorMessages(ex, true));
                MessageBox.Show(ex.ErrorCode + @" - " + ex.ErrorMessage, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception ex)
            {
                Log.Error("Description.backgroundWorker_DoWork() : Exception :" + ExceptionHelper.GetAllErrorMessages(ex, true));
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private void SetNextStep()
        {
            // Navigation is turned back on before the prompt, so the buttons work again even if
            // the user cancels or the lookup throws.
            SendCanGoBack(true);
            SendCanGoNext(true);
            UseWaitCursor = false;
            // The registration prompt appears only for a backup install that targets a dashboard
            // already on this machine or a remote one. A Cancel leaves the user on this page.
            if (properties.installSettings.InstallSQLsafe &&
                (properties.IsDashboardInstalledLocally || !properties.DashboardOptions.InstallLocal))
                if (!CheckInstalledProducts())
                    return;

            // Reading _nextStep here creates the step for the current install mode.
            SendNextStep(_nextStep);
        }

        private void txtDisplayName_TextChanged(object sender, EventArgs e)
        {
        }

        private void ddlInstanceNames_TextChanged(object sender, EventArgs e)
        {
        }

        private void DescriptionStep_VisibleChanged(object sender, EventArgs e)
        {
            // Reloading on each show keeps the layout and values in line with any settings changed
            // on other pages. Becoming hidden does nothing.
            if (Visible)
                Description_Load(sender, e);
        }

        private void buttonBrowseBackupLoc_Click(object sender, EventArgs e)
        {
            // The Browse click reuses the dialog's HelpRequest handler, which opens the dialog and
            // copies the chosen folder.
            folderBrowserSqlSafe_HelpRequest(sender, e);
        }

        private void folderBrowserSqlSafe_HelpRequest(object sender, EventArgs e)
        {
            // The box changes only when the dialog returns OK. Cancel leaves the typed path as it
            // was.
            if (folderBrowserSqlSafe.ShowDialog() == DialogResult.OK)
                txtSQLsafeFolder.Text = folderBrowserSqlSafe.SelectedPath;
        }

        private void buttonBrowseDashboardLoc_Click(object sender, EventArgs e)
        {
            // Same pattern as the backup Browse button, for the dashboard folder.
            folderBrowserDashboard_HelpRequest(sender, e);
        }

        private void folderBrowserDashboard_HelpRequest(object sender, EventArgs e)
        {
            // Only an OK result replaces the dashboard path text.
            if (folderBrowserDashboard.ShowDialog() == DialogResult.OK)
                txtDashboardFolder.Text = folderBrowserDashboard.SelectedPath;
        }

        /// <summary>
        /// This resets the display properties of all the textboxes and labels
        /// </summary>
        private void ResetComponents()
        {
            // Every row is hidden here and the heading gets placeholder text. Each branch of
            // SetControlsVisibility then replaces that text.
            lblDashboardFolder.Visible =
                txtDashboardFolder.Visible = buttonBrowseBackupLoc.Visible =
                    lblSQLsafeFolder.Visible = txtSQLsafeFolder.Visible = buttonBrowseDashboardLoc.Visible = false;
            lblInstallDirHeading.Visible = false;
            lblInstallDirHeading.Text =
                "Where do you want to SQL Safe Backup and MELRETRO Dashboard installed?";
        }

        private void buttonBrowseBackupLoc_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter with no modifier keys matches KeyData, so Shift+Enter or Ctrl+Enter does
            // not open the dialog.
            if (e.KeyData == Keys.Enter)
                buttonBrowseBackupLoc_Click(sender, e);
        }

        private void buttonBrowseDashboardLoc_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
                buttonBrowseDashboardLoc_Click(sender, e);
        }

        private void buttonBrowseBackupLoc_MouseEnter(object sender, EventArgs e)
        {
            // A SteelBlue border marks the hover. MouseLeave sets it back to the Gray that the
            // designer set.
            buttonBrowseBackupLoc.FlatAppearance.BorderColor = Color.SteelBlue;
        }

        private void buttonBrowseBackupLoc_MouseLeave(object sender, EventArgs e)
        {
            buttonBrowseBackupLoc.FlatAppearance.BorderColor = Color.Gray;
        }

        private void buttonBrowseDashboardLoc_MouseEnter(object sender, EventArgs e)
        {
            // Same hover treatment for the dashboard Browse button.
            buttonBrowseDashboardLoc.FlatAppearance.BorderColor = Color.SteelBlue;
        }

        private void buttonBrowseDashboardLoc_MouseLeave(object sender, EventArgs e)
        {
            buttonBrowseDashboardLoc.FlatAppearance.BorderColor = Color.Gray;
        }
    }
}
