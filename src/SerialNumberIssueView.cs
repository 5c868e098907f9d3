/*
 * Requests a U-OTP+ serial number from the server and shows it in a screen owned by MainForm.
 * SerialNumberIssue sends a Fep451O request keyed by a SHA2 hex digest of a time string through
 * FepIO. On success it stores the serial number, OTP id, seed and related values in the owner's
 * fields and data files. The OK handler then records the issue state and opens a yes/no prompt
 * that leads to password setup; errors switch to a message view.
 */
namespace welnerex
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using welnerex.Net;
    using welnerex.Util;

    public class SerialNumberIssueView : UserControl
    {
        private MainForm owner;
        public bool bPassChecked;
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private Label label4;
        private PictureBox pictureBox1;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private Label label_SerialNumber;
        /// <summary>
        /// Shown in label_SerialNumber until a serial number is issued; menuItemOk_Click compares
        /// against it to tell whether issuing has finished.
        /// </summary>
        public string TEXT_BOX_DEFAULT_MESSAGE = "미발급 상태입니다.";

        public SerialNumberIssueView(MainForm owner)
        {
            this.InitializeComponent();
            this.owner = owner;
            // When bPassChecked is set, label2 tells the user to request reissue at the subscribed
            // service first; otherwise label2 collapses to zero height.
            if (this.bPassChecked)
            {
                this.label2.Text = ("U-OTP+잠금비밀번호 오류로 사용하실 수 없는 경우에는 가입을 하셨던" + owner.serviceName + "에서 재발급 신청을 먼저 하십시오.");
                this.label2.Height = 100;
            }
            else
            {
                this.label2.Height = 0;
            }
            this.label_SerialNumber.Text = this.TEXT_BOX_DEFAULT_MESSAGE;
        }

        public void SetInit()
        {
            this.label_SerialNumber.Text = this.TEXT_BOX_DEFAULT_MESSAGE;
        }

        public void menuItemOk_Click(object sender, EventArgs e)
        {
            // Nothing happens while the label still shows the default text.
            if (!this.label_SerialNumber.Text.Equals(this.TEXT_BOX_DEFAULT_MESSAGE))
            {
                // The issue state becomes OTP_ISSUE_CREATED_S and is written to the data file
                // before the prompt appears.
                this.owner.otpIssueCreated = this.owner.OTP_ISSUE_CREATED_S;
                this.owner.WriteDataFileIssueCreated(this.owner.otpIssueCreated);
                string statement = "";
                statement = statement + "U-OTP+ 시리얼번호가 발급되었습니다.\n\n";
                statement = statement + "U-OTP+프로그램을 고객님만이 이용하실 수 있게 보호하기 위해서는 U-OTP+잠금비밀번호를 설정하셔야 합니다.\n\n";
                statement = statement + "U-OTP+잠금비밀번호를 설정하시겠습니까?";
                this.owner.menuNum = MainForm.MenuNum.DisplayMsgYesNo;
                // The yes/no dialog is told to go on to UserPassWordSetView; ShowHideMainPanel
                // runs last, after the dialog has its message and settings.
                this.owner.displayMsgYesNo.menuNum = MainForm.MenuNum.UserPassWordSetView;
                this.owner.displayMsgYesNo.SetMsg(statement);
                this.owner.displayMsgYesNo.bInit = false;
                this.owner.displayMsgYesNo.isPass = true;
                this.owner.ShowHideMainPanel();
            }
        }

        public void SerialNumberIssue()
        {
            Fep451O fep451o = new Fep451O();
            Fep451I fep451i = new Fep451I();
            // The request carries a fresh OTP id from the owner, and one shared key goes into the
            // request, serializes it and later parses the reply.
            string strOid = this.owner.createOTPID();
            fep451o.OtpId = strOid;
            string time = StringUtil.GetTimeSharedKey();
            string sharedKey = this.CreateSharedKey(time);
            fep451o.SharedKey = sharedKey;
            byte[] sdata = fep451o.GetBytes(sharedKey);
            sdata = FepIO.SendReceive(sdata, 0, sdata.Length);
            // A null reply is treated as a connection failure: the label is cleared and the
            // message view says the server is unreachable and the program will close.
            if (sdata != null)
            {
                fep451i.SetBytes(sdata, 0, sdata.Length, sharedKey);
            }
            else
            {
                this.label_SerialNumber.Text = "";
                Cursor.Current = Cursors.Default;
                string statement = "U-OTP+ 서버에 연결할 수 없습니다.\r\nU-OTP+ 프로그램을 종료합니다.";
                this.owner.menuNum = MainForm.MenuNum.DisplayMsg;
                this.owner.ShowHideMainPanel();
                this.owner.displayMsg.menuNum = 0;
                this.owner.displayMsg.SetMsg(statement);
                return;
            }
            // A server error shows its response code and message in the message view.
            if (fep451i.IsError())
            {
                this.label_SerialNumber.Text = "";
                Cursor.Current = Cursors.Default;
                this.owner.menuNum = MainForm.MenuNum.DisplayMsg;
                this.owner.ShowHideMainPanel();
                string statement = "응답코드: " + fep451i.ErrorCode + "\n" + fep451i.ErrorMesg;
                this.owner.displayMsg.menuNum = 0;
                this.owner.displayMsg.SetMsg(statement);
            }
            else
            {
                // On success the trimmed serial and OTP id get their own data files, OtpKey is
                // hex-decoded into seedValue, the fail count resets and the state becomes
                // OTP_ISSUE_CREATED_C before all files are written.
                string otpSerialNumber = fep451i.OtpSerialNumber.Trim();
                this.owner.WriteDataFileSerialNumber(otpSerialNumber);
                strOid = fep451i.OtpId.ToString().Trim();
                this.owner.WriteDataFileOTPID(strOid);
                this.owner.oidValue = fep451i.OtpId;
                this.owner.seedValue = StringUtil.HexToBytes(fep451i.OtpKey);
                this.owner.serviceName = Encoding.Default.GetBytes(fep451i.IssueInfo);
                this.owner.userHash = Encoding.Default.GetBytes(fep451i.UserHash);
                fep451o.SharedKey = fep451i.UserHash;
                this.owner.failCount = 0;
                this.owner.otpIssueCreated = this.owner.OTP_ISSUE_CREATED_C;
                this.owner.WriteDataFile();
                this.owner.WriteDataFile2();
                this.owner.WriteDataFileIssueCreated(this.owner.otpIssueCreated);
                this.owner.timeSetting.SetTime(false);
                // The serial is formatted by StringUtil.ChangeText with 4 and the owner's hyphen
                // text.
                this.label_SerialNumber.Text = StringUtil.ChangeText(otpSerialNumber, 4, this.owner.TEXT_BOX_SEARCH_HYPHEN);
            }
        }

        /// <summary>
        /// Encodes the input with the system default code page, hashes it through the native SHA2
        /// wrapper, and copies the hex digest out as a BSTR before destroying the context handle.
        /// </summary>
        public string CreateSharedKey(string _sharedKey)
        {
            byte[] bytes = Encoding.Default.GetBytes(_sharedKey);
            int hCtx = SHA2.CreateSHA2();
            IntPtr ptr = SHA2.SHA2_DigestToHexString(hCtx, bytes, bytes.Length);
            string hexDigest = Marshal.PtrToStringBSTR(ptr);
            SHA2.DestroySHA2(hCtx);
            return hexDigest;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SerialNumberIssueView));
            this.label1 = new Label();
            this.label2 = new Label();
            this.label4 = new Label();
            this.pictureBox1 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.label_SerialNumber = new Label();
            this.SuspendLayout();
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(20, 105);
            this.label1.Name = "label1";
            this.label1.Size = new Size(198, 116);
            this.label1.Text = "회원사 사이트에서 U-OTP+ 가입신청 시 시리얼 번호가 필요합니다. 회원사 사이트에서 U-OTP+가입을 진행해주세요.\r\n\r\nU-OTP+ 시리얼번호는 [메뉴] - [시리얼번호 보기]메뉴에서 다시 확인이 가능합니다.";
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(20, 168);
            this.label2.Name = "label2";
            this.label2.Size = new Size(197, 100);
            this.label4.ForeColor = Color.White;
            this.label4.Location = new Point(20, 54);
            this.label4.Name = "label4";
            this.label4.Size = new Size(198, 19);
            this.label4.Text = "U-OTP+ 시리얼번호";
            this.pictureBox1.Dock = DockStyle.Top;
            this.pictureBox1.Image = (Image) resources.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(240, 39);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox3.Image = (Image) resources.GetObject("pictureBox3.Image");
            this.pictureBox3.Location = new Point(0, 73);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(240, 25);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox2.Dock = DockStyle.Top;
            this.pictureBox2.Image = (Image) resources.GetObject("pictureBox2.Image");
            this.pictureBox2.Location = new Point(0, 39);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(240, 24);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
            this.label_SerialNumber.BackColor = Color.White;
            this.label_SerialNumber.Font = new Font("Tahoma", 10f, FontStyle.Bold);
            this.label_SerialNumber.ForeColor = Color.Black;
            this.label_SerialNumber.Location = new Point(26, 77);
            this.label_SerialNumber.Name = "label_SerialNumber";
            this.label_SerialNumber.Size = new Size(186, 18);
            this.label_SerialNumber.TextAlign = ContentAlignment.TopCenter;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.Black;
            this.Controls.Add(this.label_SerialNumber);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Name = "SerialNumberIssueView";
            this.Size = new Size(240, 268);
            this.ResumeLayout(false);
        }
    }
}
