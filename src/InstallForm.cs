/*
 * Hosts the installer wizard: one step control at a time sits in the upper panel, and the shared
 * Back, Next, Cancel and Test Connection buttons below drive it. At construction the first step is
 * built from what is already installed, and versions, upgrade flags, folders and ports are
 * recorded in the global properties. ShowStep attaches the form's handlers to the step's events
 * and sets the buttons from its button types. Next pushes the current step on a stack, Back pops
 * it and disposes the step being left, and Cancel confirms before switching to a cancel step with
 * no history.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CWFInstallerService;
using Installer_form_application.ButtonsTypes;
using Installer_form_application.Common;
using Installer_form_application.CustomControls;
using Installer_form_application.Helpers;
using Installer_form_application.WizardSteps;
using Melretro.SQLInventoryManager.Install.Helpers;
using Melretro.SQLsafe.Shared;
using TracerX;

namespace Installer_form_application
{
    /// <summary>
    /// The wizard's window: shows one step at a time, turns the step's events and button types into its
    /// Back / Next / Cancel / Test Connection buttons, and keeps the steps it came through for Back.
    /// </summary>
    public class InstallForm : Form
    {
        private static readonly Logger Log = Logger.GetLogger("InstallForm");
        /// <summary>
        /// Holds the steps left by Next, newest on top; they stay hidden in panelStep so Back can
        /// show them again without rebuilding them.
        /// </summary>
        private readonly Stack<BaseStep> previousSteps = new Stack<BaseStep>();
        private BaseStep currentStep;

        private Panel panelStep;
        private Panel panelButtons;
        private ButtonBack buttonBack;
        private Button buttonNext;
        private Button buttonCancel;
        private Button buttonTestConnection;

        public InstallForm()
        {
            InitializeComponent();
            Name = Constants.InstallForm;
            Text = Constants.SQLsafeSetup;
            ShowStep(CreateFirstStep());
        }

        /// <summary>
        /// The components screen, told what is installed already and at which version.
        /// </summary>
        private static BaseStep CreateFirstStep()
        {
            Version applicationVersion = SQLsafeVersion.ApplicationVersion;

            Dictionary<string, string> safe = SqlSafeHelper.checkIfSQLsafeIsAlreadyInstalled();
            // This flag is compared with lowercase "true", while the component flags below are
            // compared with bool.TrueString ("True"); string == is case-sensitive.
            bool safeInstalled = safe["isInstalled"] == "true";
            // When SQL Safe is not installed, the registry details for "SQLsafe" replace the
            // dictionary, and the component flags below are read from those details.
            if (!safeInstalled)
                safe = SqlSafeHelper.getProductDetailsFromRegistry(safe, "SQLsafe");
            // Example: installed 9.2 against application 9.1 gives safeNew true and no upgrade,
            // while installed 9.0 makes IsUpgrade true. Because of &&, ProductVersion is never
            // parsed when SQL Safe is not installed.
            bool safeNew = safeInstalled && new Version(safe["ProductVersion"]) >= applicationVersion;
            // These indexers need their keys to be present, and a missing key throws
            // KeyNotFoundException; IsNotOlder and ReadPort use TryGetValue instead.
            bool managementServiceInstalled = safe["ManagementServiceInstalled"] == bool.TrueString;
            bool managementConsoleInstalled = safe["ManagementConsoleInstalled"] == bool.TrueString;
            bool backupAgentInstalled = safe["BackupAgentInstalled"] == bool.TrueString;
            bool managementConsoleNew = managementConsoleInstalled && IsNotOlder(safe, "MCCurrentVersion", applicationVersion);
            bool backupAgentNew = backupAgentInstalled && IsNotOlder(safe, "BACurrentVersion", applicationVersion);

            properties.SQLsafeOptions.IsSQLsafeInstalled = safeInstalled;
            properties.SQLsafeOptions.IsUpgrade = safeInstalled && !safeNew;
            // Only keys that are present override the defaults; otherwise the default folder and
            // port stay.
            if (safe.ContainsKey("InstallDirectory"))
                properties.SQLsafeOptions.InstallDirectory = safe["InstallDirectory"];
            if (safe.ContainsKey("RestServicePort"))
                properties.installedRestServicePort = safe["RestServicePort"];

            Dictionary<string, string> dashboard = InstallationHelper.checkIfDashboardIsAlreadyInstalled();
            bool dashboardInstalled = dashboard["isInstalled"] == "true";
            // The Dashboard is compared with MsiHelper.MsiDashboardVersion rather than with the
            // application version.
            bool dashboardNew = dashboardInstalled && new Version(dashboard["ProductVersion"]) >= MsiHelper.MsiDashboardVersion;
            properties.IsDashboardInstalledLocally = dashboardInstalled;
            properties.DashboardOptions.upgrading = dashboardInstalled && !dashboardNew;
            // This also overrides ports set earlier from the command line whenever the installed
            // Dashboard reports them.
            if (dashboardInstalled)
                ReadInstalledDashboard(dashboard);

            Log.Info("Installed: SQL Safe {0}, Dashboard {1}, Management Console {2}, Backup Agent {3}",
                safeInstalled, dashboardInstalled, managementConsoleInstalled, backupAgentInstalled);

            // Each status string is empty when its component is not installed; otherwise it holds
            // the newer-version or previous-version text.
            string safeStatus = !safeInstalled ? string.Empty
                : safeNew ? Constants.NewerVersionOfSQLSafe : Constants.PreviousVersionOfSQLSafe;
            string dashboardStatus = !dashboardInstalled ? string.Empty
                : dashboardNew ? Constants.NewerVersionOfDashBorad : Constants.PreviousVersionOfDashBorad;
            // Console and agent statuses are also empty when the Management Service is installed.
            // For example, with no service and a console installed at an older version, the status
            // is PreviousVersionOfManagementService.
            string managementStatus = managementServiceInstalled || !managementConsoleInstalled ? string.Empty
                : managementConsoleNew ? Constants.NewerVersionOfManagementService : Constants.PreviousVersionOfManagementService;
            string backupAgentStatus = managementServiceInstalled || !backupAgentInstalled ? string.Empty
                : backupAgentNew ? Constants.NewerVersionOfBackupAgent : Constants.PreviousVersionOfBackupAgent;

            return new InstallCustomSetupStep(safeInstalled, dashboardInstalled, safeStatus, dashboardStatus, safeNew, dashboardNew,
                managementServiceInstalled, managementConsoleInstalled, backupAgentInstalled, managementStatus, backupAgentStatus,
                backupAgentNew, managementConsoleNew);
        }

        /// <summary>
        /// Returns false when the key is missing; a present but malformed version string makes the
        /// Version constructor throw.
        /// </summary>
        private static bool IsNotOlder(Dictionary<string, string> details, string versionKey, Version applicationVersion)
        {
            return details.TryGetValue(versionKey, out string version) && new Version(version) >= applicationVersion;
        }

        /// <summary>The installed Dashboard's folder and ports, as its setup recorded them.</summary>
        private static void ReadInstalledDashboard(Dictionary<string, string> dashboard)
        {
            DashboardOptions options = properties.DashboardOptions;
            if (!string.IsNullOrEmpty(dashboard["InstallLocation"]))
                options.InstallDirectory = dashboard["InstallLocation"];
            options.CoreServicesPort = ReadPort(dashboard, "CoreServicesPort", options.CoreServicesPort);
            options.WebAppServicePort = ReadPort(dashboard, "WebAppPort", options.WebAppServicePort);
            options.WebAppMonitorPort = ReadPort(dashboard, "WebAppMonitorPort", options.WebAppMonitorPort);
            options.WebAppSSLPort = ReadPort(dashboard, "WebAppSSLPort", options.WebAppSSLPort);
        }

        private static int ReadPort(Dictionary<string, string> details, string name, int current)
        {
            // Keeps current when the key is absent or not an integer: "abc" for CoreServicesPort
            // leaves 9292, while "9300" sets 9300.
            return details.TryGetValue(name, out string value) && int.TryParse(value, out int port) ? port : current;
        }

        /// <summary>
        /// Hides the old step rather than disposing it, so Back can reuse it. Then it wires the new
        /// step's five events and sets each button's visibility and text from the step's button
        /// types.
        /// </summary>
        private void ShowStep(BaseStep step)
        {
            if (currentStep != null)
            {
                Detach(currentStep);
                currentStep.Visible = false;
            }
            currentStep = step;
            step.OnNextStep += Step_OnNextStep;
            step.CanGoNext += Step_CanGoNext;
            step.CanGoBack += Step_CanGoBack;
            step.CanClose += Step_CanClose;
            step.OnClose += Step_OnClose;

            buttonBack.Visible = step.BackBtn != BackBtnType.None;
            // Back is enabled only when there is history, so both the first step and the cancel
            // step start without it.
            buttonBack.Enabled = previousSteps.Count > 0;
            buttonNext.Visible = step.NextBtn != NextBtnType.None;
            buttonNext.Text = step.NextBtn == NextBtnType.Install ? "Install" : step.NextBtn == NextBtnType.OK ? "OK" : "Next";
            buttonNext.Enabled = true;
            buttonCancel.Visible = step.CloseBtn != CloseBtnType.None;
            buttonCancel.Text = step.CloseBtn.ToString();
            buttonCancel.Enabled = true;
            buttonTestConnection.Visible = step.TestConnectionBtn == TestConnectionBtnType.TestConnection;

            // A step returning through Back is already a child of panelStep and is only shown
            // again; a new step is placed at the origin and added.
            if (step.Parent == panelStep)
            {
                step.Visible = true;
            }
            else
            {
                step.Location = new Point(0, 0);
                panelStep.Controls.Add(step);
            }
        }

        /// <summary>
        /// Unhooking stops a hidden or disposed step from enabling buttons or closing the form.
        /// </summary>
        private void Detach(BaseStep step)
        {
            step.OnNextStep -= Step_OnNextStep;
            step.CanGoNext -= Step_CanGoNext;
            step.CanGoBack -= Step_CanGoBack;
            step.CanClose -= Step_CanClose;
            step.OnClose -= Step_OnClose;
        }

        private void Step_OnNextStep(BaseStep nextStep)
        {
            previousSteps.Push(currentStep);
            ShowStep(nextStep);
        }

        private void Step_CanGoNext(bool isCan)
        {
            buttonNext.Enabled = isCan;
        }

        private void Step_CanGoBack(bool isCan)
        {
            // The step can only narrow Back: with an empty stack, Back stays disabled whatever the
            // step asks.
            buttonBack.Enabled = isCan && previousSteps.Count > 0;
        }

        private void Step_CanClose(bool isCan)
        {
            buttonCancel.Enabled = isCan;
        }

        private void Step_OnClose()
        {
            Close();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            currentStep.NextButtonClicked();
        }

        /// <summary>
        /// Tells the leaving step first, detaches it and clears currentStep so ShowStep does not
        /// hide it a second time. It then shows the popped step and removes and disposes the
        /// leaving one; a later Next goes to whatever step the restored step raises.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            if (previousSteps.Count == 0)
                return;
            BaseStep leaving = currentStep;
            leaving.BackButtonClicked();
            Detach(leaving);
            currentStep = null;
            ShowStep(previousSteps.Pop());
            panelStep.Controls.Remove(leaving);
            leaving.Dispose();
        }

        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            currentStep.TestConnectionsButtonClicked();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel asks for confirmation first, Finish may open the Dashboard before closing,
            // and any other close type closes at once.
            switch (currentStep.CloseBtn)
            {
                case CloseBtnType.Cancel:
                    if (new ExitApplicationHelper().GetIsExitApp())
                    {
                        // Clearing the history leaves Back disabled on the cancel step.
                        previousSteps.Clear();
                        ShowStep(new InstallationCancelStep());
                    }
                    break;
                case CloseBtnType.Finish:
                    if (currentStep.CheckBoxLaunchAppChecked)
                        LaunchDashboard();
                    Close();
                    break;
                default:
                    Close();
                    break;
            }
        }

        private static void LaunchDashboard()
        {
            try
            {
                // The URL is Constants.Localhost followed by the SSL port, 9291 by default. A
                // failure is only logged, and the form still closes.
                Process.Start(Constants.Localhost + properties.DashboardOptions.WebAppSSLPort);
            }
            catch (Exception ex)
            {
                Log.Error("InstallForm.LaunchDashboard() : Exception : " + ex.Message);
            }
        }

        private void InitializeComponent()
        {
            this.panelStep = new Panel();
            this.panelButtons = new Panel();
            this.buttonTestConnection = new Button();
            this.buttonBack = new ButtonBack();
            this.buttonNext = new Button();
            this.buttonCancel = new Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelStep
            // 
            this.panelStep.BackColor = Color.White;
            this.panelStep.Location = new Point(0, 0);
            this.panelStep.Name = "panelStep";
            this.panelStep.Size = new Size(569, 486);
            this.panelStep.TabIndex = 0;
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = Color.FromArgb(243, 243, 243);
            this.panelButtons.Controls.Add(this.buttonTestConnection);
            this.panelButtons.Controls.Add(this.buttonBack);
            this.panelButtons.Controls.Add(this.buttonNext);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Location = new Point(0, 486);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new Size(569, 50);
            this.panelButtons.TabIndex = 1;
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.BackColor = Color.LightGray;
            this.buttonTestConnection.FlatStyle = FlatStyle.Flat;
            this.buttonTestConnection.Location = new Point(20, 12);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new Size(110, 27);
            this.buttonTestConnection.TabIndex = 3;
            this.buttonTestConnection.Text = "Test Connection";
            this.buttonTestConnection.UseVisualStyleBackColor = false;
            this.buttonTestConnection.Visible = false;
            this.buttonTestConnection.Click += new EventHandler(this.buttonTestConnection_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.BackColor = Color.LightGray;
            this.buttonBack.FlatStyle = FlatStyle.Flat;
            this.buttonBack.Location = new Point(305, 12);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new Size(75, 27);
            this.buttonBack.TabIndex = 0;
            this.buttonBack.Text = "Back";
            this.buttonBack.UseVisualStyleBackColor = false;
            this.buttonBack.Click += new EventHandler(this.buttonBack_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.BackColor = Color.FromArgb(0, 96, 137);
            this.buttonNext.FlatStyle = FlatStyle.Flat;
            this.buttonNext.ForeColor = Color.White;
            this.buttonNext.Location = new Point(388, 12);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new Size(75, 27);
            this.buttonNext.TabIndex = 1;
            this.buttonNext.Text = "Next";
            this.buttonNext.UseVisualStyleBackColor = false;
            this.buttonNext.Click += new EventHandler(this.buttonNext_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = Color.LightGray;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Location = new Point(474, 12);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 27);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // InstallForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(569, 536);
            this.Controls.Add(this.panelStep);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = Properties.Resources.SQLsafe;
            this.MaximizeBox = false;
            this.Name = "InstallForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
