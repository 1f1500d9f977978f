/*
 * Lets the user choose whether the Management Service connects to the repository database with SQL
 * Server authentication. Load restores the saved SQLAuth choice and ties the Change button's
 * enabled state to the checkbox. On Next, when the box is checked, the repository connection is
 * tested with the Management Service username and password already stored in properties, unless
 * validation is switched off; any failure keeps the user on this step. The choice is then saved,
 * and the wizard moves to the port step or to the extended stored procedures step. StoreSQLAuth
 * and disableCheckBox let other code set the credentials or clear the box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Installer_form_application.CustomControls;
using Installer_form_application.Common;

namespace Installer_form_application.WizardSteps
{
    public class ManagementServiceSQLCredentialsStep : BaseStep
    {
        private IContainer components;
        private CheckBox checkBoxSQLAuth;
        private Label label1;
        private ButtonChange buttonChange;
        /// <summary>
        /// The port step comes next only when the dashboard is being installed and is not already
        /// installed locally; otherwise it is the extended stored procedures step.
        /// </summary>
        private BaseStep _nextStep
        {
            get
            {
                if (properties.installSettings.InstallDashboard && !properties.IsDashboardInstalledLocally)
                    return new PortFormStep();
                else
                    return new ExtendedStoredProceduresStep();
            }
        }
        static readonly TracerX.Logger Log = TracerX.Logger.GetLogger("ManagementServiceSQLCredentials");
        public ManagementServiceSQLCredentialsStep()
        {
            InitializeComponent();
            this.Name = Constants.ManagementServiceSQLCredentialsStep;
            this.Text = Constants.SQLsafeSetup;
            SetLblHead("Management Service SQL Server Authentication");
        }

        private void ManagementServiceSQLCredentialsStep_Load(object sender, EventArgs e)
        {
            checkBoxSQLAuth.Checked = properties.SQLsafeOptions.ManagementService.SQLAuth;
            buttonChange.Enabled = checkBoxSQLAuth.Checked;
        }

        public override void NextButtonClicked()
        {
            validateRepositoryCreds();
        }
        public override void BackButtonClicked()
        {

            // Saves the checkbox state even when going back, so Load restores it when the user
            // returns to this step.
            if (checkBoxSQLAuth.Checked)
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = true;
            }
            else
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = false;
            }
            base.BackButtonClicked();
        }
        private void buttonChange_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps the Change button usable only while SQL authentication is selected.
        /// </summary>
        private void checkBoxSQLAuth_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSQLAuth.Checked)
            {
                buttonChange.Enabled = true;
            }
            else buttonChange.Enabled = false;

        }


        /// <summary>
        /// Ignores every type except RepoType.ManagementService; for that type it saves the
        /// credentials into properties, re-enables Change and shows this step again.
        /// </summary>
        public void StoreSQLAuth(string username, string password, RepoType type)
        {
            if (type == RepoType.ManagementService)
            {

                properties.SQLsafeOptions.ManagementService.SQLUsername = username;
                properties.SQLsafeOptions.ManagementService.SQLPassword = password;
                buttonChange.Enabled = true;
                this.Show();
            }
        }

        /// <summary>
        /// Clears the checkbox whatever type is passed; the CheckedChanged handler then disables
        /// Change.
        /// </summary>
        public void disableCheckBox(RepoType type)
        {
                checkBoxSQLAuth.Checked = false;
        }

        private void validateRepositoryCreds()
        {

            string DBServer;
            // sqlAuth is fixed at true because the validation branch runs only when SQL
            // authentication is selected; clusterServer is always false.
            bool sqlAuth = true;

            bool clusterServer = false;

            if (checkBoxSQLAuth.Checked)
            {

                // "(local)" is replaced by the machine name before the connection test.
                if (properties.SQLsafeOptions.Repository.InstanceName == "(local)")
                    DBServer = System.Environment.MachineName;
                else
                    DBServer = properties.SQLsafeOptions.Repository.InstanceName;

                try
                {
                    // With NoValidationRequired set, the test is skipped but the choice is still
                    // saved and the wizard still advances; dbExists is passed by ref, so the
                    // validator can update it.
                    if (!properties.installSettings.NoValidationRequired)
                        CWFInstallerService.Validator.ValidateRepositoryConnection(DBServer, properties.SQLsafeOptions.Repository.DatabaseName, sqlAuth, properties.SQLsafeOptions.ManagementService.SQLUsername, properties.SQLsafeOptions.ManagementService.SQLPassword, clusterServer, ref properties.SQLsafeOptions.Repository.dbExists, "Melretro SQL Safe");
                }
                catch (CWFInstallerService.CWFBaseException ex)
                {
                    // Installer-service exceptions show their error code and message, other
                    // exceptions show only Message, and both return without saving or advancing.
                    Log.Error("\nManagementServiceSQLCredentials.ValidateRepositoryCreds() : Exception :" + Melretro.SQLsafe.Common.Helpers.ExceptionHelper.GetAllErrorMessages(ex, true));
                    MessageBox.Show(ex.ErrorCode + " - " + ex.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Show();
                    return;
                }
                catch (Exception ex)
                {
                    Log.Error("\nManagementServiceSQLCredentials.ValidateRepositoryCreds() : Exception :" + Melretro.SQLsafe.Common.Helpers.ExceptionHelper.GetAllErrorMessages(ex, true));
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Show();
                    return;
                }
            }

            // Reached when the box is unchecked, or when validation passed or was skipped.
            if (checkBoxSQLAuth.Checked)
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = true;
            }
            else
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = false;
            }

            SendNextStep(_nextStep);
        }
        private void buttonChange_MouseEnter(object sender, EventArgs e)
        {
            // Highlights the border on hover; MouseLeave restores the gray set in the designer.
            buttonChange.FlatAppearance.BorderColor = Color.SteelBlue;
        }

        private void buttonChange_MouseLeave(object sender, EventArgs e)
        {
            buttonChange.FlatAppearance.BorderColor = Color.Gray;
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
            this.checkBoxSQLAuth = new CheckBox();
            this.label1 = new Label();
            this.buttonChange = new ButtonChange();
            this.SuspendLayout();
            // 
            // checkBoxSQLAuth
            // 
            this.checkBoxSQLAuth.AutoSize = true;
            this.checkBoxSQLAuth.BackColor = Color.Transparent;
            this.checkBoxSQLAuth.Location = new Point(33, 154);
            this.checkBoxSQLAuth.Name = "checkBoxSQLAuth";
            this.checkBoxSQLAuth.Size = new Size(220, 17);
            this.checkBoxSQLAuth.TabIndex = 0;
            this.checkBoxSQLAuth.Text = "Use Microsoft SQL Server Authentication";
            this.checkBoxSQLAuth.UseVisualStyleBackColor = false;
            this.checkBoxSQLAuth.CheckedChanged += new EventHandler(this.checkBoxSQLAuth_CheckedChanged);
            // 
            // label1
            // 
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(30, 100);
            this.label1.Name = "label1";
            this.label1.Size = new Size(425, 42);
            this.label1.TabIndex = 35;
            this.label1.Text = "By Default, the Management Service uses your windows credentials to connect to SQLsafe Repository Database. It can also use  SQL Server login to connect .";
            // 
            // buttonChange
            // 
            this.buttonChange.BackColor = Color.LightGray;
            this.buttonChange.BackgroundImageLayout = ImageLayout.Center;
            this.buttonChange.FlatAppearance.BorderColor = Color.Gray;
            this.buttonChange.FlatAppearance.MouseDownBackColor = Color.FromArgb(221, 239, 255);
            this.buttonChange.FlatAppearance.MouseOverBackColor = Color.FromArgb(221, 239, 255);
            this.buttonChange.FlatStyle = FlatStyle.Flat;
            this.buttonChange.Location = new Point(333, 144);
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Size = new Size(87, 38);
            this.buttonChange.TabIndex = 1;
            this.buttonChange.Text = "Change";
            this.buttonChange.UseVisualStyleBackColor = false;
            this.buttonChange.Click += new EventHandler(this.buttonChange_Click);
            this.buttonChange.MouseEnter += new EventHandler(this.buttonChange_MouseEnter);
            this.buttonChange.MouseLeave += new EventHandler(this.buttonChange_MouseLeave);
            // 
            // ManagementServiceSQLCredentialsStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonChange);
            this.Controls.Add(this.checkBoxSQLAuth);
            this.Controls.Add(this.label1);
            this.Name = "ManagementServiceSQLCredentialsStep";
            this.Load += new EventHandler(this.ManagementServiceSQLCredentialsStep_Load);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.checkBoxSQLAuth, 0);
            this.Controls.SetChildIndex(this.buttonChange, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
