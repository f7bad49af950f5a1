using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// A page of a wizard. Its WizardButtonPanel calls GoBack, GoNext, Finish and Cancel;
    /// the defaults navigate with the controller's pages and end the wizard through the controller.
    /// </summary>
    public class RTCPage : Page
    {
        /// <summary>For the XAML designer only; pages are made by their controller.</summary>
        public RTCPage()
        {
        }

        public RTCPage(WizardController controller)
        {
            Controller = controller;
        }

        public WizardController Controller { get; private set; }

        public virtual void GoBack()
        {
            if (NavigationService != null && NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        public virtual void GoNext()
        {
            RTCPage next = Controller.CreateNextPage(this);
            if (next != null && NavigationService != null)
            {
                NavigationService.Navigate(next);
            }
        }

        public virtual void Finish()
        {
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, Controller.WizardData));
        }

        public virtual void Cancel()
        {
            Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.CANCEL, Controller.WizardData));
        }
    }
}
