/*
 * Resets the OTP error count held on the server. When bMenu is false, the user must re-enter the
 * lock password. A wrong password raises owner.failCount, saves it through WriteDataFile2 and
 * shows a warning. A correct one resets the count and calls InitErrorCnt, which sends a Fep452O
 * request through Net.FepIO.SendReceive and reports a connection failure, a server error or
 * success. Each OK outcome sets owner.menuNum, calls owner.ShowHideMainPanel and gives the text to
 * owner.displayMsg.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace welnerex
{
    public class InitErrorCountView : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label2;
        private TextBox textBoxPass;
        private System.Windows.Forms.Label label4;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private MainForm owner;
        /// <summary>
        /// The caller sets this flag, and SetInit and menuItemOk_Click both branch on it. False
        /// means the password is shown and checked. True hides the password box and sends the reset
        /// with an empty password.
        /// </summary>
        public bool bMenu;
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

        /// <summary>
        /// Builds a fixed 240x268 layout: two banners docked at the top, one docked at the bottom,
        /// and the password box (y 140) overlapping pictureBox3 (y 133 to 158). textBoxPass is
        /// added to Controls before pictureBox3, which puts the box in front of that picture.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitErrorCountView));
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPass = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pictureBox2
            // 
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(0, 39);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(240, 24);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(240, 39);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(20, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(198, 78);
            this.label2.Text = "오류횟수 초기화\r\n\r\n회원사 사이트에서 OTP번호를 잘못입력한 횟수를 초기화합니다.";
            // 
            // textBoxPass
            // 
            this.textBoxPass.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxPass.ForeColor = System.Drawing.Color.Black;
            this.textBoxPass.Location = new System.Drawing.Point(26, 140);
            this.textBoxPass.Name = "textBoxPass";
            this.textBoxPass.PasswordChar = '*';
            this.textBoxPass.Size = new System.Drawing.Size(189, 21);
            this.textBoxPass.TabIndex = 6;
            this.textBoxPass.GotFocus += new System.EventHandler(textBoxPass_GotFocus);
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(20, 168);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(198, 73);
            this.label4.Text = "보안을 위해 다시 한번 비밀번호를 입력하세요.\r\n인증오류횟수를 초기화하시겠습니까?";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(0, 133);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(240, 25);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(0, 244);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(240, 24);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // InitErrorCountView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxPass);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Name = "InitErrorCountView";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public InitErrorCountView(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        /// <summary>
        /// In password mode this clears any earlier entry and focuses the box, which also fires
        /// textBoxPass_GotFocus.
        /// </summary>
        public void SetInit()
        {
            if (!bMenu)
            {
                label4.Show();
                pictureBox3.Show();

                textBoxPass.Show();
                textBoxPass.Text = "";
                textBoxPass.Focus();
            }
            else
            {
                label4.Hide();
                pictureBox3.Hide();
                textBoxPass.Hide();
            }
        }

        public void buttonUp_Click(object sender, EventArgs e)
        {
            textBoxPass.Text = "";
            this.pictureBox1.Focus();
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }

        public void menuItemOk_Click(object sender, EventArgs e)
        {
            if (!bMenu)
            {
                // Only a minimum of four characters is checked here. Anything shorter, including
                // an empty box, shows the message with InitErrorCountView recorded on the message
                // view, and failCount is left unchanged.
                if (textBoxPass.Text == null || textBoxPass.Text.Length < 4)
                {
                    this.textBoxPass.Text = "";
                    this.pictureBox1.Focus();
                    string msg = "4~8자리 잠금비밀번호를 정확히 입력하세요.";
                    owner.menuNum = MainForm.MenuNum.DisplayMsg;
                    owner.ShowHideMainPanel();
                    owner.displayMsg.SetMsg(msg);
                    owner.displayMsg.menuNum = MainForm.MenuNum.InitErrorCountView;
                    return;
                }
                // A nonzero result from ReadDataFile takes the mismatch path, and zero takes the
                // match path.
                int err = owner.ReadDataFile(textBoxPass.Text);
                if (err != 0)
                {		// 비번불일치
                    this.textBoxPass.Text = "";
                    this.pictureBox1.Focus();
                    int count = owner.failCount;
                    count++;
                    owner.failCount = (byte)count;
                    owner.menuNum = MainForm.MenuNum.DisplayMsg;
                    owner.ShowHideMainPanel();
                    string msg = "비밀번호 ";
                    msg += count.ToString();
                    // The updated count picks the message. A stored failCount of 1 becomes 2 and
                    // gets the warning naming owner.serviceName, with InitErrorCountView recorded.
                    // A stored 2 becomes 3 and gets the key-discard text, with InitTerminalView
                    // recorded instead.
                    if (count < 3)
                    {
                        msg += "회 오류입니다.\r\n3회 오류시 OTP 인증키를 사용할 수 없습니다. ";
                        msg += "\r\nOTP인증키 재발급은 ";
                        msg += System.Text.Encoding.Default.GetString(owner.serviceName, 0, owner.serviceName.Length).Trim();
                        msg += "에서 하실 수 있습니다."; 
                        owner.displayMsg.menuNum = MainForm.MenuNum.InitErrorCountView;
                    }
                    else
                    {
                        msg += "회 오류입니다.\r\n보안을 위해 인증키가 폐기되오니 ";
                        msg += System.Text.Encoding.Default.GetString(owner.serviceName, 0, owner.serviceName.Length).Trim();
                        msg += "에서 재발급 또는 해지 후 재가입하시어 이용바랍니다.";
                        owner.displayMsg.menuNum = MainForm.MenuNum.InitTerminalView;
                    }
                    owner.pinNumber = Encoding.Default.GetBytes(textBoxPass.Text);
                    owner.WriteDataFile2();
                    owner.displayMsg.SetMsg(msg);
                    return;
                }
                else
                {		// 비번일치
                    this.pictureBox1.Focus();
                    // The count is reset and saved before the server request, so it stays zero
                    // even if InitErrorCnt then reports a failure.
                    owner.failCount = 0;
                    owner.WriteDataFile2();

                    Cursor.Current = Cursors.WaitCursor;
                    InitErrorCnt(textBoxPass.Text);
                    owner.ShowHideMainPanel();
                    return;
                }
            }
            else
            {
                Cursor.Current = Cursors.WaitCursor;
                InitErrorCnt("");
                owner.ShowHideMainPanel();
            }
        }

        /// <summary>
        /// The request carries the stored OTP ID, owner.userHash decoded with the default encoding
        /// as SharedKey, and a one-time password computed from owner.oidValue and owner.seedValue.
        /// Each of the three exits restores the default cursor and shows a message. Only success
        /// records OtpView on the message view.
        /// </summary>
        public void InitErrorCnt(string passWord)
        {
            this.textBoxPass.Text = "";
            this.pictureBox1.Focus();
            Net.Fep452O fep452o = new Net.Fep452O();
            Net.Fep452I fep452i = new Net.Fep452I();
            string str;
            str = owner.ReadDataFileOTPID();
            // Replace drops every space, including inner ones, and Trim then strips any remaining
            // edge whitespace; "12 34 " becomes "1234".
            str = str.Replace(" ", "");
            fep452o.OtpId = str.Trim();

            fep452o.SharedKey = System.Text.Encoding.Default.GetString(owner.userHash, 0, owner.userHash.Length);

            int pass = Util.OtpCore.GetPassword(owner.oidValue, owner.seedValue, owner.seedValue.Length);
            fep452o.Otp = pass.ToString();
            byte[] tmp = fep452o.GetBytes();
            tmp = Net.FepIO.SendReceive(tmp, 0, tmp.Length);
            if (tmp != null)
            {
                // The request's CipherKey is given to the response object before SetBytes parses
                // the reply bytes.
                fep452i.CipherKey = fep452o.CipherKey;
                fep452i.SetBytes(tmp, 0, tmp.Length);
            }
            else
            {
                Cursor.Current = Cursors.Default;
                owner.menuNum = MainForm.MenuNum.DisplayMsg;
                owner.ShowHideMainPanel();
                string msg = "U-OTP+ 서버에 연결할 수 없습니다.";
                owner.displayMsg.menuNum = MainForm.MenuNum.InitErrorCountView;
                owner.displayMsg.SetMsg(msg);
                return;
            }
            // A parsed reply can still carry a server error, in which case its code and message
            // are shown together.
            if (fep452i.IsError())
            {
                Cursor.Current = Cursors.Default;
                owner.menuNum = MainForm.MenuNum.DisplayMsg;
                owner.ShowHideMainPanel();
                string msg = "응답코드: " + fep452i.ErrorCode + "\n" + fep452i.ErrorMesg;
                owner.displayMsg.menuNum = MainForm.MenuNum.InitErrorCountView;
                owner.displayMsg.SetMsg(msg);
                return;
            }
            Cursor.Current = Cursors.Default;
            owner.menuNum = MainForm.MenuNum.DisplayMsg;
            owner.ShowHideMainPanel();
            owner.displayMsg.SetMsg("U-OTP+ 오류횟수가  초기화되었습니다.");
            owner.displayMsg.menuNum = MainForm.MenuNum.OtpView;
        }

        /// <summary>
        /// Whenever the password box gains focus, including through SetInit, owner.sip.Enabled is
        /// set to true.
        /// </summary>
        private void textBoxPass_GotFocus(object sender, EventArgs e)
        {
            owner.sip.Enabled = true;
        }

    }
}
