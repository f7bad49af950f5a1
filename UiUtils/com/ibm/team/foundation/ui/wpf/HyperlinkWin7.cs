using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// A hyperlink drawn as Windows 7 draws command links: no underline until the mouse is over it.
    /// </summary>
    public class HyperlinkWin7 : Hyperlink
    {
        public HyperlinkWin7()
            : this(null)
        {
        }

        /// <param name="inline">the text of the link</param>
        public HyperlinkWin7(Inline inline)
            : base(inline)
        {
            TextDecorations = null;
            Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x66, 0xCC));
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            TextDecorations = System.Windows.TextDecorations.Underline;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            TextDecorations = null;
        }
    }
}
