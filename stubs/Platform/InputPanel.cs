// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the handset's soft keyboard.
// A desktop has a real keyboard, so the panel only keeps whether it is switched on.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : System.ComponentModel.Component
    {
        public bool Enabled { get; set; }
    }
}
