/*
 * Both masked boxes take at most 8 characters, and SetInit empties them and puts the cursor in the
 * first one. OK and Yes both run SavePassWord. On a short or mismatched entry it shows a message
 * and comes back to this screen; on success it hands the password bytes to the owner, writes the
 * data file and the issue state, and goes on to OtpView. No empties the boxes and returns to
 * OtpView.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Sets the lock password: the data file is encrypted again under it. nIndex 2 is the
    /// required setting after issuance (OK/Exit); any other value can be cancelled (OK/Cancel).
    /// </summary>
    public class UserPassWordSetView : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private TextBox textBoxNew;
        private TextBox textBoxAgain;
        private MainForm owner;
        public int nIndex;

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
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxNew = new System.Windows.Forms.TextBox();
            this.textBoxAgain = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(20, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(198, 60);
            this.label1.Text = "OTP 잠금비밀번호 설정\r\n\r\n새 잠금비밀번호(4~8자리)";
            // 
            // textBoxNew
            // 
            this.textBoxNew.ForeColor = System.Drawing.Color.Black;
            this.textBoxNew.Location = new System.Drawing.Point(26, 95);
            this.textBoxNew.MaxLength = 8;
            this.textBoxNew.Name = "textBoxNew";
            this.textBoxNew.PasswordChar = '*';
            this.textBoxNew.Size = new System.Drawing.Size(189, 21);
            this.textBoxNew.TabIndex = 0;
            this.textBoxNew.GotFocus += new System.EventHandler(textBox_GotFocus);
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(20, 130);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(198, 20);
            this.label2.Text = "잠금비밀번호 확인";
            // 
            // textBoxAgain
            // 
            this.textBoxAgain.ForeColor = System.Drawing.Color.Black;
            this.textBoxAgain.Location = new System.Drawing.Point(26, 155);
            this.textBoxAgain.MaxLength = 8;
            this.textBoxAgain.Name = "textBoxAgain";
            this.textBoxAgain.PasswordChar = '*';
            this.textBoxAgain.Size = new System.Drawing.Size(189, 21);
            this.textBoxAgain.TabIndex = 1;
            this.textBoxAgain.GotFocus += new System.EventHandler(textBox_GotFocus);
            // 
            // UserPassWordSetView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxNew);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxAgain);
            this.Name = "UserPassWordSetView";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public UserPassWordSetView(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        /// <summary>
        /// Clears leftovers from an earlier visit so a new entry starts blank.
        /// </summary>
        public void SetInit()
        {
            textBoxNew.Text = "";
            textBoxAgain.Text = "";
            textBoxNew.Focus();
        }

        public void menuItemOk_Click(object sender, EventArgs e)
        {
            SavePassWord();
        }

        public void menuItemYes_Click(object sender, EventArgs e)
        {
            SavePassWord();
        }

        public void menuItemNo_Click(object sender, EventArgs e)
        {
            // Clearing before leaving keeps the typed password out of the boxes for the next
            // visit.
            SetInit();
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }

        /// <summary>
        /// Both entries must match and hold 4 to 8 characters; then the data file is written
        /// under the new password and the issue state becomes A.
        /// </summary>
        private void SavePassWord()
        {
            string pass = textBoxNew.Text;
            string again = textBoxAgain.Text;
            // Only the lower bound is checked here; the upper bound of 8 comes from MaxLength on
            // both boxes, so "123" is refused while "12345" entered twice passes.
            if (pass.Length < 4)
            {
                owner.displayMsg.ShowMsg("4~8자리 잠금비밀번호를 정확히 입력하세요.", MainForm.MenuNum.UserPassWordSetView);
                return;
            }
            if (!pass.Equals(again))
            {
                owner.displayMsg.ShowMsg("입력하신 두 잠금비밀번호가 일치하지 않습니다.", MainForm.MenuNum.UserPassWordSetView);
                return;
            }
            // pinNumber is replaced before WriteDataFile and the issue-state write run, in that
            // order.
            owner.pinNumber = Encoding.Default.GetBytes(pass);
            owner.WriteDataFile();
            owner.otpIssueCreated = owner.OTP_ISSUE_CREATED_A;
            owner.WriteDataFileIssueCreated(owner.otpIssueCreated);
            owner.displayMsg.ShowMsg("OTP 잠금비밀번호가 설정되었습니다.", MainForm.MenuNum.OtpView);
        }

        private void textBox_GotFocus(object sender, EventArgs e)
        {
            // Focusing either box switches on the owner's sip panel.
            owner.sip.Enabled = true;
        }
    }
}
