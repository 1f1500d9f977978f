/*
 * A fixed-size window that shows the license agreement as read-only rich text, with an OK button
 * that only closes it. The constructor builds the controls first, then loads the RTF from the
 * application resources. If that throws, the message is logged and a fallback notice replaces the
 * agreement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Installer_form_application.CustomControls;
using TracerX;

namespace Installer_form_application
{
    /// <summary>
    /// Shows the MELRETRO Software License Agreement.
    /// </summary>
    public class EnduserLicenseAgreement : Form
    {
        private static readonly Logger Log = Logger.GetLogger("EnduserLicenseAgreement");
        private RichTextBox richTextBoxLicense;
        private ButtonOk buttonOk;

        public EnduserLicenseAgreement()
        {
            InitializeComponent();
            try
            {
                richTextBoxLicense.Rtf = Properties.Resources.Melretro___Software_License_Agreement;
            }
            catch (Exception ex)
            {
                Log.Error("EnduserLicenseAgreement : Exception : " + ex.Message);
                // This sets Text, not Rtf, so the fallback shows as plain text.
                richTextBoxLicense.Text = Constants.FailedLisenceAgreement;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.richTextBoxLicense = new RichTextBox();
            this.buttonOk = new ButtonOk();
            this.SuspendLayout();
            // 
            // richTextBoxLicense
            // 
            this.richTextBoxLicense.BackColor = Color.White;
            this.richTextBoxLicense.Location = new Point(12, 12);
            this.richTextBoxLicense.Name = "richTextBoxLicense";
            this.richTextBoxLicense.ReadOnly = true;
            this.richTextBoxLicense.Size = new Size(560, 400);
            this.richTextBoxLicense.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.BackColor = Color.LightGray;
            this.buttonOk.FlatStyle = FlatStyle.Flat;
            this.buttonOk.Location = new Point(497, 422);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 27);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = false;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // EnduserLicenseAgreement
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(584, 461);
            this.Controls.Add(this.richTextBoxLicense);
            this.Controls.Add(this.buttonOk);
            this.Icon = Properties.Resources.SQLsafe;
            this.Name = "EnduserLicenseAgreement";
            this.Text = "End User License Agreement";
            this.ResumeLayout(false);
        }
    }
}
