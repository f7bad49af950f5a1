using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>The round "?" button that shows and hides the context help.</summary>
    public class HelpButton : Button
    {
        public HelpButton()
        {
            Content = "?";
            Width = 23;
            Height = 23;
            ToolTip = UiUtilsCommonResources.Help;
        }
    }
}
