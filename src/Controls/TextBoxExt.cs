/*
 * Declares a TextBox subclass that adds no members, behaving exactly like TextBox.
 */
using System.Windows.Forms;

namespace welnerex.Controls
{
    public class TextBoxExt : TextBox
    {
    }
}
