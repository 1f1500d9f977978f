/*
 * Drives the custom-setup page of an installer wizard. The user ticks any of four components and
 * must accept the license terms before Next is enabled. The second constructor receives which
 * components are already present, plus status texts. The Load handler uses those flags to
 * pre-tick, lock or hide rows and to pick a starting diagram. Each checkbox Click handler, and
 * each tick-image handler that forwards to one, adjusts the other rows, the visible diagram and
 * the install flags, then recomputes Next and rebuilds the interruption message shared with
 * InstallationCancelStep. On Next, the flags go into properties.installSettings and the following
 * step is chosen from them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CWFInstallerService;
using Installer_form_application.ButtonsTypes;
using Microsoft.Win32;
using TracerX;

namespace Installer_form_application.WizardSteps
{
  /// <summary>
  /// Each of the four component rows is a real CheckBox with a tick picture placed at the same
  /// coordinates. The handlers keep the box's Checked value, the tick picture's Visible value and
  /// the matching install flag moving together, and they use the tick picture, not the box, as the
  /// visible state.
  /// </summary>
  public class InstallCustomSetupStep : BaseStep
  {
    /// <summary>
    /// Static, so every instance shares one logger. Only the validation failure path in
    /// Control_Load writes to it.
    /// </summary>
    private static readonly Logger Log = Logger.GetLogger("Introduction");
    /// <summary>
    /// Selection flags read by _nextStep and NextButtonClicked. The handlers set them beside the
    /// checkboxes, but they do not always equal Checked. For example, ticking the console row alone
    /// sets installAgent to true even when the agent box stays clear.
    /// </summary>
    private bool installDashboard;
    private bool installBackup;
    private bool installMgmt;
    private bool installAgent;
    private bool installFull;
    /// <summary>
    /// Detection results, set once by the second constructor and only read afterwards. The
    /// parameterless constructor leaves every one false, so Load then pre-ticks and locks nothing
    /// and the dashboard row stays enabled.
    /// </summary>
    private bool _backInstalled;
    private bool _dashBordInstalled;
    private bool _IsSQLSafeNew;
    private bool _IsDashBoardNew;
    private bool _IsManagementServiceInstalled;
    private bool _IsManagementConsoleInstalled;
    private bool _IsBackupAgentInstalled;
    private bool _IsBackupAgentNew;
    private bool _IsManagementConsoleNew;
    /// <summary>
    /// Info icons beside the rows. Hovering one shows a Label and PictureBox pair that acts as a
    /// hand-made tooltip; leaving the icon hides the pair again.
    /// </summary>
    private PictureBox infoDashboard;
    private PictureBox infoBackup;
    private IContainer components;
    private LinkLabel linkLabelHere;
    private LinkLabel linkLabelGuide;
    private CheckBox checkBox_AgentCpomponents;
    private CheckBox checkBox_ManagementConsole;
    private PictureBox infoMgmtConsole;
    private PictureBox infoAgentComponents;
    /// <summary>
    /// All eight diagram pictures sit at the same point and size inside panel2, so the handlers
    /// pick one diagram by toggling Visible. When several are visible at once, the one added to
    /// panel2 earlier is drawn on top.
    /// </summary>
    private PictureBox pictureFull;
    private PictureBox pictureAgentComponent;
    private PictureBox pictureMelretroDashboard;
    private PictureBox pictureSafeNBackup;
    private PictureBox pictureBackupNDashboard;
    private PictureBox pictureManagementConsole;
    /// <summary>
    /// Tick images over the agent and console checkboxes. Clicking one toggles the box through the
    /// matching *_Click handler, because a click on the picture never reaches the checkbox
    /// underneath.
    /// </summary>
    private PictureBox pictureAgentComponentChecked;
    private PictureBox pictureManagementConsoleChecked;
    private PictureBox pictureManagementConsoleAndAgent;
    private PictureBox pictureManagementConsoleAgentAndDashboard;
    private LinkLabel lblBackup;
    private LinkLabel lblDashboard;
    private LinkLabel lblSafeMgmtConsole;
    private Panel panel1;
    private Panel panel2;
    private Panel panel3;
    private LinkLabel lblAgentComponents;
    private LinkLabel linkLabel2;
    private LinkLabel lblCustomTnCDesc;
    private CheckBox checkBoxCustomTnC;
    private CheckBox checkBox_Dashboard;
    private PictureBox pictureCustomTnCChecked;
    private PictureBox pictureBackupChecked;
    private CheckBox checkBox_Backup;
    private PictureBox pictureDashboardChecked;
    private LinkLabel linkLabel3;
    /// <summary>
    /// Balloon ToolTip components owned by the components container. The mouse-leave handlers only
    /// ever call Hide on them; the help text the user sees comes from the tooltip Label controls.
    /// </summary>
    private ToolTip toolTip_Backup;
    private ToolTip toolTip_Dashboard;
    private ToolTip toolTip_MgmtConsole;
    private ToolTip toolTip_agentComponents;
    private PictureBox pictureMgmtConsoleTooltip;
    private Label tooltipAgentComponentsText;
    private PictureBox pictureAgentComponentsTooltip;
    private Label tooltipDashboardText;
    private PictureBox pictureSafeBackupTooltip;
    private PictureBox pictureDashboardtooltip;
    private Label tooltipSafeBackupText;
    private Label tooltipMgmtConsoleText;
    private PictureBox pictureDashboardNAgent;
    private PictureBox pictureDashboardNMgmtConsole;
    /// <summary>
    /// Status labels beside the rows. Their text comes only from the second constructor; the
    /// parameterless constructor leaves them with no text.
    /// </summary>
    private LinkLabel lblInstallationStatus;
    private LinkLabel lblInstallSQLSafe;
    private LinkLabel lblBachupAgent;
    private LinkLabel lblMangementService;

    /// <summary>
    /// Tells the wizard host to show an ordinary Back button on this page.
    /// </summary>
    public override BackBtnType BackBtn => BackBtnType.Back;

    /// <summary>
    /// Builds a new step object on every read. Only when installBackup is the sole flag set does it
    /// yield DashboardCredentialsStep; every other combination, including no flag at all, yields
    /// DescriptionStep. Trace backup=true with the rest false: the first test fails because
    /// installDashboard is false, the second finds no dashboard, console or agent, and
    /// installBackup is true, so the inner test falls to DashboardCredentialsStep.
    /// </summary>
    private BaseStep _nextStep
    {
      get
      {
        return !this.installBackup || !this.installDashboard ? (!this.installDashboard && !this.installMgmt && !this.installAgent ? (!this.installBackup ? new DescriptionStep() : (this.installDashboard && this.installMgmt && this.installAgent ? new DescriptionStep() : new DashboardCredentialsStep())) : new DescriptionStep()) : new DescriptionStep();
      }
    }

    /// <summary>
    /// Going back withdraws acceptance, so returning to this page later needs a fresh tick.
    /// Clearing Checked fires checkBoxCustomTnC_CheckedChanged, which disables Next before the base
    /// class moves the wizard.
    /// </summary>
    public override void BackButtonClicked()
    {
      this.checkBoxCustomTnC.Checked = this.pictureCustomTnCChecked.Visible = false;
      properties.AGREETOLICENSE = false;
      base.BackButtonClicked();
    }

    /// <summary>
    /// Parameterless form: every detection flag stays false and the status labels stay blank, so
    /// Load treats the components as absent.
    /// </summary>
    public InstallCustomSetupStep()
    {
      this.InitializeComponent();
      this.Name = nameof (InstallCustomSetupStep);
      this.SetLblHead("What you need to install MELRETRO SQL Safe Backup v");
    }

    /// <summary>
    /// Captures the detection results and status texts before the page loads.
    /// InstallCustomSetupStep_Load reads the flags, so they must be set here rather than
    /// afterwards. Assigning a label's Text here is safe because InitializeComponent has already
    /// created the controls.
    /// </summary>
    public InstallCustomSetupStep(
      bool backInstalled,
      bool dashBordInstalled,
      string safeStatusText,
      string dashboardStatusText,
      bool isSQLSafeNew,
      bool isDashBoardNew,
      bool IsManagementServiceInstalled,
      bool IsManagementConsoleInstalled,
      bool IsBackupAgentInstalled,
      string managementServiceStatusText,
      string backupAgentStatusText,
      bool IsBackupAgentNew,
      bool IsManagementConsoleNew)
    {
      this.InitializeComponent();
      this._backInstalled = backInstalled;
      this._dashBordInstalled = dashBordInstalled;
      this.Name = nameof (InstallCustomSetupStep);
      this.lblInstallSQLSafe.Text = safeStatusText;
      this.lblInstallationStatus.Text = dashboardStatusText;
      this._IsSQLSafeNew = isSQLSafeNew;
      this._IsDashBoardNew = isDashBoardNew;
      this._IsManagementServiceInstalled = IsManagementServiceInstalled;
      this._IsManagementConsoleInstalled = IsManagementConsoleInstalled;
      this._IsBackupAgentInstalled = IsBackupAgentInstalled;
      this.lblMangementService.Text = managementServiceStatusText;
      this.lblBachupAgent.Text = backupAgentStatusText;
      this._IsBackupAgentNew = IsBackupAgentNew;
      this._IsManagementConsoleNew = IsManagementConsoleNew;
      this.SetLblHead("What you need to install MELRETRO SQL Safe Backup v");
    }

    /// <summary>
    /// Runs once when the page first loads. It restores the terms tick, then pre-ticks and locks
    /// rows for components that are already present. It ends by rebuilding the component list used
    /// by the cancel step.
    /// </summary>
    private void InstallCustomSetupStep_Load(object sender, EventArgs e)
    {
      // Assigning Checked fires checkBoxCustomTnC_CheckedChanged when the value changes, which
      // shows the tick picture and recomputes Next.
      this.checkBoxCustomTnC.Checked = properties.AGREETOLICENSE;
      // Next depends only on the terms box at this point. The handler calls further down recompute
      // it from the terms box together with whether any component is ticked.
      this.SendCanGoNext(this.checkBoxCustomTnC.Checked);
      // A dashboard that is already present cannot be toggled: its box, label and tick picture are
      // all disabled.
      this.checkBox_Dashboard.Enabled = !this._dashBordInstalled;
      this.lblDashboard.Enabled = !this._dashBordInstalled;
      this.pictureDashboardChecked.Enabled = !this._dashBordInstalled;
      // Pre-ticks the dashboard only when it is present and not flagged new, and keeps
      // installDashboard equal to that tick.
      if (this._dashBordInstalled)
      {
        this.checkBox_Dashboard.Checked = !this._IsDashBoardNew;
        this.pictureDashboardChecked.Visible = !this._IsDashBoardNew;
        this.pictureMelretroDashboard.Visible = true;
        this.installDashboard = !this._IsDashBoardNew;
      }
      // When the management service is present, the backup row is ticked unless flagged new, and
      // both the console and agent rows are locked. The console and agent branches below are then
      // skipped.
      if (this._IsManagementServiceInstalled)
      {
        this.checkBox_Backup.Checked = !this._IsSQLSafeNew;
        this.checkBox_Backup.Enabled = !this._IsManagementServiceInstalled;
        this.lblBackup.Enabled = !this._IsManagementServiceInstalled;
        this.pictureBackupChecked.Visible = !this._IsSQLSafeNew;
        this.lblAgentComponents.Enabled = !this._IsManagementServiceInstalled;
        this.lblSafeMgmtConsole.Enabled = !this._IsManagementServiceInstalled;
        this.pictureAgentComponent.Enabled = !this._IsManagementServiceInstalled;
        this.pictureManagementConsole.Enabled = !this._IsManagementServiceInstalled;
        this.checkBox_AgentCpomponents.Enabled = !this._IsManagementServiceInstalled;
        this.checkBox_ManagementConsole.Enabled = !this._IsManagementServiceInstalled;
        // Shows the dashboard diagram only when neither backup nor dashboard is present; the
        // combined diagram is shown when the dashboard is present.
        this.pictureMelretroDashboard.Visible = !this._backInstalled && !this._dashBordInstalled;
        this.pictureBackupNDashboard.Visible = this._dashBordInstalled;
        this.installBackup = !this._IsSQLSafeNew;
        this.pictureSafeNBackup.Visible = true;
      }
      else
      {
        // Runs only when the management service is not present. The console and agent checks are
        // independent, so both branches can run.
        if (this._IsManagementConsoleInstalled)
        {
          this.installMgmt = true;
          this.checkBox_ManagementConsole.Checked = !this._IsManagementConsoleNew;
          // The condition of the enclosing if makes this always false, so the row is locked.
          this.checkBox_ManagementConsole.Enabled = !this._IsManagementConsoleInstalled;
          this.lblSafeMgmtConsole.Enabled = !this._IsManagementConsoleInstalled;
          this.pictureAgentComponent.Visible = this._IsManagementConsoleInstalled;
          this.pictureManagementConsoleChecked.Visible = !this._IsManagementConsoleNew;
          // The console box was just disabled, so this call skips the handler's picture logic. It
          // only recomputes Next and the component list.
          this.checkBox_ManagementConsole_Clicked(sender, e);
        }
        // Same pattern for the agent row: install flag on, tick unless flagged new, row locked.
        if (this._IsBackupAgentInstalled)
        {
          this.installAgent = true;
          this.checkBox_AgentCpomponents.Checked = !this._IsBackupAgentNew;
          this.checkBox_AgentCpomponents.Enabled = !this._IsBackupAgentInstalled;
          this.lblAgentComponents.Enabled = !this._IsBackupAgentInstalled;
          this.pictureAgentComponentChecked.Visible = !this._IsBackupAgentNew;
          this.pictureAgentComponent.Visible = this._IsBackupAgentInstalled;
          // With agent, console and dashboard all present, the combined three-part diagram
          // replaces every other diagram. Without the dashboard, the console-and-agent diagram is
          // used instead.
          if (this._IsBackupAgentInstalled && this._IsManagementConsoleInstalled && this._dashBordInstalled)
          {
            this.pictureFull.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureBackupNDashboard.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureManagementConsoleAgentAndDashboard.Visible = true;
          }
          else if (this._IsBackupAgentInstalled && this._IsManagementConsoleInstalled && !this._dashBordInstalled)
          {
            this.pictureFull.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureBackupNDashboard.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureManagementConsoleAgentAndDashboard.Visible = false;
            this.pictureManagementConsoleAndAgent.Visible = true;
          }
          // The agent box is disabled here, so the handler takes its disabled branch. That branch
          // clears, disables and un-ticks the backup row, then recomputes Next and the list.
          this.checkBox_AgentCpomponents_Clicked(sender, e);
        }
      }
      this.CreateSelcetedCompList();
    }

    /// <summary>
    /// Environment check: a 64-bit process on a 32-bit OS gets a message and a close request, then
    /// the .NET and OS validators run.
    /// </summary>
    private void Control_Load(object sender, EventArgs e)
    {
      // IntPtr.Size is 8 only in a 64-bit process, so this matches a 64-bit process reporting a
      // non-64-bit OS.
      if (IntPtr.Size == 8 && !Environment.Is64BitOperatingSystem)
      {
        MessageBox.Show(Constants.x64Installer, Constants.InstallerInfo, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        // SendClose does not return from this method, so the validator calls below still run after
        // this request.
        this.SendClose();
      }
      // Only CWFBaseException is caught. Its ErrorMessage is shown to the user, and the plain
      // Message and stack trace go to the log before the wizard is asked to close.
      try
      {
        Validator.ValidateIfDotNet40FullInstalled();
        Validator.ValidateIfOperatingSystemCompatible();
      }
      catch (CWFBaseException ex)
      {
        Log.Error("\n Introduction.Form1_Load() : Exception : " + ex.Message + "\nStack Trace : " + ex.StackTrace);
        MessageBox.Show(ex.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        this.SendClose();
      }
    }

    /// <summary>
    /// Scans the .NET setup keys under HKLM for an installed 2.0 runtime. It returns true on the
    /// first match and false when no key matches.
    /// </summary>
    private static bool ValidateIfDotNet20Installed()
    {
      using (RegistryKey ndpKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\"))
      {
        foreach (string subKeyName in ndpKey.GetSubKeyNames())
        {
          // Only subkeys whose names start with "v" are version keys; other names under this key
          // are skipped.
          if (subKeyName.StartsWith("v"))
          {
            RegistryKey versionKey = ndpKey.OpenSubKey(subKeyName);
            // Missing values come back as the supplied default. Install is read through ToString
            // so that a DWORD value compares as text.
            string version = (string) versionKey.GetValue("Version", "");
            string install = versionKey.GetValue("Install", "").ToString();
            // A version key that has its own Version value is judged on that value alone and its
            // children are not searched. For example, Version "2.0.50727" with Install 1 matches,
            // while "3.5.30729" does not, because the test is a substring check for "2.0".
            if (version != "")
            {
              if (install != "1" || !version.Contains("2.0"))
                continue;
              return true;
            }
            // Version keys without their own Version value are searched one level down, and the
            // same Install and "2.0" tests apply to each child key.
            foreach (string name in versionKey.GetSubKeyNames())
            {
              RegistryKey childKey = versionKey.OpenSubKey(name);
              version = (string) childKey.GetValue("Version", "");
              install = childKey.GetValue("Install", "").ToString();
              if (version != "" && install == "1" && version.Contains("2.0"))
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Opens the address held in Constants.melretroVideoLink through Process.Start, which hands it
    /// to the shell's default handler.
    /// </summary>
    private void linkLabelHere_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Process.Start(CWFInstallerService.Constants.melretroVideoLink);
    }

    /// <summary>
    /// Opens a fixed help page through the shell's default handler.
    /// </summary>
    private void linkLabelGuide_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Process.Start("http://wiki.example/display/SQLSAFE/Installing+SQL+Safe+on+MELRETRO+Dashboard");
    }

    /// <summary>
    /// Packs the four install flags into a new InstallSettings and carries NoValidationRequired
    /// over from the existing settings. properties.installSettings must therefore already be set
    /// before Next is pressed.
    /// </summary>
    public override void NextButtonClicked()
    {
      // Constructor arguments are positional: dashboard, agent, backup, console. This is not the
      // order in which the fields are declared, so keep it when editing.
      properties.installSettings = new InstallSettings(false, true, this.installDashboard, this.installAgent, this.installBackup, this.installMgmt, properties.installSettings.NoValidationRequired);
      this.SendNextStep(this._nextStep);
    }

    /// <summary>
    /// Acts only when the page becomes visible. It enables Back and Next without checking the terms
    /// box or the component ticks.
    /// </summary>
    private void InstallCustomSetupStep_VisibleChanged(object sender, EventArgs e)
    {
      if (!this.Visible)
        return;
      this.SendCanGoBack(true);
      this.SendCanGoNext(true);
    }

    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Shows the agreement window without blocking this page.
    /// </summary>
    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      EnduserLicenseAgreement licenseAgreement = new EnduserLicenseAgreement();
      licenseAgreement.StartPosition = FormStartPosition.CenterParent;
      licenseAgreement.Visible = true;
    }

    private void label3_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Builds the sentence that InstallationCancelStep shows when the wizard is interrupted. Each
    /// ticked box appends its name followed by ", ". The trailing separator is then trimmed, and
    /// the last comma becomes " and". The result is written to a static field, so the last call
    /// wins for the whole wizard.
    /// </summary>
    private void CreateSelcetedCompList()
    {
      StringBuilder stringBuilder = new StringBuilder();
      if (this.checkBox_Backup.Checked)
        stringBuilder.Append("SQL Safe Backup, ");
      if (this.checkBox_Dashboard.Checked)
        stringBuilder.Append("MELRETRO Dashboard, ");
      if (this.checkBox_ManagementConsole.Checked)
        stringBuilder.Append("the SQL Safe Management Console, ");
      if (this.checkBox_AgentCpomponents.Checked)
        stringBuilder.Append("the SQL Safe Backup Agent Components");
      // Trim removes the final space and TrimEnd the final comma. For example, "A, B, " becomes
      // "A, B". The agent name has no trailing comma, so when the agent is ticked only the
      // space-free text stays.
      string componentList = stringBuilder.ToString().Trim();
      componentList = componentList.TrimEnd(',');
      // Trace "A, B, C": the last comma is before C, Insert gives "A, B and, C", and Replace turns
      // "and," into "and", giving "A, B and C". A single name has no comma and is left unchanged.
      if (componentList.LastIndexOf(",") != -1)
      {
        int startIndex = componentList.LastIndexOf(",");
        componentList = componentList.Insert(startIndex, " and").Replace("and,", "and");
      }
      // When nothing is ticked the message is empty, not a sentence with a blank list.
      InstallationCancelStep.InstallComponent = string.IsNullOrWhiteSpace(componentList) ? string.Empty : "The wizard was interrupted before " + componentList + " could be completely installed.";
    }

    /// <summary>
    /// Click on the backup tick picture. If backup is already present the box stays ticked;
    /// otherwise Checked flips. The box's Click logic then runs, and installBackup is synced to
    /// Checked afterwards, overriding whatever that logic set.
    /// </summary>
    private void pictureBackupChecked_Click(object sender, EventArgs e)
    {
      // Setting Checked in code does not raise Click, so the handler below has to be called
      // explicitly.
      this.checkBox_Backup.Checked = this._backInstalled || !this.checkBox_Backup.Checked;
      this.checkBox_Backup_Clicked(this.checkBox_Backup, e);
      this.installBackup = this.checkBox_Backup.Checked;
    }

    private void pictureDashboardChecked_Click(object sender, EventArgs e)
    {
      this.checkBox_Dashboard.Checked = this._dashBordInstalled || !this.checkBox_Dashboard.Checked;
      this.checkBox_Dashboard_Clicked(this.checkBox_Dashboard, e);
      this.installDashboard = this.checkBox_Dashboard.Checked;
    }

    private void pictureManagementConsoleChecked_Click(object sender, EventArgs e)
    {
      this.checkBox_ManagementConsole.Checked = this._IsManagementConsoleInstalled || !this.checkBox_ManagementConsole.Checked;
      this.checkBox_ManagementConsole_Clicked(this.checkBox_ManagementConsole, e);
      this.installMgmt = this.checkBox_ManagementConsole.Checked;
    }

    private void pictureAgentComponentChecked_Click(object sender, EventArgs e)
    {
      this.checkBox_AgentCpomponents.Checked = this._IsBackupAgentInstalled || !this.checkBox_AgentCpomponents.Checked;
      this.checkBox_AgentCpomponents_Clicked(this.checkBox_AgentCpomponents, e);
      this.installAgent = this.checkBox_AgentCpomponents.Checked;
    }

    /// <summary>
    /// Click handler for the backup row. It acts only while the box is enabled and branches on the
    /// exact tick pattern of all four rows. Patterns not listed leave the pictures and flags
    /// unchanged, but Next and the component list are always recomputed.
    /// </summary>
    private void checkBox_Backup_Clicked(object sender, EventArgs e)
    {
      if (this.checkBox_Backup.Enabled)
      {
        // Backup and dashboard together lock the console and agent rows and show the
        // backup-plus-dashboard diagram.
        if (this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.checkBox_AgentCpomponents.Enabled = false;
          this.checkBox_ManagementConsole.Enabled = false;
          this.pictureBackupChecked.Visible = true;
          this.installBackup = true;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureBackupNDashboard.Visible = true;
          this.pictureAgentComponent.Visible = false;
        }
        else if (this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.lblAgentComponents.Enabled = false;
          this.lblSafeMgmtConsole.Enabled = false;
          this.checkBox_AgentCpomponents.Enabled = false;
          this.checkBox_ManagementConsole.Enabled = false;
          this.pictureBackupChecked.Visible = true;
          this.installBackup = !this._IsSQLSafeNew;
          this.pictureFull.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = true;
          this.pictureBackupNDashboard.Visible = this._dashBordInstalled;
          this.pictureAgentComponent.Visible = false;
        }
        else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.lblAgentComponents.Enabled = true;
          this.lblSafeMgmtConsole.Enabled = true;
          this.checkBox_AgentCpomponents.Enabled = true;
          this.checkBox_ManagementConsole.Enabled = true;
          this.pictureBackupChecked.Visible = false;
          this.installBackup = false;
          this.pictureFull.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureBackupNDashboard.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureMelretroDashboard.Visible = true;
        }
        else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.lblAgentComponents.Enabled = true;
          this.lblSafeMgmtConsole.Enabled = true;
          this.pictureAgentComponent.Enabled = true;
          this.pictureManagementConsole.Enabled = true;
          this.checkBox_AgentCpomponents.Enabled = true;
          this.checkBox_ManagementConsole.Enabled = true;
          this.pictureBackupChecked.Visible = false;
          this.installBackup = false;
          this.pictureFull.Visible = !this._dashBordInstalled;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureMelretroDashboard.Visible = this._dashBordInstalled;
          this.pictureSafeNBackup.Visible = false;
        }
      }
      // Next needs the terms tick plus at least one ticked component. The same rule closes every
      // component handler, so an empty selection always blocks Next.
      if (this.checkBoxCustomTnC.Checked && (this.checkBox_Dashboard.Checked || this.checkBox_AgentCpomponents.Checked || this.checkBox_ManagementConsole.Checked || this.checkBox_Backup.Checked))
        this.SendCanGoNext(true);
      else
        this.SendCanGoNext(false);
      this.CreateSelcetedCompList();
    }

    /// <summary>
    /// Click handler for the dashboard row. It runs only while the box is enabled, which Load
    /// prevents when the dashboard is already present. Each branch matches one full tick pattern,
    /// sets the flags for the rows ticked in that pattern and picks the diagram for it.
    /// </summary>
    private void checkBox_Dashboard_Clicked(object sender, EventArgs e)
    {
      if (this.checkBox_Dashboard.Enabled)
      {
        // With backup and dashboard, pictureDashboardNAgent is first hidden and later shown, so it
        // ends visible together with the backup-plus-dashboard diagram.
        if (this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.installDashboard = this.installBackup = true;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureBackupNDashboard.Visible = true;
          this.pictureDashboardNAgent.Visible = true;
          this.pictureDashboardChecked.Visible = true;
        }
        else if (this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.installDashboard = false;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = true;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureBackupNDashboard.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureDashboardChecked.Visible = false;
        }
        else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
        {
          this.installAgent = this.installDashboard = this.installMgmt = true;
          this.pictureDashboardChecked.Visible = true;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureBackupNDashboard.Visible = false;
          this.pictureManagementConsoleAndAgent.Visible = false;
          this.pictureManagementConsoleAgentAndDashboard.Visible = true;
        }
        else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.installDashboard = this.installMgmt = true;
          this.pictureDashboardChecked.Visible = true;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureBackupNDashboard.Visible = false;
          this.pictureManagementConsoleAndAgent.Visible = false;
          this.pictureManagementConsoleAgentAndDashboard.Visible = this._IsBackupAgentInstalled;
        }
        else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
        {
          this.installAgent = this.installDashboard = true;
          this.pictureDashboardChecked.Visible = true;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureDashboardNAgent.Visible = true;
        }
        else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.installDashboard = true;
          this.pictureDashboardChecked.Visible = true;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = !this._IsBackupAgentInstalled;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureDashboardNAgent.Visible = this._IsBackupAgentInstalled && !this._backInstalled;
          this.pictureBackupNDashboard.Visible = this._backInstalled;
        }
        else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
        {
          this.installDashboard = false;
          this.pictureDashboardChecked.Visible = false;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureManagementConsoleAndAgent.Visible = true;
        }
        else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.installDashboard = false;
          this.installMgmt = true;
          this.pictureDashboardChecked.Visible = false;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureAgentComponent.Visible = false;
          this.pictureBackupNDashboard.Visible = false;
          this.pictureManagementConsoleAgentAndDashboard.Visible = false;
          this.pictureManagementConsoleAndAgent.Visible = this._IsBackupAgentInstalled;
        }
        else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
        {
          this.installAgent = true;
          this.installDashboard = false;
          this.checkBox_Dashboard.Checked = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureFull.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureSafeNBackup.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureManagementConsoleAndAgent.Visible = false;
          this.pictureDashboardChecked.Visible = false;
          this.pictureAgentComponent.Visible = true;
        }
        else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
        {
          this.installDashboard = false;
          this.pictureDashboardChecked.Visible = false;
          this.pictureMelretroDashboard.Visible = false;
          this.pictureManagementConsole.Visible = false;
          this.pictureDashboardNAgent.Visible = false;
          this.pictureManagementConsoleAgentAndDashboard.Visible = false;
          this.pictureBackupNDashboard.Visible = false;
          this.pictureFull.Visible = !this._IsBackupAgentInstalled;
          this.pictureAgentComponent.Visible = this._IsBackupAgentInstalled && !this._backInstalled;
          this.pictureSafeNBackup.Visible = this._backInstalled;
        }
      }
      if (this.checkBoxCustomTnC.Checked && (this.checkBox_Dashboard.Checked || this.checkBox_AgentCpomponents.Checked || this.checkBox_ManagementConsole.Checked || this.checkBox_Backup.Checked))
        this.SendCanGoNext(true);
      else
        this.SendCanGoNext(false);
      this.CreateSelcetedCompList();
    }

    /// <summary>
    /// Click handler for the console row. It changes pictures and flags only while backup is
    /// unticked, so with backup ticked it just recomputes Next and the list. Console and agent are
    /// usually selected together, so several branches tick or clear the agent row as well.
    /// </summary>
    private void checkBox_ManagementConsole_Clicked(object sender, EventArgs e)
    {
      if (this.checkBox_ManagementConsole.Enabled)
      {
        if (!this.checkBox_Backup.Checked)
        {
          if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
          {
            this.installAgent = this.installMgmt = this.installDashboard = true;
            this.pictureManagementConsoleChecked.Visible = true;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureManagementConsoleAndAgent.Visible = false;
            this.pictureManagementConsoleAgentAndDashboard.Visible = true;
            this.pictureFull.Visible = false;
          }
          else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
          {
            this.installDashboard = this.installAgent = this.installMgmt = true;
            this.lblSafeMgmtConsole.Enabled = true;
            this.pictureManagementConsoleChecked.Visible = true;
            this.checkBox_AgentCpomponents.Checked = !this._IsBackupAgentInstalled;
            this.checkBox_AgentCpomponents.Enabled = !this._IsBackupAgentInstalled;
            this.pictureAgentComponentChecked.Visible = !this._IsBackupAgentInstalled;
            this.checkBox_ManagementConsole.Checked = true;
            this.pictureManagementConsoleChecked.Visible = true;
            this.checkBox_ManagementConsole.Enabled = true;
            this.checkBox_Backup.Enabled = false;
            this.pictureFull.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureManagementConsoleAgentAndDashboard.Visible = true;
          }
          else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
          {
            if (this._IsBackupAgentInstalled)
            {
              this.pictureManagementConsoleChecked.Visible = false;
              this.pictureFull.Visible = false;
              this.pictureMelretroDashboard.Visible = false;
              this.pictureManagementConsole.Visible = false;
              this.pictureSafeNBackup.Visible = false;
              this.pictureDashboardNAgent.Visible = true;
              this.pictureManagementConsoleAndAgent.Visible = false;
              this.pictureAgentComponent.Visible = false;
            }
            else
            {
              this.checkBox_AgentCpomponents.Checked = false;
              this.pictureAgentComponentChecked.Visible = false;
              this.checkBox_Backup.Enabled = true;
              this.pictureManagementConsoleChecked.Visible = false;
              this.pictureFull.Visible = false;
              this.pictureMelretroDashboard.Visible = false;
              this.pictureManagementConsole.Visible = false;
              this.pictureSafeNBackup.Visible = false;
              this.pictureDashboardNAgent.Visible = false;
              this.pictureManagementConsoleAndAgent.Visible = false;
              this.pictureAgentComponent.Visible = false;
              this.pictureMelretroDashboard.Visible = true;
            }
          }
          else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
          {
            this.pictureManagementConsoleChecked.Visible = false;
            this.pictureFull.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = true;
            this.pictureManagementConsoleAndAgent.Visible = false;
            this.pictureAgentComponent.Visible = false;
          }
          else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
          {
            this.installAgent = this.installMgmt = true;
            this.pictureManagementConsoleChecked.Visible = true;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureManagementConsoleAndAgent.Visible = true;
            this.pictureFull.Visible = false;
          }
          else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
          {
            this.installAgent = this.installMgmt = true;
            this.lblSafeMgmtConsole.Enabled = true;
            this.pictureManagementConsoleChecked.Visible = true;
            this.checkBox_AgentCpomponents.Checked = !this._IsBackupAgentNew;
            this.checkBox_AgentCpomponents.Enabled = !this._IsBackupAgentNew;
            this.pictureAgentComponentChecked.Visible = !this._IsBackupAgentNew;
            this.checkBox_ManagementConsole.Checked = true;
            this.pictureManagementConsoleChecked.Visible = true;
            this.checkBox_ManagementConsole.Enabled = true;
            this.checkBox_Backup.Enabled = false;
            this.pictureFull.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureBackupNDashboard.Visible = false;
            this.pictureManagementConsoleAndAgent.Visible = !this._dashBordInstalled;
            this.pictureManagementConsoleAgentAndDashboard.Visible = this._dashBordInstalled;
          }
          else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
          {
            this.installMgmt = false;
            if (this._IsBackupAgentInstalled)
            {
              this.pictureManagementConsoleChecked.Visible = false;
              this.pictureFull.Visible = false;
              this.pictureMelretroDashboard.Visible = false;
              this.pictureManagementConsole.Visible = false;
              this.pictureSafeNBackup.Visible = false;
              this.pictureDashboardNAgent.Visible = false;
              this.pictureManagementConsoleAndAgent.Visible = false;
              this.pictureAgentComponent.Visible = true;
            }
            else
            {
              this.checkBox_AgentCpomponents.Checked = false;
              this.pictureAgentComponentChecked.Visible = false;
              this.checkBox_Backup.Enabled = true;
              this.pictureManagementConsoleChecked.Visible = false;
              this.pictureFull.Visible = !this._dashBordInstalled;
              this.pictureManagementConsole.Visible = false;
              this.pictureSafeNBackup.Visible = false;
              this.pictureDashboardNAgent.Visible = false;
              this.pictureManagementConsoleAndAgent.Visible = false;
              this.pictureAgentComponent.Visible = false;
              this.pictureBackupNDashboard.Visible = false;
              this.pictureMelretroDashboard.Visible = this._dashBordInstalled;
            }
          }
          else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
          {
            this.installAgent = this.installMgmt = false;
            this.lblSafeMgmtConsole.Enabled = true;
            this.pictureManagementConsoleChecked.Visible = false;
            this.checkBox_AgentCpomponents.Checked = false;
            this.pictureAgentComponentChecked.Visible = false;
            this.checkBox_ManagementConsole.Checked = false;
            this.pictureManagementConsoleChecked.Visible = false;
            this.checkBox_ManagementConsole.Enabled = true;
            this.checkBox_Backup.Enabled = !this._IsBackupAgentInstalled;
            this.pictureFull.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = false;
            this.pictureAgentComponent.Visible = this._IsBackupAgentInstalled;
            this.pictureManagementConsoleAndAgent.Visible = false;
            this.pictureBackupNDashboard.Visible = false;
            this.pictureMelretroDashboard.Visible = this._dashBordInstalled;
          }
        }
      }
      if (this.checkBoxCustomTnC.Checked && (this.checkBox_Dashboard.Checked || this.checkBox_AgentCpomponents.Checked || this.checkBox_ManagementConsole.Checked || this.checkBox_Backup.Checked))
        this.SendCanGoNext(true);
      else
        this.SendCanGoNext(false);
      this.CreateSelcetedCompList();
    }

    /// <summary>
    /// Click handler for the agent row. An enabled box runs the tick-pattern branches. A disabled
    /// box, as when Load runs this for a present agent, clears and locks the backup row instead.
    /// Either way, Next and the component list are recomputed at the end.
    /// </summary>
    private void checkBox_AgentCpomponents_Clicked(object sender, EventArgs e)
    {
      if (this.checkBox_AgentCpomponents.Enabled)
      {
        // Backup ticked, or dashboard, console and agent all ticked, skips every branch.
        if (!this.checkBox_Backup.Checked && !(this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked))
        {
          // Clearing agent while dashboard and console stay ticked clears console too, so the two
          // are removed as a pair and backup becomes selectable.
          if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
          {
            this.installAgent = this.installMgmt = false;
            this.checkBox_AgentCpomponents.Checked = false;
            this.pictureAgentComponentChecked.Visible = false;
            this.checkBox_ManagementConsole.Checked = false;
            this.pictureManagementConsoleChecked.Visible = false;
            this.checkBox_Backup.Enabled = true;
            this.pictureFull.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureManagementConsoleAndAgent.Visible = false;
            this.pictureMelretroDashboard.Visible = true;
          }
          else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
          {
            this.installAgent = this.installDashboard = true;
            this.checkBox_AgentCpomponents.Checked = true;
            this.checkBox_AgentCpomponents.Visible = true;
            this.checkBox_AgentCpomponents.Enabled = true;
            this.lblAgentComponents.Enabled = true;
            this.pictureAgentComponentChecked.Enabled = true;
            this.pictureAgentComponentChecked.Visible = true;
            this.pictureAgentComponent.Enabled = true;
            this.pictureAgentComponent.Visible = true;
            this.checkBox_Backup.Enabled = false;
            this.pictureFull.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureDashboardNAgent.Visible = true;
          }
          else if (!this.checkBox_Backup.Checked && this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
          {
            this.installAgent = this.installMgmt = false;
            this.checkBox_AgentCpomponents.Checked = false;
            this.pictureAgentComponentChecked.Visible = false;
            this.checkBox_ManagementConsole.Checked = false;
            this.pictureManagementConsoleChecked.Visible = false;
            this.checkBox_Backup.Enabled = true;
            this.pictureFull.Visible = false;
            this.pictureMelretroDashboard.Visible = false;
            this.pictureManagementConsole.Visible = false;
            this.pictureSafeNBackup.Visible = false;
            this.pictureDashboardNAgent.Visible = false;
            this.pictureAgentComponent.Visible = false;
            this.pictureManagementConsoleAgentAndDashboard.Visible = false;
            this.pictureMelretroDashboard.Visible = true;
          }
          else if (this.checkBox_Backup.Checked || this.checkBox_Dashboard.Checked || !this.checkBox_ManagementConsole.Checked || !this.checkBox_AgentCpomponents.Checked)
          {
            // Clearing agent with console still ticked clears console as well and returns to the
            // full diagram.
            if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
            {
              this.installAgent = this.installMgmt = false;
              this.checkBox_AgentCpomponents.Checked = false;
              this.pictureAgentComponentChecked.Visible = false;
              this.checkBox_ManagementConsole.Checked = false;
              this.pictureManagementConsoleChecked.Visible = false;
              this.pictureFull.Visible = true;
              this.pictureMelretroDashboard.Visible = false;
              this.pictureManagementConsole.Visible = false;
              this.pictureSafeNBackup.Visible = false;
              this.pictureDashboardNAgent.Visible = false;
              this.pictureAgentComponent.Visible = false;
              this.pictureManagementConsoleAndAgent.Visible = false;
              this.checkBox_Backup.Enabled = true;
            }
            else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && this.checkBox_AgentCpomponents.Checked)
            {
              // Agent alone with an agent already present restores both the agent and console rows
              // from the new and present flags, without changing installAgent.
              if (this._IsBackupAgentInstalled)
              {
                this.checkBox_AgentCpomponents.Checked = !this._IsBackupAgentNew;
                this.checkBox_AgentCpomponents.Visible = !this._IsBackupAgentNew;
                this.checkBox_AgentCpomponents.Enabled = !this._IsBackupAgentNew;
                this.lblAgentComponents.Enabled = !this._IsBackupAgentInstalled;
                this.pictureAgentComponentChecked.Visible = !this._IsBackupAgentNew;
                this.pictureAgentComponent.Visible = this._IsBackupAgentInstalled;
                this.checkBox_ManagementConsole.Checked = !this._IsManagementConsoleNew;
                this.checkBox_ManagementConsole.Visible = !this._IsManagementConsoleNew;
                this.checkBox_ManagementConsole.Enabled = !this._IsManagementConsoleNew;
                this.lblSafeMgmtConsole.Enabled = !this._IsManagementConsoleInstalled;
                this.pictureManagementConsoleChecked.Visible = !this._IsManagementConsoleNew;
                this.pictureManagementConsole.Visible = this._IsManagementConsoleInstalled;
              }
              else
              {
                this.installAgent = true;
                this.checkBox_AgentCpomponents.Checked = true;
                this.checkBox_AgentCpomponents.Visible = true;
                this.checkBox_AgentCpomponents.Enabled = true;
                this.lblAgentComponents.Enabled = true;
                this.pictureAgentComponentChecked.Visible = true;
                this.pictureMelretroDashboard.Visible = false;
                this.pictureBackupNDashboard.Visible = false;
                this.pictureAgentComponent.Visible = !this._dashBordInstalled;
                this.pictureDashboardNAgent.Visible = this._dashBordInstalled;
                this.checkBox_Backup.Enabled = false;
              }
            }
            else if (!this.checkBox_Backup.Checked && !this.checkBox_Dashboard.Checked && !this.checkBox_ManagementConsole.Checked && !this.checkBox_AgentCpomponents.Checked)
            {
              this.installAgent = false;
              this.checkBox_AgentCpomponents.Checked = false;
              this.pictureAgentComponentChecked.Visible = false;
              this.pictureAgentComponent.Visible = false;
              this.checkBox_Backup.Enabled = true;
              this.pictureMelretroDashboard.Visible = false;
              this.pictureManagementConsole.Visible = false;
              this.pictureSafeNBackup.Visible = false;
              this.pictureDashboardNAgent.Visible = false;
              this.pictureAgentComponent.Visible = false;
              this.pictureBackupNDashboard.Visible = false;
              this.pictureManagementConsoleAndAgent.Visible = false;
              this.pictureMelretroDashboard.Visible = this._dashBordInstalled;
              this.pictureFull.Visible = !this._dashBordInstalled;
            }
          }
        }
      }
      else
      {
        // Reached when the agent box is disabled: the backup row is cleared and locked, and its
        // tick picture is hidden and disabled so a click on it does nothing.
        this.checkBox_Backup.Checked = false;
        this.checkBox_Backup.Enabled = false;
        this.pictureBackupChecked.Visible = false;
        this.pictureBackupChecked.Enabled = false;
      }
      if (this.checkBoxCustomTnC.Checked && (this.checkBox_Dashboard.Checked || this.checkBox_AgentCpomponents.Checked || this.checkBox_ManagementConsole.Checked || this.checkBox_Backup.Checked))
        this.SendCanGoNext(true);
      else
        this.SendCanGoNext(false);
      this.CreateSelcetedCompList();
    }

    /// <summary>
    /// Returns the rows and pictures to the designer defaults: full diagram, every tick picture
    /// hidden, every box enabled and clear. It leaves the install flags, the terms box and Next
    /// unchanged.
    /// </summary>
    protected void ResetComponents()
    {
      this.pictureFull.Visible = true;
      this.pictureMelretroDashboard.Visible = false;
      this.pictureAgentComponent.Visible = false;
      this.pictureManagementConsole.Visible = false;
      this.pictureSafeNBackup.Visible = false;
      this.pictureBackupNDashboard.Visible = false;
      this.pictureDashboardNAgent.Visible = false;
      this.pictureDashboardNMgmtConsole.Visible = false;
      this.pictureBackupChecked.Visible = false;
      this.pictureAgentComponentChecked.Visible = false;
      this.pictureDashboardChecked.Visible = false;
      this.pictureManagementConsoleChecked.Visible = false;
      this.checkBox_Backup.Enabled = true;
      this.checkBox_Dashboard.Enabled = true;
      this.checkBox_ManagementConsole.Enabled = true;
      this.checkBox_AgentCpomponents.Enabled = true;
      this.checkBox_Backup.Checked = false;
      this.checkBox_Dashboard.Checked = false;
      this.checkBox_ManagementConsole.Checked = false;
      this.checkBox_AgentCpomponents.Checked = false;
      this.lblBackup.Enabled = true;
      this.lblAgentComponents.Enabled = true;
      this.lblDashboard.Enabled = true;
      this.lblSafeMgmtConsole.Enabled = true;
    }

    private void toolTip1_Popup(object sender, PopupEventArgs e)
    {
    }

    /// <summary>
    /// Fired whenever the terms box changes, whether by the user or by code. A tick shows the
    /// overlay picture. Clearing is done by pictureCustomTnCChecked_Click, because this handler
    /// never hides the overlay.
    /// </summary>
    private void checkBoxCustomTnC_CheckedChanged(object sender, EventArgs e)
    {
      if (this.checkBoxCustomTnC.Checked)
      {
        this.pictureCustomTnCChecked.Visible = true;
        // This value is already true here, so the assignment does not change the box or fire the
        // event again.
        this.checkBoxCustomTnC.Checked = true;
      }
      // Same Next rule as the component handlers: the terms must be accepted and at least one row
      // ticked.
      if (this.checkBoxCustomTnC.Checked && (this.checkBox_Backup.Checked || this.checkBox_Dashboard.Checked || this.checkBox_ManagementConsole.Checked || this.checkBox_AgentCpomponents.Checked))
        this.SendCanGoNext(true);
      else
        this.SendCanGoNext(false);
    }

    /// <summary>
    /// Shows the agreement window centred without blocking the page; each click opens a new window.
    /// </summary>
    private void linkLabelCustomTnCLink_LinkClicked(object sender, EventArgs e)
    {
      new EnduserLicenseAgreement()
      {
        StartPosition = FormStartPosition.CenterParent
      }.Show();
    }

    /// <summary>
    /// Shows the hand cursor and the label plus background picture used as the backup row's
    /// tooltip. The matching MouseLeave handler hides them.
    /// </summary>
    private void infoBackup_MouseHover(object sender, EventArgs e)
    {
      this.infoBackup.Cursor = Cursors.Hand;
      this.tooltipSafeBackupText.Visible = true;
      this.pictureSafeBackupTooltip.Visible = true;
    }

    /// <summary>
    /// Hides the custom tooltip pair, and the ToolTip component as well.
    /// </summary>
    private void infoBackup_MouseLeave(object sender, EventArgs e)
    {
      this.toolTip_Backup.Hide(this);
      this.pictureSafeBackupTooltip.Visible = false;
      this.tooltipSafeBackupText.Visible = false;
    }

    /// <summary>
    /// Same hover pattern for the dashboard row's help text.
    /// </summary>
    private void infoDashboard_MouseHover(object sender, EventArgs e)
    {
      this.infoDashboard.Cursor = Cursors.Hand;
      this.tooltipDashboardText.Visible = true;
      this.pictureDashboardtooltip.Visible = true;
    }

    private void infoDashboard_MouseLeave(object sender, EventArgs e)
    {
      this.toolTip_Dashboard.Hide(this);
      this.pictureDashboardtooltip.Visible = false;
      this.tooltipDashboardText.Visible = false;
    }

    /// <summary>
    /// Same hover pattern for the console row's help text.
    /// </summary>
    private void infoMgmtConsole_MouseHover(object sender, EventArgs e)
    {
      this.infoMgmtConsole.Cursor = Cursors.Hand;
      this.tooltipMgmtConsoleText.Visible = true;
      this.pictureMgmtConsoleTooltip.Visible = true;
    }

    private void infoMgmtConsole_MouseLeave(object sender, EventArgs e)
    {
      this.toolTip_MgmtConsole.Hide(this);
      this.pictureMgmtConsoleTooltip.Visible = false;
      this.tooltipMgmtConsoleText.Visible = false;
    }

    /// <summary>
    /// Same hover pattern for the agent row's help text.
    /// </summary>
    private void infoAgentComponents_MouseHover(object sender, EventArgs e)
    {
      this.infoAgentComponents.Cursor = Cursors.Hand;
      this.tooltipAgentComponentsText.Visible = true;
      this.pictureAgentComponentsTooltip.Visible = true;
    }

    private void infoAgentcomponents_MouseLeave(object sender, EventArgs e)
    {
      this.toolTip_agentComponents.Hide(this);
      this.pictureAgentComponentsTooltip.Visible = false;
      this.tooltipAgentComponentsText.Visible = false;
    }

    /// <summary>
    /// Clicking the visible terms tick withdraws acceptance. The explicit call recomputes Next even
    /// if the box was already clear, when clearing Checked raises no event.
    /// </summary>
    private void pictureCustomTnCChecked_Click(object sender, EventArgs e)
    {
      this.pictureCustomTnCChecked.Visible = false;
      this.checkBoxCustomTnC.Checked = false;
      this.checkBoxCustomTnC_CheckedChanged(sender, e);
    }

    /// <summary>
    /// Opens a new agreement window, centred, without blocking the page.
    /// </summary>
    private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      new EnduserLicenseAgreement()
      {
        StartPosition = FormStartPosition.CenterParent
      }.Show();
    }

    /// <summary>
    /// Disposes the container that owns the four ToolTip components, then lets the base class
    /// dispose the child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls, wires the Click, MouseHover, MouseLeave, CheckedChanged and Load
    /// handlers, and adds the controls to panel2. A control added to panel2 earlier is drawn above
    /// one added later at the same place. That is why pictureDashboardNAgent, added first, covers
    /// any other diagram left visible, and the tick pictures cover the checkboxes they overlay.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof (InstallCustomSetupStep));
      this.pictureAgentComponentChecked = new PictureBox();
      this.pictureManagementConsoleChecked = new PictureBox();
      this.pictureManagementConsole = new PictureBox();
      this.pictureFull = new PictureBox();
      this.pictureBackupNDashboard = new PictureBox();
      this.pictureManagementConsoleAndAgent = new PictureBox();
      this.pictureManagementConsoleAgentAndDashboard = new PictureBox();
      this.pictureSafeNBackup = new PictureBox();
      this.pictureAgentComponent = new PictureBox();
      this.pictureMelretroDashboard = new PictureBox();
      this.infoAgentComponents = new PictureBox();
      this.infoMgmtConsole = new PictureBox();
      this.checkBox_AgentCpomponents = new CheckBox();
      this.checkBox_ManagementConsole = new CheckBox();
      this.infoDashboard = new PictureBox();
      this.infoBackup = new PictureBox();
      this.lblBackup = new LinkLabel();
      this.lblDashboard = new LinkLabel();
      this.lblSafeMgmtConsole = new LinkLabel();
      this.panel1 = new Panel();
      this.linkLabel2 = new LinkLabel();
      this.panel2 = new Panel();
      this.pictureDashboardNAgent = new PictureBox();
      this.tooltipSafeBackupText = new Label();
      this.pictureDashboardNMgmtConsole = new PictureBox();
      this.tooltipDashboardText = new Label();
      this.pictureSafeBackupTooltip = new PictureBox();
      this.tooltipAgentComponentsText = new Label();
      this.tooltipMgmtConsoleText = new Label();
      this.linkLabel3 = new LinkLabel();
      this.pictureDashboardtooltip = new PictureBox();
      this.pictureCustomTnCChecked = new PictureBox();
      this.pictureAgentComponentsTooltip = new PictureBox();
      this.pictureBackupChecked = new PictureBox();
      this.checkBox_Backup = new CheckBox();
      this.pictureDashboardChecked = new PictureBox();
      this.checkBox_Dashboard = new CheckBox();
      this.lblCustomTnCDesc = new LinkLabel();
      this.pictureMgmtConsoleTooltip = new PictureBox();
      this.checkBoxCustomTnC = new CheckBox();
      this.panel3 = new Panel();
      this.lblAgentComponents = new LinkLabel();
      this.lblInstallationStatus = new LinkLabel();
      this.lblInstallSQLSafe = new LinkLabel();
      this.lblBachupAgent = new LinkLabel();
      this.lblMangementService = new LinkLabel();
      this.toolTip_Backup = new ToolTip(this.components);
      this.toolTip_Dashboard = new ToolTip(this.components);
      this.toolTip_MgmtConsole = new ToolTip(this.components);
      this.toolTip_agentComponents = new ToolTip(this.components);
      ((ISupportInitialize) this.pictureAgentComponentChecked).BeginInit();
      ((ISupportInitialize) this.pictureManagementConsoleChecked).BeginInit();
      ((ISupportInitialize) this.pictureManagementConsole).BeginInit();
      ((ISupportInitialize) this.pictureFull).BeginInit();
      ((ISupportInitialize) this.pictureBackupNDashboard).BeginInit();
      ((ISupportInitialize) this.pictureManagementConsoleAndAgent).BeginInit();
      ((ISupportInitialize) this.pictureManagementConsoleAgentAndDashboard).BeginInit();
      ((ISupportInitialize) this.pictureSafeNBackup).BeginInit();
      ((ISupportInitialize) this.pictureAgentComponent).BeginInit();
      ((ISupportInitialize) this.pictureMelretroDashboard).BeginInit();
      ((ISupportInitialize) this.infoAgentComponents).BeginInit();
      ((ISupportInitialize) this.infoMgmtConsole).BeginInit();
      ((ISupportInitialize) this.infoDashboard).BeginInit();
      ((ISupportInitialize) this.infoBackup).BeginInit();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      ((ISupportInitialize) this.pictureDashboardNAgent).BeginInit();
      ((ISupportInitialize) this.pictureDashboardNMgmtConsole).BeginInit();
      ((ISupportInitialize) this.pictureSafeBackupTooltip).BeginInit();
      ((ISupportInitialize) this.pictureDashboardtooltip).BeginInit();
      ((ISupportInitialize) this.pictureCustomTnCChecked).BeginInit();
      ((ISupportInitialize) this.pictureAgentComponentsTooltip).BeginInit();
      ((ISupportInitialize) this.pictureBackupChecked).BeginInit();
      ((ISupportInitialize) this.pictureDashboardChecked).BeginInit();
      ((ISupportInitialize) this.pictureMgmtConsoleTooltip).BeginInit();
      this.SuspendLayout();
      this.pictureAgentComponentChecked.Image = (Image) resources.GetObject("pictureAgentComponentChecked.Image");
      this.pictureAgentComponentChecked.Location = new Point(20, 307);
      this.pictureAgentComponentChecked.Name = "pictureAgentComponentChecked";
      this.pictureAgentComponentChecked.Size = new Size(12, 13);
      this.pictureAgentComponentChecked.SizeMode = PictureBoxSizeMode.StretchImage;
      this.pictureAgentComponentChecked.TabIndex = 8;
      this.pictureAgentComponentChecked.TabStop = false;
      this.pictureAgentComponentChecked.Visible = false;
      this.pictureAgentComponentChecked.Click += new EventHandler(this.pictureAgentComponentChecked_Click);
      this.pictureManagementConsoleChecked.Image = (Image) resources.GetObject("pictureManagementConsoleChecked.Image");
      this.pictureManagementConsoleChecked.Location = new Point(20, 281);
      this.pictureManagementConsoleChecked.Name = "pictureManagementConsoleChecked";
      this.pictureManagementConsoleChecked.Size = new Size(12, 13);
      this.pictureManagementConsoleChecked.SizeMode = PictureBoxSizeMode.StretchImage;
      this.pictureManagementConsoleChecked.TabIndex = 6;
      this.pictureManagementConsoleChecked.TabStop = false;
      this.pictureManagementConsoleChecked.Visible = false;
      this.pictureManagementConsoleChecked.Click += new EventHandler(this.pictureManagementConsoleChecked_Click);
      this.pictureManagementConsole.Image = Properties.Resources.diagram_sql_safe_management_console5;
      this.pictureManagementConsole.Location = new Point(20, 18);
      this.pictureManagementConsole.Name = "pictureManagementConsole";
      this.pictureManagementConsole.Size = new Size(510, 180);
      this.pictureManagementConsole.TabIndex = 2;
      this.pictureManagementConsole.TabStop = false;
      this.pictureManagementConsole.Visible = false;
      this.pictureFull.BackgroundImage = Properties.Resources.diagram_full_final2;
      this.pictureFull.BackgroundImageLayout = ImageLayout.None;
      this.pictureFull.Location = new Point(20, 18);
      this.pictureFull.Name = "pictureFull";
      this.pictureFull.Size = new Size(510, 180);
      this.pictureFull.TabIndex = 7;
      this.pictureFull.TabStop = false;
      this.pictureBackupNDashboard.BackgroundImageLayout = ImageLayout.None;
      this.pictureBackupNDashboard.Image = Properties.Resources.diagram_sql_safe_backup_melretro_dashboard1;
      this.pictureBackupNDashboard.Location = new Point(20, 18);
      this.pictureBackupNDashboard.Name = "pictureBackupNDashboard";
      this.pictureBackupNDashboard.Size = new Size(510, 180);
      this.pictureBackupNDashboard.TabIndex = 6;
      this.pictureBackupNDashboard.TabStop = false;
      this.pictureBackupNDashboard.Visible = false;
      this.pictureManagementConsoleAndAgent.BackgroundImageLayout = ImageLayout.None;
      this.pictureManagementConsoleAndAgent.Image = Properties.Resources.Diagram_SQL_Safe_Windows_Agent;
      this.pictureManagementConsoleAndAgent.Location = new Point(20, 18);
      this.pictureManagementConsoleAndAgent.Name = "pictureManagementConsoleAndAgent";
      this.pictureManagementConsoleAndAgent.Size = new Size(510, 180);
      this.pictureManagementConsoleAndAgent.TabIndex = 10;
      this.pictureManagementConsoleAndAgent.TabStop = false;
      this.pictureManagementConsoleAndAgent.Visible = false;
      this.pictureManagementConsoleAgentAndDashboard.BackgroundImageLayout = ImageLayout.None;
      this.pictureManagementConsoleAgentAndDashboard.Image = Properties.Resources.Diagram_sqlSafe_windowsAgent_Dashboard;
      this.pictureManagementConsoleAgentAndDashboard.Location = new Point(20, 18);
      this.pictureManagementConsoleAgentAndDashboard.Name = "pictureManagementConsoleAgentAndDashboard";
      this.pictureManagementConsoleAgentAndDashboard.Size = new Size(510, 180);
      this.pictureManagementConsoleAgentAndDashboard.TabIndex = 17;
      this.pictureManagementConsoleAgentAndDashboard.TabStop = false;
      this.pictureManagementConsoleAgentAndDashboard.Visible = false;
      this.pictureSafeNBackup.Image = Properties.Resources.diagram_sql_safe_backup1;
      this.pictureSafeNBackup.Location = new Point(20, 18);
      this.pictureSafeNBackup.Name = "pictureSafeNBackup";
      this.pictureSafeNBackup.Size = new Size(510, 180);
      this.pictureSafeNBackup.TabIndex = 5;
      this.pictureSafeNBackup.TabStop = false;
      this.pictureSafeNBackup.Visible = false;
      this.pictureAgentComponent.BackgroundImageLayout = ImageLayout.None;
      this.pictureAgentComponent.Image = Properties.Resources.diagram_sql_safe_agent_components1;
      this.pictureAgentComponent.Location = new Point(20, 18);
      this.pictureAgentComponent.Name = "pictureAgentComponent";
      this.pictureAgentComponent.Size = new Size(510, 180);
      this.pictureAgentComponent.TabIndex = 4;
      this.pictureAgentComponent.TabStop = false;
      this.pictureAgentComponent.Visible = false;
      this.pictureMelretroDashboard.BackgroundImageLayout = ImageLayout.None;
      this.pictureMelretroDashboard.Image = Properties.Resources.diagram_melretro_dashboard1;
      this.pictureMelretroDashboard.Location = new Point(20, 18);
      this.pictureMelretroDashboard.Name = "pictureMelretroDashboard";
      this.pictureMelretroDashboard.Size = new Size(510, 180);
      this.pictureMelretroDashboard.TabIndex = 3;
      this.pictureMelretroDashboard.TabStop = false;
      this.pictureMelretroDashboard.Visible = false;
      this.infoAgentComponents.Image = Properties.Resources.infon;
      this.infoAgentComponents.Location = new Point(212, 305);
      this.infoAgentComponents.Name = "infoAgentComponents";
      this.infoAgentComponents.Size = new Size(20, 20);
      this.infoAgentComponents.SizeMode = PictureBoxSizeMode.AutoSize;
      this.infoAgentComponents.TabIndex = 19;
      this.infoAgentComponents.TabStop = false;
      this.infoAgentComponents.MouseLeave += new EventHandler(this.infoAgentcomponents_MouseLeave);
      this.infoAgentComponents.MouseHover += new EventHandler(this.infoAgentComponents_MouseHover);
      this.infoMgmtConsole.Image = Properties.Resources.infon;
      this.infoMgmtConsole.Location = new Point(229, 279);
      this.infoMgmtConsole.Name = "infoMgmtConsole";
      this.infoMgmtConsole.Size = new Size(20, 20);
      this.infoMgmtConsole.SizeMode = PictureBoxSizeMode.AutoSize;
      this.infoMgmtConsole.TabIndex = 21;
      this.infoMgmtConsole.TabStop = false;
      this.infoMgmtConsole.MouseLeave += new EventHandler(this.infoMgmtConsole_MouseLeave);
      this.infoMgmtConsole.MouseHover += new EventHandler(this.infoMgmtConsole_MouseHover);
      this.checkBox_AgentCpomponents.AutoSize = true;
      this.checkBox_AgentCpomponents.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.checkBox_AgentCpomponents.Location = new Point(20, 307);
      this.checkBox_AgentCpomponents.Name = "checkBox_AgentCpomponents";
      this.checkBox_AgentCpomponents.Size = new Size(15, 14);
      this.checkBox_AgentCpomponents.TabIndex = 7;
      this.checkBox_AgentCpomponents.UseVisualStyleBackColor = true;
      this.checkBox_AgentCpomponents.Click += new EventHandler(this.checkBox_AgentCpomponents_Clicked);
      this.checkBox_ManagementConsole.AutoSize = true;
      this.checkBox_ManagementConsole.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.checkBox_ManagementConsole.Location = new Point(20, 281);
      this.checkBox_ManagementConsole.Name = "checkBox_ManagementConsole";
      this.checkBox_ManagementConsole.Size = new Size(15, 14);
      this.checkBox_ManagementConsole.TabIndex = 5;
      this.checkBox_ManagementConsole.UseVisualStyleBackColor = true;
      this.checkBox_ManagementConsole.Click += new EventHandler(this.checkBox_ManagementConsole_Clicked);
      this.infoDashboard.Image = Properties.Resources.infon;
      this.infoDashboard.Location = new Point(151, 252);
      this.infoDashboard.Name = "infoDashboard";
      this.infoDashboard.Size = new Size(20, 20);
      this.infoDashboard.SizeMode = PictureBoxSizeMode.AutoSize;
      this.infoDashboard.TabIndex = 24;
      this.infoDashboard.TabStop = false;
      this.infoDashboard.MouseLeave += new EventHandler(this.infoDashboard_MouseLeave);
      this.infoDashboard.MouseHover += new EventHandler(this.infoDashboard_MouseHover);
      this.infoBackup.Image = Properties.Resources.infon;
      this.infoBackup.Location = new Point(151, 225);
      this.infoBackup.Name = "infoBackup";
      this.infoBackup.Size = new Size(20, 20);
      this.infoBackup.SizeMode = PictureBoxSizeMode.AutoSize;
      this.infoBackup.TabIndex = 23;
      this.infoBackup.TabStop = false;
      this.infoBackup.MouseLeave += new EventHandler(this.infoBackup_MouseLeave);
      this.infoBackup.MouseHover += new EventHandler(this.infoBackup_MouseHover);
      this.lblBackup.BackColor = Color.Transparent;
      this.lblBackup.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.lblBackup.ForeColor = Color.Black;
      this.lblBackup.ImeMode = ImeMode.NoControl;
      this.lblBackup.LinkArea = new LinkArea(346, 4);
      this.lblBackup.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblBackup.Location = new Point(36, 228);
      this.lblBackup.Name = "lblBackup";
      this.lblBackup.Size = new Size(113, 18);
      this.lblBackup.TabIndex = 22;
      this.lblBackup.Text = "SQL Safe Backup";
      this.lblBackup.UseCompatibleTextRendering = true;
      this.lblDashboard.BackColor = Color.Transparent;
      this.lblDashboard.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.lblDashboard.ForeColor = Color.Black;
      this.lblDashboard.ImeMode = ImeMode.NoControl;
      this.lblDashboard.LinkArea = new LinkArea(346, 4);
      this.lblDashboard.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblDashboard.Location = new Point(36, 254);
      this.lblDashboard.Name = "lblDashboard";
      this.lblDashboard.Size = new Size(113, 18);
      this.lblDashboard.TabIndex = 25;
      this.lblDashboard.Text = "MELRETRO Dashboard";
      this.lblDashboard.UseCompatibleTextRendering = true;
      this.lblSafeMgmtConsole.BackColor = Color.Transparent;
      this.lblSafeMgmtConsole.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.lblSafeMgmtConsole.ForeColor = Color.Black;
      this.lblSafeMgmtConsole.ImeMode = ImeMode.NoControl;
      this.lblSafeMgmtConsole.LinkArea = new LinkArea(346, 4);
      this.lblSafeMgmtConsole.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblSafeMgmtConsole.Location = new Point(36, 281);
      this.lblSafeMgmtConsole.Name = "lblSafeMgmtConsole";
      this.lblSafeMgmtConsole.Size = new Size(192, 18);
      this.lblSafeMgmtConsole.TabIndex = 20;
      this.lblSafeMgmtConsole.Text = "SQL Safe Management Console";
      this.lblSafeMgmtConsole.UseCompatibleTextRendering = true;
      this.panel1.BackColor = Color.FromArgb(243, 243, 243);
      this.panel1.Controls.Add(this.linkLabel2);
      this.panel1.Location = new Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(569, 64);
      this.panel1.TabIndex = 2;
      this.linkLabel2.BackColor = Color.Transparent;
      this.linkLabel2.Font = new Font("Tahoma", 9.75f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.linkLabel2.ForeColor = Color.FromArgb(72, 62, 47);
      this.linkLabel2.ImeMode = ImeMode.NoControl;
      this.linkLabel2.LinkArea = new LinkArea(346, 4);
      this.linkLabel2.LinkBehavior = LinkBehavior.NeverUnderline;
      this.linkLabel2.Location = new Point(20, 28);
      this.linkLabel2.Name = "linkLabel2";
      this.linkLabel2.Size = new Size(485, 26);
      this.linkLabel2.TabIndex = 0;
      this.linkLabel2.Text = "What features do you want to install?";
      this.linkLabel2.UseCompatibleTextRendering = true;
      this.panel2.Controls.Add(this.pictureDashboardNAgent);
      this.panel2.Controls.Add(this.tooltipSafeBackupText);
      this.panel2.Controls.Add(this.pictureManagementConsole);
      this.panel2.Controls.Add(this.pictureMelretroDashboard);
      this.panel2.Controls.Add(this.pictureAgentComponent);
      this.panel2.Controls.Add(this.pictureSafeNBackup);
      this.panel2.Controls.Add(this.pictureBackupNDashboard);
      this.panel2.Controls.Add(this.pictureFull);
      this.panel2.Controls.Add(this.pictureDashboardNMgmtConsole);
      this.panel2.Controls.Add(this.tooltipDashboardText);
      this.panel2.Controls.Add(this.pictureSafeBackupTooltip);
      this.panel2.Controls.Add(this.tooltipAgentComponentsText);
      this.panel2.Controls.Add(this.tooltipMgmtConsoleText);
      this.panel2.Controls.Add(this.linkLabel3);
      this.panel2.Controls.Add(this.pictureDashboardtooltip);
      this.panel2.Controls.Add(this.pictureCustomTnCChecked);
      this.panel2.Controls.Add(this.pictureAgentComponentsTooltip);
      this.panel2.Controls.Add(this.pictureBackupChecked);
      this.panel2.Controls.Add(this.checkBox_Backup);
      this.panel2.Controls.Add(this.pictureDashboardChecked);
      this.panel2.Controls.Add(this.checkBox_Dashboard);
      this.panel2.Controls.Add(this.lblCustomTnCDesc);
      this.panel2.Controls.Add(this.pictureMgmtConsoleTooltip);
      this.panel2.Controls.Add(this.checkBoxCustomTnC);
      this.panel2.Controls.Add(this.panel3);
      this.panel2.Controls.Add(this.lblAgentComponents);
      this.panel2.Controls.Add(this.infoAgentComponents);
      this.panel2.Controls.Add(this.pictureAgentComponentChecked);
      this.panel2.Controls.Add(this.lblSafeMgmtConsole);
      this.panel2.Controls.Add(this.checkBox_AgentCpomponents);
      this.panel2.Controls.Add(this.infoMgmtConsole);
      this.panel2.Controls.Add(this.lblBackup);
      this.panel2.Controls.Add(this.pictureManagementConsoleChecked);
      this.panel2.Controls.Add(this.checkBox_ManagementConsole);
      this.panel2.Controls.Add(this.infoBackup);
      this.panel2.Controls.Add(this.infoDashboard);
      this.panel2.Controls.Add(this.lblDashboard);
      this.panel2.Controls.Add(this.pictureManagementConsoleAndAgent);
      this.panel2.Controls.Add(this.pictureManagementConsoleAgentAndDashboard);
      this.panel2.Controls.Add(this.lblInstallationStatus);
      this.panel2.Controls.Add(this.lblInstallSQLSafe);
      this.panel2.Controls.Add(this.lblBachupAgent);
      this.panel2.Controls.Add(this.lblMangementService);
      this.panel2.Location = new Point(0, 64);
      this.panel2.Name = "panel2";
      this.panel2.Size = new Size(569, 422);
      this.panel2.TabIndex = 1;
      this.pictureDashboardNAgent.BackgroundImage = Properties.Resources.diagram_melretro_dashboard_agent_components;
      this.pictureDashboardNAgent.BackgroundImageLayout = ImageLayout.None;
      this.pictureDashboardNAgent.Location = new Point(20, 18);
      this.pictureDashboardNAgent.Name = "pictureDashboardNAgent";
      this.pictureDashboardNAgent.Size = new Size(510, 180);
      this.pictureDashboardNAgent.TabIndex = 0;
      this.pictureDashboardNAgent.TabStop = false;
      this.pictureDashboardNAgent.Visible = false;
      this.tooltipSafeBackupText.BackColor = Color.FromArgb(34, 29, 22);
      this.tooltipSafeBackupText.Font = new Font("Microsoft Sans Serif", 9f);
      this.tooltipSafeBackupText.ForeColor = Color.White;
      this.tooltipSafeBackupText.Location = new Point(190, 198);
      this.tooltipSafeBackupText.Name = "tooltipSafeBackupText";
      this.tooltipSafeBackupText.Size = new Size(198, 109);
      this.tooltipSafeBackupText.TabIndex = 1;
      this.tooltipSafeBackupText.Text = "SQL Safe Backup is the primary Windows application that includes the desktop management console, the repository database, various services, and the engine for the web console.";
      this.tooltipSafeBackupText.Visible = false;
      this.pictureDashboardNMgmtConsole.BackgroundImage = Properties.Resources.diagram_melretro_dashboard_management_console;
      this.pictureDashboardNMgmtConsole.BackgroundImageLayout = ImageLayout.None;
      this.pictureDashboardNMgmtConsole.Location = new Point(20, 18);
      this.pictureDashboardNMgmtConsole.Name = "pictureDashboardNMgmtConsole";
      this.pictureDashboardNMgmtConsole.Size = new Size(510, 180);
      this.pictureDashboardNMgmtConsole.TabIndex = 8;
      this.pictureDashboardNMgmtConsole.TabStop = false;
      this.pictureDashboardNMgmtConsole.Visible = false;
      this.tooltipDashboardText.BackColor = Color.FromArgb(34, 29, 22);
      this.tooltipDashboardText.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.tooltipDashboardText.ForeColor = Color.White;
      this.tooltipDashboardText.Location = new Point(190, 206);
      this.tooltipDashboardText.Margin = new Padding(3);
      this.tooltipDashboardText.Name = "tooltipDashboardText";
      this.tooltipDashboardText.Padding = new Padding(3);
      this.tooltipDashboardText.Size = new Size(229, 128);
      this.tooltipDashboardText.TabIndex = 9;
      this.tooltipDashboardText.Text = resources.GetString("tooltipDashboardText.Text");
      this.tooltipDashboardText.Visible = false;
      this.pictureSafeBackupTooltip.BackgroundImage = Properties.Resources.tooltip;
      this.pictureSafeBackupTooltip.BackgroundImageLayout = ImageLayout.None;
      this.pictureSafeBackupTooltip.Location = new Point(172, 189);
      this.pictureSafeBackupTooltip.Name = "pictureSafeBackupTooltip";
      this.pictureSafeBackupTooltip.Size = new Size(216, 113);
      this.pictureSafeBackupTooltip.TabIndex = 10;
      this.pictureSafeBackupTooltip.TabStop = false;
      this.pictureSafeBackupTooltip.Visible = false;
      this.tooltipAgentComponentsText.BackColor = Color.FromArgb(34, 29, 22);
      this.tooltipAgentComponentsText.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.tooltipAgentComponentsText.ForeColor = Color.White;
      this.tooltipAgentComponentsText.Location = new Point(252, 262);
      this.tooltipAgentComponentsText.Name = "tooltipAgentComponentsText";
      this.tooltipAgentComponentsText.RightToLeft = RightToLeft.No;
      this.tooltipAgentComponentsText.Size = new Size(211, 125);
      this.tooltipAgentComponentsText.TabIndex = 11;
      this.tooltipAgentComponentsText.Text = resources.GetString("tooltipAgentComponentsText.Text");
      this.tooltipAgentComponentsText.Visible = false;
      this.tooltipMgmtConsoleText.BackColor = Color.FromArgb(34, 29, 22);
      this.tooltipMgmtConsoleText.Font = new Font("Microsoft Sans Serif", 9f);
      this.tooltipMgmtConsoleText.ForeColor = Color.White;
      this.tooltipMgmtConsoleText.Location = new Point(269, 247);
      this.tooltipMgmtConsoleText.Name = "tooltipMgmtConsoleText";
      this.tooltipMgmtConsoleText.Size = new Size(182, 104);
      this.tooltipMgmtConsoleText.TabIndex = 12;
      this.tooltipMgmtConsoleText.Text = "The SQL Safe Management Console is a Windows application user interface that allows you to easily and quickly backup and restore data on specific SQL Server instances.";
      this.tooltipMgmtConsoleText.Visible = false;
      this.linkLabel3.AutoSize = true;
      this.linkLabel3.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.linkLabel3.ForeColor = Color.FromArgb(0, 96, 137);
      this.linkLabel3.LinkColor = Color.FromArgb(0, 96, 137);
      this.linkLabel3.Location = new Point(256, 368);
      this.linkLabel3.Name = "linkLabel3";
      this.linkLabel3.Size = new Size(139, 15);
      this.linkLabel3.TabIndex = 11;
      this.linkLabel3.TabStop = true;
      this.linkLabel3.Text = "End User Agreement";
      this.linkLabel3.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
      this.pictureDashboardtooltip.BackgroundImage = Properties.Resources.tooltip1;
      this.pictureDashboardtooltip.BackgroundImageLayout = ImageLayout.None;
      this.pictureDashboardtooltip.Location = new Point(173, 207);
      this.pictureDashboardtooltip.Name = "pictureDashboardtooltip";
      this.pictureDashboardtooltip.Size = new Size(246, 127);
      this.pictureDashboardtooltip.TabIndex = 13;
      this.pictureDashboardtooltip.TabStop = false;
      this.pictureDashboardtooltip.Visible = false;
      this.pictureCustomTnCChecked.BackgroundImage = Properties.Resources.chk_box_1_enabled;
      this.pictureCustomTnCChecked.Location = new Point(20, 370);
      this.pictureCustomTnCChecked.Name = "pictureCustomTnCChecked";
      this.pictureCustomTnCChecked.Size = new Size(12, 12);
      this.pictureCustomTnCChecked.TabIndex = 10;
      this.pictureCustomTnCChecked.TabStop = false;
      this.pictureCustomTnCChecked.Visible = false;
      this.pictureCustomTnCChecked.Click += new EventHandler(this.pictureCustomTnCChecked_Click);
      this.pictureAgentComponentsTooltip.BackgroundImage = Properties.Resources.tooltip1;
      this.pictureAgentComponentsTooltip.BackgroundImageLayout = ImageLayout.None;
      this.pictureAgentComponentsTooltip.Location = new Point(230, 260);
      this.pictureAgentComponentsTooltip.Name = "pictureAgentComponentsTooltip";
      this.pictureAgentComponentsTooltip.Size = new Size(246, 127);
      this.pictureAgentComponentsTooltip.TabIndex = 14;
      this.pictureAgentComponentsTooltip.TabStop = false;
      this.pictureAgentComponentsTooltip.Visible = false;
      this.pictureBackupChecked.BackgroundImage = Properties.Resources.chk_box_1_enabled;
      this.pictureBackupChecked.Location = new Point(20, 228);
      this.pictureBackupChecked.Name = "pictureBackupChecked";
      this.pictureBackupChecked.Size = new Size(12, 12);
      this.pictureBackupChecked.TabIndex = 2;
      this.pictureBackupChecked.TabStop = false;
      this.pictureBackupChecked.Visible = false;
      this.pictureBackupChecked.Click += new EventHandler(this.pictureBackupChecked_Click);
      this.checkBox_Backup.AutoSize = true;
      this.checkBox_Backup.Location = new Point(20, 228);
      this.checkBox_Backup.Name = "checkBox_Backup";
      this.checkBox_Backup.Size = new Size(15, 14);
      this.checkBox_Backup.TabIndex = 1;
      this.checkBox_Backup.UseVisualStyleBackColor = true;
      this.checkBox_Backup.Click += new EventHandler(this.checkBox_Backup_Clicked);
      this.pictureDashboardChecked.BackgroundImage = Properties.Resources.chk_box_1_enabled;
      this.pictureDashboardChecked.Location = new Point(20, 254);
      this.pictureDashboardChecked.Name = "pictureDashboardChecked";
      this.pictureDashboardChecked.Size = new Size(12, 12);
      this.pictureDashboardChecked.TabIndex = 4;
      this.pictureDashboardChecked.TabStop = false;
      this.pictureDashboardChecked.Visible = false;
      this.pictureDashboardChecked.Click += new EventHandler(this.pictureDashboardChecked_Click);
      this.checkBox_Dashboard.AutoSize = true;
      this.checkBox_Dashboard.Location = new Point(20, 254);
      this.checkBox_Dashboard.Name = "checkBox_Dashboard";
      this.checkBox_Dashboard.Size = new Size(15, 14);
      this.checkBox_Dashboard.TabIndex = 3;
      this.checkBox_Dashboard.UseVisualStyleBackColor = true;
      this.checkBox_Dashboard.Click += new EventHandler(this.checkBox_Dashboard_Clicked);
      this.lblCustomTnCDesc.BackColor = Color.Transparent;
      this.lblCustomTnCDesc.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.lblCustomTnCDesc.ForeColor = Color.FromArgb(72, 62, 47);
      this.lblCustomTnCDesc.ImeMode = ImeMode.NoControl;
      this.lblCustomTnCDesc.LinkArea = new LinkArea(346, 4);
      this.lblCustomTnCDesc.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblCustomTnCDesc.Location = new Point(36, 370);
      this.lblCustomTnCDesc.Name = "lblCustomTnCDesc";
      this.lblCustomTnCDesc.Size = new Size(237, 26);
      this.lblCustomTnCDesc.TabIndex = 15;
      this.lblCustomTnCDesc.Text = "I accept the Terms and Conditions of the ";
      this.lblCustomTnCDesc.UseCompatibleTextRendering = true;
      this.pictureMgmtConsoleTooltip.BackgroundImage = Properties.Resources.tooltip;
      this.pictureMgmtConsoleTooltip.BackgroundImageLayout = ImageLayout.None;
      this.pictureMgmtConsoleTooltip.Location = new Point(249, 242);
      this.pictureMgmtConsoleTooltip.Name = "pictureMgmtConsoleTooltip";
      this.pictureMgmtConsoleTooltip.Size = new Size(202, 112);
      this.pictureMgmtConsoleTooltip.TabIndex = 16;
      this.pictureMgmtConsoleTooltip.TabStop = false;
      this.pictureMgmtConsoleTooltip.Visible = false;
      this.checkBoxCustomTnC.AutoSize = true;
      this.checkBoxCustomTnC.Location = new Point(20, 370);
      this.checkBoxCustomTnC.Name = "checkBoxCustomTnC";
      this.checkBoxCustomTnC.Size = new Size(15, 14);
      this.checkBoxCustomTnC.TabIndex = 9;
      this.checkBoxCustomTnC.UseVisualStyleBackColor = true;
      this.checkBoxCustomTnC.CheckedChanged += new EventHandler(this.checkBoxCustomTnC_CheckedChanged);
      this.panel3.BackColor = Color.FromArgb(205, 205, 205);
      this.panel3.Location = new Point(20, 341);
      this.panel3.Name = "panel3";
      this.panel3.Size = new Size(500, 1);
      this.panel3.TabIndex = 17;
      this.lblAgentComponents.BackColor = Color.Transparent;
      this.lblAgentComponents.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
      this.lblAgentComponents.ForeColor = Color.Black;
      this.lblAgentComponents.ImeMode = ImeMode.NoControl;
      this.lblAgentComponents.LinkArea = new LinkArea(346, 4);
      this.lblAgentComponents.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblAgentComponents.Location = new Point(36, 307);
      this.lblAgentComponents.Name = "lblAgentComponents";
      this.lblAgentComponents.Size = new Size(176, 20);
      this.lblAgentComponents.TabIndex = 18;
      this.lblAgentComponents.Text = "SQL Safe Agent Components";
      this.lblAgentComponents.UseCompatibleTextRendering = true;
      this.lblInstallationStatus.ActiveLinkColor = Color.FromArgb(64, 64, 64);
      this.lblInstallationStatus.BackColor = Color.Transparent;
      this.lblInstallationStatus.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.lblInstallationStatus.ForeColor = Color.FromArgb(64, 64, 64);
      this.lblInstallationStatus.ImeMode = ImeMode.NoControl;
      this.lblInstallationStatus.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblInstallationStatus.LinkColor = Color.FromArgb(64, 64, 64);
      this.lblInstallationStatus.Location = new Point(173, 252);
      this.lblInstallationStatus.Name = "lblInstallationStatus";
      this.lblInstallationStatus.Size = new Size(394, 27);
      this.lblInstallationStatus.TabIndex = 26;
      this.lblInstallSQLSafe.ActiveLinkColor = Color.FromArgb(64, 64, 64);
      this.lblInstallSQLSafe.BackColor = Color.Transparent;
      this.lblInstallSQLSafe.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.lblInstallSQLSafe.ForeColor = Color.FromArgb(64, 64, 64);
      this.lblInstallSQLSafe.ImeMode = ImeMode.NoControl;
      this.lblInstallSQLSafe.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblInstallSQLSafe.LinkColor = Color.FromArgb(64, 64, 64);
      this.lblInstallSQLSafe.Location = new Point(173, 224);
      this.lblInstallSQLSafe.Name = "lblInstallSQLSafe";
      this.lblInstallSQLSafe.Size = new Size(394, 27);
      this.lblInstallSQLSafe.TabIndex = 27;
      this.lblBachupAgent.ActiveLinkColor = Color.FromArgb(64, 64, 64);
      this.lblBachupAgent.BackColor = Color.Transparent;
      this.lblBachupAgent.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.lblBachupAgent.ForeColor = Color.FromArgb(64, 64, 64);
      this.lblBachupAgent.ImeMode = ImeMode.NoControl;
      this.lblBachupAgent.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblBachupAgent.LinkColor = Color.FromArgb(64, 64, 64);
      this.lblBachupAgent.Location = new Point(246, 306);
      this.lblBachupAgent.Name = "lblBachupAgent";
      this.lblBachupAgent.Size = new Size(318, 27);
      this.lblBachupAgent.TabIndex = 28;
      this.lblMangementService.ActiveLinkColor = Color.FromArgb(64, 64, 64);
      this.lblMangementService.BackColor = Color.Transparent;
      this.lblMangementService.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.lblMangementService.ForeColor = Color.FromArgb(64, 64, 64);
      this.lblMangementService.ImeMode = ImeMode.NoControl;
      this.lblMangementService.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lblMangementService.LinkColor = Color.FromArgb(64, 64, 64);
      this.lblMangementService.Location = new Point(246, 280);
      this.lblMangementService.Name = "lblMangementService";
      this.lblMangementService.Size = new Size(318, 27);
      this.lblMangementService.TabIndex = 29;
      this.toolTip_Backup.BackColor = Color.Black;
      this.toolTip_Backup.ForeColor = Color.White;
      this.toolTip_Backup.IsBalloon = true;
      this.toolTip_Dashboard.BackColor = Color.Black;
      this.toolTip_Dashboard.ForeColor = Color.White;
      this.toolTip_Dashboard.IsBalloon = true;
      this.toolTip_MgmtConsole.BackColor = Color.Black;
      this.toolTip_MgmtConsole.ForeColor = Color.White;
      this.toolTip_MgmtConsole.IsBalloon = true;
      this.toolTip_agentComponents.BackColor = Color.Black;
      this.toolTip_agentComponents.ForeColor = Color.White;
      this.toolTip_agentComponents.IsBalloon = true;
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.Name = nameof (InstallCustomSetupStep);
      this.Size = new Size(1248, 486);
      this.Load += new EventHandler(this.InstallCustomSetupStep_Load);
      this.Controls.SetChildIndex(this.panel1, 0);
      this.Controls.SetChildIndex(this.panel2, 0);
      ((ISupportInitialize) this.pictureAgentComponentChecked).EndInit();
      ((ISupportInitialize) this.pictureManagementConsoleChecked).EndInit();
      ((ISupportInitialize) this.pictureManagementConsole).EndInit();
      ((ISupportInitialize) this.pictureFull).EndInit();
      ((ISupportInitialize) this.pictureBackupNDashboard).EndInit();
      ((ISupportInitialize) this.pictureManagementConsoleAndAgent).EndInit();
      ((ISupportInitialize) this.pictureManagementConsoleAgentAndDashboard).EndInit();
      ((ISupportInitialize) this.pictureSafeNBackup).EndInit();
      ((ISupportInitialize) this.pictureAgentComponent).EndInit();
      ((ISupportInitialize) this.pictureMelretroDashboard).EndInit();
      ((ISupportInitialize) this.infoAgentComponents).EndInit();
      ((ISupportInitialize) this.infoMgmtConsole).EndInit();
      ((ISupportInitialize) this.infoDashboard).EndInit();
      ((ISupportInitialize) this.infoBackup).EndInit();
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      ((ISupportInitialize) this.pictureDashboardNAgent).EndInit();
      ((ISupportInitialize) this.pictureDashboardNMgmtConsole).EndInit();
      ((ISupportInitialize) this.pictureSafeBackupTooltip).EndInit();
      ((ISupportInitialize) this.pictureDashboardtooltip).EndInit();
      ((ISupportInitialize) this.pictureCustomTnCChecked).EndInit();
      ((ISupportInitialize) this.pictureAgentComponentsTooltip).EndInit();
      ((ISupportInitialize) this.pictureBackupChecked).EndInit();
      ((ISupportInitialize) this.pictureDashboardChecked).EndInit();
      ((ISupportInitialize) this.pictureMgmtConsoleTooltip).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
