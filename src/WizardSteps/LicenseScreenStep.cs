/*
 * Shows the existing license keys and monitored-instance counts from a LicenseData instance, then
 * checks the comma-separated new keys the user types before the wizard moves on. Load fills the
 * labels and the tooltip. NextButtonClicked validates each key, rejects any key that is already
 * registered, adds up the instance limits of newer-version tokens and compares the total with the
 * required count held in label4's text. Accepted keys go to properties.SQLsafeOptions.newLicenses
 * and the wizard moves to a ServiceAccountStep; Back clears that list. The required count is
 * computed at load and read back from the label, so Load must run before Next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Installer_form_application.CustomControls;
using Installer_form_application.Common;
using Melretro.SQLsafe.Shared.Licensing;
using Melretro.SQLsafe.Shared;

namespace Installer_form_application.WizardSteps
{
    public class LicenseScreenStep : BaseStep
    {
        /// <summary>
        /// Supplied by the caller; read at load for the labels and again on Next to spot keys that
        /// are already registered.
        /// </summary>
        private LicenseData licenseData;
        private IContainer components;
        private Label label1;
        private Label label4;
        private Label label3;
        private Label label2;
        private TextBox textBoxIDSQLSafeDBName;
        private Label labelSqlsafeInstance;
        private Label labelSQLsafe;
        private Label labelDBName;
        private Label labelIDInstance;
        private Label labelID;
        private Label label5;
        private ToolTip toolTip1;
        /// <summary>
        /// Builds a fresh ServiceAccountStep on every read; it is read only once, after all checks
        /// pass.
        /// </summary>
        private BaseStep _nextStep
        {
            get
            {
                return new ServiceAccountStep();
            }
        }
        private static readonly TracerX.Logger Log = TracerX.Logger.GetLogger("LicenseScreen");
        public LicenseScreenStep(LicenseData licenseData)
        {
            InitializeComponent();
            this.Name = "LicenseScreenStep";
            this.Text = Installer_form_application.Constants.SQLsafeSetup;
            this.licenseData = licenseData;
        }

        private void LicenseScreenStep_Load(object sender, EventArgs e)
        {
            SetLblHead("License Details");
            // The required count is monitored minus combined limit: a limit of 10 with 12
            // monitored gives 2, and a limit of 10 with 7 monitored gives -3.
            label4.Text =Convert.ToString( -(licenseData.combinedLicensesLimit - licenseData.monitordInstances));
            label2.Text =Convert.ToString(licenseData.monitordInstances);

            // Displays the first license key on the Installer UI.
            // On hover, the license keys will populate a tool tip showing them all.
            if (licenseData.currentLicenses.Count > 0)
            {
                label5.Text += licenseData.currentLicenses[0];
            }
            if (licenseData.currentLicenses.Count > 1)
            {
                label5.Text += "...";
            }
            // Joins all keys with ",\n" so each key sits on its own tooltip line; with no keys the
            // string stays null when it is passed to SetToolTip.
            string licenseKey = null;
            for (int i = 0; i < licenseData.currentLicenses.Count; i++)
            {
                licenseKey += licenseData.currentLicenses[i];
                if (i < licenseData.currentLicenses.Count - 1)
                {
                    licenseKey += ",\n";
                }
            }
            toolTip1.SetToolTip(label5, licenseKey);

            // The label1 notice appears only when the repository is not yet on the centralized
            // licensing model.
            if (!properties.SQLsafeOptions.Repository.isCentralizedLicensingModel)
            {
                label1.Visible = true;
            }
        }

        public override void NextButtonClicked()
        {


            // An empty box is rejected in the final else; text made only of spaces still goes on
            // to key validation.
            if (!string.IsNullOrEmpty(textBoxIDSQLSafeDBName.Text))
            {
                // The pieces are not trimmed, so "A, B" passes " B", with its leading space, to
                // validation and to the duplicate check.
                var splittedLicenses = textBoxIDSQLSafeDBName.Text.Split(',');
                string ErrorMsg = null;
                // Stops at the first key the helper reports an error for; ErrorMsg stays null only
                // if every key passed.
                foreach (var license in splittedLicenses)
                {
                    ErrorMsg = LicenseHelper.ValidateCentralizedLicenseKey(license, properties.SQLsafeOptions.Repository.InstanceName);
                    if (ErrorMsg != null)
                        break;
                }





                if (ErrorMsg == null)
                {
                    Log.Info("\nLicenses entered by user : " + string.Join(",", splittedLicenses));
                    bool isExisting = false; int validNewLicenses = 0;

                    // After the assignment, currLicense refers to licenseData.currentLicenses
                    // itself.
                    List<string> currLicense = new List<string>();
                    currLicense = licenseData.currentLicenses;

                    foreach (string license in splittedLicenses)
                    {
                        // One already registered key rejects the whole entry, and the keys after
                        // it are not added up.
                        if (currLicense.Contains(license))
                        {
                            isExisting = true;
                            break;
                        }
                        SqlSafeLicenseToken tmp;

                        tmp = SqlSafeLicenseToken.GetToken(license, properties.SQLsafeOptions.Repository.InstanceName);
                        // Only tokens newer than SQLsafeVersion.Aphrodite add their Limit1 to the
                        // total; older tokens add nothing. For example, two new tokens with limits
                        // 5 and 3 give 8.
                        if (tmp.Version > SQLsafeVersion.Aphrodite)
                            validNewLicenses += tmp.Limit1;

                        
                    }

                    if (!isExisting)
                    {
                        // The required count is parsed back from label4: a total of 8 against 2
                        // required passes, and any total passes a negative requirement.
                        if (validNewLicenses >= Convert.ToInt16(label4.Text))
                        {
                            Log.Info(string.Format("\nNumber of instances allowed under new licenses entered by user are : {0} and number of instances that need license are {1}", validNewLicenses, Convert.ToInt16(label4.Text)));
                            // Stores every entered piece, including older-version tokens that
                            // added nothing to the total.
                            properties.SQLsafeOptions.newLicenses = splittedLicenses.ToList();
                            

                        }
                        else
                        {
                            Log.Error("\nThe number of currently monitored servers is greater than the number allowed by the specified key(s).");
                            MessageBox.Show("The number of currently monitored servers is greater than the number allowed by the specified key(s).", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    else
                    {
                        Log.Error("\nCannot enter already registered license keys.");
                        MessageBox.Show("Cannot enter already registered license keys.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                }
                else
                {
                    Log.Error("\n" + ErrorMsg);
                    MessageBox.Show(ErrorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                
            }
            else
            {
                Log.Error("\nThe licenses text box cannot be left empty.");
                MessageBox.Show("The licenses text box cannot be left empty.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Reached only when all checks pass, because each failure branch returns first.
            SendNextStep(_nextStep);

        }
        public override void BackButtonClicked()
        {
            // Discards keys stored by an earlier successful Next before returning to the previous
            // step.
            properties.SQLsafeOptions.newLicenses.Clear();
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

        /// <summary>
        /// The label2 and label4 placeholders are overwritten at load, and label5 starts empty so
        /// the first key can be appended to it; the tooltip is owned by components, so Dispose
        /// frees it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.label1 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.textBoxIDSQLSafeDBName = new TextBox();
            this.labelSqlsafeInstance = new Label();
            this.labelSQLsafe = new Label();
            this.labelDBName = new Label();
            this.labelIDInstance = new Label();
            this.labelID = new Label();
            this.label5 = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(30, 201);
            this.label1.Name = "label1";
            this.label1.Size = new Size(330, 13);
            this.label1.TabIndex = 85;
            this.label1.Text = "To use sql safe 8.3, you will be shifted to centralized licensing model.";
            this.label1.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = Color.Transparent;
            this.label4.Location = new Point(200, 173);
            this.label4.Name = "label4";
            this.label4.Size = new Size(35, 13);
            this.label4.TabIndex = 84;
            this.label4.Text = "label4";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = Color.Transparent;
            this.label3.Location = new Point(30, 173);
            this.label3.Name = "label3";
            this.label3.Size = new Size(150, 13);
            this.label3.TabIndex = 83;
            this.label3.Text = "Number of Licenses Required:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(200, 151);
            this.label2.Name = "label2";
            this.label2.Size = new Size(35, 13);
            this.label2.TabIndex = 82;
            this.label2.Text = "label2";
            // 
            // textBoxIDSQLSafeDBName
            // 
            this.textBoxIDSQLSafeDBName.Location = new Point(32, 276);
            this.textBoxIDSQLSafeDBName.Margin = new Padding(3, 3, 80, 3);
            this.textBoxIDSQLSafeDBName.Name = "textBoxIDSQLSafeDBName";
            this.textBoxIDSQLSafeDBName.Size = new Size(417, 20);
            this.textBoxIDSQLSafeDBName.TabIndex = 76;
            // 
            // labelSqlsafeInstance
            // 
            this.labelSqlsafeInstance.AutoSize = true;
            this.labelSqlsafeInstance.BackColor = Color.Transparent;
            this.labelSqlsafeInstance.Location = new Point(29, 260);
            this.labelSqlsafeInstance.Name = "labelSqlsafeInstance";
            this.labelSqlsafeInstance.Size = new Size(236, 13);
            this.labelSqlsafeInstance.TabIndex = 81;
            this.labelSqlsafeInstance.Text = "(Enter mutiple license keys seperated by comma)";
            // 
            // labelSQLsafe
            // 
            this.labelSQLsafe.AutoSize = true;
            this.labelSQLsafe.BackColor = Color.Transparent;
            this.labelSQLsafe.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelSQLsafe.Location = new Point(30, 236);
            this.labelSQLsafe.Name = "labelSQLsafe";
            this.labelSQLsafe.Size = new Size(157, 13);
            this.labelSQLsafe.TabIndex = 80;
            this.labelSQLsafe.Text = "Enter New License Key(s):";
            // 
            // labelDBName
            // 
            this.labelDBName.AutoSize = true;
            this.labelDBName.BackColor = Color.Transparent;
            this.labelDBName.Location = new Point(30, 151);
            this.labelDBName.Name = "labelDBName";
            this.labelDBName.Size = new Size(158, 13);
            this.labelDBName.TabIndex = 79;
            this.labelDBName.Text = "Number of Instances Monitored:";
            // 
            // labelIDInstance
            // 
            this.labelIDInstance.AutoSize = true;
            this.labelIDInstance.BackColor = Color.Transparent;
            this.labelIDInstance.Location = new Point(30, 125);
            this.labelIDInstance.Name = "labelIDInstance";
            this.labelIDInstance.Size = new Size(79, 13);
            this.labelIDInstance.TabIndex = 78;
            this.labelIDInstance.Text = "License Key(s):";
            // 
            // labelID
            // 
            this.labelID.AutoSize = true;
            this.labelID.BackColor = Color.Transparent;
            this.labelID.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelID.Location = new Point(30, 99);
            this.labelID.Name = "labelID";
            this.labelID.Size = new Size(172, 13);
            this.labelID.TabIndex = 77;
            this.labelID.Text = "Existing Licenses Information\r\n";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = Color.Transparent;
            this.label5.Location = new Point(115, 125);
            this.label5.Name = "label5";
            this.label5.Size = new Size(35, 13);
            this.label5.TabIndex = 87;
            this.label5.Text = "";
            // 
            // LicenseScreenStep
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxIDSQLSafeDBName);
            this.Controls.Add(this.labelSqlsafeInstance);
            this.Controls.Add(this.labelSQLsafe);
            this.Controls.Add(this.labelDBName);
            this.Controls.Add(this.labelIDInstance);
            this.Controls.Add(this.labelID);
            this.Name = "LicenseScreenStep";
            this.Load += new EventHandler(this.LicenseScreenStep_Load);
            this.Controls.SetChildIndex(this.labelID, 0);
            this.Controls.SetChildIndex(this.labelIDInstance, 0);
            this.Controls.SetChildIndex(this.labelDBName, 0);
            this.Controls.SetChildIndex(this.labelSQLsafe, 0);
            this.Controls.SetChildIndex(this.labelSqlsafeInstance, 0);
            this.Controls.SetChildIndex(this.textBoxIDSQLSafeDBName, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
