/*
 * Shows one page of use history fetched from the server. DisplayUseHistory builds a request from
 * the stored OTP ID, owner.userHash, PeriodNo, curPageNo and a freshly computed OTP, then sends it
 * through FepIO.SendReceive. It decodes the reply with the request's CipherKey and fills the
 * period label, the page label and the text box. The Prev and Next buttons move curPageNo and call
 * DisplayUseHistory again. Callers set PeriodNo and curPageNo before the first call. The Up button
 * returns to the UseHistory menu.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// One page of the use history for period PeriodNo ("1" 7 days, "2" 15 days, "3" 30 days),
    /// asked from the server (453). The page buttons move curPageNo within 1..TotalPage.
    /// </summary>
    public class DetailUseHistory : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelPeriod;
        private System.Windows.Forms.Label labelPage;
        private TextBox textBoxHistory;
        private Button buttonPrev;
        private Button buttonNext;
        private MainForm owner;
        /// <summary>
        /// Changed only by a successful reply. Until then Next cannot move past page 1.
        /// </summary>
        private int totalPage = 1;
        public int curPageNo = 1;
        public string PeriodNo = "1";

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
            this.labelPeriod = new System.Windows.Forms.Label();
            this.labelPage = new System.Windows.Forms.Label();
            this.textBoxHistory = new System.Windows.Forms.TextBox();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelPeriod
            // 
            this.labelPeriod.ForeColor = System.Drawing.Color.White;
            this.labelPeriod.Location = new System.Drawing.Point(10, 8);
            this.labelPeriod.Name = "labelPeriod";
            this.labelPeriod.Size = new System.Drawing.Size(220, 20);
            // 
            // textBoxHistory
            // 
            this.textBoxHistory.BackColor = System.Drawing.Color.Black;
            this.textBoxHistory.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxHistory.ForeColor = System.Drawing.Color.White;
            this.textBoxHistory.Location = new System.Drawing.Point(10, 32);
            this.textBoxHistory.Multiline = true;
            this.textBoxHistory.Name = "textBoxHistory";
            this.textBoxHistory.ReadOnly = true;
            this.textBoxHistory.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxHistory.Size = new System.Drawing.Size(220, 196);
            // 
            // buttonPrev
            // 
            this.buttonPrev.BackColor = System.Drawing.Color.Gray;
            this.buttonPrev.ForeColor = System.Drawing.Color.White;
            this.buttonPrev.Location = new System.Drawing.Point(10, 236);
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.Size = new System.Drawing.Size(60, 24);
            this.buttonPrev.Text = "이전";
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            // 
            // labelPage
            // 
            this.labelPage.ForeColor = System.Drawing.Color.White;
            this.labelPage.Location = new System.Drawing.Point(80, 240);
            this.labelPage.Name = "labelPage";
            this.labelPage.Size = new System.Drawing.Size(80, 20);
            this.labelPage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonNext
            // 
            this.buttonNext.BackColor = System.Drawing.Color.Gray;
            this.buttonNext.ForeColor = System.Drawing.Color.White;
            this.buttonNext.Location = new System.Drawing.Point(170, 236);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(60, 24);
            this.buttonNext.Text = "다음";
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // DetailUseHistory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.labelPeriod);
            this.Controls.Add(this.textBoxHistory);
            this.Controls.Add(this.buttonPrev);
            this.Controls.Add(this.labelPage);
            this.Controls.Add(this.buttonNext);
            this.Name = "DetailUseHistory";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
        public DetailUseHistory(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;
        }

        /// <summary>
        /// Asks for page curPageNo of period PeriodNo. No reply or a server error ends on
        /// DisplayMsg, leading back to UseHistory.
        /// </summary>
        public void DisplayUseHistory()
        {
            // Cleared first, so a failed request leaves blank fields instead of the previous page.
            labelPeriod.Text = "";
            labelPage.Text = "";
            textBoxHistory.Text = "";
            Net.Fep453O fep453o = new Net.Fep453O();
            Net.Fep453I fep453i = new Net.Fep453I();
            fep453o.OtpId = owner.ReadDataFileOTPID().Replace(" ", "").Trim();
            fep453o.SharedKey = Encoding.Default.GetString(owner.userHash, 0, owner.userHash.Length);
            fep453o.PageNo = curPageNo;
            fep453o.PeriodNo = PeriodNo;
            // A new OTP is computed from oidValue and seedValue for each request.
            fep453o.Otp = Util.OtpCore.GetPassword(owner.oidValue, owner.seedValue, owner.seedValue.Length).ToString();
            byte[] tmp = fep453o.GetBytes();
            tmp = Net.FepIO.SendReceive(tmp, 0, tmp.Length);
            if (tmp == null)
            {
                owner.displayMsg.ShowMsg("OTP 서버에 연결할 수 없습니다.", MainForm.MenuNum.UseHistory);
                return;
            }
            // The reply is decoded with the CipherKey held by the request object, so the key must
            // be copied before SetBytes.
            fep453i.CipherKey = fep453o.CipherKey;
            fep453i.SetBytes(tmp, 0, tmp.Length);
            if (fep453i.IsError())
            {
                owner.displayMsg.ShowMsg("응답코드: " + fep453i.ErrorCode + "\n" + fep453i.ErrorMesg, MainForm.MenuNum.UseHistory);
                return;
            }
            // On the error paths above, totalPage keeps its value from the last successful page.
            totalPage = fep453i.TotalPage;
            labelPeriod.Text = fep453i.StDate + " ~ " + fep453i.EdDate;
            labelPage.Text = fep453i.CurPage + "/" + fep453i.TotalPage;
            StringBuilder list = new StringBuilder();
            // Each record fills two lines: date, time and flag, then the name indented by two
            // spaces. For example, DataNum 3 gives six lines.
            for (int i = 0; i < fep453i.DataNum; i++)
            {
                list.Append(fep453i._useDate[i] + " " + fep453i._useTime[i] + " " + fep453i._useFlag[i] + "\r\n");
                list.Append("  " + fep453i._useName[i] + "\r\n");
            }
            textBoxHistory.Text = list.ToString();
        }

        private void buttonPrev_Click(object sender, EventArgs e)
        {
            // curPageNo changes before the request and stays changed even if the request fails.
            // For example, from page 2 of 3, Prev asks for page 1.
            if (curPageNo > 1)
            {
                curPageNo--;
                DisplayUseHistory();
            }
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Bounded by totalPage from the last reply. For example, at 3/3 Next does nothing.
            if (curPageNo < totalPage)
            {
                curPageNo++;
                DisplayUseHistory();
            }
        }

        public void buttonUp_Click(object sender, EventArgs e)
        {
            owner.menuNum = MainForm.MenuNum.UseHistory;
            owner.ShowHideMainPanel();
        }
    }
}
