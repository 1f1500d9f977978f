/*
 * Edits the four service ports kept in properties.DashboardOptions, plus the REST service port
 * when InstallSQLsafe is set. On Load and on every show, the boxes are refilled from those options
 * and the REST row is hidden or shown to match. Next requires every shown box to hold a whole
 * number from 1 to 65535 with no two values alike. Only then does it store the values, log them
 * and move on. Back stores whatever parses as a number, without those checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TracerX;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// The ports of the Dashboard's services (and of SQL Safe's REST service when SQL Safe is installed).
    /// </summary>
    public class PortFormStep : BaseStep
    {
        private static readonly Logger Log = Logger.GetLogger("PortForm");

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblCoreServicesPort;
        private TextBox txtCoreServicesPort;
        private Label lblWebAppPort;
        private TextBox txtWebAppPort;
        private Label lblMonitorPort;
        private TextBox txtMonitorPort;
        private Label lblSSLPort;
        private TextBox txtSSLPort;
        private Label lblRestServicePort;
        private TextBox txtRestServicePort;

        /// <summary>
        /// Evaluated on every read, so each Next builds a fresh step. If InstallSQLsafe or
        /// InstallBackupAgent is set, the next step is ExtendedStoredProceduresStep; otherwise it
        /// is SummaryStep.
        /// </summary>
        private BaseStep _nextStep
        {
            get
            {
                if (properties.installSettings.InstallSQLsafe || properties.installSettings.InstallBackupAgent)
                    return new ExtendedStoredProceduresStep();
                return new SummaryStep();
            }
        }

        public PortFormStep()
        {
            InitializeComponent();
            Name = "PortFormStep";
            SetLblHead(Constants.PortForm);
        }

        /// <summary>The port boxes shown: the REST service's only when SQL Safe is installed.</summary>
        private List<TextBox> ShownPorts()
        {
            // This order is the order both the checks and the log line use.
            var ports = new List<TextBox> { txtCoreServicesPort, txtWebAppPort, txtMonitorPort, txtSSLPort };
            if (properties.installSettings.InstallSQLsafe)
                ports.Add(txtRestServicePort);
            return ports;
        }

        private void PortFormStep_Load(object sender, EventArgs e)
        {
            // The chained assignment shows or hides the label and its box together. The REST box
            // is still filled while hidden.
            lblRestServicePort.Visible = txtRestServicePort.Visible = properties.installSettings.InstallSQLsafe;
            DashboardOptions options = properties.DashboardOptions;
            txtCoreServicesPort.Text = options.CoreServicesPort.ToString();
            txtWebAppPort.Text = options.WebAppServicePort.ToString();
            txtMonitorPort.Text = options.WebAppMonitorPort.ToString();
            txtSSLPort.Text = options.WebAppSSLPort.ToString();
            txtRestServicePort.Text = options.SqlSafeRestServicePort.ToString();
        }

        private void PortFormStep_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
                PortFormStep_Load(sender, e);
        }

        private static bool IsPort(TextBox box)
        {
            // Trimmed text must parse and fall in range. "0", "70000", "abc" and "" fail, while "
            // 8080 " passes.
            return int.TryParse(box.Text.Trim(), out int port) && port >= 1 && port <= 65535;
        }

        /// <summary>Writes each shown port that is a number back to properties.</summary>
        private void StorePorts()
        {
            DashboardOptions options = properties.DashboardOptions;
            // Text that is not a number keeps the old value. A number outside 1–65535 is still
            // stored, since this path also serves Back, which skips the range check.
            options.CoreServicesPort = Parsed(txtCoreServicesPort, options.CoreServicesPort);
            options.WebAppServicePort = Parsed(txtWebAppPort, options.WebAppServicePort);
            options.WebAppMonitorPort = Parsed(txtMonitorPort, options.WebAppMonitorPort);
            options.WebAppSSLPort = Parsed(txtSSLPort, options.WebAppSSLPort);
            // When the REST box is hidden, its stored port is left untouched.
            if (properties.installSettings.InstallSQLsafe)
                options.SqlSafeRestServicePort = Parsed(txtRestServicePort, options.SqlSafeRestServicePort);
        }

        private static int Parsed(TextBox box, int current)
        {
            // With current 9292, the text "abc" yields 9292 and "9293" yields 9293.
            return int.TryParse(box.Text.Trim(), out int port) ? port : current;
        }

        public override void NextButtonClicked()
        {
            List<TextBox> ports = ShownPorts();
            // The range check runs first, so int.Parse only sees text IsPort has already accepted.
            // Values 9292, 9292, 443, 80 give 3 distinct against 4 boxes, which selects
            // DistinctPorts.
            string error = !ports.All(IsPort) ? Constants.InvalidPorts
                : ports.Select(p => int.Parse(p.Text.Trim())).Distinct().Count() < ports.Count ? Constants.DistinctPorts
                : null;
            if (error != null)
            {
                MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Values are written only after both checks pass, so a rejected Next changes nothing.
            StorePorts();
            Log.Info("PortForm: ports {0}", string.Join(", ", ports.Select(p => p.Text.Trim())));
            SendNextStep(_nextStep);
        }

        public override void BackButtonClicked()
        {
            // Saved here so that typed values survive a trip back and a return, where Load refills
            // the boxes from properties.
            StorePorts();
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
            this.lblCoreServicesPort = new Label();
            this.txtCoreServicesPort = new TextBox();
            this.lblWebAppPort = new Label();
            this.txtWebAppPort = new TextBox();
            this.lblMonitorPort = new Label();
            this.txtMonitorPort = new TextBox();
            this.lblSSLPort = new Label();
            this.txtSSLPort = new TextBox();
            this.lblRestServicePort = new Label();
            this.txtRestServicePort = new TextBox();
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
            this.lblHeading.Text = Constants.PortForm;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblCoreServicesPort);
            this.panel1.Controls.Add(this.txtCoreServicesPort);
            this.panel1.Controls.Add(this.lblWebAppPort);
            this.panel1.Controls.Add(this.txtWebAppPort);
            this.panel1.Controls.Add(this.lblMonitorPort);
            this.panel1.Controls.Add(this.txtMonitorPort);
            this.panel1.Controls.Add(this.lblSSLPort);
            this.panel1.Controls.Add(this.txtSSLPort);
            this.panel1.Controls.Add(this.lblRestServicePort);
            this.panel1.Controls.Add(this.txtRestServicePort);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblCoreServicesPort
            // 
            this.lblCoreServicesPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblCoreServicesPort.Location = new Point(20, 23);
            this.lblCoreServicesPort.Name = "lblCoreServicesPort";
            this.lblCoreServicesPort.Size = new Size(250, 20);
            this.lblCoreServicesPort.TabIndex = 0;
            this.lblCoreServicesPort.Text = "Dashboard Core Services port:";
            // 
            // txtCoreServicesPort
            // 
            this.txtCoreServicesPort.BorderStyle = BorderStyle.FixedSingle;
            this.txtCoreServicesPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtCoreServicesPort.Location = new Point(280, 20);
            this.txtCoreServicesPort.Name = "txtCoreServicesPort";
            this.txtCoreServicesPort.Size = new Size(100, 23);
            this.txtCoreServicesPort.TabIndex = 1;
            // 
            // lblWebAppPort
            // 
            this.lblWebAppPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblWebAppPort.Location = new Point(20, 63);
            this.lblWebAppPort.Name = "lblWebAppPort";
            this.lblWebAppPort.Size = new Size(250, 20);
            this.lblWebAppPort.TabIndex = 2;
            this.lblWebAppPort.Text = "Dashboard Web Application port:";
            // 
            // txtWebAppPort
            // 
            this.txtWebAppPort.BorderStyle = BorderStyle.FixedSingle;
            this.txtWebAppPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtWebAppPort.Location = new Point(280, 60);
            this.txtWebAppPort.Name = "txtWebAppPort";
            this.txtWebAppPort.Size = new Size(100, 23);
            this.txtWebAppPort.TabIndex = 3;
            // 
            // lblMonitorPort
            // 
            this.lblMonitorPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblMonitorPort.Location = new Point(20, 103);
            this.lblMonitorPort.Name = "lblMonitorPort";
            this.lblMonitorPort.Size = new Size(250, 20);
            this.lblMonitorPort.TabIndex = 4;
            this.lblMonitorPort.Text = "Dashboard Web Application Monitor port:";
            // 
            // txtMonitorPort
            // 
            this.txtMonitorPort.BorderStyle = BorderStyle.FixedSingle;
            this.txtMonitorPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtMonitorPort.Location = new Point(280, 100);
            this.txtMonitorPort.Name = "txtMonitorPort";
            this.txtMonitorPort.Size = new Size(100, 23);
            this.txtMonitorPort.TabIndex = 5;
            // 
            // lblSSLPort
            // 
            this.lblSSLPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblSSLPort.Location = new Point(20, 143);
            this.lblSSLPort.Name = "lblSSLPort";
            this.lblSSLPort.Size = new Size(250, 20);
            this.lblSSLPort.TabIndex = 6;
            this.lblSSLPort.Text = "Dashboard Web Application SSL port:";
            // 
            // txtSSLPort
            // 
            this.txtSSLPort.BorderStyle = BorderStyle.FixedSingle;
            this.txtSSLPort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtSSLPort.Location = new Point(280, 140);
            this.txtSSLPort.Name = "txtSSLPort";
            this.txtSSLPort.Size = new Size(100, 23);
            this.txtSSLPort.TabIndex = 7;
            // 
            // lblRestServicePort
            // 
            this.lblRestServicePort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblRestServicePort.Location = new Point(20, 183);
            this.lblRestServicePort.Name = "lblRestServicePort";
            this.lblRestServicePort.Size = new Size(250, 20);
            this.lblRestServicePort.TabIndex = 8;
            this.lblRestServicePort.Text = "SQL Safe REST Service port:";
            // 
            // txtRestServicePort
            // 
            this.txtRestServicePort.BorderStyle = BorderStyle.FixedSingle;
            this.txtRestServicePort.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtRestServicePort.Location = new Point(280, 180);
            this.txtRestServicePort.Name = "txtRestServicePort";
            this.txtRestServicePort.Size = new Size(100, 23);
            this.txtRestServicePort.TabIndex = 9;
            // 
            // PortFormStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "PortFormStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.PortFormStep_Load);
            this.VisibleChanged += new EventHandler(this.PortFormStep_VisibleChanged);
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
