/*
 * Builds the closing page shown after a cancelled install, with a heading, a message naming what
 * was interrupted, and a line telling the user to click Finish. The message comes from the static
 * InstallComponent string. It is read only in the constructor, so it must be set before this step
 * is created.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// Shown when the user confirms Cancel: names the components that were not installed.
    /// </summary>
    public class InstallationCancelStep : BaseStep
    {
        /// <summary>"The wizard was interrupted before ... could be completely installed.", for the chosen components.</summary>
        public static string InstallComponent = string.Empty;

        /// <summary>
        /// No Back or Next button type is given, so Finish is the only way to leave this page.
        /// </summary>
        public override ButtonsTypes.BackBtnType BackBtn => ButtonsTypes.BackBtnType.None;
        public override ButtonsTypes.NextBtnType NextBtn => ButtonsTypes.NextBtnType.None;
        public override ButtonsTypes.CloseBtnType CloseBtn => ButtonsTypes.CloseBtnType.Finish;

        private IContainer components = null;
        private Panel panelHeading;
        private Label lblHeading;
        private Panel panel1;
        private Label lblInterrupted;
        private Label lblNoChanges;

        public InstallationCancelStep()
        {
            InitializeComponent();
            Name = Constants.InstallationCancelStep;
            SetLblHead("MELRETRO SQL Safe Setup Interrupted");
            // A null or empty InstallComponent falls back to the stock interrupted message. A
            // later change to the field does not reach a page that is already built.
            lblInterrupted.Text = string.IsNullOrEmpty(InstallComponent) ? Constants.InsteruptedMessage : InstallComponent;
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates components, so it stays null and only the base
            // disposal runs.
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
            this.lblInterrupted = new Label();
            this.lblNoChanges = new Label();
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
            this.lblHeading.Text = "MELRETRO SQL Safe Setup Interrupted";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblInterrupted);
            this.panel1.Controls.Add(this.lblNoChanges);
            this.panel1.Location = new Point(0, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(569, 422);
            this.panel1.TabIndex = 1;
            // 
            // lblInterrupted
            // 
            this.lblInterrupted.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblInterrupted.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblInterrupted.Location = new Point(20, 20);
            this.lblInterrupted.Name = "lblInterrupted";
            this.lblInterrupted.Size = new Size(515, 60);
            this.lblInterrupted.TabIndex = 0;
            // 
            // lblNoChanges
            // 
            this.lblNoChanges.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblNoChanges.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblNoChanges.Location = new Point(20, 90);
            this.lblNoChanges.Name = "lblNoChanges";
            this.lblNoChanges.Size = new Size(515, 40);
            this.lblNoChanges.TabIndex = 1;
            this.lblNoChanges.Text = "Click Finish to exit the wizard. You can run the installer again at any time.";
            // 
            // InstallationCancelStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeading);
            this.Name = "InstallationCancelStep";
            this.Size = new Size(569, 486);
            this.Controls.SetChildIndex(this.panelHeading, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panelHeading.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
