/*
 * Lets the user choose whether the extended stored procedures are installed and whether the
 * installer connects with Windows or SQL Server authentication, keeping the choice in
 * properties.SQLsafeOptions.ExtendedSP. The controls are filled from those options on Load and
 * again each time the step becomes visible. WriteBack copies them back before moving forward or
 * back, so leaving the step keeps what was ticked. StoreSQLAuth and SetWinAuth are public entry
 * points that record the authentication choice, and the SQLAuthID dialog is opened with this step
 * and RepoType.XSP.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Installer_form_application.Common;
using TracerX;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// Whether to install the SQL Safe extended stored procedures and how the installer logs in to SQL Server to do so.
    /// </summary>
    public class ExtendedStoredProceduresStep : BaseStep
    {
        private static readonly Logger Log = Logger.GetLogger("ExtendedStoredProcedures");

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private CheckBox checkBoxInstallXSP;
        private RadioButton radioWinAuth;
        private RadioButton radioSQLAuth;
        private LinkLabel linkChange;

        /// <summary>
        /// Built anew on every read: ManagementServiceAuthStep when SQL Safe is being installed,
        /// otherwise SummaryStep.
        /// </summary>
        private BaseStep _nextStep =>
            properties.installSettings.InstallSQLsafe ? new ManagementServiceAuthStep() : (BaseStep)new SummaryStep();

        public ExtendedStoredProceduresStep()
        {
            InitializeComponent();
            Name = "ExtendedStoredProceduresStep";
            SetLblHead(Constants.ExtendedStoredProcedures);
        }

        private void ExtendedStoredProceduresStep_Load(object sender, EventArgs e)
        {
            var extendedSP = properties.SQLsafeOptions.ExtendedSP;
            checkBoxInstallXSP.Checked = extendedSP.InstallXSP;
            (extendedSP.SQLAuth ? radioSQLAuth : radioWinAuth).Checked = true;
            if (extendedSP.SQLAuth)
                radioSQLAuth.Text = "Use Microsoft SQL Server Authentication: Username: " + extendedSP.SQLUsername;
            // Called directly because setting Checked to the value it already has raises no
            // CheckedChanged, and the auth controls' enabled state must still match the restored
            // checkbox.
            checkBoxInstallXSP_CheckedChanged(sender, e);
        }

        private void ExtendedStoredProceduresStep_VisibleChanged(object sender, EventArgs e)
        {
            // Reloading on every show keeps the controls in step with the stored options, not only
            // at the first Load.
            if (Visible)
                ExtendedStoredProceduresStep_Load(sender, e);
        }

        public void StoreSQLAuth(string username, string password, RepoType type)
        {
            // Only XSP credentials belong to this step; calls for any other repository type change
            // nothing. The username is shown in the radio text, and the password is only stored.
            if (type != RepoType.XSP)
                return;
            properties.SQLsafeOptions.ExtendedSP.SQLAuth = true;
            properties.SQLsafeOptions.ExtendedSP.SQLUsername = username;
            properties.SQLsafeOptions.ExtendedSP.SQLPassword = password;
            radioSQLAuth.Text = "Use Microsoft SQL Server Authentication: Username: " + username;
            linkChange.Visible = true;
        }

        public void SetWinAuth()
        {
            radioWinAuth.Checked = true;
            properties.SQLsafeOptions.ExtendedSP.SQLAuth = false;
        }

        private void checkBoxInstallXSP_CheckedChanged(object sender, EventArgs e)
        {
            // All three auth controls follow the checkbox: unticked disables them and ticked
            // enables them.
            radioWinAuth.Enabled = radioSQLAuth.Enabled = linkChange.Enabled = checkBoxInstallXSP.Checked;
        }

        private void radioSQLAuth_CheckedChanged(object sender, EventArgs e)
        {
            linkChange.Visible = radioSQLAuth.Checked;
        }

        private void radioSQLAuth_Click(object sender, EventArgs e)
        {
            // Opens the credential dialog when the click leaves SQL authentication selected; the
            // Change link reopens it later.
            if (radioSQLAuth.Checked)
                ShowSQLAuth();
        }

        private void linkChange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowSQLAuth();
        }

        private void ShowSQLAuth()
        {
            // The dialog is modal, and using disposes it once ShowDialog returns.
            using var authScreen = new SQLAuthID(this, RepoType.XSP);
            authScreen.StartPosition = FormStartPosition.CenterParent;
            authScreen.ShowDialog(ParentForm);
        }

        private void WriteBack()
        {
            properties.SQLsafeOptions.ExtendedSP.InstallXSP = checkBoxInstallXSP.Checked;
            // Only the flag follows the radio button; username and password stay as StoreSQLAuth
            // last stored them.
            properties.SQLsafeOptions.ExtendedSP.SQLAuth = radioSQLAuth.Checked;
        }

        public override void NextButtonClicked()
        {
            WriteBack();
            Log.Info("ExtendedStoredProcedures: install {0}, SQL Server authentication {1}",
                properties.SQLsafeOptions.ExtendedSP.InstallXSP, properties.SQLsafeOptions.ExtendedSP.SQLAuth);
            SendNextStep(_nextStep);
        }

        public override void BackButtonClicked()
        {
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
            this.checkBoxInstallXSP = new CheckBox();
            this.radioWinAuth = new RadioButton();
            this.radioSQLAuth = new RadioButton();
            this.linkChange = new LinkLabel();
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
            this.lblHeading.Text = Constants.ExtendedStoredProcedures;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBoxInstallXSP);
            this.panel1.Controls.Add(this.radioWinAuth);
            this.panel1.Controls.Add(this.radioSQLAuth);
            this.panel1.Controls.Add(this.linkChange);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // checkBoxInstallXSP
            // 
            this.checkBoxInstallXSP.AutoSize = true;
            this.checkBoxInstallXSP.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxInstallXSP.Location = new Point(20, 20);
            this.checkBoxInstallXSP.Name = "checkBoxInstallXSP";
            this.checkBoxInstallXSP.Size = new Size(300, 19);
            this.checkBoxInstallXSP.TabIndex = 0;
            this.checkBoxInstallXSP.Text = "Install the SQL Safe Extended Stored Procedures";
            this.checkBoxInstallXSP.UseVisualStyleBackColor = true;
            this.checkBoxInstallXSP.CheckedChanged += new EventHandler(this.checkBoxInstallXSP_CheckedChanged);
            // 
            // radioWinAuth
            // 
            this.radioWinAuth.AutoSize = true;
            this.radioWinAuth.Checked = true;
            this.radioWinAuth.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioWinAuth.Location = new Point(40, 55);
            this.radioWinAuth.Name = "radioWinAuth";
            this.radioWinAuth.Size = new Size(186, 19);
            this.radioWinAuth.TabIndex = 1;
            this.radioWinAuth.TabStop = true;
            this.radioWinAuth.Text = "Use Windows Authentication";
            this.radioWinAuth.UseVisualStyleBackColor = true;
            // 
            // radioSQLAuth
            // 
            this.radioSQLAuth.AutoSize = true;
            this.radioSQLAuth.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioSQLAuth.Location = new Point(40, 83);
            this.radioSQLAuth.Name = "radioSQLAuth";
            this.radioSQLAuth.Size = new Size(251, 19);
            this.radioSQLAuth.TabIndex = 2;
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
            this.linkChange.Location = new Point(475, 85);
            this.linkChange.Name = "linkChange";
            this.linkChange.Size = new Size(50, 15);
            this.linkChange.TabIndex = 3;
            this.linkChange.TabStop = true;
            this.linkChange.Text = "Change";
            this.linkChange.Visible = false;
            this.linkChange.VisitedLinkColor = Color.FromArgb(0, 165, 219);
            this.linkChange.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkChange_LinkClicked);
            // 
            // ExtendedStoredProceduresStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "ExtendedStoredProceduresStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.ExtendedStoredProceduresStep_Load);
            this.VisibleChanged += new EventHandler(this.ExtendedStoredProceduresStep_VisibleChanged);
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
