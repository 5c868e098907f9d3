/*
 * Shows a full-screen background image and a pressed-button image chosen for the exact screen
 * size, and turns a tap on the button area into a menu change. The constructor sizes and fills
 * both pictures, then hides the pressed image. MouseDown on pictureBox1 checks whether the press
 * started inside the hit area and shows the pressed image. MouseUp hides it again, and only if
 * both press and release fall inside the area does it set owner.menuNum to PinInputSub and call
 * ShowHideMainPanel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace welnerex
{
    public class PinInput : UserControl
    {
        private MainForm owner;
        /// <summary>
        /// Every MouseDown sets this, to true only when the press began inside the hit area.
        /// MouseUp reads it, so a drag that enters the area from outside does not count.
        /// </summary>
        bool isAvailable = false;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;

        public PinInput(MainForm owner)
        {
            InitializeComponent();
            this.owner = owner;

            int width;
            int height;
            width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Size.Width;
            // Height counts from the top of the screen to the bottom of the working area. For
            // example, a working area at Y 26 with height 294 gives 320 and picks the 240x320
            // case, where pictureBox1 is then 320 - 26 = 294 tall.
            height = (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Size.Height)
                            + (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y);
            // Only seven exact width and height pairs are handled. Any other screen keeps the
            // designer positions and sizes and gets no images.
            if ((width == 240) && (height == 240))
            {
                pictureBox1.Left = 0;
                pictureBox1.Top = 0;
                pictureBox1.Width = width;
                pictureBox1.Height = height - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y;

                pictureBox1.Image = Properties.Resources.img_view_main_240x240;

                pictureBox2.Left = 46; pictureBox2.Top = 145;
                pictureBox2.Width = 148; pictureBox2.Height = 43;

                pictureBox2.Image = Properties.Resources.img_btn_main_240x240;
            }
            else if ((width == 240) && (height == 320))
            {
                pictureBox1.Left = 0;
                pictureBox1.Top = 0;
                pictureBox1.Width = width;
                pictureBox1.Height = height - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y;

                pictureBox1.Image = Properties.Resources.img_view_main_240x320;

                pictureBox2.Left = 40; pictureBox2.Top = 200;
                pictureBox2.Width = 164; pictureBox2.Height = 67;

                pictureBox2.Image = Properties.Resources.img_btn_main_240x320;
            }
            else if ((width == 240) && (height == 400))
            {
                pictureBox1.Left = 0;
                pictureBox1.Top = 0;
                pictureBox1.Width = width;
                pictureBox1.Height = height - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y;

                pictureBox1.Image = Properties.Resources.img_view_main_240x400;

                pictureBox2.Left = 43; pictureBox2.Top = 254;
                pictureBox2.Width = 164; pictureBox2.Height = 75;

                pictureBox2.Image = Properties.Resources.img_btn_main_240x400;
            }
            else if ((width == 320) && (height == 320))
            {
                pictureBox1.Left = 0;
                pictureBox1.Top = 0;
                pictureBox1.Width = width;
                pictureBox1.Height = height - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y;

                pictureBox1.Image = Properties.Resources.img_view_main_320x320;

                pictureBox2.Left = 87; pictureBox2.Top = 191;
                pictureBox2.Width = 155; pictureBox2.Height = 59;

                pictureBox2.Image = Properties.Resources.img_btn_main_320x320;
            }
            else if ((width == 480) && (height == 480))
            {
                pictureBox1.Left = 0;
                pictureBox1.Top = 0;
                pictureBox1.Width = width;
                pictureBox1.Height = height - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y;

                pictureBox1.Image = Properties.Resources.img_view_main_480x480;

                pictureBox2.Left = 130; pictureBox2.Top = 294;
                pictureBox2.Width = 226; pictureBox2.Height = 82;

                pictureBox2.Image = Properties.Resources.img_btn_main_480x480;
            }
            else if ((width == 480) && (height == 640))
            {
                pictureBox1.Left = 0;
                pictureBox1.Top = 0;
                pictureBox1.Width = width;
                pictureBox1.Height = height - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y;

                pictureBox1.Image = Properties.Resources.img_view_main_480x640;

                pictureBox2.Left = 122; pictureBox2.Top = 397;
                pictureBox2.Width = 249; pictureBox2.Height = 102;

                pictureBox2.Image = Properties.Resources.img_btn_main_480x640;
            }
            else if ((width == 480) && (height == 800))
            {
                pictureBox1.Left = 0;
                pictureBox1.Top = 0;
                pictureBox1.Width = width;
                pictureBox1.Height = height - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Y;

                pictureBox1.Image = Properties.Resources.img_view_main_480x800;

                pictureBox2.Left = 89; pictureBox2.Top = 515;
                pictureBox2.Width = 304; pictureBox2.Height = 132;

                pictureBox2.Image = Properties.Resources.img_btn_main_480x800;
            }


            // The pressed image stays hidden until a touch lands in its area.
            pictureBox2.Hide();
        }

        /// <summary>
        /// The hit area spans the full width of pictureBox2 but only its upper half. In the 240x320
        /// layout that is x 40 to 204 and y 200 to 233, since 67 / 2 is 33 in integer division.
        /// pictureBox1 sits at 0,0, so its mouse coordinates match pictureBox2's Left and Top.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            int left = pictureBox2.Left;
            int top = pictureBox2.Top;
            int right = pictureBox2.Left + pictureBox2.Width;
            int bottom = pictureBox2.Top + (pictureBox2.Height / 2);
            if (e.X >= left && e.X <= right && e.Y >= top && e.Y <= bottom)
            {
                pictureBox2.Show();
                isAvailable = true;
            }
            else
            {
                isAvailable = false;
            }
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            // Every release hides the pressed image first, whether or not the tap counts.
            pictureBox2.Hide();
            int left = pictureBox2.Left;
            int top = pictureBox2.Top;
            int right = pictureBox2.Left + pictureBox2.Width;
            int bottom = pictureBox2.Top + (pictureBox2.Height / 2);
            // The same area test runs again on release, so sliding off the button before lifting
            // cancels the switch.
            if (isAvailable)
            {
                if (e.X >= left && e.X <= right && e.Y >= top && e.Y <= bottom)
                {
                    owner.menuNum = MainForm.MenuNum.PinInputSub;
                    owner.ShowHideMainPanel();
                }
            }
        }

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

        /// <summary>
        /// Sets designer defaults for a 240x268 control, which the constructor replaces on
        /// supported screens. pictureBox2 is added before pictureBox1, which puts it in front, and
        /// AutoScaleMode None keeps the constructor's pixel values unscaled. Only pictureBox1 has
        /// mouse handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pictureBox2
            // 
            this.pictureBox2.Location = new System.Drawing.Point(56, 213);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(139, 33);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(240, 268);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // PinInput
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.Name = "PinInput";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
