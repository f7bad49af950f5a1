using System;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.foundation.ui.handlers
{
    /// <summary>
    /// Handles a command by running the operation that CreateOperation makes, in the
    /// background with a progress window titled ActionTitle; a failure is shown with
    /// ErrorMessage. Binding ties the handler to its command on a menu item or a control;
    /// ExecuteCommandExplicitly runs it without one.
    /// </summary>
    public abstract class OperationCommandHandler
    {
        /// <param name="parent">the element the command is run from (owner of the windows), or null</param>
        /// <param name="command">the command handled</param>
        protected OperationCommandHandler(object parent, ICommand command)
        {
            Parent = parent as DependencyObject;
            Command = command;
            Binding = new CommandBinding(command, (sender, e) => PerformExecute(sender, e), (sender, e) => e.CanExecute = CanExecute(sender));
        }

        public ICommand Command { get; private set; }

        public CommandBinding Binding { get; private set; }

        public abstract string ActionTitle { get; }

        protected DependencyObject Parent { get; private set; }

        protected abstract string ErrorMessage { get; }

        /// <returns>the operation to run, or null for nothing to do</returns>
        protected abstract AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea);

        /// <summary>Runs the command as if it had been invoked, without event arguments.</summary>
        public virtual void ExecuteCommandExplicitly(object sender)
        {
            PerformExecute(sender, null);
        }

        protected virtual bool CanExecute(object sender)
        {
            return true;
        }

        protected virtual void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            AbstractOperation operation = CreateOperation(sender, ea);
            if (operation == null)
            {
                return;
            }
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(Parent, ActionTitle);
            OperationRunner<AbstractOperation, bool> runner = new OperationRunner<AbstractOperation, bool>(dialog);
            runner.IsBlocking = false;
            runner.CanCancel = true;
            runner.Run((op, monitor) => op.Run(monitor), operation,
                (op, result, cancelled, error) => dialog.Dispatcher.BeginInvoke(new Action(() => RunCompleted(op, result, cancelled, error))));
        }

        /// <summary>Called on the thread of the progress window once the operation is over.</summary>
        protected virtual void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            if (error != null && !cancelled)
            {
                ExceptionHandler.Handle(Parent, ActionTitle, ErrorMessage, error);
            }
        }
    }
}
