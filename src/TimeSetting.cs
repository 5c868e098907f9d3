/*
 * Asks the server for its OTP time using only owner.userHash. No OTP is computed for this request.
 * On success it stores the gap between the server time and OtpCore.GetTime in owner.timeGap, saves
 * it with WriteDataFile2 and shows the value. bFromVersionInfo decides whether the error message
 * and the Up button lead to VersionInfo or OtpView.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Sets the OTP clock from the server's (407): the gap to the device clock is kept in the
    /// data file and handed to OtpCore.
    /// </summary>
    public class TimeSetting : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelTime;
        private MainForm owner;
        /// <summary>
        /// Set by the caller before SetTime or Up, to pick the screen to return to.
        /// </summary>
        public bool bFromVersionInfo;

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
            this.labelTime = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTime
            // 
            this.labelTime.ForeColor = System.Drawing.Color.White;
            this.labelTime.Location = new System.Drawing.Point(20, 40);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(198, 100);
            // 
            // TimeSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.labelTime);
            this.Name = "TimeSetting";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public TimeSetting(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        /// <summary>
        /// With show, the result is shown and a failure ends on DisplayMsg; without it (after
        /// issuance) a failure changes nothing.
        /// </summary>
        public void SetTime(bool show)
        {
            labelTime.Text = "";
            Net.Fep407O fep407o = new Net.Fep407O();
            Net.Fep407I fep407i = new Net.Fep407I();
            fep407o.SharedKey = Encoding.Default.GetString(owner.userHash, 0, owner.userHash.Length);
            byte[] tmp = fep407o.GetBytes();
            tmp = Net.FepIO.SendReceive(tmp, 0, tmp.Length);
            // SetBytes runs only on a non-null reply.
            if (tmp != null)
            {
                fep407i.SetBytes(tmp, 0, tmp.Length);
            }
            // The null test comes first, so IsError is never called on a reply that was not
            // parsed.
            if (tmp == null || fep407i.IsError())
            {
                if (show)
                {
                    string msg = (tmp == null) ? "OTP 서버에 연결할 수 없습니다." : "응답코드: " + fep407i.ErrorCode + "\n" + fep407i.ErrorMesg;
                    owner.displayMsg.ShowMsg(msg, bFromVersionInfo ? MainForm.MenuNum.VersionInfo : MainForm.MenuNum.OtpView);
                }
                return;
            }
            // The gap is server time minus local time. For example, a server value of 1000 and a
            // local value of 995 give timeGap 5, and a negative gap means the device clock is
            // ahead.
            owner.timeGap = fep407i.OtpTime - Util.OtpCore.GetTime();
            // Persisted right away, so the correction outlasts a restart.
            owner.WriteDataFile2();
            labelTime.Text = "OTP 시간이 설정되었습니다.\r\n\r\n보정값: " + owner.timeGap + "초";
        }

        public void buttonUp_Click(object sender, EventArgs e)
        {
            owner.menuNum = bFromVersionInfo ? MainForm.MenuNum.VersionInfo : MainForm.MenuNum.OtpView;
            owner.ShowHideMainPanel();
        }
    }
}
