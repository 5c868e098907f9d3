using System;

namespace welnerex
{
    /// <summary>
    /// Yes/no question. Yes opens menuNum (with isPass, the set-password screen that can be
    /// cancelled); No opens the OTP screen.
    /// </summary>
    public class DisplayMsgYesNo : DisplayMsg
    {
        public bool bInit;
        public bool isPass;

        public DisplayMsgYesNo(MainForm owner) : base(owner)
        {
            this.Name = "DisplayMsgYesNo";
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
