/*
 * Shared message screen that sets where OK leads. ShowMsg switches the owner's panel to this
 * screen, shows the text and records the destination in menuNum. menuItemOk_Click reads menuNum: 0
 * exits the application, and InitTerminalView resets the data file, marks issuance as not created
 * and goes to SerialNumberIssueView. Any other value opens that screen directly.
 */
using System;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Message screen. OK leads to menuNum: 0 ends the program, InitTerminalView discards the key
    /// and issues a new one, any other value opens that screen.
    /// </summary>
    public class DisplayMsg : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelMsg;
        protected MainForm owner;
        public MainForm.MenuNum menuNum;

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
            // DisplayMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.labelMsg);
            this.Name = "DisplayMsg";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public DisplayMsg(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        public void SetMsg(string msg)
        {
            labelMsg.Text = msg;
        }

        /// <summary>
        /// Shows msg on this screen; OK then leads to menuNum.
        /// </summary>
        public void ShowMsg(string msg, MainForm.MenuNum menuNum)
        {
            // The owner's menu state is set before ShowHideMainPanel, which switches to this
            // screen.
            owner.menuNum = MainForm.MenuNum.DisplayMsg;
            owner.ShowHideMainPanel();
            SetMsg(msg);
            // The destination stored here is read later by the OK handler, not used right away.
            this.menuNum = menuNum;
        }

        public void menuItemOk_Click(object sender, EventArgs e)
        {
            if (menuNum == 0)
            {
                owner.sip.Enabled = false;
                Application.Exit();
                return;
            }
            // 인증키 폐기 후 재발급
            if (menuNum == MainForm.MenuNum.InitTerminalView)
            {
                // Resetting the file, setting the flag and writing it run before the redirect, so
                // the issuance screen starts from a cleared state.
                owner.ReSetDataFile();
                owner.otpIssueCreated = owner.OTP_ISSUE_CREATED_N;
                owner.WriteDataFileIssueCreated(owner.otpIssueCreated);
                menuNum = MainForm.MenuNum.SerialNumberIssueView;
            }
            owner.menuNum = menuNum;
            owner.ShowHideMainPanel();
        }
    }
}
