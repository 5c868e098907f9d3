/*
 * Shows a seven-digit one-time password and a two-digit seconds countdown on a black control,
 * drawing both from digit-strip images straight onto the control's surface. startTimer must run
 * first: it sets bFirst and starts a one-second WinForms timer, so the next Paint fetches the
 * password from OtpCore using the owner form's oid and seed values. Each tick redraws and counts
 * otpTimer_Timeout down; when it reaches zero the count resets to OTP_INTERVAL and a new password
 * is stored for later redraws. Layout coordinates are chosen by matching the primary screen's
 * working area size against a few fixed sizes. stopTimer disables and disposes the timer.
 */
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
        /// Seconds between password changes; with the 1000 ms timer this is 30 ticks.
        /// </summary>
        internal static int OTP_INTERVAL = 30;

        /// <summary>
        /// Supplies oidValue and seedValue, which are passed to OtpCore on each password fetch.
        /// </summary>
        MainForm owner;

        /// <summary>
        /// otpNumberImage and remainTimeImage are read as strips of ten equal-width digit glyphs, 0
        /// through 9, while timeBoxImage is drawn whole.
        /// </summary>
        Image otpNumberImage;
        Image remainTimeImage;
        Image timeBoxImage;

        Timer otpTimer;
        /// <summary>
        /// Seconds shown in the countdown; DrawOtpNumber reads it, while Paint and Tick decrement
        /// it.
        /// </summary>
        int otpTimer_Timeout;

        int width;
        int height;
        

        public OtpView(MainForm owner)
        {
            this.InitializeComponent();
            this.owner = owner;

            width = Screen.PrimaryScreen.WorkingArea.Size.Width;
            // Adding the working area's Y makes height the working area's bottom edge rather than
            // just its height; DrawOtpNumber compares width and height to exact sizes to choose a
            // layout.
            height = Screen.PrimaryScreen.WorkingArea.Size.Height + Screen.PrimaryScreen.WorkingArea.Y;

            otpNumberImage = welnerex.Properties.Resources.img_view_otp_number;
            remainTimeImage = welnerex.Properties.Resources.img_view_second_number;
            timeBoxImage = welnerex.Properties.Resources.img_view_time_box;
        }

        private int m_nOtpNumber;
        /// <summary>
        /// Set by startTimer so that the first Paint afterwards fetches the password; stopTimer
        /// clears it.
        /// </summary>
        private bool bFirst;

        private void OtpView_Paint(object sender, PaintEventArgs e)
        {

            // Only the first paint after startTimer fetches a password and takes a second off the
            // count: it draws 30, then leaves 29 for the next tick to draw.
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

        /// <summary>
        /// Runs once a second, redrawing the stored number with the current count and then
        /// decrementing it; at count 1 it draws 1, reaches 0, resets to 30 and stores a fresh
        /// password, which appears on the next tick or paint.
        /// </summary>
        private void otpTimer_Tick(object sender, EventArgs e)
        {

            OtpCore.GetPassword(owner.oidValue, owner.seedValue, owner.seedValue.Length);
            DrawOtpNumber(m_nOtpNumber, true);

            if (--otpTimer_Timeout == 0)
            {
                otpTimer_Timeout = OtpView.OTP_INTERVAL;
                m_nOtpNumber = welnerex.Util.OtpCore.GetPassword(owner.oidValue, owner.seedValue, owner.seedValue.Length);
            }
        }

        /// <summary>
        /// Draws through CreateGraphics rather than a Paint event's Graphics, so the timer can call
        /// it too; with otpDraw false nothing is drawn.
        /// </summary>
        private void DrawOtpNumber(int otpNumber, bool otpDraw)
        {
            int otpLeft, secondsLeft, glyphWidth, digitWidth, digitHeight, secondsWidth, digit, place;
            int remainTimeLeft = otpTimer_Timeout;
            int topOtpNumber = 250;
            Rectangle rectangleNum;
            Rectangle rectangleGlyph;
            Rectangle rectangleTimeBox;
            Rectangle rectangleTimeBoxImage;
            int unitsOffset = 22;

            otpLeft = 45;
            digitWidth = otpNumberImage.Width / 10;
            digitHeight = otpNumberImage.Height;

            rectangleTimeBoxImage = new Rectangle(0, 0, timeBoxImage.Width, timeBoxImage.Height);
            rectangleTimeBox = new Rectangle(91, 496, timeBoxImage.Width, timeBoxImage.Height);

            secondsLeft = 280;
            secondsWidth = remainTimeImage.Width / 10;

            // Only exact size matches change the layout; any other screen keeps the defaults set
            // above. The two 480-wide cases keep glyph sizes taken from the images and only move
            // the rows.
            if ((width == 240 && height == 320) || (width == 240 && height == 400))
            {
                otpLeft = 14;
                digitWidth = 30;
                digitHeight = 90;
                topOtpNumber = 100;
                rectangleTimeBoxImage = new Rectangle(0, 0, timeBoxImage.Width, timeBoxImage.Height);
                rectangleTimeBox = new Rectangle(49, 216, 148, 38);
                secondsLeft = 140;
                secondsWidth = 10;
                unitsOffset = 12;
            }
            else if (width == 240 && height == 240)
            {
                otpLeft = 14;
                digitWidth = 30;
                digitHeight = 90;
                topOtpNumber = 75;
                rectangleTimeBoxImage = new Rectangle(0, 0, timeBoxImage.Width, timeBoxImage.Height);
                rectangleTimeBox = new Rectangle(49, 146, 148, 38);
                secondsLeft = 140;
                secondsWidth = 10;
                unitsOffset = 12;
            }
            else if (width == 320 && height == 320)
            {
                otpLeft = 54;
                digitWidth = 30;
                digitHeight = 90;
                topOtpNumber = 110;
                rectangleTimeBoxImage = new Rectangle(0, 0, timeBoxImage.Width, timeBoxImage.Height);
                rectangleTimeBox = new Rectangle(91, 206, 148, 38);
                secondsLeft = 180;
                secondsWidth = 10;
                unitsOffset = 12;
            }
            else if (width == 480 && height == 480)
            {
                topOtpNumber = 145;
                rectangleTimeBox = new Rectangle(91, 290, timeBoxImage.Width, timeBoxImage.Height);
                secondsLeft = 280;
            }
            else if (width == 480 && height == 640)
            {
                topOtpNumber = 220;
                rectangleTimeBox = new Rectangle(91, 460, timeBoxImage.Width, timeBoxImage.Height);
                secondsLeft = 280;
            }
            
            Graphics graphics = CreateGraphics();
            try
            {
                if (otpDraw)
                {
                    glyphWidth = otpNumberImage.Width / 10;
                    // Splits the number into seven digits from 10^6 down, so leading zeros are
                    // drawn: 42 shows as 0000042, and for 1234567 the step with i=6 gives digit 1
                    // and leaves 234567.
                    for (int i = 6; i >= 0; i--)
                    {
                        place = (int)Math.Pow(10, i);
                        digit = otpNumber / place;
                        otpNumber -= digit * place;

                        rectangleNum = new Rectangle(otpLeft + ((6 - i) * digitWidth), topOtpNumber, digitWidth, digitHeight);
			// The source glyph is one tenth of the strip, starting at x = digit × glyphWidth, and
			// is scaled into the digitWidth × digitHeight destination.
			rectangleGlyph = new Rectangle(digit * glyphWidth, 0, glyphWidth, otpNumberImage.Height);
                        graphics.DrawImage(otpNumberImage, rectangleNum, rectangleGlyph, GraphicsUnit.Pixel);
                    }

                    graphics.DrawImage(timeBoxImage, rectangleTimeBox, rectangleTimeBoxImage, GraphicsUnit.Pixel); 

                    ImageAttributes imageAttributes = new ImageAttributes();
                    Color keyColorLow = Color.FromArgb(255, 0, 255);
                    Color keyColorHigh = Color.FromArgb(255, 0, 255);
                    // Low and high keys are the same color, so only pixels of exactly that color
                    // become transparent when the seconds digits are drawn over the time box.
                    imageAttributes.SetColorKey(keyColorLow, keyColorHigh);
                    glyphWidth = remainTimeImage.Width / 10;
                    // Two digits, tens then units: a count of 30 gives 3 and 0, and a count of 7
                    // gives 0 and 7.
                    for (int i = 1; i >= 0; i--)
                    {
                        place = (int)Math.Pow(10, i);
                        digit = remainTimeLeft / place;
                        remainTimeLeft -= digit * place;
   
                        if (i == 0) 
                        {
                            // Only the units digit is shifted right. secondsLeft is local, so the shift
                            // never builds up across redraws.
                            secondsLeft += unitsOffset;
                        }
                        // Each seconds digit spans the full height of the time box and is
                        // secondsWidth wide.
                        rectangleNum = new Rectangle(secondsLeft, rectangleTimeBox.Top, secondsWidth, rectangleTimeBox.Height);
                        rectangleGlyph = new Rectangle(digit * glyphWidth, 0, glyphWidth, remainTimeImage.Height);
                        
                        graphics.DrawImage(remainTimeImage, rectangleNum, rectangleGlyph.X, rectangleGlyph.Y, rectangleGlyph.Width, rectangleGlyph.Height, GraphicsUnit.Pixel, imageAttributes);

                    }
                    imageAttributes.Dispose();
                }
            }
            finally
            {
                // The Graphics from CreateGraphics is disposed here even if drawing throws.
                if (graphics != null)
                    graphics.Dispose();
            }

        }

        public void startTimer()
        {
            bFirst = true;
            this.otpTimer_Timeout = OtpView.OTP_INTERVAL;
            // A WinForms Timer, so Tick runs on the UI thread once every 1000 ms.
            this.otpTimer = new Timer();
            this.otpTimer.Interval = 1000;
            this.otpTimer.Enabled = true;
            this.otpTimer.Tick += new EventHandler(this.otpTimer_Tick);
        }


        public void stopTimer()
        {
            bFirst = false;
            // The null check lets stopTimer run before any startTimer call.
            if (this.otpTimer != null)
            {
                this.otpTimer.Enabled = false;
                this.otpTimer.Dispose();
            }
        }
    }
}
