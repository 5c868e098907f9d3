using System;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Yes/no question. Yes opens menuNum (with isPass, the set-password screen that can be
    /// cancelled); No opens the OTP screen.
    /// </summary>
    public class DisplayMsgYesNo : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelMsg;
        private MainForm owner;
        public MainForm.MenuNum menuNum;
        public bool bInit;
        public bool isPass;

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
            this.labelMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelMsg
            // 
            this.labelMsg.ForeColor = System.Drawing.Color.White;
            this.labelMsg.Location = new System.Drawing.Point(20, 20);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(200, 228);
            // 
            // DisplayMsgYesNo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.labelMsg);
            this.Name = "DisplayMsgYesNo";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public DisplayMsgYesNo(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        public void SetMsg(string msg)
        {
            labelMsg.Text = msg;
        }

        public void menuItemYes_Click(object sender, EventArgs e)
        {
            if (isPass)
            {
                owner.mUserPassWordSetView.nIndex = 1;
            }
            owner.menuNum = menuNum;
            owner.ShowHideMainPanel();
        }

        public void menuItemNo_Click(object sender, EventArgs e)
        {
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }
    }
}
