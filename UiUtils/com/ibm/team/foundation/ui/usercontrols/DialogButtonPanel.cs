/*
 * A right-aligned OK and Cancel pair that forwards its clicks to the dialog given to
 * SetActionHandler. Through IsDefault and IsCancel, Enter presses OK and Escape presses Cancel.
 * Clicks before a dialog is set do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>OK and Cancel of a dialog; the dialog given to SetActionHandler acts on them.</summary>
    public class DialogButtonPanel : UserControl
    {
        private readonly Button action = WizardButtonPanel.NewButton(UiUtilsCommonResources.OK);
        private readonly Button cancel = WizardButtonPanel.NewButton(UiUtilsCommonResources.Cancel);
        /// <summary>
        /// Null until SetActionHandler is called; both click handlers check for it.
        /// </summary>
        private RTCDialog dialog;

        public DialogButtonPanel()
        {
            action.IsDefault = true;
            cancel.IsCancel = true;
            action.Click += (sender, e) => { if (dialog != null) dialog.PerformAction(); };
            cancel.Click += (sender, e) => { if (dialog != null) dialog.CancelAction(); };
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            panel.HorizontalAlignment = HorizontalAlignment.Right;
            panel.Margin = new Thickness(10);
            panel.Children.Add(action);
            panel.Children.Add(cancel);
            Content = panel;
        }

        public void SetActionHandler(RTCDialog dialog)
        {
            this.dialog = dialog;
        }

        /// <summary>
        /// Dialogs turn OK on and off through this, as LoginDialog's validation does; a disabled OK
        /// also ignores Enter.
        /// </summary>
        public bool EnableActionButton
        {
            get { return action.IsEnabled; }
            set { action.IsEnabled = value; }
        }
    }
}
