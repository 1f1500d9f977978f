/*
 * Builds the page that reports a failed install. It shows the error text passed to the constructor
 * in bold red, followed by where the three install log files can be found. Only a Close button is
 * offered.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// Shown when an install or the registration with the Dashboard failed: the error and where the install logs are.
    /// </summary>
    public class InstallationFailureStep : BaseStep
    {
        public override ButtonsTypes.BackBtnType BackBtn => ButtonsTypes.BackBtnType.None;
        public override ButtonsTypes.NextBtnType NextBtn => ButtonsTypes.NextBtnType.None;
        public override ButtonsTypes.CloseBtnType CloseBtn => ButtonsTypes.CloseBtnType.Close;

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblError;
        private Label lblLogs;

        public InstallationFailureStep(string error)
        {
            InitializeComponent();
            Name = Constants.InstallationFailureStep;
            SetLblHead("MELRETRO SQL Safe Setup Failed");
            // The error string is shown exactly as given. Nothing here adds a prefix or a default
            // text.
            lblError.Text = error;
            // The folder comes from Constants.CurrentAssemblyLocation. If that value is C:\Setup,
            // the sentence ends with "are in C:\Setup.".
            lblLogs.Text = "The installation logs (installLogs_SQLsafe.log, installLogs_Dashboard.log, installLogs_BackupAgent.log) are in "
                           + Constants.CurrentAssemblyLocation + ".";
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
            this.lblError = new Label();
            this.lblLogs = new Label();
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
            this.lblHeading.Text = "MELRETRO SQL Safe Setup Failed";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblError);
            this.panel1.Controls.Add(this.lblLogs);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblError
            // 
            this.lblError.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblError.ForeColor = Color.FromArgb(192, 0, 0);
            this.lblError.Location = new Point(20, 20);
            this.lblError.Name = "lblError";
            this.lblError.Size = new Size(515, 60);
            this.lblError.TabIndex = 0;
            // 
            // lblLogs
            // 
            this.lblLogs.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLogs.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblLogs.Location = new Point(20, 90);
            this.lblLogs.Name = "lblLogs";
            this.lblLogs.Size = new Size(515, 60);
            this.lblLogs.TabIndex = 1;
            // 
            // InstallationFailureStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "InstallationFailureStep";
            this.Size = new Size(569, 486);
            this.Controls.SetChildIndex(this.panelHeading, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panelHeading.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
