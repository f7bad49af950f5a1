using System.Windows;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// A dialog whose DialogButtonPanel calls PerformAction and CancelAction; by default they close
    /// it with a true or a false DialogResult.
    /// </summary>
    public class RTCDialog : Window
    {
        public RTCDialog()
        {
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.CanResizeWithGrip;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public virtual void PerformAction()
        {
            DialogResult = true;
        }

        public virtual void CancelAction()
        {
            DialogResult = false;
        }
    }
}
