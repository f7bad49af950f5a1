using System;

namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>How a wizard ended, with the data its pages gathered.</summary>
    public class WizardReturnEventArgs : EventArgs
    {
        public WizardReturnEventArgs(WizardResult result, object data)
        {
            Result = result;
            Data = data;
        }

        public WizardResult Result { get; private set; }

        public object Data { get; private set; }
    }
}
