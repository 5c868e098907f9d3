/*
 * Loads help text from the server each time DisplayHelp is called. It follows the same request
 * pattern as the use history: the stored OTP ID, owner.userHash and a freshly computed OTP are
 * sent through FepIO.SendReceive. The reply is decoded with the request's CipherKey. Both failure
 * paths and the Up button lead back to OtpView.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Help text, asked from the server (454) each time the screen opens.
    /// </summary>
    public class Help : UserControl
    {
        private System.ComponentModel.IContainer components;
        private TextBox textBoxHelp;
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
            this.textBoxHelp = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxHelp
            // 
            this.textBoxHelp.BackColor = System.Drawing.Color.Black;
            this.textBoxHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxHelp.ForeColor = System.Drawing.Color.White;
            this.textBoxHelp.Location = new System.Drawing.Point(10, 10);
            this.textBoxHelp.Multiline = true;
            this.textBoxHelp.Name = "textBoxHelp";
            this.textBoxHelp.ReadOnly = true;
            this.textBoxHelp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxHelp.Size = new System.Drawing.Size(220, 248);
            // 
            // Help
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.textBoxHelp);
            this.Name = "Help";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public Help(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        /// <summary>
        /// No reply or a server error ends on DisplayMsg, leading back to the OTP screen.
        /// </summary>
        public void DisplayHelp()
        {
            // Cleared first, so a failure leaves the box empty rather than showing older text.
            textBoxHelp.Text = "";
            Net.Fep454O fep454o = new Net.Fep454O();
            Net.Fep454I fep454i = new Net.Fep454I();
            // Spaces anywhere in the stored OTP ID are removed, not only at the ends.
            fep454o.OtpId = owner.ReadDataFileOTPID().Replace(" ", "").Trim();
            fep454o.SharedKey = Encoding.Default.GetString(owner.userHash, 0, owner.userHash.Length);
            fep454o.Otp = Util.OtpCore.GetPassword(owner.oidValue, owner.seedValue, owner.seedValue.Length).ToString();
            byte[] tmp = fep454o.GetBytes();
            tmp = Net.FepIO.SendReceive(tmp, 0, tmp.Length);
            if (tmp == null)
            {
                owner.displayMsg.ShowMsg("OTP 서버에 연결할 수 없습니다.", MainForm.MenuNum.OtpView);
                return;
            }
            // The CipherKey must be copied from the request before SetBytes, because the reply is
            // decoded with it.
            fep454i.CipherKey = fep454o.CipherKey;
            fep454i.SetBytes(tmp, 0, tmp.Length);
            if (fep454i.IsError())
            {
                owner.displayMsg.ShowMsg("응답코드: " + fep454i.ErrorCode + "\n" + fep454i.ErrorMesg, MainForm.MenuNum.OtpView);
                return;
            }
            // Reached only when a reply arrived and IsError returned false.
            textBoxHelp.Text = fep454i.HelpMsg;
        }

        public void buttonUp_Click(object sender, EventArgs e)
        {
            owner.menuNum = MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }
    }
}
