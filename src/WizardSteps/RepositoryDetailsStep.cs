/*
 * Collects instance and database names for the SQL Safe repository, the Dashboard repository, or
 * both, with one shared authentication choice, and stores them in
 * properties.SQLsafeOptions.Repository and properties.DashboardOptions. ShowSQLsafe and
 * ShowDashboard decide which panels appear, which options receive the auth choice and which
 * connections are validated; the Dashboard part is left out when it is already installed locally.
 * Values are loaded into the controls on Load and on each show, and WriteBack copies them back
 * before a test, Next or Back. Next validates, reads an existing SQL Safe repository's version,
 * and goes to the licence step when that version is older than the application, otherwise to
 * ServiceAccountStep.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using CWFInstallerService;
using Installer_form_application.Common;
using Melretro.SQLsafe.Common.Helpers;
using Melretro.SQLsafe.Shared;
using TracerX;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// Where the SQL Safe and Dashboard repositories are (instance and database) and how the installer logs in to them.
    /// An existing SQL Safe repository older than this release leads to the licence screen.
    /// </summary>
    public class RepositoryDetailsStep : BaseStep
    {
        private static readonly Logger Log = Logger.GetLogger("RepositoryDetails");
        public override ButtonsTypes.TestConnectionBtnType TestConnectionBtn => ButtonsTypes.TestConnectionBtnType.TestConnection;

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblDescription;
        private FlowLayoutPanel flowRepositories;
        private Panel panelSQLsafe;
        private Label lblSQLsafeRepository;
        private Label lblSQLsafeInstance;
        private TextBox txtSQLsafeInstance;
        private Label lblSQLsafeDatabase;
        private TextBox txtSQLsafeDatabase;
        private Panel panelDashboard;
        private Label lblDashboardRepository;
        private Label lblDashboardInstance;
        private TextBox txtDashboardInstance;
        private Label lblDashboardDatabase;
        private TextBox txtDashboardDatabase;
        private Panel panelAuth;
        private RadioButton radioWinAuth;
        private RadioButton radioSQLAuth;
        private LinkLabel linkChange;

        private static bool ShowSQLsafe => properties.installSettings.InstallSQLsafe;
        private static bool ShowDashboard => properties.installSettings.InstallDashboard && !properties.IsDashboardInstalledLocally;

        /// <summary>
        /// Both shown gives Both, SQL Safe alone gives SQLsafe, and every other case, including
        /// neither shown, gives Dashboard.
        /// </summary>
        private static RepoType AuthRepoType => ShowSQLsafe && ShowDashboard ? RepoType.Both : ShowSQLsafe ? RepoType.SQLsafe : RepoType.Dashboard;

        public RepositoryDetailsStep()
        {
            InitializeComponent();
            Name = Constants.RepositoryDetailsStep;
            SetLblHead(Constants.RepositoryDetails);
        }

        private void RepositoryDetailsStep_Load(object sender, EventArgs e)
        {
            var products = new List<string>();
            if (ShowSQLsafe)
                products.Add(Constants.SQLSafeBackup);
            if (ShowDashboard)
                products.Add(Constants.MELRETRODashboard);
            // With both repositories shown, the two product names are joined by " and "; with one,
            // only its name fills the format; with none, an empty string does.
            lblDescription.Text = string.Format(Constants.RepositoryDetailsLabel, string.Join(" and ", products));
            panelSQLsafe.Visible = ShowSQLsafe;
            panelDashboard.Visible = ShowDashboard;

            var repository = properties.SQLsafeOptions.Repository;
            txtSQLsafeInstance.Text = repository.InstanceName;
            txtSQLsafeDatabase.Text = repository.DatabaseName;
            txtDashboardInstance.Text = properties.DashboardOptions.IDInstance;
            txtDashboardDatabase.Text = properties.DashboardOptions.IDDBName;

            // One radio pair serves both repositories: the SQL Safe repository's setting is shown
            // when its panel is visible, otherwise the Dashboard's.
            bool sqlAuth = ShowSQLsafe ? repository.SQLAuth : properties.DashboardOptions.SQLAuth;
            string username = ShowSQLsafe ? repository.SQLUsername : properties.DashboardOptions.SQLUsername;
            (sqlAuth ? radioSQLAuth : radioWinAuth).Checked = true;
            if (sqlAuth)
                radioSQLAuth.Text = "Use Microsoft SQL Server Authentication: Username: " + username;
        }

        private void RepositoryDetailsStep_VisibleChanged(object sender, EventArgs e)
        {
            // Reloading on every show refills the boxes from the options; WriteBack on Back and
            // Next keeps edits from being lost.
            if (Visible)
                RepositoryDetailsStep_Load(sender, e);
        }

        public void StoreSQLAuth(string username, string password, RepoType type)
        {
            // RepoType.Both writes the same username and password to both repositories. The radio
            // text and Change link update whichever type arrives.
            if (type == RepoType.SQLsafe || type == RepoType.Both)
            {
                properties.SQLsafeOptions.Repository.SQLAuth = true;
                properties.SQLsafeOptions.Repository.SQLUsername = username;
                properties.SQLsafeOptions.Repository.SQLPassword = password;
            }
            if (type == RepoType.Dashboard || type == RepoType.Both)
            {
                properties.DashboardOptions.SQLAuth = true;
                properties.DashboardOptions.SQLUsername = username;
                properties.DashboardOptions.SQLPassword = password;
            }
            radioSQLAuth.Text = "Use Microsoft SQL Server Authentication: Username: " + username;
            linkChange.Visible = true;
        }

        public void SetWinAuth()
        {
            // Clears SQL authentication on both option sets, whichever panels are shown.
            radioWinAuth.Checked = true;
            properties.SQLsafeOptions.Repository.SQLAuth = false;
            properties.DashboardOptions.SQLAuth = false;
        }

        private void radioSQLAuth_CheckedChanged(object sender, EventArgs e)
        {
            linkChange.Visible = radioSQLAuth.Checked;
        }

        private void radioSQLAuth_Click(object sender, EventArgs e)
        {
            if (radioSQLAuth.Checked)
                ShowSQLAuth();
        }

        private void linkChange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowSQLAuth();
        }

        private void ShowSQLAuth()
        {
            using var authScreen = new SQLAuthID(this, AuthRepoType);
            authScreen.StartPosition = FormStartPosition.CenterParent;
            authScreen.ShowDialog(ParentForm);
        }

        private void WriteBack()
        {
            var repository = properties.SQLsafeOptions.Repository;
            // Trimmed so stray spaces reach neither the connection nor the name comparisons in
            // NextButtonClicked. Hidden panels are written back too, so their loaded values
            // round-trip unchanged.
            repository.InstanceName = txtSQLsafeInstance.Text.Trim();
            repository.DatabaseName = txtSQLsafeDatabase.Text.Trim();
            properties.DashboardOptions.IDInstance = txtDashboardInstance.Text.Trim();
            properties.DashboardOptions.IDDBName = txtDashboardDatabase.Text.Trim();
            // The auth flag goes only to repositories that are shown, so a hidden one keeps its
            // own setting.
            if (ShowSQLsafe)
                repository.SQLAuth = radioSQLAuth.Checked;
            if (ShowDashboard)
                properties.DashboardOptions.SQLAuth = radioSQLAuth.Checked;
        }

        public override void TestConnectionsButtonClicked()
        {
            WriteBack();
            var repository = properties.SQLsafeOptions.Repository;
            var dashboard = properties.DashboardOptions;
            // A hidden repository is never tested and counts as not failed. Both tests run before
            // the report, so one failure does not hide the other.
            bool backupFailed = ShowSQLsafe && !CanConnect(repository.InstanceName, repository.DatabaseName,
                repository.SQLAuth, repository.SQLUsername, repository.SQLPassword, "Melretro SQL Safe");
            bool dashboardFailed = ShowDashboard && !CanConnect(dashboard.IDInstance, dashboard.IDDBName,
                dashboard.SQLAuth, dashboard.SQLUsername, dashboard.SQLPassword, Constants.MELRETRODashboard);
            using var report = new TestConnections(backupFailed, dashboardFailed);
            report.ShowDialog(ParentForm);
        }

        /// <summary>
        /// Returns false only for a CWFBaseException, after logging its message; any other
        /// exception reaches the caller. The database-exists result is discarded.
        /// </summary>
        private static bool CanConnect(string instance, string database, bool sqlAuth, string user, string password, string product)
        {
            try
            {
                bool dbExists = false;
                Validator.ValidateRepositoryConnection(instance, database, sqlAuth, user, password, false, ref dbExists, product);
                return true;
            }
            catch (CWFBaseException ex)
            {
                Log.Error("RepositoryDetails.TestConnection() : " + product + " : " + ex.ErrorMessage);
                return false;
            }
        }

        public override void NextButtonClicked()
        {
            WriteBack();
            var repository = properties.SQLsafeOptions.Repository;
            var dashboard = properties.DashboardOptions;
            // An empty SQL Safe database name is refused; after Trim a name of only spaces is
            // empty too. The Dashboard database name is not checked here.
            if (ShowSQLsafe && repository.DatabaseName.Length == 0)
            {
                MessageBox.Show(Constants.ValidSafeRepo, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Names are compared ignoring case, so "(local)" with "Repo" and "(LOCAL)" with "repo"
            // count as the same repository and are refused.
            if (ShowSQLsafe && ShowDashboard
                && string.Equals(repository.DatabaseName, dashboard.IDDBName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(repository.InstanceName, dashboard.IDInstance, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(Constants.SameRepoName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // With NoValidationRequired set, both validations are skipped and
                // repository.dbExists keeps the value it already had, which still decides whether
                // the version is read below.
                if (!properties.installSettings.NoValidationRequired)
                {
                    if (ShowSQLsafe)
                        Validator.ValidateRepositoryConnection(repository.InstanceName, repository.DatabaseName, repository.SQLAuth,
                            repository.SQLUsername, repository.SQLPassword, false, ref repository.dbExists, "Melretro SQL Safe");
                    if (ShowDashboard)
                    {
                        // The Dashboard existence result is not used; only a thrown exception
                        // stops the step.
                        bool dashboardExists = false;
                        Validator.ValidateRepositoryConnection(dashboard.IDInstance, dashboard.IDDBName, dashboard.SQLAuth,
                            dashboard.SQLUsername, dashboard.SQLPassword, false, ref dashboardExists, Constants.MELRETRODashboard);
                    }
                }

                // The version can only be read from a repository that exists, so a new repository
                // goes straight to ServiceAccountStep.
                if (ShowSQLsafe && repository.dbExists)
                {
                    using (var conn = new SqlConnection(LicenseHelper.GetConnectionString(repository.SQLAuth, repository.InstanceName,
                               repository.DatabaseName, repository.SQLUsername, repository.SQLPassword)))
                    {
                        conn.Open();
                        repository.repositoryVersion = LicenseHelper.GetRepositoryVersion(conn);
                    }
                    Log.Info("RepositoryDetails: SQL Safe repository version " + repository.repositoryVersion);
                    // Only a version that was read and is older than
                    // SQLsafeVersion.ApplicationVersion leads to the licence step, which receives
                    // the licence verification for this instance and database; a null or
                    // equal-or-newer version falls through.
                    if (repository.repositoryVersion != null && repository.repositoryVersion < SQLsafeVersion.ApplicationVersion)
                    {
                        SendNextStep(new LicenseScreenStep(LicenseHelper.LicensesVerification(repository.InstanceName, repository.DatabaseName)));
                        return;
                    }
                }
                SendNextStep(new ServiceAccountStep());
            }
            catch (CWFBaseException ex)
            {
                // A CWFBaseException shows its code and message; the step stays where it is so the
                // user can correct the entries.
                Log.Error("RepositoryDetails.NextButtonClicked() : Exception :" + ExceptionHelper.GetAllErrorMessages(ex, true));
                MessageBox.Show(ex.ErrorCode + @" - " + ex.ErrorMessage, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // Any other failure, such as the connection opening or the version read, shows the
                // exception's own message and also leaves the step in place.
                Log.Error("RepositoryDetails.NextButtonClicked() : Exception :" + ExceptionHelper.GetAllErrorMessages(ex, true));
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override void BackButtonClicked()
        {
            // Saving before leaving means the trimmed values and auth flags are shown again when
            // the user returns.
            WriteBack();
            base.BackButtonClicked();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelHeading = new Panel();
            this.lblHeading = new Label();
            this.panel1 = new Panel();
            this.lblDescription = new Label();
            this.flowRepositories = new FlowLayoutPanel();
            this.panelSQLsafe = new Panel();
            this.lblSQLsafeRepository = new Label();
            this.lblSQLsafeInstance = new Label();
            this.txtSQLsafeInstance = new TextBox();
            this.lblSQLsafeDatabase = new Label();
            this.txtSQLsafeDatabase = new TextBox();
            this.panelDashboard = new Panel();
            this.lblDashboardRepository = new Label();
            this.lblDashboardInstance = new Label();
            this.txtDashboardInstance = new TextBox();
            this.lblDashboardDatabase = new Label();
            this.txtDashboardDatabase = new TextBox();
            this.panelAuth = new Panel();
            this.radioWinAuth = new RadioButton();
            this.radioSQLAuth = new RadioButton();
            this.linkChange = new LinkLabel();
            this.panelHeading.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowRepositories.SuspendLayout();
            this.panelSQLsafe.SuspendLayout();
            this.panelDashboard.SuspendLayout();
            this.panelAuth.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeading
            // 
            this.panelHeading.BackColor = Color.FromArgb(243, 243, 243);
            this.panelHeading.Controls.Add(this.lblHeading);
            this.panelHeading.Location = new Point(0, 0);
            this.panelHeading.Name = "panelHeading";
            this.panelHeading.Size = new Size(569, 64);
            this.panelHeading.TabIndex = 2;
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblHeading.Location = new Point(20, 23);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new Size(515, 30);
            this.lblHeading.TabIndex = 0;
            this.lblHeading.Text = Constants.RepositoryDetails;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblDescription);
            this.panel1.Controls.Add(this.flowRepositories);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblDescription.Location = new Point(20, 20);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(515, 40);
            this.lblDescription.TabIndex = 0;
            // 
            // flowRepositories
            // 
            this.flowRepositories.Controls.Add(this.panelSQLsafe);
            this.flowRepositories.Controls.Add(this.panelDashboard);
            this.flowRepositories.Controls.Add(this.panelAuth);
            this.flowRepositories.FlowDirection = FlowDirection.TopDown;
            this.flowRepositories.Location = new Point(0, 65);
            this.flowRepositories.Name = "flowRepositories";
            this.flowRepositories.Size = new Size(569, 350);
            this.flowRepositories.TabIndex = 1;
            this.flowRepositories.WrapContents = false;
            // 
            // panelSQLsafe
            // 
            this.panelSQLsafe.Controls.Add(this.lblSQLsafeRepository);
            this.panelSQLsafe.Controls.Add(this.lblSQLsafeInstance);
            this.panelSQLsafe.Controls.Add(this.txtSQLsafeInstance);
            this.panelSQLsafe.Controls.Add(this.lblSQLsafeDatabase);
            this.panelSQLsafe.Controls.Add(this.txtSQLsafeDatabase);
            this.panelSQLsafe.Margin = new Padding(0);
            this.panelSQLsafe.Name = "panelSQLsafe";
            this.panelSQLsafe.Size = new Size(569, 95);
            this.panelSQLsafe.TabIndex = 0;
            // 
            // lblSQLsafeRepository
            // 
            this.lblSQLsafeRepository.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblSQLsafeRepository.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblSQLsafeRepository.Location = new Point(20, 5);
            this.lblSQLsafeRepository.Name = "lblSQLsafeRepository";
            this.lblSQLsafeRepository.Size = new Size(400, 18);
            this.lblSQLsafeRepository.TabIndex = 0;
            this.lblSQLsafeRepository.Text = "SQL Safe Backup repository";
            // 
            // lblSQLsafeInstance
            // 
            this.lblSQLsafeInstance.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSQLsafeInstance.Location = new Point(20, 33);
            this.lblSQLsafeInstance.Name = "lblSQLsafeInstance";
            this.lblSQLsafeInstance.Size = new Size(150, 18);
            this.lblSQLsafeInstance.TabIndex = 1;
            this.lblSQLsafeInstance.Text = "SQL Server instance:";
            // 
            // txtSQLsafeInstance
            // 
            this.txtSQLsafeInstance.Location = new Point(175, 30);
            this.txtSQLsafeInstance.Name = "txtSQLsafeInstance";
            this.txtSQLsafeInstance.Size = new Size(300, 20);
            this.txtSQLsafeInstance.TabIndex = 2;
            // 
            // lblSQLsafeDatabase
            // 
            this.lblSQLsafeDatabase.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSQLsafeDatabase.Location = new Point(20, 63);
            this.lblSQLsafeDatabase.Name = "lblSQLsafeDatabase";
            this.lblSQLsafeDatabase.Size = new Size(150, 18);
            this.lblSQLsafeDatabase.TabIndex = 3;
            this.lblSQLsafeDatabase.Text = "Database name:";
            // 
            // txtSQLsafeDatabase
            // 
            this.txtSQLsafeDatabase.Location = new Point(175, 60);
            this.txtSQLsafeDatabase.Name = "txtSQLsafeDatabase";
            this.txtSQLsafeDatabase.Size = new Size(300, 20);
            this.txtSQLsafeDatabase.TabIndex = 4;
            // 
            // panelDashboard
            // 
            this.panelDashboard.Controls.Add(this.lblDashboardRepository);
            this.panelDashboard.Controls.Add(this.lblDashboardInstance);
            this.panelDashboard.Controls.Add(this.txtDashboardInstance);
            this.panelDashboard.Controls.Add(this.lblDashboardDatabase);
            this.panelDashboard.Controls.Add(this.txtDashboardDatabase);
            this.panelDashboard.Margin = new Padding(0);
            this.panelDashboard.Name = "panelDashboard";
            this.panelDashboard.Size = new Size(569, 95);
            this.panelDashboard.TabIndex = 1;
            // 
            // lblDashboardRepository
            // 
            this.lblDashboardRepository.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDashboardRepository.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblDashboardRepository.Location = new Point(20, 5);
            this.lblDashboardRepository.Name = "lblDashboardRepository";
            this.lblDashboardRepository.Size = new Size(400, 18);
            this.lblDashboardRepository.TabIndex = 0;
            this.lblDashboardRepository.Text = "MELRETRO Dashboard repository";
            // 
            // lblDashboardInstance
            // 
            this.lblDashboardInstance.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDashboardInstance.Location = new Point(20, 33);
            this.lblDashboardInstance.Name = "lblDashboardInstance";
            this.lblDashboardInstance.Size = new Size(150, 18);
            this.lblDashboardInstance.TabIndex = 1;
            this.lblDashboardInstance.Text = "SQL Server instance:";
            // 
            // txtDashboardInstance
            // 
            this.txtDashboardInstance.Location = new Point(175, 30);
            this.txtDashboardInstance.Name = "txtDashboardInstance";
            this.txtDashboardInstance.Size = new Size(300, 20);
            this.txtDashboardInstance.TabIndex = 2;
            // 
            // lblDashboardDatabase
            // 
            this.lblDashboardDatabase.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDashboardDatabase.Location = new Point(20, 63);
            this.lblDashboardDatabase.Name = "lblDashboardDatabase";
            this.lblDashboardDatabase.Size = new Size(150, 18);
            this.lblDashboardDatabase.TabIndex = 3;
            this.lblDashboardDatabase.Text = "Database name:";
            // 
            // txtDashboardDatabase
            // 
            this.txtDashboardDatabase.Location = new Point(175, 60);
            this.txtDashboardDatabase.Name = "txtDashboardDatabase";
            this.txtDashboardDatabase.Size = new Size(300, 20);
            this.txtDashboardDatabase.TabIndex = 4;
            // 
            // panelAuth
            // 
            this.panelAuth.Controls.Add(this.radioWinAuth);
            this.panelAuth.Controls.Add(this.radioSQLAuth);
            this.panelAuth.Controls.Add(this.linkChange);
            this.panelAuth.Margin = new Padding(0);
            this.panelAuth.Name = "panelAuth";
            this.panelAuth.Size = new Size(569, 70);
            this.panelAuth.TabIndex = 2;
            // 
            // radioWinAuth
            // 
            this.radioWinAuth.AutoSize = true;
            this.radioWinAuth.Checked = true;
            this.radioWinAuth.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioWinAuth.Location = new Point(20, 10);
            this.radioWinAuth.Name = "radioWinAuth";
            this.radioWinAuth.Size = new Size(186, 19);
            this.radioWinAuth.TabIndex = 0;
            this.radioWinAuth.TabStop = true;
            this.radioWinAuth.Text = "Use Windows Authentication";
            this.radioWinAuth.UseVisualStyleBackColor = true;
            // 
            // radioSQLAuth
            // 
            this.radioSQLAuth.AutoSize = true;
            this.radioSQLAuth.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioSQLAuth.Location = new Point(20, 38);
            this.radioSQLAuth.Name = "radioSQLAuth";
            this.radioSQLAuth.Size = new Size(251, 19);
            this.radioSQLAuth.TabIndex = 1;
            this.radioSQLAuth.TabStop = true;
            this.radioSQLAuth.Text = "Use Microsoft SQL Server Authentication";
            this.radioSQLAuth.UseVisualStyleBackColor = true;
            this.radioSQLAuth.CheckedChanged += new EventHandler(this.radioSQLAuth_CheckedChanged);
            this.radioSQLAuth.Click += new EventHandler(this.radioSQLAuth_Click);
            // 
            // linkChange
            // 
            this.linkChange.ActiveLinkColor = Color.FromArgb(0, 165, 219);
            this.linkChange.AutoSize = true;
            this.linkChange.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.linkChange.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkChange.LinkColor = Color.FromArgb(0, 165, 219);
            this.linkChange.Location = new Point(475, 40);
            this.linkChange.Name = "linkChange";
            this.linkChange.Size = new Size(50, 15);
            this.linkChange.TabIndex = 2;
            this.linkChange.TabStop = true;
            this.linkChange.Text = "Change";
            this.linkChange.Visible = false;
            this.linkChange.VisitedLinkColor = Color.FromArgb(0, 165, 219);
            this.linkChange.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkChange_LinkClicked);
            // 
            // RepositoryDetailsStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "RepositoryDetailsStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.RepositoryDetailsStep_Load);
            this.VisibleChanged += new EventHandler(this.RepositoryDetailsStep_VisibleChanged);
            this.Controls.SetChildIndex(this.panelHeading, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panelHeading.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.flowRepositories.ResumeLayout(false);
            this.panelSQLsafe.ResumeLayout(false);
            this.panelSQLsafe.PerformLayout();
            this.panelDashboard.ResumeLayout(false);
            this.panelDashboard.PerformLayout();
            this.panelAuth.ResumeLayout(false);
            this.panelAuth.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
