namespace welnerex
{
    /// <summary>
    /// Asks for the current lock password; a right one opens the set-password screen.
    /// </summary>
    public class UserPassWordChangeView : PinInputSub
    {
        public UserPassWordChangeView(MainForm owner) : base(owner)
        {
            this.Name = "UserPassWordChangeView";
            this.label1.Text = "OTP 잠금비밀번호 변경\r\n\r\n현재 잠금비밀번호를 입력하세요.";
        }

        protected override void PassWordRight()
        {
            owner.menuNum = MainForm.MenuNum.UserPassWordSetView;
            owner.mUserPassWordSetView.nIndex = 1;
            owner.ShowHideMainPanel();
        }
    }
}
