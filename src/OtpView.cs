using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using welnerex.Util;

namespace welnerex
{
    public partial class OtpView : UserControl
    {
        /// <summary>
        /// This is measured in seconds, and it must stay at 99 or below for the two-digit
        /// countdown.
        /// </summary>
        internal static int OTP_INTERVAL = 30;

        MainForm owner;

        Image otpNumberImage;
        Image remainTimeImage;
        Image timeBoxImage;

        Timer otpTimer;
        int otpTimer_Timeout;

        int width;
        int height;
        

        public OtpView(MainForm owner)
        {
            this.InitializeComponent();
            this.owner = owner;

            width = Screen.PrimaryScreen.WorkingArea.Size.Width;
            // Adding the working area's Y makes this the height measured from the top of the
            // screen. The layout branches below compare against that value.
            height = Screen.PrimaryScreen.WorkingArea.Size.Height + Screen.PrimaryScreen.WorkingArea.Y;

            otpNumberImage = welnerex.Properties.Resources.img_view_otp_number;
            remainTimeImage = welnerex.Properties.Resources.img_view_second_number;
            timeBoxImage = welnerex.Properties.Resources.img_view_time_box;
        }

        private int m_nOtpNumber;
        private bool bFirst;

        private void OtpView_Paint(object sender, PaintEventArgs e)
        {

            // Only the first paint after startTimer computes the code. Later paints redraw the
            // stored one.
            if (bFirst)
            {
                m_nOtpNumber = OtpCore.GetPassword(owner.oidValue, owner.seedValue, owner.seedValue.Length);
                bFirst = false;
                DrawOtpNumber(m_nOtpNumber, true);
                otpTimer_Timeout--;
            }
            else
                DrawOtpNumber(m_nOtpNumber, true);
        }

        private void otpTimer_Tick(object sender, EventArgs e)
        {

            OtpCore.GetPassword(owner.oidValue, owner.seedValue, owner.seedValue.Length);
            DrawOtpNumber(m_nOtpNumber, true);

            // The redraw above uses the count from before this decrement. When the count reaches
            // zero, the new code first shows on the next tick.
            if (--otpTimer_Timeout == 0)
            {
                otpTimer_Timeout = OtpView.OTP_INTERVAL;
                m_nOtpNumber = welnerex.Util.OtpCore.GetPassword(owner.oidValue, owner.seedValue, owner.seedValue.Length);
            }
        }

        private void DrawOtpNumber(int otpNumber, bool otpDraw)
        {
            int xh, xo16, time, heightTime, heightView, w, x, y;
            int remainTimeLeft = otpTimer_Timeout;
            int topOtpNumber = 250;
            Rectangle rectangleNum;
            Rectangle rectangle16;
            Rectangle rectangle16Time;
            Rectangle rectangleTimebox16;
            int this_offset = 22;

            xh = 45;
            heightTime = otpNumberImage.Width / 10;
            heightView = otpNumberImage.Height;

            rectangleTimebox16 = new Rectangle(0, 0, timeBoxImage.Width, timeBoxImage.Height);
            rectangle16Time = new Rectangle(91, 496, timeBoxImage.Width, timeBoxImage.Height);

            xo16 = 280;
            w = remainTimeImage.Width / 10;

            // Only these exact sizes get their own positions. Any other size keeps the defaults
            // set above.
            if ((width == 240 && height == 320) || (width == 240 && height == 400))
            {
                xh = 14;
                heightTime = 30;
                heightView = 90;
                topOtpNumber = 100;
                rectangleTimebox16 = new Rectangle(0, 0, timeBoxImage.Width, timeBoxImage.Height);
                rectangle16Time = new Rectangle(49, 216, 148, 38);
                xo16 = 140;
                w = 10;
                this_offset = 12;
            }
            else if (width == 240 && height == 240)
            {
                xh = 14;
                heightTime = 30;
                heightView = 90;
                topOtpNumber = 75;
                rectangleTimebox16 = new Rectangle(0, 0, timeBoxImage.Width, timeBoxImage.Height);
                rectangle16Time = new Rectangle(49, 146, 148, 38);
                xo16 = 140;
                w = 10;
                this_offset = 12;
            }
            else if (width == 320 && height == 320)
            {
                xh = 54;
                heightTime = 30;
                heightView = 90;
                topOtpNumber = 110;
                rectangleTimebox16 = new Rectangle(0, 0, timeBoxImage.Width, timeBoxImage.Height);
                rectangle16Time = new Rectangle(91, 206, 148, 38);
                xo16 = 180;
                w = 10;
                this_offset = 12;
            }
            else if (width == 480 && height == 480)
            {
                topOtpNumber = 145;
                rectangle16Time = new Rectangle(91, 290, timeBoxImage.Width, timeBoxImage.Height);
                xo16 = 280;
            }
            else if (width == 480 && height == 640)
            {
                topOtpNumber = 220;
                rectangle16Time = new Rectangle(91, 460, timeBoxImage.Width, timeBoxImage.Height);
                xo16 = 280;
            }
            
            // This draws straight onto the control outside the paint clip. The graphics object is
            // disposed in the finally block.
            Graphics graphics = CreateGraphics();
            try
            {
                if (otpDraw)
                {
                    time = otpNumberImage.Width / 10;
                    // Seven digits are drawn from the most significant down, so leading zeros
                    // show. Example: 0234567 gives 0, 2, 3, 4, 5, 6, 7.
                    for (int i = 6; i >= 0; i--)
                    {
                        y = (int)Math.Pow(10, i);
                        x = otpNumber / y;
                        otpNumber -= x * y;

                        rectangleNum = new Rectangle(xh + ((6 - i) * heightTime), topOtpNumber, heightTime, heightView);
			// The digit image is a strip of ten glyphs side by side. The source x is the digit
			// times the glyph width, so any digit above 9 would read past the strip.
			rectangle16 = new Rectangle(x * time, 0, time, otpNumberImage.Height);
                        graphics.DrawImage(otpNumberImage, rectangleNum, rectangle16, GraphicsUnit.Pixel);
                    }

                    // The box is drawn before the seconds digits so the digits land on top of it.
                    graphics.DrawImage(timeBoxImage, rectangle16Time, rectangleTimebox16, GraphicsUnit.Pixel); 

                    // Magenta pixels in the seconds glyphs are keyed out so the time box behind
                    // them shows through.
                    ImageAttributes tab = new ImageAttributes();
                    Color makeColor = Color.FromArgb(255, 0, 255);
                    Color makeColorMax = Color.FromArgb(255, 0, 255);
                    tab.SetColorKey(makeColor, makeColorMax);
                    time = remainTimeImage.Width / 10;
                    // The countdown has two places and must stay between 0 and 99. Example: 30
                    // draws 3 then 0.
                    for (int i = 1; i >= 0; i--)
                    {
                        y = (int)Math.Pow(10, i);
                        x = remainTimeLeft / y;
                        remainTimeLeft -= x * y;
   
                        if (i == 0) 
                        {
                            // Only the units digit is shifted right. xo16 is local, so the shift
                            // never builds up across redraws.
                            xo16 += this_offset;
                        }
                        rectangleNum = new Rectangle(xo16, rectangle16Time.Top, w, rectangle16Time.Height);
                        rectangle16 = new Rectangle(x * time, 0, time, remainTimeImage.Height);
                        
                        graphics.DrawImage(remainTimeImage, rectangleNum, rectangle16.X, rectangle16.Y, rectangle16.Width, rectangle16.Height, GraphicsUnit.Pixel, tab);

                    }
                    tab.Dispose();
                }
            }
            finally
            {
                if (graphics != null)
                    graphics.Dispose();
            }

        }

        /// <summary>
        /// Every call creates a new timer. stopTimer disables and disposes only the latest one.
        /// </summary>
        public void startTimer()
        {
            bFirst = true;
            this.otpTimer_Timeout = OtpView.OTP_INTERVAL;
            this.otpTimer = new Timer();
            this.otpTimer.Interval = 1000;
            this.otpTimer.Enabled = true;
            this.otpTimer.Tick += new EventHandler(this.otpTimer_Tick);
        }


        public void stopTimer()
        {
            bFirst = false;
            if (this.otpTimer != null)
            {
                this.otpTimer.Enabled = false;
                this.otpTimer.Dispose();
            }
        }
    }
}
