/*
 * Wizard step that collects the dashboard host, port, account and display name used for
 * registration. Whenever the step loads or becomes visible, it copies values from
 * properties.DashboardOptions into the boxes: a fixed localhost and the IDS account for a local
 * dashboard, otherwise the remote host and account. Next runs the field check and then, unless
 * validation is turned off, a live call to the dashboard's status service. Only when both pass are
 * the fields stored, the registration flags set and DescriptionStep shown. Back stores the fields
 * without checking them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TracerX;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// The MELRETRO Dashboard that SQL Safe registers with: host, core services port, account and the display name
    /// SQL Safe is listed under. Next checks the account against the Dashboard's REST service and its version.
    /// </summary>
    public class DashboardCredentialsStep : BaseStep
    {
        private const string Heading = "MELRETRO Dashboard Registration";
        private static readonly Logger Log = Logger.GetLogger("DashboardCredentialsStep");

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblDescription;
        private Label lblHost;
        private TextBox txtHost;
        private Label lblPort;
        private TextBox txtPort;
        private Label lblUsername;
        private TextBox txtUsername;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblDisplayName;
        private TextBox txtDisplayName;

        /// <summary>
        /// Builds a new DescriptionStep each time it is read.
        /// </summary>
        private BaseStep _nextStep => new DescriptionStep();

        public DashboardCredentialsStep()
        {
            InitializeComponent();
            Name = Constants.DashboardCredentialsStep;
            SetLblHead(Heading);
        }

        private void DashboardCredentialsStep_Load(object sender, EventArgs e)
        {
            DashboardOptions dashboard = properties.DashboardOptions;
            bool local = properties.IsDashboardInstalledLocally;
            txtHost.Text = local ? "localhost" : dashboard.RemoteHostname;
            // A local dashboard is always reached as localhost, so the host box is locked.
            txtHost.Enabled = !local;
            txtPort.Text = dashboard.CoreServicesPort.ToString();
            txtUsername.Text = local ? dashboard.IDSUsername : dashboard.RemoteUsername;
            txtPassword.Text = local ? dashboard.IDSPassword : dashboard.RemotePassword;
            txtDisplayName.Text = dashboard.DisplayName;
        }

        private void DashboardCredentialsStep_VisibleChanged(object sender, EventArgs e)
        {
            // Load fires only the first time the control is shown, so coming back to this step
            // reloads the boxes from the options here. Typed values not saved by Next or Back are
            // replaced.
            if (Visible)
                DashboardCredentialsStep_Load(sender, e);
        }

        public override void NextButtonClicked()
        {
            // The field check runs first, so the network call only ever sees complete input.
            // NoValidationRequired skips just the network check.
            string message = CheckFields();
            if (message == null && !properties.installSettings.NoValidationRequired)
                message = CheckDashboard();
            if (message != null)
            {
                MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            StoreFields();
            properties.DashboardOptions.InstallLocal = properties.IsDashboardInstalledLocally;
            // RemoteDashboardInstalled is only ever set to true here, never cleared.
            if (!properties.IsDashboardInstalledLocally)
                properties.DashboardOptions.RemoteDashboardInstalled = true;
            properties.DashboardOptions.RegisterWithDashboard = true;
            Log.Info("DashboardCredentialsStep : registering with the Dashboard at {0}:{1} as {2}", txtHost.Text.Trim(), txtPort.Text.Trim(), txtDisplayName.Text.Trim());
            SendNextStep(_nextStep);
        }

        public override void BackButtonClicked()
        {
            StoreFields();
            base.BackButtonClicked();
        }

        /// <summary>
        /// Reports only the first problem, checked in the order host, port, login, password. The
        /// port just has to parse as an int, so '9292' and '-1' pass while '' or 'abc' fail. The
        /// password is not trimmed, and the display name is not checked.
        /// </summary>
        private string CheckFields()
        {
            string empty = null;
            if (string.IsNullOrEmpty(txtHost.Text.Trim()))
                empty = Constants.HostFieldEmpty;
            else if (!int.TryParse(txtPort.Text.Trim(), out _))
                empty = Constants.PortFielsEmpty;
            else if (string.IsNullOrEmpty(txtUsername.Text.Trim()))
                empty = Constants.UsernameFielsEmpty;
            else if (string.IsNullOrEmpty(txtPassword.Text))
                empty = Constants.PasswordFieldEmpty;
            return empty == null ? null : empty + "\n" + Constants.ValidCreds;
        }

        /// <summary>Asks the Dashboard's REST service for its version with the account entered.</summary>
        private string CheckDashboard()
        {
            string url = $"http://{txtHost.Text.Trim()}:{txtPort.Text.Trim()}{Constants.CwfApiStatusPath}";
            string version;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // Five-second limit on GetResponse; a timeout lands in the general catch below.
                request.Timeout = 5000;
                // HTTP Basic authentication: Base64 of the UTF-8 text 'login:password', with the
                // login trimmed and the password as typed.
                request.Headers[HttpRequestHeader.Authorization] = "Basic " +
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(txtUsername.Text.Trim() + ":" + txtPassword.Text));
                // The response body is parsed as JSON and its Version property is read as a
                // string; a missing property gives null.
                using (WebResponse response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    version = (string)JObject.Parse(reader.ReadToEnd())["Version"];
                // System.Version compares part by part as numbers, so 3.10 counts as newer than
                // 3.9. A null or malformed version throws and is reported by the general catch as
                // a connection failure.
                if (new Version(version) < new Version(Constants.DashboardVersionForSafeRegistration))
                    return string.Format(Constants.DashboardVersionNotSupportedForRegistration, version,
                        Constants.DashboardVersionForSafeRegistration);
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Only an HTTP 401 means wrong credentials. Other HTTP errors, timeouts, name
                // lookup failures and parse errors all map to the not-connected message.
                Log.Error("DashboardCredentialsStep.CheckDashboard() : {0} : {1}", url, ex.Message);
                return Constants.IncorrectRemoteCreds;
            }
            catch (Exception ex)
            {
                Log.Error("DashboardCredentialsStep.CheckDashboard() : {0} : {1}", url, ex.Message);
                return Constants.RemoteNotConnected;
            }
            // Null means the account was accepted and the version is high enough.
            return null;
        }

        /// <summary>
        /// Writes the IDS pair for a local dashboard, otherwise the remote host and account. A port
        /// that does not parse leaves the stored port unchanged. Back calls this too, so unchecked
        /// values can be saved.
        /// </summary>
        private void StoreFields()
        {
            DashboardOptions dashboard = properties.DashboardOptions;
            if (properties.IsDashboardInstalledLocally)
            {
                dashboard.IDSUsername = txtUsername.Text.Trim();
                dashboard.IDSPassword = txtPassword.Text;
            }
            else
            {
                dashboard.RemoteHostname = txtHost.Text.Trim();
                dashboard.RemoteUsername = txtUsername.Text.Trim();
                dashboard.RemotePassword = txtPassword.Text;
            }
            if (int.TryParse(txtPort.Text.Trim(), out int port))
                dashboard.CoreServicesPort = port;
            dashboard.DisplayName = txtDisplayName.Text.Trim();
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
        /// Attaches the Load and VisibleChanged handlers that fill the boxes, and masks the
        /// password with the system password character.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeading = new Panel();
            this.lblHeading = new Label();
            this.panel1 = new Panel();
            this.lblDescription = new Label();
            this.lblHost = new Label();
            this.txtHost = new TextBox();
            this.lblPort = new Label();
            this.txtPort = new TextBox();
            this.lblUsername = new Label();
            this.txtUsername = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.lblDisplayName = new Label();
            this.txtDisplayName = new TextBox();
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
            this.lblHeading.Text = Heading;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblDescription);
            this.panel1.Controls.Add(this.lblHost);
            this.panel1.Controls.Add(this.txtHost);
            this.panel1.Controls.Add(this.lblPort);
            this.panel1.Controls.Add(this.txtPort);
            this.panel1.Controls.Add(this.lblUsername);
            this.panel1.Controls.Add(this.txtUsername);
            this.panel1.Controls.Add(this.lblPassword);
            this.panel1.Controls.Add(this.txtPassword);
            this.panel1.Controls.Add(this.lblDisplayName);
            this.panel1.Controls.Add(this.txtDisplayName);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblDescription.Location = new Point(20, 20);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(515, 36);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Enter the MELRETRO Dashboard that SQL Safe Backup registers with, an account of that Dashboard and the name SQL Safe Backup is listed under.";
            // 
            // lblHost
            // 
            this.lblHost.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblHost.Location = new Point(20, 77);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new Size(160, 18);
            this.lblHost.TabIndex = 1;
            this.lblHost.Text = "Host name:";
            // 
            // txtHost
            // 
            this.txtHost.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtHost.Location = new Point(190, 74);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new Size(300, 21);
            this.txtHost.TabIndex = 2;
            // 
            // lblPort
            // 
            this.lblPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblPort.Location = new Point(20, 112);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new Size(160, 18);
            this.lblPort.TabIndex = 3;
            this.lblPort.Text = "Core services port:";
            // 
            // txtPort
            // 
            this.txtPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtPort.Location = new Point(190, 109);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new Size(80, 21);
            this.txtPort.TabIndex = 4;
            // 
            // lblUsername
            // 
            this.lblUsername.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblUsername.Location = new Point(20, 147);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new Size(160, 18);
            this.lblUsername.TabIndex = 5;
            this.lblUsername.Text = "User name (Domain\\User):";
            // 
            // txtUsername
            // 
            this.txtUsername.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtUsername.Location = new Point(190, 144);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new Size(300, 21);
            this.txtUsername.TabIndex = 6;
            // 
            // lblPassword
            // 
            this.lblPassword.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblPassword.Location = new Point(20, 182);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(160, 18);
            this.lblPassword.TabIndex = 7;
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtPassword.Location = new Point(190, 179);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new Size(300, 21);
            this.txtPassword.TabIndex = 8;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplayName.Location = new Point(20, 217);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.Size = new Size(160, 18);
            this.lblDisplayName.TabIndex = 9;
            this.lblDisplayName.Text = "Display name:";
            // 
            // txtDisplayName
            // 
            this.txtDisplayName.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtDisplayName.Location = new Point(190, 214);
            this.txtDisplayName.Name = "txtDisplayName";
            this.txtDisplayName.Size = new Size(300, 21);
            this.txtDisplayName.TabIndex = 10;
            // 
            // DashboardCredentialsStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "DashboardCredentialsStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.DashboardCredentialsStep_Load);
            this.VisibleChanged += new EventHandler(this.DashboardCredentialsStep_VisibleChanged);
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
