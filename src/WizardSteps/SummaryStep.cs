/*
 * Final wizard step that shows, before anything is installed, a headline, the install or upgrade
 * operations, and a list of the chosen folders, repositories and service account, all derived from
 * the shared properties. The three texts are built in the Load handler, which runs once before the
 * first display. Next logs the operations text and hands over to RemoteProgressStep.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CWFInstallerService;
using Melretro.SQLInventoryManager.Install.Helpers;
using TracerX;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// The last screen before the install: what will be installed or upgraded, and the choices made.
    /// </summary>
    public class SummaryStep : BaseStep
    {
        private static readonly Logger Log = Logger.GetLogger("Summary");

        /// <summary>
        /// Makes this step's Next button the Install variant.
        /// </summary>
        public override ButtonsTypes.NextBtnType NextBtn => ButtonsTypes.NextBtnType.Install;

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblReady;
        private Label lblOperations;
        private TextBox txtSummary;

        public SummaryStep()
        {
            InitializeComponent();
            Name = Constants.SummaryStep;
            SetLblHead(Constants.InstallReady);
        }

        private static string ReadyHeadline()
        {
            InstallSettings settings = properties.installSettings;
            // SQL Safe or the console wins over everything else; without them, dashboard plus
            // agent, dashboard alone and agent alone are checked in that order, and choosing
            // nothing falls back to ReadySafe.
            if (settings.InstallSQLsafe || settings.InstallManagementConsole)
                return Constants.ReadySafe;
            if (settings.InstallDashboard && settings.InstallBackupAgent)
                return Constants.ReadyDashboardAgent;
            if (settings.InstallDashboard)
                return Constants.ReadyDashboard;
            if (settings.InstallBackupAgent)
                return Constants.ReadyAgent;
            return Constants.ReadySafe;
        }

        private static string Operations()
        {
            InstallSettings settings = properties.installSettings;
            bool safe = settings.InstallSQLsafe || settings.InstallManagementConsole;
            bool safeUpgrade = properties.SQLsafeOptions.IsUpgrade;
            // A dashboard upgrade takes precedence: the text is DashboardLabelVer, the installed
            // version, OperationsLabel, then the template chosen below with MsiHelper's dashboard
            // version formatted in. SQL Safe being upgraded gives UpgradeSafeDashboard and a fresh
            // SQL Safe gives SafeDashboardUpgrade; without SQL Safe, the agent choice decides
            // between BackupAgentUpgradeDashboard and DashboardUpgrade.
            if (settings.InstallDashboard && properties.DashboardOptions.upgrading)
            {
                string installed = InstallationHelper.checkIfDashboardIsAlreadyInstalled()["ProductVersion"];
                string operations = safe
                    ? safeUpgrade ? Constants.UpgradeSafeDashboard : Constants.SafeDashboardUpgrade
                    : settings.InstallBackupAgent ? Constants.BackupAgentUpgradeDashboard : Constants.DashboardUpgrade;
                return Constants.DashboardLabelVer + installed + Constants.OperationsLabel +
                       string.Format(operations, MsiHelper.MsiDashboardVersion);
            }
            // From here on, no dashboard is upgraded, and choosing no component at all falls back
            // to InstallSafe.
            if (safe && settings.InstallDashboard)
                return safeUpgrade ? Constants.DashboardUpgradeSafe : Constants.SafeDashboard;
            if (safe)
                return safeUpgrade ? Constants.UpgradeSafe : Constants.InstallSafe;
            if (settings.InstallDashboard && settings.InstallBackupAgent)
                return Constants.BackupAgentDashboard;
            if (settings.InstallDashboard)
                return Constants.InstallDashboard;
            if (settings.InstallBackupAgent)
                return Constants.InstallBackupAgent;
            return Constants.InstallSafe;
        }

        /// <summary>The install folders, repositories and service account chosen (never passwords).</summary>
        private static string Choices()
        {
            InstallSettings settings = properties.installSettings;
            SQLsafeOptions safe = properties.SQLsafeOptions;
            DashboardOptions dashboard = properties.DashboardOptions;
            var lines = new List<string>();
            // The SQL Safe folder is listed when any of its three components is chosen, and the
            // Management Service location only with the console.
            if (settings.InstallSQLsafe || settings.InstallBackupAgent || settings.InstallManagementConsole)
                lines.Add("SQL Safe Backup folder: " + safe.InstallDirectory);
            if (settings.InstallDashboard)
                lines.Add("MELRETRO Dashboard folder: " + dashboard.InstallDirectory);
            if (settings.InstallManagementConsole)
                lines.Add("SQL Safe Management Service: " + safe.ManagementService.Location);
            if (settings.InstallSQLsafe)
                lines.Add("SQL Safe Backup repository: " + safe.Repository.InstanceName + ", database " + safe.Repository.DatabaseName);
            if (settings.InstallDashboard)
                lines.Add("MELRETRO Dashboard repository: " + dashboard.IDInstance + ", database " + dashboard.IDDBName);
            // Same order as the prefill in ServiceAccountStep: dashboard, then management service,
            // then agent; the line is left out when all three are empty, and no password is read
            // here.
            string account = !string.IsNullOrEmpty(dashboard.IDSUsername) ? dashboard.IDSUsername
                : !string.IsNullOrEmpty(safe.ManagementService.SPSUsername) ? safe.ManagementService.SPSUsername
                : safe.BackupAgent.BAUsername;
            if (!string.IsNullOrEmpty(account))
                lines.Add("Service account: " + account);
            // One choice per line, such as "Service account: CORP\svc", shown in the read-only
            // multiline box.
            return string.Join(Environment.NewLine, lines);
        }

        private void SummaryStep_Load(object sender, EventArgs e)
        {
            lblReady.Text = ReadyHeadline();
            lblOperations.Text = Operations();
            txtSummary.Text = Choices();
        }

        public override void NextButtonClicked()
        {
            Log.Info("Summary: {0}", lblOperations.Text);
            // No further check happens here, and the logged text is exactly what the user saw.
            SendNextStep(new RemoteProgressStep());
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
            this.lblReady = new Label();
            this.lblOperations = new Label();
            this.txtSummary = new TextBox();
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
            this.lblHeading.Text = Constants.InstallReady;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblReady);
            this.panel1.Controls.Add(this.lblOperations);
            this.panel1.Controls.Add(this.txtSummary);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblReady
            // 
            this.lblReady.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblReady.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblReady.Location = new Point(20, 20);
            this.lblReady.Name = "lblReady";
            this.lblReady.Size = new Size(515, 25);
            this.lblReady.TabIndex = 0;
            // 
            // lblOperations
            // 
            this.lblOperations.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblOperations.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblOperations.Location = new Point(20, 55);
            this.lblOperations.Name = "lblOperations";
            this.lblOperations.Size = new Size(515, 95);
            this.lblOperations.TabIndex = 1;
            // 
            // txtSummary
            // 
            this.txtSummary.BackColor = Color.White;
            this.txtSummary.BorderStyle = BorderStyle.FixedSingle;
            this.txtSummary.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtSummary.Location = new Point(20, 160);
            this.txtSummary.Multiline = true;
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.ReadOnly = true;
            this.txtSummary.ScrollBars = ScrollBars.Vertical;
            this.txtSummary.Size = new Size(515, 200);
            this.txtSummary.TabIndex = 2;
            // 
            // SummaryStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "SummaryStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.SummaryStep_Load);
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
