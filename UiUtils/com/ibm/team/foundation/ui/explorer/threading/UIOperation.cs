using System;
using System.Windows;

namespace com.ibm.team.foundation.ui.explorer.threading
{
    /// <summary>
    /// Work that needs a UI thread (it opens windows or changes data bound to them); it gets the
    /// element to parent its windows to, or null.
    /// </summary>
    public class UIOperation
    {
        private readonly Action<DependencyObject> action;

        public UIOperation(Action<DependencyObject> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            this.action = action;
        }

        public void Run(DependencyObject uiParent)
        {
            action(uiParent);
        }
    }
}
