/*
 * Lets the user pick how the management service connects to the repository database, either
 * Windows or SQL Server authentication, and keeps that choice in the shared
 * properties.SQLsafeOptions.ManagementService settings. On load the radio buttons are restored
 * from those settings. Checking the SQL option opens a modal SQLAuthID dialog that is given this
 * step. StoreSQLAuth saves the credentials, updates the label and shows the Change link. Back and
 * Next use the base events, and Next always moves on to a SummaryStep.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TracerX;
using Installer_form_application.Common;

namespace Installer_form_application.WizardSteps
{
    public class ManagementServiceAuthStep : BaseStep
    {
        private SQLAuthID authScreen;
        /// <summary>
        /// Expression-bodied, so every read builds a fresh SummaryStep instance.
        /// </summary>
        private BaseStep _nextStep => new SummaryStep();
        public override ButtonsTypes.NextBtnType NextBtn => ButtonsTypes.NextBtnType.Next;
        public override ButtonsTypes.BackBtnType BackBtn => ButtonsTypes.BackBtnType.Back;
        public override ButtonsTypes.CloseBtnType CloseBtn => ButtonsTypes.CloseBtnType.Cancel;

        static readonly Logger Log = Logger.GetLogger( "ManagementServiceAuthStep" );

        private IContainer components = null;
        private Panel panelDashboardRegHeading;
        private Panel panel1;
        private LinkLabel linkLabel;
        private RadioButton radioMgmtSQlAuth;
        private RadioButton radioMgmtServiceWinAuth;
        private LinkLabel linkLabel2;
        private LinkLabel buttonChange;
       
        public ManagementServiceAuthStep()
        {
            Name = Constants.ManagementServiceAuthStep;
            
            InitializeComponent();
            buttonChange.Visible = false;
        }

        private void ManagementServiceAuthStep_Load(object sender, EventArgs e)
        {
            SendCanClose(true);
            SendCanGoBack(true);
            SendCanGoNext(true);
            // Appends the dashboard user name from the shared settings to the Windows option's
            // label.
            radioMgmtServiceWinAuth.Text = radioMgmtServiceWinAuth.Text + properties.DashboardOptions.IDSUsername;
            // The handler is detached while restoring the saved choice, so setting Checked from
            // code does not pop up the credentials dialog.
            radioMgmtSQlAuth.CheckedChanged -= radioMgmtSQlAuth_CheckedChanged;
            radioMgmtSQlAuth.Checked = properties.SQLsafeOptions.ManagementService.SQLAuth;
            radioMgmtSQlAuth.CheckedChanged += radioMgmtSQlAuth_CheckedChanged;
            // When SQL authentication was saved before, re-storing the saved credentials refreshes
            // the label and reveals the Change link.
            if (radioMgmtSQlAuth.Checked)
                StoreSQLAuth(properties.SQLsafeOptions.ManagementService.SQLUsername, properties.SQLsafeOptions.ManagementService.SQLPassword, RepoType.ManagementService);
        }

        public void StoreSQLAuth(string username, string password, RepoType type)
        {

            // Credentials for any other RepoType are ignored.
            if (type == RepoType.ManagementService)
            {
                properties.SQLsafeOptions.ManagementService.SQLUsername = username;

                properties.SQLsafeOptions.ManagementService.SQLPassword = password;
                properties.SQLsafeOptions.ManagementService.SQLAuth = true;
                radioMgmtSQlAuth.Text = "Use Microsoft SQL Server Authentication: Username: ";
                radioMgmtSQlAuth.Text += properties.SQLsafeOptions.ManagementService.SQLUsername;
                // The Change link stays hidden until SQL credentials have been stored at least
                // once.
                buttonChange.Enabled = buttonChange.Visible = true;
                SendCanGoNext(true);
            }
        }
        public void SetWinAuth()
        {
            radioMgmtServiceWinAuth.Checked = true;
            properties.SQLsafeOptions.ManagementService.SQLAuth = false;
            SendCanGoNext(true);
        }

        /// <summary>
        /// This only clears SQLAuth. The flag is set to true in StoreSQLAuth and BackButtonClicked.
        /// </summary>
        private void radioMgmtService_CheckedChanged(object sender, EventArgs e)
        {
            if (radioMgmtServiceWinAuth.Checked)
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = false;
            }
        }

        private void radioMgmtSQlAuth_CheckedChanged(object sender, EventArgs e)
        {
            if (radioMgmtSQlAuth.Checked)
            {
                // The local shadows the authScreen field and is disposed when the block ends,
                // after the modal dialog closes.
                using var authScreen = new SQLAuthID(this, RepoType.ManagementService);
                authScreen.StartPosition = FormStartPosition.CenterParent;
                authScreen.ShowDialog(ParentForm);
            }
        }

        public override void NextButtonClicked()
        {
            SendNextStep(_nextStep);
        }

        /// <summary>
        /// Writes the current radio selection into SQLAuth before the base call re-enables Next.
        /// </summary>
        public override void BackButtonClicked()
        {
            if (radioMgmtSQlAuth.Checked)
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = true;
            }
            else
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = false;
            }

            base.BackButtonClicked();
        }

        /// <summary>
        /// Syncs SQLAuth with the selected radio button, then advances to a new SummaryStep in the
        /// same way NextButtonClicked does.
        /// </summary>
        private void validateRepositoryCreds()
        {
            if (radioMgmtSQlAuth.Checked)
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = true;
            }
            else
            {
                properties.SQLsafeOptions.ManagementService.SQLAuth = false;
            }

            SendNextStep(_nextStep);
            
        }

        /// <summary>
        /// Reopens the credentials dialog so stored SQL credentials can be edited. The dialog is
        /// disposed once it closes.
        /// </summary>
        private void buttonChange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            authScreen = new SQLAuthID(this, RepoType.ManagementService);
            authScreen.StartPosition = FormStartPosition.CenterParent;
            authScreen.ShowDialog(ParentForm);
            authScreen.Dispose();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ManagementServiceAuthStep));
            this.panelDashboardRegHeading = new Panel();
            this.linkLabel = new LinkLabel();
            this.panel1 = new Panel();
            this.buttonChange = new LinkLabel();
            this.linkLabel2 = new LinkLabel();
            this.radioMgmtSQlAuth = new RadioButton();
            this.radioMgmtServiceWinAuth = new RadioButton();
            this.panelDashboardRegHeading.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDashboardRegHeading
            // 
            this.panelDashboardRegHeading.BackColor = Color.FromArgb(243, 243, 243);
            this.panelDashboardRegHeading.Controls.Add(this.linkLabel);
            this.panelDashboardRegHeading.ForeColor = Color.FromArgb(243, 243, 243);
            this.panelDashboardRegHeading.Location = new Point(0, 0);
            this.panelDashboardRegHeading.Name = "panelDashboardRegHeading";
            this.panelDashboardRegHeading.Size = new Size(569, 64);
            this.panelDashboardRegHeading.TabIndex = 2;
            // 
            // linkLabel
            // 
            this.linkLabel.BackColor = Color.Transparent;
            this.linkLabel.Font = new Font("Tahoma", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel.ForeColor = Color.FromArgb(72, 62, 47);
            this.linkLabel.ImeMode = ImeMode.NoControl;
            this.linkLabel.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabel.LinkColor = Color.FromArgb(54, 54, 54);
            this.linkLabel.Location = new Point(20, 13);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new Size(542, 45);
            this.linkLabel.TabIndex = 0;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "Please specify the account to be used by the SQL Safe Backup Management \r\nService to connect to the SQL Safe Backup repository database.";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonChange);
            this.panel1.Controls.Add(this.linkLabel2);
            this.panel1.Controls.Add(this.radioMgmtSQlAuth);
            this.panel1.Controls.Add(this.radioMgmtServiceWinAuth);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // buttonChange
            // 
            this.buttonChange.ActiveLinkColor = Color.FromArgb(0, 165, 219);
            this.buttonChange.AutoSize = true;
            this.buttonChange.BackColor = Color.White;
            this.buttonChange.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonChange.ForeColor = Color.FromArgb(0, 165, 219);
            this.buttonChange.LinkBehavior = LinkBehavior.HoverUnderline;
            this.buttonChange.LinkColor = Color.FromArgb(0, 165, 219);
            this.buttonChange.Location = new Point(460, 181);
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Size = new Size(50, 15);
            this.buttonChange.TabIndex = 5;
            this.buttonChange.TabStop = true;
            this.buttonChange.Text = "Change";
            this.buttonChange.UseMnemonic = false;
            this.buttonChange.Visible = false;
            this.buttonChange.VisitedLinkColor = Color.FromArgb(0, 165, 219);
            this.buttonChange.LinkClicked += new LinkLabelLinkClickedEventHandler(this.buttonChange_LinkClicked);
            // 
            // linkLabel2
            // 
            this.linkLabel2.BackColor = Color.Transparent;
            this.linkLabel2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel2.ForeColor = Color.FromArgb(72, 62, 47);
            this.linkLabel2.ImeMode = ImeMode.NoControl;
            this.linkLabel2.LinkArea = new LinkArea(346, 4);
            this.linkLabel2.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabel2.Location = new Point(20, 20);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new Size(476, 111);
            this.linkLabel2.TabIndex = 6;
            this.linkLabel2.Text = resources.GetString("linkLabel2.Text");
            this.linkLabel2.UseCompatibleTextRendering = true;
            // 
            // radioMgmtSQlAuth
            // 
            this.radioMgmtSQlAuth.AutoSize = true;
            this.radioMgmtSQlAuth.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioMgmtSQlAuth.Location = new Point(20, 177);
            this.radioMgmtSQlAuth.Name = "radioMgmtSQlAuth";
            this.radioMgmtSQlAuth.Size = new Size(251, 19);
            this.radioMgmtSQlAuth.TabIndex = 4;
            this.radioMgmtSQlAuth.TabStop = true;
            this.radioMgmtSQlAuth.Text = "Use Microsoft SQL Server Authentication: ";
            this.radioMgmtSQlAuth.UseVisualStyleBackColor = true;
            this.radioMgmtSQlAuth.CheckedChanged += new EventHandler(this.radioMgmtSQlAuth_CheckedChanged);
            // 
            // radioMgmtServiceWinAuth
            // 
            this.radioMgmtServiceWinAuth.AutoSize = true;
            this.radioMgmtServiceWinAuth.Checked = true;
            this.radioMgmtServiceWinAuth.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioMgmtServiceWinAuth.Location = new Point(20, 149);
            this.radioMgmtServiceWinAuth.Name = "radioMgmtServiceWinAuth";
            this.radioMgmtServiceWinAuth.Size = new Size(186, 19);
            this.radioMgmtServiceWinAuth.TabIndex = 3;
            this.radioMgmtServiceWinAuth.TabStop = true;
            this.radioMgmtServiceWinAuth.Text = "Use Windows Authentication: ";
            this.radioMgmtServiceWinAuth.UseVisualStyleBackColor = true;
            this.radioMgmtServiceWinAuth.CheckedChanged += new EventHandler(this.radioMgmtService_CheckedChanged);
            // 
            // ManagementServiceAuthStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelDashboardRegHeading);
            this.Name = "ManagementServiceAuthStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.ManagementServiceAuthStep_Load);
            this.Controls.SetChildIndex(this.panelDashboardRegHeading, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panelDashboardRegHeading.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
