namespace welnerex.Properties
{
    /// <summary>
    /// Strongly typed access to the pictures in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("welnerex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap img_view_otp_number
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_otp_number"); }
        }

        internal static global::System.Drawing.Bitmap img_view_second_number
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_second_number"); }
        }

        internal static global::System.Drawing.Bitmap img_view_time_box
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_time_box"); }
        }

        internal static global::System.Drawing.Bitmap img_view_main_240x240
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_main_240x240"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_main_240x240
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_main_240x240"); }
        }

        internal static global::System.Drawing.Bitmap img_view_main_240x320
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_main_240x320"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_main_240x320
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_main_240x320"); }
        }

        internal static global::System.Drawing.Bitmap img_view_main_240x400
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_main_240x400"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_main_240x400
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_main_240x400"); }
        }

        internal static global::System.Drawing.Bitmap img_view_main_320x320
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_main_320x320"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_main_320x320
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_main_320x320"); }
        }

        internal static global::System.Drawing.Bitmap img_view_main_480x480
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_main_480x480"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_main_480x480
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_main_480x480"); }
        }

        internal static global::System.Drawing.Bitmap img_view_main_480x640
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_main_480x640"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_main_480x640
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_main_480x640"); }
        }

        internal static global::System.Drawing.Bitmap img_view_main_480x800
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_view_main_480x800"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_main_480x800
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_main_480x800"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_uh1_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_uh1_1"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_uh1_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_uh1_2"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_uh2_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_uh2_1"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_uh2_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_uh2_2"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_uh3_1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_uh3_1"); }
        }

        internal static global::System.Drawing.Bitmap img_btn_uh3_2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("img_btn_uh3_2"); }
        }

    }
}
