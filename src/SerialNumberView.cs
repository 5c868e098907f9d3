/*
 * Shows the serial number read from the data file, formatted by StringUtil.ChangeText. The Up
 * button returns to OtpView.
 */
using System;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Shows the OTP serial number in 4-digit groups.
    /// </summary>
    public class SerialNumberView : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelSerialNumber;
        private MainForm owner;

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.label1 = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(20, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(198, 20);
            this.label1.Text = "OTP 시리얼번호";
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.BackColor = System.Drawing.Color.White;
            this.labelSerialNumber.ForeColor = System.Drawing.Color.Black;
            this.labelSerialNumber.Location = new System.Drawing.Point(20, 70);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new System.Drawing.Size(200, 20);
            this.labelSerialNumber.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // SerialNumberView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelSerialNumber);
            this.Name = "SerialNumberView";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public SerialNumberView(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        /// <summary>
        /// Clears the label so no earlier serial number shows before SetDisplay runs.
        /// </summary>
        public void SetInit()
        {
            labelSerialNumber.Text = "";
        }

        public void SetDisplay()
        {
            // The trimmed serial number is passed with a group size of 4 and the owner's
            // TEXT_BOX_SEARCH_HYPHEN setting.
            labelSerialNumber.Text = welnerex.Util.StringUtil.ChangeText(owner.ReadDataFileSerialNumber().Trim(), 4, owner.TEXT_BOX_SEARCH_HYPHEN);
        }

        public void buttonUp_Click(object sender, EventArgs e)
        {
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }
    }
}
