using System;
using System.Drawing;
using System.Windows.Forms;

namespace Installer_form_application.WizardSteps
{
    /// <summary>
    /// The bases for all steps
    /// </summary>
    public class BaseStep : UserControl
    {
        // Events
        public event Action OnClose;
        /// <summary>
        /// Owners subscribe to these to enable or disable the wizard buttons and to move to the
        /// step passed in.
        /// </summary>
        public event Action<bool> CanGoNext;
        public event Action<bool> CanGoBack;
        public event Action<bool> CanClose;
        public event Action<BaseStep> OnNextStep;

        private System.ComponentModel.IContainer components = null;
        private Label lbl_head;
        
        /// <summary>
        /// Validation logic when close button is clicked
        /// </summary>
        public bool IsForcefulClose { get; set; }

        /// <summary>
        /// Flag the Launch check box button
        /// </summary>
        public bool CheckBoxLaunchAppChecked { get; internal set; }

        #region Steps lifecycle

        /// <summary>
        /// Override these to change the buttons. The defaults are Back, Next and Cancel, with no
        /// test-connection button.
        /// </summary>
        public virtual ButtonsTypes.BackBtnType BackBtn => ButtonsTypes.BackBtnType.Back;
        public virtual ButtonsTypes.NextBtnType NextBtn => ButtonsTypes.NextBtnType.Next;
        public virtual ButtonsTypes.CloseBtnType CloseBtn => ButtonsTypes.CloseBtnType.Cancel;
        public virtual ButtonsTypes.TestConnectionBtnType TestConnectionBtn => ButtonsTypes.TestConnectionBtnType.None;
        /// <summary>
        /// Default values in case these methods weren't overidden in subclasses
        /// </summary>
        public BaseStep()
        {
            Name = "BaseStep";

            InitializeComponent();
            // No handler can be attached while the constructor runs, so these calls return without
            // effect.
            SendCanGoNext(true);
            SendCanGoBack(true);
            SendCanClose(true);
        }


        /// <summary>
        /// Called when close button is clicked
        /// </summary>
        protected void SendClose()
        {
            // Copying to a local means an unsubscribe between the null check and the call cannot
            // leave a null delegate.
            var handler = OnClose;
            handler?.Invoke();
        }

        /// <summary>
        /// Sends flag that we can go back or not
        /// to avoid chain
        /// </summary>
        /// <param name="isCan"></param>
        protected void SendCanGoBack(bool isCan)
        {
            var handler = CanGoBack;
            handler?.Invoke(isCan);
        }

        /// <summary>
        /// Next called when Next button is clicked
        /// </summary>
        /// <param name="nextStep"></param>
        protected void SendNextStep(BaseStep nextStep)
        {
            var handler = OnNextStep;
            handler?.Invoke(nextStep);
        }

        /// <summary>
        /// Sends flag that we can go next or not
        /// to avoid chain
        /// </summary>
        /// <param name="isCan"></param>
        protected void SendCanGoNext(bool isCan)
        {
            var handler = CanGoNext;
            handler?.Invoke(isCan);
        }

        /// <summary>
        /// Sends flag that we can go add functionality to close and closed or not
        /// to avoid chain
        /// </summary>
        /// <param name="isCan">true to allow close</param>
        protected void SendCanClose(bool isCan)
        {
            var handler = CanClose;
            handler?.Invoke(isCan);
        }

        /// <summary>
        /// Called when next button clicked
        /// </summary>
        public virtual void NextButtonClicked()
        {
            
        }

        /// <summary>
        /// Called when test connection button clicked
        /// </summary>
        public virtual void TestConnectionsButtonClicked()
        {
            
        }


        /// <summary>
        /// Called when back button clicked
        /// </summary>
        public virtual void BackButtonClicked()
        {
            // Going back re-enables Next. Overrides that skip the base call lose this.
            SendCanGoNext(true);
        }

        /// <summary>
        /// Set Title above Step
        /// </summary>
        public void SetLblHead(string msg)
        {
            lbl_head.Text = msg;
            // Each call replaces the designer's 13pt regular font with a new 9pt bold one.
            lbl_head.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        }
        
        #endregion Steps lifecycle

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
            this.lbl_head = new Label();
            this.SuspendLayout();
            // 
            // lbl_head
            // 
            this.lbl_head.AutoSize = true;
            this.lbl_head.BackColor = Color.Transparent;
            this.lbl_head.Font = new Font("Microsoft Sans Serif", 13F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbl_head.ForeColor = Color.FromArgb(54, 54, 54);
            this.lbl_head.Location = new Point(29, 30);
            this.lbl_head.Margin = new Padding(29, 30, 0, 30);
            this.lbl_head.Name = "lbl_head";
            this.lbl_head.Size = new Size(82, 24);
            this.lbl_head.TabIndex = 0;
            this.lbl_head.Text = "lbl_head";
            // 
            // BaseStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BackgroundImage = global::Installer_form_application.Properties.Resources.wizard_rectangle;
            this.Controls.Add(this.lbl_head);
            this.Name = "BaseStep";
            this.Size = new Size(529, 378);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
