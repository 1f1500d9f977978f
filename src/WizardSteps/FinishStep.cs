/*
 * Last wizard step, showing no Back or Next button and a Finish button in place of Close. The
 * constructor picks the completion text from the install type. It shows the launch check box only
 * when the dashboard was installed in this run or already exists locally. Ticking or clearing the
 * box copies its state to CheckBoxLaunchAppChecked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// The last screen: says what was installed; Finish closes the wizard and, when ticked, opens the Dashboard.
    /// </summary>
    public class FinishStep : BaseStep
    {
        public override ButtonsTypes.BackBtnType BackBtn => ButtonsTypes.BackBtnType.None;
        public override ButtonsTypes.NextBtnType NextBtn => ButtonsTypes.NextBtnType.None;
        public override ButtonsTypes.CloseBtnType CloseBtn => ButtonsTypes.CloseBtnType.Finish;

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblFinish;
        private CheckBox checkBoxLaunch;

        public FinishStep()
        {
            // The text and the check box visibility are read from properties only once, here, so
            // the install type and dashboard flags must be final before this step is built.
            InitializeComponent();
            Name = Constants.FinishStep;
            SetLblHead(Constants.SetupComplete);
            lblFinish.Text = FinishHeading(properties.installSettings.InstallType);
            checkBoxLaunch.Visible = properties.installSettings.InstallDashboard || properties.IsDashboardInstalledLocally;
        }

        /// <summary>
        /// Any type without its own case, including a full install, gets the full-install heading.
        /// </summary>
        private static string FinishHeading(InstallationType installType)
        {
            switch (installType)
            {
                case InstallationType.SafeOnly:
                    return Constants.FinishCustomInstallBackupHeading;
                case InstallationType.DashboardOnly:
                    return Constants.FinishCustomInstallDashboardHeading;
                case InstallationType.MgmtconsoleAndDashboard:
                    return Constants.FinishCustomInstallMgmtAndDashboardHeading;
                case InstallationType.BackupAndDashboard:
                    return Constants.FinishCustomInstallAgentAndDashboardHeading;
                case InstallationType.MgmtConsoleOnly:
                    return Constants.FinishCustomInstallMgmtHeading;
                case InstallationType.BackupAgentOnly:
                    return Constants.FinishCustomInstallAgentHeading;
                default:
                    return Constants.FinishFullInstallHeading;
            }
        }

        private void checkBoxLaunch_CheckedChanged(object sender, EventArgs e)
        {
            // Runs only on a change, so CheckBoxLaunchAppChecked keeps its earlier value until the
            // box is first toggled.
            CheckBoxLaunchAppChecked = checkBoxLaunch.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The launch box starts unticked, and its CheckedChanged handler is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeading = new Panel();
            this.lblHeading = new Label();
            this.panel1 = new Panel();
            this.lblFinish = new Label();
            this.checkBoxLaunch = new CheckBox();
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
            this.lblHeading.Text = "MELRETRO SQL Safe Setup Completed";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblFinish);
            this.panel1.Controls.Add(this.checkBoxLaunch);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblFinish
            // 
            this.lblFinish.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFinish.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblFinish.Location = new Point(20, 20);
            this.lblFinish.Name = "lblFinish";
            this.lblFinish.Size = new Size(515, 50);
            this.lblFinish.TabIndex = 0;
            // 
            // checkBoxLaunch
            // 
            this.checkBoxLaunch.AutoSize = true;
            this.checkBoxLaunch.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxLaunch.Location = new Point(20, 90);
            this.checkBoxLaunch.Name = "checkBoxLaunch";
            this.checkBoxLaunch.Size = new Size(200, 19);
            this.checkBoxLaunch.TabIndex = 1;
            this.checkBoxLaunch.Text = "Launch MELRETRO Dashboard";
            this.checkBoxLaunch.UseVisualStyleBackColor = true;
            this.checkBoxLaunch.CheckedChanged += new EventHandler(this.checkBoxLaunch_CheckedChanged);
            // 
            // FinishStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "FinishStep";
            this.Size = new Size(569, 486);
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
