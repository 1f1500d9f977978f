/*
 * A small message window that shows the message with OK or, for an exit question, with Yes and No.
 * Yes and No report the answer to the ExitApplicationHelper before closing. Error messages get the
 * error title, and all others get the dialog caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Installer_form_application.CustomControls;
using Installer_form_application.Helpers;

namespace Installer_form_application.Repository
{
    /// <summary>
    /// The installer's message box: OK for a message or an error, Yes / No when asking to exit.
    /// </summary>
    public class DialogueBox : Form
    {
        private readonly ExitApplicationHelper exitApplicationHelper;
        private Label labelMessage;
        private ButtonOk buttonOk;
        private ButtonOk buttonYes;
        private ButtonCloseApp buttonNo;

        public DialogueBox(string message, MessageType messageType, ExitApplicationHelper exitApplicationHelper)
        {
            InitializeComponent();
            this.exitApplicationHelper = exitApplicationHelper;
            labelMessage.Text = message;
            Text = messageType == MessageType.Error ? Constants.ErrorMessageTitle : Constants.DialogCaption;
            bool isExit = messageType == MessageType.Exit;
            // OK and No share one position, so exactly one of them is visible.
            buttonYes.Visible = buttonNo.Visible = isExit;
            buttonOk.Visible = !isExit;
            AcceptButton = isExit ? buttonYes : buttonOk;
            // Enter and Esc map to Yes and No for an exit question, and both map to OK otherwise.
            CancelButton = isExit ? (IButtonControl)buttonNo : buttonOk;
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            // When no helper is passed, Yes and No only close the box.
            exitApplicationHelper?.IsExitApplication(true);
            Close();
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            exitApplicationHelper?.IsExitApplication(false);
            Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.buttonOk = new ButtonOk();
            this.buttonYes = new ButtonOk();
            this.buttonNo = new ButtonCloseApp();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelMessage.ForeColor = Color.FromArgb(72, 62, 47);
            this.labelMessage.Location = new Point(20, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(340, 60);
            this.labelMessage.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.BackColor = Color.LightGray;
            this.buttonOk.FlatStyle = FlatStyle.Flat;
            this.buttonOk.Location = new Point(290, 95);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(70, 27);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = false;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonYes
            // 
            this.buttonYes.BackColor = Color.LightGray;
            this.buttonYes.FlatStyle = FlatStyle.Flat;
            this.buttonYes.Location = new Point(210, 95);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new Size(70, 27);
            this.buttonYes.TabIndex = 2;
            this.buttonYes.Text = "Yes";
            this.buttonYes.UseVisualStyleBackColor = false;
            this.buttonYes.Click += new EventHandler(this.buttonYes_Click);
            // 
            // buttonNo
            // 
            this.buttonNo.BackColor = Color.LightGray;
            this.buttonNo.FlatStyle = FlatStyle.Flat;
            this.buttonNo.Location = new Point(290, 95);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Size = new Size(70, 27);
            this.buttonNo.TabIndex = 3;
            this.buttonNo.Text = "No";
            this.buttonNo.UseVisualStyleBackColor = false;
            this.buttonNo.Click += new EventHandler(this.buttonNo_Click);
            // 
            // DialogueBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(380, 140);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogueBox";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
