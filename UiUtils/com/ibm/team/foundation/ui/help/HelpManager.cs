using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>Wires the help button and F1 of a page to its context help panel.</summary>
    public class HelpManager
    {
        public void CreateContextHelpActionHandler(UIElement page, HelpButton button, ContextHelpPanel panel)
        {
            button.Click += (sender, e) => panel.Toggle();
            page.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.F1)
                {
                    panel.Toggle();
                    e.Handled = true;
                }
            };
        }
    }
}
