using System.Drawing;
using System.Windows;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Shows a status: its message, with the icon of its severity and an OK button.
    /// </summary>
    public class ErrorDialog : BasicMessageDialog
    {
        public ErrorDialog(DependencyObject parent, string title, Status status)
            : base(parent, title, status.Message, IconOf(status.Severity), OK, MessageBoxResult.OK)
        {
        }

        private static Icon IconOf(Severity severity)
        {
            switch (severity)
            {
                case Severity.WARNING:
                    return SystemIcons.Warning;
                case Severity.ERROR:
                    return SystemIcons.Error;
                default:
                    return SystemIcons.Information;
            }
        }
    }
}
