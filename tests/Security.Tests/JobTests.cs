/*
 * Drives the program end to end, one job per test, by picking menu items by their captions, typing
 * into named text boxes and checking MainForm's screen state in menuNum and the messages it shows.
 * Each test gets a form from the App helpers and often calls Start again, so a later launch shows
 * what the earlier one stored. Server records and the server clock come from Server and
 * StartServer, and the clock test sets the offset back to 0 at its end. Helpers at the end fill
 * both new-password boxes, tap a period picture box and read private fields by reflection.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using welnerex;
using welnerex.Util;
using Xunit;

namespace Security.Tests
{
    /// <summary>One test a job, through MainForm's menus and the views' handlers.</summary>
    public class JobTests : App
    {
        [Fact]
        public void FirstStartIssuesSerialAndAsksForLockPassword()
        {
            // On a fresh start the serial issue screen opens first. Its label must show the stored
            // serial regrouped by ChangeText in blocks of four digits.
            MainForm f = Start();
            Assert.Equal(MainForm.MenuNum.SerialNumberIssueView, f.menuNum);
            string serial = Text(f, "SerialNumberIssueView", "label_SerialNumber");
            // The pattern is one block of four digits and then three or four more, each after a
            // dash, so the serial holds 16 or 20 digits.
            Assert.Matches(new Regex(@"^\d{4}(-\d{4}){3,4}$"), serial);
            Assert.Equal(StringUtil.ChangeText(User(f).Serial, 4, "-"), serial);
            // Confirming does not open the password screen at once. It opens a yes/no prompt whose
            // follow-up screen is UserPassWordSetView.
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.DisplayMsgYesNo, f.menuNum);
            Assert.Equal(MainForm.MenuNum.UserPassWordSetView, f.displayMsgYesNo.menuNum);
        }

        [Fact]
        public void SkippingThePassWordOpensTheOtpScreenNowAndOnNextStart()
        {
            // When the password is skipped, issuing ends on the OTP screen, and the second Start
            // checks that the choice still holds on the next launch.
            MainForm f = Issued(false);
            Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
            f = Start();
            Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
        }

        [Fact]
        public void SetPassWordIsAskedOnNextStart()
        {
            MainForm f = Issued(true);
            Assert.Equal(MainForm.MenuNum.UserPassWordSetView, f.menuNum);
            // Right after issuing, the second soft key reads 취소. On a later start without a
            // password the same screen shows 종료 instead, as RuleTests checks.
            Assert.Equal("취소", f.Menu.MenuItems[1].Text);
            WithPassWordSet(f, "1234");
            f = Start();
            // With a password stored, the next launch shows the PinInput view. A tap opens the
            // PinInputSub entry screen, and the right password leads to the OTP screen.
            Assert.True(View(f, "PinInput").Visible);
            TapStart(f);
            Assert.Equal(MainForm.MenuNum.PinInputSub, f.menuNum);
            Type(f, "PinInputSub", "textBoxPass", "1234");
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
        }

        [Fact]
        public void TenthWrongPassWordLocksAndIssuesAgain()
        {
            WithPassWord("1234");
            MainForm f = Start();
            TapStart(f);
            int oid = f.oidValue;
            // The loop runs PASSWORD_FAIL_ROUND − 1 wrong tries. Each message counts the failures
            // so far ("1회 오류", "2회 오류", …), and acknowledging it returns to the entry screen.
            for (int i = 1; i < MainForm.PASSWORD_FAIL_ROUND; i++)
            {
                Type(f, "PinInputSub", "textBoxPass", "9999");
                Menu(f, "확인");
                Assert.Contains(i + "회 오류", Msg(f));
                Menu(f, "확인");
                Assert.Equal(MainForm.MenuNum.PinInputSub, f.menuNum);
            }
            // The try that reaches PASSWORD_FAIL_ROUND shows the unusable-state message instead,
            // and its follow-up screen is serial issue. After it a new oid is in use and failCount
            // is back at 0, which the oid saved before the loop lets the test check.
            Type(f, "PinInputSub", "textBoxPass", "9999");
            Menu(f, "확인");
            Assert.Contains("사용하실 수 없는 상태", Msg(f));
            Assert.Equal(MainForm.MenuNum.SerialNumberIssueView, f.displayMsg.menuNum);
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.SerialNumberIssueView, f.menuNum);
            Assert.NotEqual(oid, f.oidValue);
            Assert.Equal(0, f.failCount);
        }

        [Fact]
        public void OtpScreenShowsTheCodeWithThirtySecondCountdown()
        {
            MainForm f = Issued(false);
            Control view = View(f, "OtpView");
            // Refresh and Pump let the view paint, and painting sets the private OTP number and
            // countdown fields read below.
            view.Refresh();
            Pump();
            byte[] seed = StringUtil.HexToBytes(User(f).Key);
            // The expected code is computed from the stored hex Key as the seed, with 0 as the
            // first argument to GetPassword.
            Assert.Equal(OtpCore.GetPassword(0, seed, seed.Length), Field<int>(view, "m_nOtpNumber"));
            // The countdown must lie between 27 and 29 once the screen has been drawn.
            Assert.InRange(Field<int>(view, "otpTimer_Timeout"), 27, 29);
        }

        [Fact]
        public void UseHistoryListsServerRecordsForEachPeriodPageByPage()
        {
            MainForm f = Issued(false);
            for (int i = 0; i < 12; i++)
                Server.Uses.Add(new FepServer.Use { OtpId = f.oidValue, Time = DateTime.Now.AddDays(-10).AddMinutes(-i), Right = true, Name = "기록" + i });
            Menu(f, "메뉴>1. 이용내역 조회");
            Assert.Equal(MainForm.MenuNum.UseHistory, f.menuNum);
            // Each picture box stands for a period length: pictureBox6 for 7 days, pictureBox5 for
            // 15 and pictureBox3 for 30. 상위 goes back to the period choice before each later pick.
            string[] periods = { "pictureBox6", "pictureBox5", "pictureBox3" };
            int[] days = { 7, 15, 30 };
            for (int p = 0; p < 3; p++)
            {
                if (p > 0)
                    Menu(f, "상위");
                PickPeriod(f, periods[p]);
                Assert.Equal(MainForm.MenuNum.DetailUseHistory, f.menuNum);
                // The period counts today, so it starts at Today + 1 − days. For 7 days the label
                // runs from six days ago to today.
                Assert.Equal(DateTime.Today.AddDays(1 - days[p]).ToString("yyyy-MM-dd") + " ~ " + DateTime.Today.ToString("yyyy-MM-dd"),
                    Text(f, "DetailUseHistory", "labelPeriod"));
                Assert.Contains("이용내역 조회", Text(f, "DetailUseHistory", "textBoxHistory"));
            }
            // After the loop the 30-day list is shown. Twelve records make two pages, and 기록11
            // only shows on page 2.
            Assert.Equal("1/2", Text(f, "DetailUseHistory", "labelPage"));
            Assert.DoesNotContain("기록11", Text(f, "DetailUseHistory", "textBoxHistory"));
            ((Button)View(f, "buttonNext")).PerformClick();
            Assert.Equal("2/2", Text(f, "DetailUseHistory", "labelPage"));
            Assert.Contains("기록11", Text(f, "DetailUseHistory", "textBoxHistory"));
            ((Button)View(f, "buttonNext")).PerformClick();
            // Next on the last page leaves curPageNo at 2.
            Assert.Equal(2, f.detailUseHistory.curPageNo);
            ((Button)View(f, "buttonPrev")).PerformClick();
            Assert.Equal("1/2", Text(f, "DetailUseHistory", "labelPage"));
        }

        [Fact]
        public void ErrorCountResetWithAndWithoutPassWordAndKeyDiscardedAfterThreeWrong()
        {
            MainForm f = Issued(false);
            User(f).Errors = 7;
            Menu(f, "메뉴>2. 오류횟수 초기화");
            // With no password stored, the reset screen hides its password box, and confirming
            // alone sets Errors back to 0.
            Assert.False(View(f, "InitErrorCountView").Controls["textBoxPass"].Visible);
            Menu(f, "확인");
            Assert.Contains("초기화되었습니다", Msg(f));
            Assert.Equal(0, User(f).Errors);

            // The registry is cleared so the second half starts from a fresh issue that has a
            // password.
            ClearRegistry();
            f = WithPassWord("1234");
            User(f).Errors = 7;
            Menu(f, "메뉴>2. 오류횟수 초기화");
            Type(f, "InitErrorCountView", "textBoxPass", "1234");
            Menu(f, "확인");
            Assert.Contains("초기화되었습니다", Msg(f));
            Assert.Equal(0, User(f).Errors);
            Menu(f, "확인");
            int oid = f.oidValue;
            // The first wrong try opens the reset screen from the menu. The later tries start from
            // the 확인 that closes the previous error message.
            for (int i = 1; i <= 3; i++)
            {
                Menu(f, i == 1 ? "메뉴>2. 오류횟수 초기화" : "확인");
                Type(f, "InitErrorCountView", "textBoxPass", "9999");
                Menu(f, "확인");
                Assert.Contains("비밀번호 " + i + "회 오류", Msg(f));
            }
            // The third wrong password's message leads to InitTerminalView. Confirming then issues
            // a new oid, and the data file reads back as 2 against the device serial, which is the
            // result for data without a password.
            Assert.Equal(MainForm.MenuNum.InitTerminalView, f.displayMsg.menuNum);
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.SerialNumberIssueView, f.menuNum);
            Assert.NotEqual(oid, f.oidValue);
            Assert.Equal(2, f.ReadDataFile(new DeviceProfile().SerialNumber));
        }

        [Fact]
        public void ChangingTheLockPassWord()
        {
            MainForm f = WithPassWord("1234");
            Menu(f, "메뉴>3. 잠금비밀번호 변경");
            Assert.Equal(MainForm.MenuNum.UserPassWordChangeView, f.menuNum);
            Type(f, "UserPassWordChangeView", "textBoxPass", "1234");
            Menu(f, "확인");
            // With the current password entered, the change screen hands over to the same set
            // screen used at first issue.
            Assert.Equal(MainForm.MenuNum.UserPassWordSetView, f.menuNum);
            WithPassWordSet(f, "5678");
            f = Start();
            TapStart(f);
            // After the change, the old password counts as a first wrong try, and only the new one
            // opens the OTP screen.
            Type(f, "PinInputSub", "textBoxPass", "1234");
            Menu(f, "확인");
            Assert.Contains("1회 오류", Msg(f));
            Menu(f, "확인");
            Type(f, "PinInputSub", "textBoxPass", "5678");
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
        }

        [Fact]
        public void VersionInfoShowsTheVersionSentToTheServer()
        {
            MainForm f = Issued(false);
            Menu(f, "메뉴>4. S/W 버전정보");
            Assert.Equal(MainForm.MenuNum.VersionInfo, f.menuNum);
            // The label shows the version text expected here, and 상위 returns to the OTP screen.
            Assert.Equal("Ver 2.0", Text(f, "VersionInfo", "labelVersion"));
            Menu(f, "상위");
            Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
        }

        [Fact]
        public void SerialNumberViewBehindThePassWordCheck()
        {
            MainForm f = WithPassWord("1234");
            string serial = StringUtil.ChangeText(User(f).Serial, 4, "-");
            Menu(f, "메뉴>5. 시리얼번호 보기");
            // Viewing the serial goes through the password check screen first, and the label shows
            // the serial grouped by four digits.
            Assert.Equal(MainForm.MenuNum.UserPassWordCheckView, f.menuNum);
            Type(f, "UserPassWordCheckView", "textBoxPass", "1234");
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.SerialNumberView, f.menuNum);
            Assert.Equal(serial, Text(f, "SerialNumberView", "labelSerialNumber"));
        }

        [Fact]
        public void HelpShowsTheServerText()
        {
            MainForm f = Issued(false);
            Menu(f, "메뉴>6. 도움말");
            Assert.Equal(MainForm.MenuNum.Help, f.menuNum);
            // The help text must begin with the first sentence followed by CRLF.
            Assert.StartsWith("OTP 번호는 30초마다 새로 만들어집니다.\r\n", Text(f, "Help", "textBoxHelp"));
        }

        [Fact]
        public void TimeSettingFromOtpScreenAndVersionInfoFollowsTheServerClock()
        {
            // StartServer(300) gives the test server a clock offset. Issuing stores it in timeGap,
            // checked with two seconds of slack either way.
            StartServer(300);
            MainForm f = Issued(false);
            Assert.InRange(f.timeGap, 298, 302);
            // timeGap is cleared and saved with WriteDataFile2, so the next reset request comes
            // back with a reply-code error.
            f.timeGap = 0;
            f.WriteDataFile2();
            Menu(f, "메뉴>2. 오류횟수 초기화");
            Menu(f, "확인");
            Assert.Contains("응답코드", Msg(f));
            Menu(f, "확인");
            Menu(f, "상위");
            Menu(f, "시간설정");
            Assert.Equal(MainForm.MenuNum.TimeSetting, f.menuNum);
            // Opening time setting from the OTP screen shows the correction it received and puts
            // it back into timeGap. After that the reset succeeds.
            Assert.Contains("보정값: " + f.timeGap + "초", Text(f, "TimeSetting", "labelTime"));
            Assert.InRange(f.timeGap, 298, 302);
            Menu(f, "상위");
            Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
            Menu(f, "메뉴>2. 오류횟수 초기화");
            Menu(f, "확인");
            Assert.Contains("초기화되었습니다", Msg(f));
            Menu(f, "확인");
            Menu(f, "메뉴>4. S/W 버전정보");
            // Time setting opened from the version screen returns there on 상위, not to the OTP
            // screen.
            Menu(f, "시간설정");
            Menu(f, "상위");
            Assert.Equal(MainForm.MenuNum.VersionInfo, f.menuNum);
            // This sets the server clock back to no offset for the other tests.
            StartServer(0);
        }

        [Fact]
        public void ExitFromTheMenuClosesTheProgram()
        {
            MainForm f = Issued(false);
            Menu(f, "메뉴>7. 종료");
            // Exit from the menu disposes the form.
            Assert.True(f.IsDisposed);
        }

        [Fact]
        public void DataOfAnotherHandsetGivesSecurityWarningAndOkEnds()
        {
            Issued(false);
            // Data stored for the first device is read under a different DEVICE_SERIAL. That gives
            // the security warning with follow-up screen 0, and confirming closes the program.
            Environment.SetEnvironmentVariable("DEVICE_SERIAL", "359999999999999");
            MainForm f = Start();
            Assert.Contains("보안에 위험한 단말기", Msg(f));
            Assert.Equal((MainForm.MenuNum)0, f.displayMsg.menuNum);
            Menu(f, "확인");
            Assert.True(f.IsDisposed);
        }

        /// <summary>
        /// Fills both new-password boxes with the same text and confirms. It expects the success
        /// message, then the OTP screen after acknowledging, and returns the same form.
        /// </summary>
        static MainForm WithPassWordSet(MainForm f, string pass)
        {
            Type(f, "UserPassWordSetView", "textBoxNew", pass);
            Type(f, "UserPassWordSetView", "textBoxAgain", pass);
            Menu(f, "확인");
            Assert.Contains("설정되었습니다", Msg(f));
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
            return f;
        }

        static void PickPeriod(MainForm f, string button)
        {
            Control view = View(f, "UseHistory");
            // The period boxes react to a mouse down and up pair, so both handlers are called by
            // name with a single left click at (5, 5).
            MouseEventArgs tap = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
            Invoke(view, button + "_MouseDown", view, tap);
            Invoke(view, button + "_MouseUp", view, tap);
        }

        static T Field<T>(object target, string name)
        {
            // Reads a private instance field by name. A misspelt name makes GetField return null,
            // and the GetValue call then throws.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
