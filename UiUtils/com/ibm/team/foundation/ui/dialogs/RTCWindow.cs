using System.Windows;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>A modeless tool window of the shell, centred on its owner.</summary>
    public class RTCWindow : Window
    {
        public RTCWindow()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
