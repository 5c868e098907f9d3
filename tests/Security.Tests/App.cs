using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using welnerex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Shared ground of the tests: the OTP server stand-in on a free loopback port that FepIO is
    /// pointed at, an empty registry before each test, and ways to drive MainForm by its menus.
    /// </summary>
    public abstract class App : IDisposable
    {
        public static readonly int Port;
        public static FepServer.Server Server;
        static readonly string DataFile = Path.Combine(Path.GetTempPath(), "fep-test.dat");
        static readonly List<MainForm> Forms = new List<MainForm>();
        static readonly List<OtpView> OtpViews = new List<OtpView>();
        static readonly string SettingKey;

        static App()
        {
            // Port 0 lets the system choose a free port; the probe is stopped at once so the
            // server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("FEP_ADDR", "127.0.0.1");
            Environment.SetEnvironmentVariable("FEP_PORT", Port.ToString());
            // Removing the old file means the server loads no users from earlier runs.
            File.Delete(DataFile);
            StartServer(0);
            // This form is kept in Forms, so it is disposed with the first test's Dispose.
            SettingKey = Start().RegRoot + @"\Setting";
        }

        public static void StartServer(int clockOffset)
        {
            // The old server is stopped first so the new one can take the same port. The data file
            // stays the same, so users issued earlier are loaded again.
            if (Server != null)
                Server.Stop();
            Server = new FepServer.Server(Port, DataFile, "테스트 서비스", clockOffset);
            Server.Start();
        }

        protected App()
        {
            // xUnit builds a new instance for each test, so this runs before every test.
            ClearRegistry();
            Environment.SetEnvironmentVariable("DEVICE_SERIAL", null);
        }

        /// <summary>The program's data key (RegRoot\Setting), open for writing; null before it exists.</summary>
        public static RegistryKey Setting()
        {
            return Registry.CurrentUser.OpenSubKey(SettingKey, true);
        }

        public static void ClearRegistry()
        {
            // Only the values are deleted, and the key itself is kept; if the key is absent,
            // nothing happens.
            using (RegistryKey key = Setting())
                if (key != null)
                    foreach (string name in key.GetValueNames())
                        key.DeleteValue(name);
        }

        public void Dispose()
        {
            foreach (OtpView view in OtpViews)
                view.stopTimer();
            foreach (MainForm f in Forms)
                f.Dispose();
            Forms.Clear();
            OtpViews.Clear();
        }

        public static MainForm Start()
        {
            MainForm f = new MainForm();
            Forms.Add(f);
            OtpViews.Add((OtpView)View(f, "OtpView"));
            f.Show();
            Pump();
            return f;
        }

        public static void Pump()
        {
            // Handles pending window messages five times over so the effects of a click show up
            // before the test asserts.
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        /// <summary>Clicks the item of the form's current menu named by path, e.g. "메뉴>2. 오류횟수 초기화".</summary>
        public static void Menu(MainForm f, string path)
        {
            // Each segment of the path must match an item's text at the current level before the
            // search descends. For "메뉴>2. 오류횟수 초기화" it finds "메뉴" on the main menu, then the item
            // among its children. If two items share a text, the last one wins.
            Menu.MenuItemCollection items = f.Menu.MenuItems;
            MenuItem found = null;
            foreach (string name in path.Split('>'))
            {
                found = null;
                foreach (MenuItem item in items)
                    if (item.Text == name)
                        found = item;
                Assert.True(found != null, "no menu item " + name + " on " + f.menuNum);
                items = found.MenuItems;
            }
            found.PerformClick();
            Pump();
        }

        public static Control View(MainForm f, string name)
        {
            // Searches the whole control tree and takes the first match; a missing name throws on
            // the [0] index.
            return f.Controls.Find(name, true)[0];
        }

        public static string Text(MainForm f, string view, string control)
        {
            // Controls[control] looks only at the view's direct children.
            return View(f, view).Controls[control].Text;
        }

        public static void Type(MainForm f, string view, string control, string text)
        {
            View(f, view).Controls[control].Text = text;
        }

        public static void Invoke(object target, string method, params object[] args)
        {
            // NonPublic is included so private handlers such as pictureBox1_MouseDown can be
            // called.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            Pump();
        }

        public static string Msg(MainForm f)
        {
            Assert.Equal(MainForm.MenuNum.DisplayMsg, f.menuNum);
            return Text(f, "DisplayMsg", "labelMsg");
        }

        /// <summary>A first start up to the lock-password question, answered with yes or no.</summary>
        public static MainForm Issued(bool setPassWord)
        {
            MainForm f = Start();
            // "확인" answers the first start screen, then "예" or "아니오" answers the lock-password
            // question.
            Menu(f, "확인");
            Menu(f, setPassWord ? "예" : "아니오");
            return f;
        }

        /// <summary>Issued with the lock password pass set.</summary>
        public static MainForm WithPassWord(string pass)
        {
            MainForm f = Issued(true);
            Type(f, "UserPassWordSetView", "textBoxNew", pass);
            Type(f, "UserPassWordSetView", "textBoxAgain", pass);
            // The first "확인" runs SavePassWord, and the second acknowledges the message it shows.
            Menu(f, "확인");
            Menu(f, "확인");
            return f;
        }

        /// <summary>A tap on the start screen's button, which opens PinInputSub.</summary>
        public static void TapStart(MainForm f)
        {
            Control pin = View(f, "PinInput");
            // The same point (100, 210) is used for both the down and the up event, in that order.
            MouseEventArgs tap = new MouseEventArgs(MouseButtons.Left, 1, 100, 210, 0);
            Invoke(pin, "pictureBox1_MouseDown", pin, tap);
            Invoke(pin, "pictureBox1_MouseUp", pin, tap);
        }

        public static FepServer.User User(MainForm f)
        {
            // Gives null when the server has no user with the form's oidValue.
            return Server.Users.Find(u => u.OtpId == f.oidValue);
        }
    }
}
