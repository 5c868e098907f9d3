using System;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Asks for the lock password before menuNum is opened.
    /// </summary>
    public class UserPassWordCheckView : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private TextBox textBoxPass;
        private MainForm owner;
        /// <summary>
        /// The screen to open after a right password.
        /// </summary>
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
            this.label1.Text = "OTP 잠금비밀번호 확인\r\n\r\n잠금비밀번호를 입력하세요.";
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
            // UserPassWordCheckView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxPass);
            this.Name = "UserPassWordCheckView";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public UserPassWordCheckView(MainForm owner)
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
            if (PinInputSub.CheckPassWord(owner, textBoxPass.Text, MainForm.MenuNum.UserPassWordCheckView))
            {
                owner.menuNum = menuNum;
                owner.ShowHideMainPanel();
                if (menuNum == MainForm.MenuNum.SerialNumberView)
                {
                    owner.mSerialNumberView.SetDisplay();
                }
            }
        }

        public void buttonUp_Click(object sender, EventArgs e)
        {
            textBoxPass.Text = "";
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }

        private void textBoxPass_GotFocus(object sender, EventArgs e)
        {
            owner.sip.Enabled = true;
        }
    }
}
