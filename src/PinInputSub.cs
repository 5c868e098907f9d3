using System;
using System.Text;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Lock password entry at start. A right password opens the OTP screen; the other password
    /// screens derive from this one and go on elsewhere. CheckPassWord holds the rule they share.
    /// </summary>
    public class PinInputSub : UserControl
    {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label label1;
        protected TextBox textBoxPass;
        protected MainForm owner;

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
            this.textBoxPass = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(20, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(198, 60);
            this.label1.Text = "OTP 잠금비밀번호\r\n\r\n4~8자리 잠금비밀번호를 입력하세요.";
            // 
            // textBoxPass
            // 
            this.textBoxPass.ForeColor = System.Drawing.Color.Black;
            this.textBoxPass.Location = new System.Drawing.Point(26, 110);
            this.textBoxPass.MaxLength = 8;
            this.textBoxPass.Name = "textBoxPass";
            this.textBoxPass.PasswordChar = '*';
            this.textBoxPass.Size = new System.Drawing.Size(189, 21);
            this.textBoxPass.TabIndex = 0;
            this.textBoxPass.GotFocus += new System.EventHandler(textBoxPass_GotFocus);
            // 
            // PinInputSub
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxPass);
            this.Name = "PinInputSub";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public PinInputSub(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        public void SetInit()
        {
            textBoxPass.Text = "";
            textBoxPass.Focus();
        }

        public void menuItemOk_Click(object sender, EventArgs e)
        {
            if (CheckPassWord(owner, textBoxPass.Text, owner.menuNum))
            {
                PassWordRight();
            }
        }

        /// <summary>
        /// Opens the screen that follows a right password.
        /// </summary>
        protected virtual void PassWordRight()
        {
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }

        public void buttonUp_Click(object sender, EventArgs e)
        {
            textBoxPass.Text = "";
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }

        /// <summary>
        /// Checks a lock password. Fewer than 4 characters gives a message leading back to
        /// menuNum. A right one (ReadDataFile other than 1) clears failCount and returns true. A
        /// wrong one counts up; at PASSWORD_FAIL_ROUND the key is locked and the message leads to
        /// re-issuance, below it the message leads back to menuNum.
        /// </summary>
        public static bool CheckPassWord(MainForm owner, string pass, MainForm.MenuNum menuNum)
        {
            if (pass == null || pass.Length < 4)
            {
                owner.displayMsg.ShowMsg("4~8자리 잠금비밀번호를 정확히 입력하세요.", menuNum);
                return false;
            }
            if (owner.ReadDataFile(pass) != 1)
            {
                owner.failCount = 0;
                owner.WriteDataFile2();
                return true;
            }
            int count = owner.failCount;
            count++;
            owner.failCount = (byte)count;
            owner.WriteDataFile2();
            string serviceName = Encoding.Default.GetString(owner.serviceName, 0, owner.serviceName.Length).Trim();
            if (count >= MainForm.PASSWORD_FAIL_ROUND)
            {
                string msg = "OTP 잠금비밀번호 " + MainForm.PASSWORD_FAIL_ROUND + "회 오류로 사용하실 수 없는 상태입니다.";
                msg += "가입을 하셨던 " + serviceName;
                msg += "에서 재발급 신청을 하신 후 확인키를 눌러 인증키를 발급 받아 이용하십시오";
                owner.mSerialNumberIssueView.bPassChecked = true;
                owner.displayMsg.ShowMsg(msg, MainForm.MenuNum.SerialNumberIssueView);
            }
            else
            {
                string msg = "잠금비밀번호 " + count + "회 오류입니다.\r\n";
                msg += MainForm.PASSWORD_FAIL_ROUND + "회 오류시 OTP를 사용하실 수 없습니다.";
                owner.displayMsg.ShowMsg(msg, menuNum);
            }
            return false;
        }

        private void textBoxPass_GotFocus(object sender, EventArgs e)
        {
            owner.sip.Enabled = true;
        }
    }
}
