/*
 * Shows three history buttons and opens the detailed use-history view for the period tied to the
 * tapped button. The constructor measures the screen and, for heights 240, 320, 480 and 640,
 * resizes, stacks and centers the buttons and the note beneath them. Each button has a hidden
 * pressed image at the same spot: MouseDown shows it and records in isAvailable whether the press
 * hit the button, and MouseUp hides it and navigates only if that flag is set and the release is
 * also inside. A press dragged off before release opens nothing.
 */
namespace welnerex
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using welnerex.Properties;

    public class UseHistory : UserControl
    {
        private MainForm owner;
        /// <summary>
        /// Set by whichever MouseDown ran last and read by the following MouseUp; all three buttons
        /// share it.
        /// </summary>
        private bool isAvailable = false;
        /// <summary>
        /// Screen height measured in the constructor; the handlers use it to pick the hit-test
        /// height.
        /// </summary>
        private int m_nHeight;
        private System.ComponentModel.IContainer components;
        private Label label1;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;
        private PictureBox pictureBox5;
        private PictureBox pictureBox6;
        private PictureBox pictureBox7;
        private PictureBox pictureBox8;
        private PictureBox pictureBox9;

        public UseHistory(MainForm owner)
        {
            this.InitializeComponent();
            this.owner = owner;
            // The note and the three pressed images start hidden; a pressed image appears only
            // while its button is held.
            this.label1.Hide();
            this.pictureBox7.Hide();
            this.pictureBox8.Hide();
            this.pictureBox9.Hide();
            int width = Screen.PrimaryScreen.WorkingArea.Size.Width;
            // Height is the bottom edge of the working area, its height plus its top offset: a
            // working area at Y = 26 with height 294 gives 320.
            int height = (Screen.PrimaryScreen.WorkingArea.Size.Height + Screen.PrimaryScreen.WorkingArea.Y);
            this.m_nHeight = height;
            // For each known height every button is resized and centered, and its pressed image
            // copies its bounds so the two overlap exactly; each button's height is set before the
            // next Top is taken from its Bottom, which would otherwise use the old size.
            if (height == 240)
            {
                this.pictureBox6.Top -= 12;
                this.pictureBox6.Width = 169;
                this.pictureBox6.Height = 32;
                // Centering example: on a 240-wide screen, (240 - 169) / 2 = 35.
                this.pictureBox6.Left = (width - this.pictureBox6.Width) / 2;
                this.pictureBox6.Image = Resources.img_btn_uh1_1;
                this.pictureBox9.Top = this.pictureBox6.Top;
                this.pictureBox9.Width = this.pictureBox6.Width;
                this.pictureBox9.Height = this.pictureBox6.Height;
                this.pictureBox9.Left = this.pictureBox6.Left;
                this.pictureBox9.Image = Resources.img_btn_uh1_2;
                // The buttons stack top to bottom with 2-pixel gaps, and the note sits 3 pixels
                // below the last one.
                this.pictureBox5.Top = this.pictureBox6.Bottom + 2;
                this.pictureBox5.Width = this.pictureBox6.Width;
                this.pictureBox5.Height = this.pictureBox6.Height;
                this.pictureBox5.Left = (width - this.pictureBox5.Width) / 2;
                this.pictureBox5.Image = Resources.img_btn_uh2_1;
                this.pictureBox8.Top = this.pictureBox5.Top;
                this.pictureBox8.Width = this.pictureBox5.Width;
                this.pictureBox8.Height = this.pictureBox5.Height;
                this.pictureBox8.Left = this.pictureBox5.Left;
                this.pictureBox8.Image = Resources.img_btn_uh2_2;
                this.pictureBox3.Top = this.pictureBox5.Bottom + 2;
                this.pictureBox3.Width = this.pictureBox6.Width;
                this.pictureBox3.Height = this.pictureBox6.Height;
                this.pictureBox3.Left = (width - this.pictureBox3.Width) / 2;
                this.pictureBox3.Image = Resources.img_btn_uh3_1;
                this.pictureBox7.Top = this.pictureBox3.Top;
                this.pictureBox7.Width = this.pictureBox3.Width;
                this.pictureBox7.Height = this.pictureBox3.Height;
                this.pictureBox7.Left = this.pictureBox3.Left;
                this.pictureBox7.Image = Resources.img_btn_uh3_2;
                this.label1.Left += 6;
                this.label1.Top = this.pictureBox3.Bottom + 3;
                this.label1.Height -= 8;
            }
            else if (height == 320)
            {
                // Same arrangement with 200 by 39 buttons and 3-pixel gaps; on a 240-wide screen
                // Left = (240 - 200) / 2 = 20.
                this.pictureBox6.Top -= 10;
                this.pictureBox6.Width = 200;
                this.pictureBox6.Height = 39;
                this.pictureBox6.Left = (width - this.pictureBox6.Width) / 2;
                this.pictureBox6.Image = Resources.img_btn_uh1_1;
                this.pictureBox9.Top = this.pictureBox6.Top;
                this.pictureBox9.Width = this.pictureBox6.Width;
                this.pictureBox9.Height = this.pictureBox6.Height;
                this.pictureBox9.Left = this.pictureBox6.Left;
                this.pictureBox9.Image = Resources.img_btn_uh1_2;
                this.pictureBox5.Top = this.pictureBox6.Bottom + 3;
                this.pictureBox5.Width = this.pictureBox6.Width;
                this.pictureBox5.Height = this.pictureBox6.Height;
                this.pictureBox5.Left = (width - this.pictureBox5.Width) / 2;
                this.pictureBox5.Image = Resources.img_btn_uh2_1;
                this.pictureBox8.Top = this.pictureBox5.Top;
                this.pictureBox8.Width = this.pictureBox5.Width;
                this.pictureBox8.Height = this.pictureBox5.Height;
                this.pictureBox8.Left = this.pictureBox5.Left;
                this.pictureBox8.Image = Resources.img_btn_uh2_2;
                this.pictureBox3.Top = this.pictureBox5.Bottom + 3;
                this.pictureBox3.Width = this.pictureBox6.Width;
                this.pictureBox3.Height = this.pictureBox6.Height;
                this.pictureBox3.Left = (width - this.pictureBox3.Width) / 2;
                this.pictureBox3.Image = Resources.img_btn_uh3_1;
                this.pictureBox7.Top = this.pictureBox3.Top;
                this.pictureBox7.Width = this.pictureBox3.Width;
                this.pictureBox7.Height = this.pictureBox3.Height;
                this.pictureBox7.Left = this.pictureBox3.Left;
                this.pictureBox7.Image = Resources.img_btn_uh3_2;
                // The note is indented 15 pixels on a 320-wide screen and 6 on any other width.
                if (width == 320)
                {
                    this.label1.Left += 15;
                }
                else
                {
                    this.label1.Left += 6;
                }
                this.label1.Top = this.pictureBox3.Bottom + 3;
                this.label1.Height -= 8;
            }
            else if (height == 480)
            {
                // Height 480 uses 300 by 58 buttons; at a width of 480, Left = (480 - 300) / 2 =
                // 90.
                this.pictureBox6.Top -= 10;
                this.pictureBox6.Width = 300;
                this.pictureBox6.Height = 58;
                this.pictureBox6.Left = (width - this.pictureBox6.Width) / 2;
                this.pictureBox6.Image = Resources.img_btn_uh1_1;
                this.pictureBox9.Top = this.pictureBox6.Top;
                this.pictureBox9.Width = this.pictureBox6.Width;
                this.pictureBox9.Height = this.pictureBox6.Height;
                this.pictureBox9.Left = this.pictureBox6.Left;
                this.pictureBox9.Image = Resources.img_btn_uh1_2;
                this.pictureBox5.Top = this.pictureBox6.Bottom + 3;
                this.pictureBox5.Width = this.pictureBox6.Width;
                this.pictureBox5.Height = this.pictureBox6.Height;
                this.pictureBox5.Left = (width - this.pictureBox5.Width) / 2;
                this.pictureBox5.Image = Resources.img_btn_uh2_1;
                this.pictureBox8.Top = this.pictureBox5.Top;
                this.pictureBox8.Width = this.pictureBox5.Width;
                this.pictureBox8.Height = this.pictureBox5.Height;
                this.pictureBox8.Left = this.pictureBox5.Left;
                this.pictureBox8.Image = Resources.img_btn_uh2_2;
                this.pictureBox3.Top = this.pictureBox5.Bottom + 3;
                this.pictureBox3.Width = this.pictureBox6.Width;
                this.pictureBox3.Height = this.pictureBox6.Height;
                this.pictureBox3.Left = (width - this.pictureBox3.Width) / 2;
                this.pictureBox3.Image = Resources.img_btn_uh3_1;
                this.pictureBox7.Top = this.pictureBox3.Top;
                this.pictureBox7.Width = this.pictureBox3.Width;
                this.pictureBox7.Height = this.pictureBox3.Height;
                this.pictureBox7.Left = this.pictureBox3.Left;
                this.pictureBox7.Image = Resources.img_btn_uh3_2;
                this.label1.Left += 15;
                this.label1.Top = this.pictureBox3.Bottom + 3;
                this.label1.Height -= 8;
            }
            else if (height == 640)
            {
                // At 640 only vertical positions change, with 1-pixel gaps: sizes, lefts and
                // images stay as InitializeComponent set them.
                this.pictureBox6.Top -= 20;
                this.pictureBox9.Top = this.pictureBox6.Top;
                this.pictureBox5.Top = this.pictureBox6.Bottom + 1;
                this.pictureBox8.Top = this.pictureBox5.Top;
                this.pictureBox3.Top = this.pictureBox5.Bottom + 1;
                this.pictureBox7.Top = this.pictureBox3.Top;
                this.label1.Left += 15;
                this.label1.Top = this.pictureBox3.Bottom + 1;
                this.label1.Height -= 8;
            }
            else
            {
                // Any other height, 800 included, keeps the designer layout apart from the note
                // indent.
                this.label1.Left += 15;
            }
        }

        /// <summary>
        /// Returns to the OTP view.
        /// </summary>
        public void buttonUp_Click(object sender, EventArgs e)
        {
            this.owner.menuNum = MainForm.MenuNum.OtpView;
            this.owner.ShowHideMainPanel();
        }

        /// <summary>
        /// At heights 640 and 800 only the upper half counts as a hit: with a 58-pixel pressed
        /// image, Y up to 29. Coordinates are relative to pictureBox3, and the pressed image's size
        /// stands in for it since both share bounds.
        /// </summary>
        private void pictureBox3_MouseDown(object sender, MouseEventArgs e)
        {
            int height;
            if ((this.m_nHeight == 640) || (this.m_nHeight == 800))
            {
                height = this.pictureBox7.Height / 2;
            }
            else
            {
                height = this.pictureBox7.Height;
            }
            // The press test checks only the upper limits; a hit shows the pressed image and arms
            // isAvailable, a miss disarms it.
            if ((e.X <= this.pictureBox7.Width) && (e.Y <= height))
            {
                this.pictureBox7.Show();
                this.isAvailable = true;
            }
            else
            {
                this.isAvailable = false;
            }
        }

        /// <summary>
        /// The pressed image is hidden on every release; navigation needs an armed press and a
        /// release inside the same hit area, checked on all four sides.
        /// </summary>
        private void pictureBox3_MouseUp(object sender, MouseEventArgs e)
        {
            int height;
            if ((this.m_nHeight == 640) || (this.m_nHeight == 800))
            {
                height = this.pictureBox7.Height / 2;
            }
            else
            {
                height = this.pictureBox7.Height;
            }
            this.pictureBox7.Hide();
            if (this.isAvailable && e.X >= 0 && e.X <= this.pictureBox7.Width && e.Y >= 0 && e.Y <= height)
            {
                // The detail panel is shown before its data loads, starting at page 1 with
                // PeriodNo "3"; the wait cursor covers the load.
                Cursor.Current = Cursors.WaitCursor;
                this.owner.menuNum = MainForm.MenuNum.DetailUseHistory;
                this.owner.ShowHideMainPanel();
                this.owner.detailUseHistory.curPageNo = 1;
                this.owner.detailUseHistory.PeriodNo = "3";
                this.owner.detailUseHistory.DisplayUseHistory();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Same press logic for the middle button, with pictureBox8 as its pressed image.
        /// </summary>
        private void pictureBox5_MouseDown(object sender, MouseEventArgs e)
        {
            int height;
            if ((this.m_nHeight == 640) || (this.m_nHeight == 800))
            {
                height = this.pictureBox8.Height / 2;
            }
            else
            {
                height = this.pictureBox8.Height;
            }
            if ((e.X <= this.pictureBox8.Width) && (e.Y <= height))
            {
                this.pictureBox8.Show();
                this.isAvailable = true;
            }
            else
            {
                this.isAvailable = false;
            }
        }

        /// <summary>
        /// A middle button release opens the detail view with PeriodNo "2".
        /// </summary>
        private void pictureBox5_MouseUp(object sender, MouseEventArgs e)
        {
            int height;
            if ((this.m_nHeight == 640) || (this.m_nHeight == 800))
            {
                height = this.pictureBox8.Height / 2;
            }
            else
            {
                height = this.pictureBox8.Height;
            }
            this.pictureBox8.Hide();
            if (this.isAvailable && e.X >= 0 && e.X <= this.pictureBox8.Width && e.Y >= 0 && e.Y <= height)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.owner.menuNum = MainForm.MenuNum.DetailUseHistory;
                this.owner.ShowHideMainPanel();
                this.owner.detailUseHistory.curPageNo = 1;
                this.owner.detailUseHistory.PeriodNo = "2";
                this.owner.detailUseHistory.DisplayUseHistory();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Same press logic for the top button, with pictureBox9 as its pressed image.
        /// </summary>
        private void pictureBox6_MouseDown(object sender, MouseEventArgs e)
        {
            int height;
            if ((this.m_nHeight == 640) || (this.m_nHeight == 800))
            {
                height = this.pictureBox9.Height / 2;
            }
            else
            {
                height = this.pictureBox9.Height;
            }
            if ((e.X <= this.pictureBox9.Width) && (e.Y <= height))
            {
                this.pictureBox9.Show();
                this.isAvailable = true;
            }
            else
            {
                this.isAvailable = false;
            }
        }

        /// <summary>
        /// A top button release opens the detail view with PeriodNo "1".
        /// </summary>
        private void pictureBox6_MouseUp(object sender, MouseEventArgs e)
        {
            int height;
            if ((this.m_nHeight == 640) || (this.m_nHeight == 800))
            {
                height = this.pictureBox9.Height / 2;
            }
            else
            {
                height = this.pictureBox9.Height;
            }
            this.pictureBox9.Hide();
            if (this.isAvailable && e.X >= 0 && e.X <= this.pictureBox9.Width && e.Y >= 0 && e.Y <= height)
            {
                Cursor.Current = Cursors.WaitCursor;
                this.owner.menuNum = MainForm.MenuNum.DetailUseHistory;
                this.owner.ShowHideMainPanel();
                this.owner.detailUseHistory.curPageNo = 1;
                this.owner.detailUseHistory.PeriodNo = "1";
                this.owner.detailUseHistory.DisplayUseHistory();
                Cursor.Current = Cursors.Default;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for a 240-wide view: the three buttons sit at Y 56, 120 and 184 with 165
        /// by 58 bounds, and each pressed image shares its button's bounds. The pressed images are
        /// added to Controls before their buttons, so they draw in front when shown.
        /// AutoScaleMode.Dpi can scale these sizes at run time.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UseHistory));
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.pictureBox4 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.pictureBox5 = new PictureBox();
            this.pictureBox6 = new PictureBox();
            this.pictureBox7 = new PictureBox();
            this.pictureBox8 = new PictureBox();
            this.pictureBox9 = new PictureBox();
            this.SuspendLayout();
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(3, 245);
            this.label1.Name = "label1";
            this.label1.Size = new Size(237, 35);
            this.label1.Text = "최근 1개월 이후의 이용 내역은 www.token-service.example에서 조회하실 수 있습니다.";
            this.pictureBox1.Dock = DockStyle.Top;
            this.pictureBox1.Image = (Image) resources.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(241, 39);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox2.Image = (Image) resources.GetObject("pictureBox2.Image");
            this.pictureBox2.Location = new Point(0, 39);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(240, 24);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox4.Dock = DockStyle.Bottom;
            this.pictureBox4.Image = (Image) resources.GetObject("pictureBox4.Image");
            this.pictureBox4.Location = new Point(0, 289);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(241, 24);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox3.Image = (Image) resources.GetObject("pictureBox3.Image");
            this.pictureBox3.Location = new Point(36, 184);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(165, 58);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox3.MouseDown += new MouseEventHandler(this.pictureBox3_MouseDown);
            this.pictureBox3.MouseUp += new MouseEventHandler(this.pictureBox3_MouseUp);
            this.pictureBox5.Image = (Image) resources.GetObject("pictureBox5.Image");
            this.pictureBox5.Location = new Point(36, 120);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new Size(165, 58);
            this.pictureBox5.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox5.MouseDown += new MouseEventHandler(this.pictureBox5_MouseDown);
            this.pictureBox5.MouseUp += new MouseEventHandler(this.pictureBox5_MouseUp);
            this.pictureBox6.Image = (Image) resources.GetObject("pictureBox6.Image");
            this.pictureBox6.Location = new Point(36, 56);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new Size(165, 58);
            this.pictureBox6.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox6.MouseDown += new MouseEventHandler(this.pictureBox6_MouseDown);
            this.pictureBox6.MouseUp += new MouseEventHandler(this.pictureBox6_MouseUp);
            this.pictureBox7.Image = (Image) resources.GetObject("pictureBox7.Image");
            this.pictureBox7.Location = new Point(36, 184);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new Size(165, 58);
            this.pictureBox7.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox8.Image = (Image) resources.GetObject("pictureBox8.Image");
            this.pictureBox8.Location = new Point(36, 120);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new Size(165, 58);
            this.pictureBox8.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox9.Image = (Image) resources.GetObject("pictureBox9.Image");
            this.pictureBox9.Location = new Point(36, 56);
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.Size = new Size(165, 58);
            this.pictureBox9.SizeMode = PictureBoxSizeMode.StretchImage;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.Black;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox9);
            this.Controls.Add(this.pictureBox8);
            this.Controls.Add(this.pictureBox7);
            this.Controls.Add(this.pictureBox6);
            this.Controls.Add(this.pictureBox5);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox4);
            this.Name = "UseHistory";
            this.Size = new Size(241, 313);
            this.ResumeLayout(false);
        }
    }
}
