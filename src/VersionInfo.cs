/*
 * A UserControl with a caption and a version label that stays empty until DisplayInfo fills it
 * from the FepHeader version constants; buttonUp returns to OtpView.
 */
using System;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Shows the version the program sends to its server.
    /// </summary>
    public class VersionInfo : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelVersion;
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
            this.labelVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(20, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(198, 20);
            this.label1.Text = "OTP S/W 버전정보";
            // 
            // labelVersion
            // 
            this.labelVersion.BackColor = System.Drawing.Color.White;
            this.labelVersion.ForeColor = System.Drawing.Color.Black;
            this.labelVersion.Location = new System.Drawing.Point(20, 70);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(200, 20);
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // VersionInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelVersion);
            this.Name = "VersionInfo";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public VersionInfo(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        public void DisplayInfo()
        {
            // With MAJOR_VERSION 1 and MINOR_VERSION 2 the label reads "Ver 1.2".
            labelVersion.Text = "Ver " + Net.FepHeader.MAJOR_VERSION + "." + Net.FepHeader.MINOR_VERSION;
        }

        public void buttonUp_Click(object sender, EventArgs e)
        {
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }
    }
}
