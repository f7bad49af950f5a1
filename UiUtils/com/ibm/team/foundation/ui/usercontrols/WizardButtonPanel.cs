/*
 * Lays out four wizard buttons in a right-aligned row and passes each click to the RTCPage last
 * given to SetNavigationHandler. Until a page is set, or after null is set, the clicks do nothing.
 * The Enable properties read and write each button's IsEnabled. Enabling Next also makes it the
 * default button, so Enter activates it, and Cancel is the cancel button, so Escape activates it.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>Back, Next, Finish and Cancel of a wizard page; the page given to SetNavigationHandler acts on them.</summary>
    public class WizardButtonPanel : UserControl
    {
        private readonly Button back = NewButton(UiUtilsCommonResources.Back);
        private readonly Button next = NewButton(UiUtilsCommonResources.Next);
        private readonly Button finish = NewButton(UiUtilsCommonResources.Finish);
        private readonly Button cancel = NewButton(UiUtilsCommonResources.Cancel);
        private RTCPage page;

        public WizardButtonPanel()
        {
            cancel.IsCancel = true;
            back.Click += (sender, e) => { if (page != null) page.GoBack(); };
            next.Click += (sender, e) => { if (page != null) page.GoNext(); };
            finish.Click += (sender, e) => { if (page != null) page.Finish(); };
            cancel.Click += (sender, e) => { if (page != null) page.Cancel(); };
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            panel.HorizontalAlignment = HorizontalAlignment.Right;
            panel.Children.Add(back);
            panel.Children.Add(next);
            panel.Children.Add(finish);
            panel.Children.Add(cancel);
            Content = panel;
        }

        public void SetNavigationHandler(RTCPage page)
        {
            this.page = page;
        }

        public bool EnableBackButton
        {
            get { return back.IsEnabled; }
            set { back.IsEnabled = value; }
        }

        public bool EnableNextButton
        {
            get { return next.IsEnabled; }
            // Turning Next off also clears IsDefault, so no button is the default while Next is
            // off. Finish is never made the default, even on the last page.
            set { next.IsEnabled = value; next.IsDefault = value; }
        }

        public bool EnableFinishButton
        {
            get { return finish.IsEnabled; }
            set { finish.IsEnabled = value; }
        }

        internal static Button NewButton(string label)
        {
            Button button = new Button();
            button.Content = label;
            // Each button is at least 75 units wide and has a 5 unit left margin, which puts a gap
            // between it and the button before it in the row.
            button.MinWidth = 75;
            button.Margin = new Thickness(5, 0, 0, 0);
            return button;
        }
    }
}
