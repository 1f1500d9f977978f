/*
 * Shows a borderless, draggable dialog that reports whether connection tests to the backup and
 * dashboard repositories succeeded. The caller passes two failure flags to the constructor, which
 * adds shadows and hands the flags to SetView. SetView first hides every status icon and label
 * through ResetComponents, then reveals rows chosen by the shared install settings. In each shown
 * row exactly one of the success or failure pair is visible. The OK button, the close button, or
 * Enter on either of them closes the form.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melretro.SQLsafe.Setup.Installer;
using Installer_form_application.CustomControls;
using Installer_form_application.Properties;

#endregion

namespace Installer_form_application
{
    public class TestConnections : Form
    {
        #region Native Apis DLL Import


        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        #endregion

        DropEdges DE = new DropEdges();
        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION tells Windows the press landed on a title bar,
        /// which starts a window move even though the form has no border.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        public TestConnections(bool BackupAuthFailed, bool DashboardAuthFailed)
        {
            InitializeComponent();
            
            DropEdges de = new DropEdges();
            de.ApplyShadows(this);

            // Initial focus goes to the header panel rather than to the OK or close button.
            ActiveControl = panel1;
            SetView(BackupAuthFailed, DashboardAuthFailed);    
            
        }

        /// <summary>
        /// Row choice from the settings: with only Dashboard selected, only the dashboard row
        /// shows; a custom setup with Dashboard and BackupAgent but not SQLsafe also shows only the
        /// dashboard row, so BackupAuthFailed is ignored; with Dashboard unselected, only the
        /// backup row shows; otherwise both rows show, each driven by its own flag.
        /// </summary>
        public void SetView(bool BackupAuthFailed, bool DashboardAuthFailed)
        {
            // The both-rows branch only sets controls to true, so without this reset a later call
            // could leave an earlier success icon and a new failure icon overlapping at the same
            // position.
            ResetComponents();
            if ((properties.installSettings.InstallDashboard && !properties.installSettings.InstallSQLsafe && !properties.installSettings.InstallManagementConsole && !properties.installSettings.InstallBackupAgent) || 
                (properties.installSettings.InstallCustomSetup && properties.installSettings.InstallDashboard && properties.installSettings.InstallBackupAgent && !properties.installSettings.InstallSQLsafe) )
            {
                if (DashboardAuthFailed)
                {
                    pictureDashboardConnectionFailed.Visible = lblDashboardConnectionFailed.Visible = true;
                    pictureDashboardConnectionSuccess.Visible = lblDashboardConnectionSuccess.Visible = false;
                }
                else
                {
                    pictureDashboardConnectionFailed.Visible = lblDashboardConnectionFailed.Visible = false;
                    pictureDashboardConnectionSuccess.Visible = lblDashboardConnectionSuccess.Visible = true;
                }
            }
            else if (!properties.installSettings.InstallDashboard)
            {
                if (BackupAuthFailed)
                {
                    pictureBackupConnectionFailed.Visible = lblBackupConnectionFailed.Visible = true;
                    pictureSafeBackupSuccess.Visible = lblBackupConnectionSuccess.Visible = false;
                }
                else
                {
                    pictureBackupConnectionFailed.Visible = lblBackupConnectionFailed.Visible = false;
                    pictureSafeBackupSuccess.Visible = lblBackupConnectionSuccess.Visible = true;
                }
            }
            else
            {
                // Each of the four flag combinations turns on one pair per row; the final else is
                // the case where both tests passed.
                if (BackupAuthFailed && !DashboardAuthFailed)
                {
                    pictureBackupConnectionFailed.Visible = lblBackupConnectionFailed.Visible = true;
                    pictureDashboardConnectionSuccess.Visible = lblDashboardConnectionSuccess.Visible = true;
                }
                else if (!BackupAuthFailed && DashboardAuthFailed)
                {
                    pictureSafeBackupSuccess.Visible = lblBackupConnectionSuccess.Visible = true;
                    pictureDashboardConnectionFailed.Visible = lblDashboardConnectionFailed.Visible = true;
                }
                else if (BackupAuthFailed && DashboardAuthFailed)
                {
                    pictureBackupConnectionFailed.Visible = lblBackupConnectionFailed.Visible = true;
                    pictureDashboardConnectionFailed.Visible = lblDashboardConnectionFailed.Visible = true;
                }
                else
                {
                    pictureSafeBackupSuccess.Visible = lblBackupConnectionSuccess.Visible = true;
                    pictureDashboardConnectionSuccess.Visible = lblDashboardConnectionSuccess.Visible = true;
                }
            }
        }

        public void ResetComponents()
        {
            pictureSafeBackupSuccess.Visible = false;
            pictureBackupConnectionFailed.Visible = false;
            pictureDashboardConnectionSuccess.Visible = false;
            pictureDashboardConnectionFailed.Visible = false;
            lblBackupConnectionFailed.Visible = false ;
            lblBackupConnectionSuccess.Visible = false;
            lblDashboardConnectionFailed.Visible = false;
            lblDashboardConnectionSuccess.Visible = false;
        }

        private void TestConnections_Load(object sender, EventArgs e)
        {
            
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonCloseApp1_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Enter is forwarded to the click handler so the keyboard closes the dialog the same way a
        /// click does.
        /// </summary>
        private void buttonOk_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyData == Keys.Enter)
            buttonOk_Click(sender, e);
        }

        private void buttonCloseApp1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            buttonCloseApp1_Click(sender, e);
        }

        /// <summary>
        /// Hovering highlights the OK border; MouseLeave restores the Gray border set in
        /// InitializeComponent.
        /// </summary>
        private void buttonOk1_MouseEnter(object sender, EventArgs e)
        {
            buttonOk1.FlatAppearance.BorderColor = Color.SteelBlue;
        }

        private void buttonOk1_MouseLeave(object sender, EventArgs e)
        {
            buttonOk1.FlatAppearance.BorderColor = Color.Gray;
        }

        /// <summary>
        /// The header label, header panel and footer panel all start a window drag on a left press.
        /// Mouse capture is released first so the control no longer holds the mouse when the
        /// caption message is sent.
        /// </summary>
        private void linkLabel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        private void panel4_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        #region Windows Form Designer generated code

        private IContainer components = null;

        private LinkLabel linkLabel;
        private ButtonCloseApp buttonCloseApp1;
        private Panel panel1;
        private Panel panel2;
        private Panel panel4;
        private Panel panel5;
        private ButtonOk buttonOk1;
        private PictureBox pictureBackupConnectionFailed;
        private Label lblBackupConnectionFailed;
        private PictureBox pictureDashboardConnectionSuccess;
        private Label lblDashboardConnectionSuccess;
        private Label lblBackupConnectionSuccess;
        private Label lblDashboardConnectionFailed;
        private PictureBox pictureDashboardConnectionFailed;
        private PictureBox pictureSafeBackupSuccess;

        /// <summary>
        /// The designer component container is disposed only on an explicit dispose; the base
        /// Dispose runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a blue header with the title and close button, a white status panel in the middle
        /// and an OK footer at the bottom. All eight status controls start hidden. Backup controls
        /// sit near y 30 and dashboard controls near y 80, with the success and failure versions of
        /// each overlapping. Layout stays suspended while controls are added and is resumed at the
        /// end, so the form is laid out once.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TestConnections));
            this.linkLabel = new LinkLabel();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.buttonCloseApp1 = new ButtonCloseApp();
            this.panel4 = new Panel();
            this.buttonOk1 = new ButtonOk();
            this.panel5 = new Panel();
            this.pictureSafeBackupSuccess = new PictureBox();
            this.lblBackupConnectionSuccess = new Label();
            this.lblDashboardConnectionFailed = new Label();
            this.pictureDashboardConnectionFailed = new PictureBox();
            this.lblDashboardConnectionSuccess = new Label();
            this.pictureDashboardConnectionSuccess = new PictureBox();
            this.lblBackupConnectionFailed = new Label();
            this.pictureBackupConnectionFailed = new PictureBox();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            ((ISupportInitialize)(this.pictureSafeBackupSuccess)).BeginInit();
            ((ISupportInitialize)(this.pictureDashboardConnectionFailed)).BeginInit();
            ((ISupportInitialize)(this.pictureDashboardConnectionSuccess)).BeginInit();
            ((ISupportInitialize)(this.pictureBackupConnectionFailed)).BeginInit();
            this.SuspendLayout();
            // 
            // linkLabel
            // 
            this.linkLabel.MouseDown += new MouseEventHandler(this.linkLabel_MouseDown);
            this.linkLabel.ActiveLinkColor = Color.White;
            this.linkLabel.BackColor = Color.Transparent;
            this.linkLabel.Font = new Font("Tahoma", 12.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel.ForeColor = Color.White;
            this.linkLabel.ImeMode = ImeMode.NoControl;
            this.linkLabel.LinkArea = new LinkArea(346, 4);
            this.linkLabel.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabel.LinkColor = Color.White;
            this.linkLabel.Location = new Point(10, 9);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new Size(414, 30);
            this.linkLabel.TabIndex = 1;
            this.linkLabel.Text = "Test Connections";
            this.linkLabel.UseCompatibleTextRendering = true;
            this.linkLabel.VisitedLinkColor = Color.White;
            // 
            // panel1
            // 
            this.panel1.MouseDown += new MouseEventHandler(this.panel1_MouseDown);
            this.panel1.BackColor = Color.FromArgb(0, 96, 137);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.linkLabel);
            this.panel1.Controls.Add(this.buttonCloseApp1);
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(500, 45);
            this.panel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Location = new Point(0, 59);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(500, 58);
            this.panel2.TabIndex = 0;
            // 
            // buttonCloseApp1
            // 
            this.buttonCloseApp1.BackColor = Color.Transparent;
            this.buttonCloseApp1.BackgroundImage = ((Image)(resources.GetObject("buttonCloseApp1.BackgroundImage")));
            this.buttonCloseApp1.BackgroundImageLayout = ImageLayout.Center;
            this.buttonCloseApp1.Location = new Point(470, 14);
            this.buttonCloseApp1.Name = "buttonCloseApp1";
            this.buttonCloseApp1.Size = new Size(16, 16);
            this.buttonCloseApp1.TabIndex = 20;
            this.buttonCloseApp1.TabStop = true;
            this.buttonCloseApp1.KeyDown += new KeyEventHandler(this.buttonCloseApp1_KeyDown);
            this.buttonCloseApp1.Click += new EventHandler(this.buttonCloseApp1_Click);
            // 
            // panel4
            // 
            this.panel4.MouseDown += new MouseEventHandler(this.panel4_MouseDown);
            this.panel4.Controls.Add(this.buttonOk1);
            this.panel4.Location = new Point(0, 222);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(500, 60);
            this.panel4.TabIndex = 0;
            // 
            // buttonOk1
            // 
            this.buttonOk1.BackColor = Color.LightGray;
            this.buttonOk1.BackgroundImageLayout = ImageLayout.Center;
            this.buttonOk1.FlatAppearance.BorderColor = Color.Gray;
            this.buttonOk1.FlatAppearance.MouseDownBackColor = Color.FromArgb(221, 239, 255);
            this.buttonOk1.FlatAppearance.MouseOverBackColor = Color.FromArgb(221, 239, 255);
            this.buttonOk1.FlatStyle = FlatStyle.Flat;
            this.buttonOk1.ForeColor = Color.Black;
            this.buttonOk1.Location = new Point(405, 15);
            this.buttonOk1.Name = "buttonOk1";
            this.buttonOk1.Size = new Size(69, 27);
            this.buttonOk1.TabIndex = 0;
            this.buttonOk1.Text = "OK";
            this.buttonOk1.UseVisualStyleBackColor = false;
            this.buttonOk1.Click += new EventHandler(this.buttonOk_Click);
            this.buttonOk1.KeyDown += new KeyEventHandler(this.buttonOk_KeyDown);
            this.buttonOk1.MouseEnter += new EventHandler(this.buttonOk1_MouseEnter);
            this.buttonOk1.MouseLeave += new EventHandler(this.buttonOk1_MouseLeave);
            // 
            // panel5
            // 
            this.panel5.BackColor = Color.White;
            this.panel5.Controls.Add(this.pictureSafeBackupSuccess);
            this.panel5.Controls.Add(this.lblBackupConnectionSuccess);
            this.panel5.Controls.Add(this.lblDashboardConnectionFailed);
            this.panel5.Controls.Add(this.pictureDashboardConnectionFailed);
            this.panel5.Controls.Add(this.lblDashboardConnectionSuccess);
            this.panel5.Controls.Add(this.pictureDashboardConnectionSuccess);
            this.panel5.Controls.Add(this.lblBackupConnectionFailed);
            this.panel5.Controls.Add(this.pictureBackupConnectionFailed);
            this.panel5.Location = new Point(0, 44);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(500, 178);
            this.panel5.TabIndex = 1;
            // 
            // pictureSafeBackupSuccess
            // 
            this.pictureSafeBackupSuccess.BackgroundImage = Resources.ok_icon;
            this.pictureSafeBackupSuccess.Location = new Point(24, 32);
            this.pictureSafeBackupSuccess.Name = "pictureSafeBackupSuccess";
            this.pictureSafeBackupSuccess.Size = new Size(16, 16);
            this.pictureSafeBackupSuccess.TabIndex = 0;
            this.pictureSafeBackupSuccess.TabStop = false;
            this.pictureSafeBackupSuccess.Visible = false;
            // 
            // lblBackupConnectionSuccess
            // 
            this.lblBackupConnectionSuccess.AutoSize = true;
            this.lblBackupConnectionSuccess.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblBackupConnectionSuccess.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblBackupConnectionSuccess.Location = new Point(46, 31);
            this.lblBackupConnectionSuccess.Name = "lblBackupConnectionSuccess";
            this.lblBackupConnectionSuccess.Size = new Size(335, 15);
            this.lblBackupConnectionSuccess.TabIndex = 1;
            this.lblBackupConnectionSuccess.Text = "Test Connection successful for SQL Safe Backup Repository.";
            this.lblBackupConnectionSuccess.Visible = false;
            // 
            // lblDashboardConnectionFailed
            // 
            this.lblDashboardConnectionFailed.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDashboardConnectionFailed.ForeColor = Color.FromArgb(204, 0, 0);
            this.lblDashboardConnectionFailed.Location = new Point(44, 79);
            this.lblDashboardConnectionFailed.Name = "lblDashboardConnectionFailed";
            this.lblDashboardConnectionFailed.Size = new Size(415, 36);
            this.lblDashboardConnectionFailed.TabIndex = 2;
            this.lblDashboardConnectionFailed.Text = "Test Connection failed for MELRETRO Dashboard Repository. Please check \r\nServer Instance and Authentication.  ";
            this.lblDashboardConnectionFailed.Visible = false;
            // 
            // pictureDashboardConnectionFailed
            // 
            this.pictureDashboardConnectionFailed.BackgroundImage = Resources.critical_icon;
            this.pictureDashboardConnectionFailed.BackgroundImageLayout = ImageLayout.None;
            this.pictureDashboardConnectionFailed.Location = new Point(24, 82);
            this.pictureDashboardConnectionFailed.Name = "pictureDashboardConnectionFailed";
            this.pictureDashboardConnectionFailed.Size = new Size(16, 16);
            this.pictureDashboardConnectionFailed.TabIndex = 3;
            this.pictureDashboardConnectionFailed.TabStop = false;
            this.pictureDashboardConnectionFailed.Visible = false;
            // 
            // lblDashboardConnectionSuccess
            // 
            this.lblDashboardConnectionSuccess.AutoSize = true;
            this.lblDashboardConnectionSuccess.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDashboardConnectionSuccess.ForeColor = Color.FromArgb(72, 62, 47);
            this.lblDashboardConnectionSuccess.Location = new Point(44, 79);
            this.lblDashboardConnectionSuccess.Name = "lblDashboardConnectionSuccess";
            this.lblDashboardConnectionSuccess.Size = new Size(339, 15);
            this.lblDashboardConnectionSuccess.TabIndex = 4;
            this.lblDashboardConnectionSuccess.Text = "Test Connection successful for MELRETRO Dashboard Repository.";
            this.lblDashboardConnectionSuccess.Visible = false;
            // 
            // pictureDashboardConnectionSuccess
            // 
            this.pictureDashboardConnectionSuccess.BackgroundImage = Resources.ok_icon;
            this.pictureDashboardConnectionSuccess.Location = new Point(24, 81);
            this.pictureDashboardConnectionSuccess.Name = "pictureDashboardConnectionSuccess";
            this.pictureDashboardConnectionSuccess.Size = new Size(16, 16);
            this.pictureDashboardConnectionSuccess.TabIndex = 5;
            this.pictureDashboardConnectionSuccess.TabStop = false;
            this.pictureDashboardConnectionSuccess.Visible = false;
            // 
            // lblBackupConnectionFailed
            // 
            this.lblBackupConnectionFailed.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblBackupConnectionFailed.ForeColor = Color.FromArgb(204, 0, 0);
            this.lblBackupConnectionFailed.Location = new Point(47, 30);
            this.lblBackupConnectionFailed.Name = "lblBackupConnectionFailed";
            this.lblBackupConnectionFailed.Size = new Size(415, 36);
            this.lblBackupConnectionFailed.TabIndex = 6;
            this.lblBackupConnectionFailed.Text = "Test Connection failed for SQL Safe Backup Repository. Please check \r\nServer Instance and Authentication.  ";
            this.lblBackupConnectionFailed.Visible = false;
            // 
            // pictureBackupConnectionFailed
            // 
            this.pictureBackupConnectionFailed.BackgroundImage = Resources.critical_icon;
            this.pictureBackupConnectionFailed.BackgroundImageLayout = ImageLayout.None;
            this.pictureBackupConnectionFailed.Location = new Point(24, 32);
            this.pictureBackupConnectionFailed.Name = "pictureBackupConnectionFailed";
            this.pictureBackupConnectionFailed.Size = new Size(16, 16);
            this.pictureBackupConnectionFailed.TabIndex = 7;
            this.pictureBackupConnectionFailed.TabStop = false;
            this.pictureBackupConnectionFailed.Visible = false;
            // 
            // TestConnections
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(243, 243, 243);
            this.ClientSize = new Size(498, 282);
            this.ControlBox = false;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestConnections";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.TestConnections_Load);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((ISupportInitialize)(this.pictureSafeBackupSuccess)).EndInit();
            ((ISupportInitialize)(this.pictureDashboardConnectionFailed)).EndInit();
            ((ISupportInitialize)(this.pictureDashboardConnectionSuccess)).EndInit();
            ((ISupportInitialize)(this.pictureBackupConnectionFailed)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
