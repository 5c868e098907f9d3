/*
 * Draws a control's background image and declares byte-sized enums plus a four-byte struct for
 * blend settings. ImageButton keeps one Image and paints it on every repaint. BlendFunction holds
 * four raw bytes whose values can be taken from the matching enums.
 */
using System.Windows.Forms;
using System.Drawing;

namespace welnerex.Controls
{
    /// <summary>
    ///   이미지 버튼 컨트롤.
    /// </summary>
    public class ImageButton : System.Windows.Forms.Control
    {
        Image image = null;

        /// <summary>
        /// 이미지 버튼 배경 이미지 등록
        /// </summary>
        public Image BackImage
        {
            get { return image; }
            // Setting the image does not invalidate the control, so a new image shows only on the
            // next repaint.
            set { image = value; }
        }

        /// <summary>
        /// 이벤트. OnPaint 페인트 처리 이벤트.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if(image != null)
                e.Graphics.DrawImage(image, 0, 0);
            base.OnPaint(e);
        }
    }


    public enum BlendOperation : byte { AC_SRC_OVER = 0x00 }
    public enum BlendFlags : byte { Zero = 0x00 }
    public enum SourceConstantAlpha : byte { Transparent = 0x00, Opaque = 0xFF }
    public enum AlphaFormat : byte { AC_SRC_ALPHA = 0x01 }
    public struct BlendFunction
    {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }
}
