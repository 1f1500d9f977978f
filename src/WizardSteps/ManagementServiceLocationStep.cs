/*
 * Collects the host name of the machine running the management service and keeps it in
 * properties.SQLsafeOptions.ManagementService.Location. The text box is filled from that property
 * on Load and again each time the page becomes visible. Next rejects blank input, saves the
 * trimmed text and moves to a new SummaryStep. Back saves the text without checking it and leaves
 * the rest of the navigation to the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TracerX;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// For a Management Console only install: the machine that runs the SQL Safe Management Service.
    /// </summary>
    public class ManagementServiceLocationStep : BaseStep
    {
        /// <summary>
        /// Shared by all instances. It records the accepted location when Next succeeds.
        /// </summary>
        private static readonly Logger Log = Logger.GetLogger("ManagementServiceLocation");

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblLocation;
        private TextBox txtLocation;

        public ManagementServiceLocationStep()
        {
            InitializeComponent();
            Name = Constants.ManagementServiceLocationStep;
            SetLblHead("SQL Safe Management Service");
        }

        private void ManagementServiceLocationStep_Load(object sender, EventArgs e)
        {
            // Overwrites the box with the stored value. Next and Back both save first, so the last
            // entry is shown again when the user returns.
            txtLocation.Text = properties.SQLsafeOptions.ManagementService.Location;
        }

        private void ManagementServiceLocationStep_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the page is hidden. The reload runs only on becoming
            // visible.
            if (Visible)
                ManagementServiceLocationStep_Load(sender, e);
        }

        public override void NextButtonClicked()
        {
            // Whitespace-only input trims to length 0, so "   " shows the error and the step stays
            // put.
            if (txtLocation.Text.Trim().Length == 0)
            {
                MessageBox.Show(Constants.HostFieldEmpty, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The trimmed value is stored, so " srv01 " becomes "srv01".
            properties.SQLsafeOptions.ManagementService.Location = txtLocation.Text.Trim();
            Log.Info("ManagementServiceLocation: " + properties.SQLsafeOptions.ManagementService.Location);
            SendNextStep(new SummaryStep());
        }

        public override void BackButtonClicked()
        {
            // Empty text is saved here too. The non-empty rule is enforced only by Next.
            properties.SQLsafeOptions.ManagementService.Location = txtLocation.Text.Trim();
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
            this.lblLocation = new Label();
            this.txtLocation = new TextBox();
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
            this.lblHeading.Text = "SQL Safe Management Service";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblLocation);
            this.panel1.Controls.Add(this.txtLocation);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblLocation
            // 
            this.lblLocation.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLocation.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblLocation.Location = new Point(20, 20);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new Size(515, 36);
            this.lblLocation.TabIndex = 0;
            this.lblLocation.Text = "Enter the name of the computer that runs the SQL Safe Management Service:";
            // 
            // txtLocation
            // 
            this.txtLocation.Location = new Point(20, 60);
            this.txtLocation.Name = "txtLocation";
            this.txtLocation.Size = new Size(300, 20);
            this.txtLocation.TabIndex = 1;
            // 
            // ManagementServiceLocationStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "ManagementServiceLocationStep";
            this.Size = new Size(569, 486);
            this.Load += new EventHandler(this.ManagementServiceLocationStep_Load);
            this.VisibleChanged += new EventHandler(this.ManagementServiceLocationStep_VisibleChanged);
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
