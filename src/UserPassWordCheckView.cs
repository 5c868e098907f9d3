namespace welnerex
{
    /// <summary>
    /// Asks for the lock password before menuNum is opened.
    /// </summary>
    public class UserPassWordCheckView : PinInputSub
    {
        /// <summary>
        /// The screen to open after a right password.
        /// </summary>
        public MainForm.MenuNum menuNum;

        public UserPassWordCheckView(MainForm owner) : base(owner)
        {
            this.Name = "UserPassWordCheckView";
            this.label1.Text = "OTP 잠금비밀번호 확인\r\n\r\n잠금비밀번호를 입력하세요.";
        }

        protected override void PassWordRight()
        {
            owner.menuNum = menuNum;
            owner.ShowHideMainPanel();
            if (menuNum == MainForm.MenuNum.SerialNumberView)
            {
                owner.mSerialNumberView.SetDisplay();
            }
        }
    }
}
