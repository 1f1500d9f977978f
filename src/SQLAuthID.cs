/*
 * Collects a SQL Server login for one wizard step and hands it back to that step. The constructor
 * fills the description from the repository type and from whether the matching product is already
 * installed. It also prefills the login ID already saved for that type. OK checks both fields,
 * calls StoreSQLAuth on the step when it is one of three known step types, and closes with
 * DialogResult.OK. Any other close, whether by Cancel, Esc or the title bar, reaches the
 * FormClosed handler with another result, which calls the step's SetWinAuth instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Installer_form_application.Common;
using Installer_form_application.CustomControls;
using Installer_form_application.WizardSteps;

namespace Installer_form_application
{
    /// <summary>
    /// Asks for the SQL Server login that a step uses instead of Windows authentication.
    /// OK hands it to the step's StoreSQLAuth; Cancel leaves the step on Windows authentication.
    /// </summary>
    public class SQLAuthID : Form
    {
        /// <summary>
        /// The step that opened the dialog. Only ManagementServiceAuthStep, RepositoryDetailsStep
        /// and ExtendedStoredProceduresStep get the login or the reset; any other step gets
        /// neither.
        /// </summary>
        private readonly BaseStep step;
        private readonly RepoType repoType;
        private Panel panelHeading;
        private Label labelHeading;
        private Label labelDescription;
        private Label labelUsername;
        private Label labelPassword;
        private TextBox textBoxUsername;
        private TextBox textBoxPassword;
        private ButtonOk buttonOk;
        private ButtonCloseApp buttonCancel;

        public SQLAuthID(BaseStep step, RepoType repoType)
        {
            // InitializeComponent creates the controls, so it has to run before the description
            // and login ID are set.
            InitializeComponent();
            this.step = step;
            this.repoType = repoType;
            labelDescription.Text = Description(repoType);
            textBoxUsername.Text = CurrentUsername(repoType);
        }

        private static string Description(RepoType repoType)
        {
            // For Both, the upgrade label needs both flags to be true, so one product installed
            // and the other not gives the fresh-install label. Repository types without a case,
            // such as XSP or ManagementService, get an empty description.
            bool safeUpgrade = properties.SQLsafeOptions.IsSQLsafeInstalled;
            bool dashboardUpgrade = properties.IsDashboardInstalledLocally;
            switch (repoType)
            {
                case RepoType.SQLsafe:
                    return safeUpgrade ? Constants.SafeUpgradeSqlAuthLabel : Constants.SafeFreshInstallSqlAuthLabel;
                case RepoType.Dashboard:
                    return dashboardUpgrade ? Constants.DashboardUpgradeSqlAuthLabel : Constants.DashboardFreshInstallSqlAuthLabel;
                case RepoType.Both:
                    return safeUpgrade && dashboardUpgrade ? Constants.BothUpgradeInstallSqlAuthLabel : Constants.BothFreshInstallSqlAuthLabel;
                default:
                    return string.Empty;
            }
        }

        private static string CurrentUsername(RepoType repoType)
        {
            // Dashboard, XSP and ManagementService read their own saved login. Every other type,
            // including SQLsafe and Both, falls to the repository login. The password is never
            // prefilled.
            switch (repoType)
            {
                case RepoType.Dashboard:
                    return properties.DashboardOptions.SQLUsername;
                case RepoType.XSP:
                    return properties.SQLsafeOptions.ExtendedSP.SQLUsername;
                case RepoType.ManagementService:
                    return properties.SQLsafeOptions.ManagementService.SQLUsername;
                default:
                    return properties.SQLsafeOptions.Repository.SQLUsername;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The login ID is trimmed but the password is not, so a password made only of spaces
            // passes the check. When both fields are empty, the login message is the one shown.
            string username = textBoxUsername.Text.Trim();
            if (username.Length == 0 || textBoxPassword.Text.Length == 0)
            {
                MessageBox.Show((username.Length == 0 ? Constants.UsernameFielsEmpty : Constants.PasswordFieldEmpty) + "\n" + Constants.ValidCreds,
                    Constants.ErrorMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A step of any other type gets no call, yet the dialog still closes with OK, so it is
            // not reset to Windows authentication either.
            switch (step)
            {
                case ManagementServiceAuthStep managementServiceAuthStep:
                    managementServiceAuthStep.StoreSQLAuth(username, textBoxPassword.Text, repoType);
                    break;
                case RepositoryDetailsStep repositoryDetailsStep:
                    repositoryDetailsStep.StoreSQLAuth(username, textBoxPassword.Text, repoType);
                    break;
                case ExtendedStoredProceduresStep extendedStoredProceduresStep:
                    extendedStoredProceduresStep.StoreSQLAuth(username, textBoxPassword.Text, repoType);
                    break;
            }
            // DialogResult must be OK before Close, because the FormClosed handler reads it to
            // decide whether to reset the step.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void SQLAuthID_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close. Any result other than OK puts the step back on Windows
            // authentication.
            if (DialogResult == DialogResult.OK)
                return;
            switch (step)
            {
                case ManagementServiceAuthStep managementServiceAuthStep:
                    managementServiceAuthStep.SetWinAuth();
                    break;
                case RepositoryDetailsStep repositoryDetailsStep:
                    repositoryDetailsStep.SetWinAuth();
                    break;
                case ExtendedStoredProceduresStep extendedStoredProceduresStep:
                    extendedStoredProceduresStep.SetWinAuth();
                    break;
            }
        }

        /// <summary>
        /// AcceptButton and CancelButton route Enter and Esc to the OK and Cancel handlers, and the
        /// FormClosed handler is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeading = new Panel();
            this.labelHeading = new Label();
            this.labelDescription = new Label();
            this.labelUsername = new Label();
            this.labelPassword = new Label();
            this.textBoxUsername = new TextBox();
            this.textBoxPassword = new TextBox();
            this.buttonOk = new ButtonOk();
            this.buttonCancel = new ButtonCloseApp();
            this.panelHeading.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeading
            // 
            this.panelHeading.BackColor = Color.FromArgb(0, 96, 137);
            this.panelHeading.Controls.Add(this.labelHeading);
            this.panelHeading.Location = new Point(0, 0);
            this.panelHeading.Name = "panelHeading";
            this.panelHeading.Size = new Size(420, 40);
            this.panelHeading.TabIndex = 0;
            // 
            // labelHeading
            // 
            this.labelHeading.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelHeading.ForeColor = Color.White;
            this.labelHeading.Location = new Point(15, 12);
            this.labelHeading.Name = "labelHeading";
            this.labelHeading.Size = new Size(390, 18);
            this.labelHeading.TabIndex = 0;
            this.labelHeading.Text = "SQL Server Authentication";
            // 
            // labelDescription
            // 
            this.labelDescription.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelDescription.ForeColor = Color.FromArgb(72, 62, 47);
            this.labelDescription.Location = new Point(15, 52);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new Size(390, 34);
            this.labelDescription.TabIndex = 1;
            // 
            // labelUsername
            // 
            this.labelUsername.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelUsername.Location = new Point(15, 98);
            this.labelUsername.Name = "labelUsername";
            this.labelUsername.Size = new Size(90, 18);
            this.labelUsername.TabIndex = 2;
            this.labelUsername.Text = "Login ID:";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new Point(110, 95);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new Size(290, 20);
            this.textBoxUsername.TabIndex = 3;
            // 
            // labelPassword
            // 
            this.labelPassword.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelPassword.Location = new Point(15, 130);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new Size(90, 18);
            this.labelPassword.TabIndex = 4;
            this.labelPassword.Text = "Password:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(110, 127);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(290, 20);
            this.textBoxPassword.TabIndex = 5;
            // 
            // buttonOk
            // 
            this.buttonOk.BackColor = Color.LightGray;
            this.buttonOk.FlatStyle = FlatStyle.Flat;
            this.buttonOk.Location = new Point(245, 165);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 27);
            this.buttonOk.TabIndex = 6;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = false;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = Color.LightGray;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Location = new Point(325, 165);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 27);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // SQLAuthID
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(420, 210);
            this.Controls.Add(this.panelHeading);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelUsername);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SQLAuthID";
            this.ShowInTaskbar = false;
            this.Text = Constants.SQLsafeSetup;
            this.FormClosed += new FormClosedEventHandler(this.SQLAuthID_FormClosed);
            this.panelHeading.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
