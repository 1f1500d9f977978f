using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TracerX;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// The one Windows account (DOMAIN\user) that runs every service being installed:
    /// the Management Service, the Dashboard and the Backup Agent.
    /// </summary>
    public class ServiceAccountStep : BaseStep
    {
        private static readonly Logger Log = Logger.GetLogger("ServiceAccount");

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblServiceAccountText;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;

        /// <summary>
        /// Builds a new step on each read: a dashboard that is to be installed but is not yet
        /// installed locally leads to PortFormStep, and every other case leads to
        /// ExtendedStoredProceduresStep.
        /// </summary>
        private BaseStep _nextStep
        {
            get
            {
                if (properties.installSettings.InstallDashboard && !properties.IsDashboardInstalledLocally)
                    return new PortFormStep();
                return new ExtendedStoredProceduresStep();
            }
        }

        public ServiceAccountStep()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so it replaces the Name "ServiceAccountStep" that
            // the designer code set.
            Name = Constants.ServiceAccountStep;
            SetLblHead(Constants.ServiceAccount);
        }

        /// <summary>The services of the chosen components, e.g. "SQL Safe Backup, MELRETRO Dashboard and ...".</summary>
        private static string ChosenServices()
        {
            var services = new List<string>();
            if (properties.installSettings.InstallSQLsafe)
                services.Add(Constants.SQLSafeBackup);
            if (properties.installSettings.InstallDashboard)
                services.Add(Constants.MELRETRODashboard);
            if (properties.installSettings.InstallBackupAgent)
                services.Add(Constants.SQLSafeBackupAgentComponents);
            // None chosen gives an empty string and one chosen gives that name alone; from two on,
            // the last name follows " and " after the others joined by commas, so A, B, C give "A,
            // B and C" and A, B give "A and B".
            if (services.Count < 2)
                return string.Join(string.Empty, services);
            return string.Join(", ", services.GetRange(0, services.Count - 1)) + " and " + services[services.Count - 1];
        }

        private void ServiceAccountStep_Load(object sender, EventArgs e)
        {
            lblServiceAccountText.Text = string.Format(Constants.ServiceAccountText, ChosenServices());
            var dashboard = properties.DashboardOptions;
            var management = properties.SQLsafeOptions.ManagementService;
            var agent = properties.SQLsafeOptions.BackupAgent;
            // The first non-empty user name wins, in the order dashboard, management service,
            // backup agent, together with the password of that same option set; if all three are
            // empty, the agent's values go in.
            if (!string.IsNullOrEmpty(dashboard.IDSUsername))
                SetAccount(dashboard.IDSUsername, dashboard.IDSPassword);
            else if (!string.IsNullOrEmpty(management.SPSUsername))
                SetAccount(management.SPSUsername, management.SPSPassword);
            else
                SetAccount(agent.BAUsername, agent.BAPassword);
        }

        private void ServiceAccountStep_VisibleChanged(object sender, EventArgs e)
        {
            // Load is raised only once, before the first display, so this reruns it each time the
            // step is shown again, for example after the user went back and changed the
            // components.
            if (Visible)
                ServiceAccountStep_Load(sender, e);
        }

        private void SetAccount(string userName, string password)
        {
            txtUserName.Text = userName;
            txtPassword.Text = password;
        }

        /// <summary>The empty-credentials and user-name-format messages of the service the account serves first.</summary>
        private static string[] Messages()
        {
            // SQL Safe is checked before the dashboard here, unlike the prefill order in
            // ServiceAccountStep_Load; index 0 is the empty-field message and index 1 the format
            // message.
            if (properties.installSettings.InstallSQLsafe)
                return new[] { Constants.IncompleteManagementCred, Constants.ManagementServiceCredFormat };
            if (properties.installSettings.InstallDashboard)
                return new[] { Constants.IncompleteDashboardCred, Constants.DashboardServiceCredFormat };
            return new[] { Constants.IncompleteAgentCred, Constants.AgentServiceCredFormat };
        }

        /// <summary>
        /// True only for exactly one backslash with text on both sides: CORP\svc passes, while svc,
        /// \svc, CORP\ and CORP\svc\x fail.
        /// </summary>
        private static bool IsDomainUser(string userName)
        {
            string[] parts = userName.Split('\\');
            return parts.Length == 2 && parts[0].Length > 0 && parts[1].Length > 0;
        }

        private void StoreAccount()
        {
            // The user name is stored trimmed but the password as typed, and all three option sets
            // get the same pair whatever components were chosen.
            string userName = txtUserName.Text.Trim();
            properties.DashboardOptions.IDSUsername = userName;
            properties.DashboardOptions.IDSPassword = txtPassword.Text;
            properties.SQLsafeOptions.ManagementService.SPSUsername = userName;
            properties.SQLsafeOptions.ManagementService.SPSPassword = txtPassword.Text;
            properties.SQLsafeOptions.BackupAgent.BAUsername = userName;
            properties.SQLsafeOptions.BackupAgent.BAPassword = txtPassword.Text;
        }

        public override void NextButtonClicked()
        {
            string userName = txtUserName.Text.Trim();
            string[] messages = Messages();
            // Uses the trimmed name, so a name of only spaces counts as empty; emptiness is
            // reported before the format.
            string error = userName.Length == 0 || txtPassword.Text.Length == 0 ? messages[0]
                : !IsDomainUser(userName) ? messages[1] : null;
            if (error != null)
            {
                MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            StoreAccount();
            Log.Info("ServiceAccount: services will run as {0}", userName);
            SendNextStep(_nextStep);
        }

        public override void BackButtonClicked()
        {
            // Stored unchecked so that typed values survive going back and are found again by the
            // Load prefill.
            StoreAccount();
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
            this.lblServiceAccountText = new Label();
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.panelHeading.SuspendLayout();
            this.panel1.SuspendLayout();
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
            this.lblHeading.Text = Constants.ServiceAccount;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblServiceAccountText);
            this.panel1.Controls.Add(this.lblUserName);
            this.panel1.Controls.Add(this.txtUserName);
            this.panel1.Controls.Add(this.lblPassword);
            this.panel1.Controls.Add(this.txtPassword);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblServiceAccountText
            // 
            this.lblServiceAccountText.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblServiceAccountText.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblServiceAccountText.Location = new Point(20, 20);
            this.lblServiceAccountText.Name = "lblServiceAccountText";
            this.lblServiceAccountText.Size = new Size(515, 80);
            this.lblServiceAccountText.TabIndex = 0;
            // 
            // lblUserName
            // 
            this.lblUserName.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblUserName.Location = new Point(20, 123);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new Size(160, 20);
            this.lblUserName.TabIndex = 1;
            this.lblUserName.Text = "User name (DOMAIN\\user):";
            // 
            // txtUserName
            // 
            this.txtUserName.BorderStyle = BorderStyle.FixedSingle;
            this.txtUserName.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtUserName.Location = new Point(190, 120);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(300, 23);
            this.txtUserName.TabIndex = 2;
            // 
            // lblPassword
            // 
            this.lblPassword.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblPassword.Location = new Point(20, 163);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(160, 20);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.BorderStyle = BorderStyle.FixedSingle;
            this.txtPassword.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtPassword.Location = new Point(190, 160);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(300, 23);
            this.txtPassword.TabIndex = 4;
            // 
            // ServiceAccountStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "ServiceAccountStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.ServiceAccountStep_Load);
            this.VisibleChanged += new EventHandler(this.ServiceAccountStep_VisibleChanged);
            this.Controls.SetChildIndex(this.panelHeading, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panelHeading.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
