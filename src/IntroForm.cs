using System;
using System.Drawing;
using System.Windows.Forms;

namespace welnerex
{
    /// <summary>
    /// Splash shown while MainForm is built: a borderless black form the size of the screen. A
    /// one-shot timer closes it once the message loop runs.
    /// </summary>
    public class IntroForm : Form
    {
        private Timer closeTimer;

        public IntroForm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.BackColor = Color.Black;
            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = Screen.PrimaryScreen.Bounds;

            closeTimer = new Timer();
            closeTimer.Interval = 100;
            closeTimer.Tick += new EventHandler(closeTimer_Tick);
            closeTimer.Enabled = true;
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            closeTimer.Enabled = false;
            Close();
        }
    }
}
