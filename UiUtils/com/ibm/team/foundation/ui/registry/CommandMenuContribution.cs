using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// The command of a context menu item: its text and what it does. A command made with its text alone is
    /// given its work by each contribution that offers it (With).
    /// </summary>
    public class MenuCommand : ICommand
    {
        private readonly Action<object> execute;

        public MenuCommand(string text)
            : this(text, null)
        {
        }

        public MenuCommand(string text, Action<object> execute)
        {
            Text = text;
            this.execute = execute;
        }

        public string Text { get; private set; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return execute != null;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }

        /// <returns>the command with this text that does the work</returns>
        public MenuCommand With(Action<object> work)
        {
            return new MenuCommand(Text, work);
        }
    }

    /// <summary>
    /// A contribution of one command for a selection of T: its menu item runs the command on the selected
    /// elements. Subclasses say when the command applies and what it does. No WPF type is touched before
    /// the menu is made, so the contribution can be registered where WPF is missing.
    /// </summary>
    public abstract class CommandMenuContribution<T> : MenuContribution where T : class
    {
        private readonly MenuCommand command;
        private readonly MenuGroup group;

        protected CommandMenuContribution(MenuCommand command, MenuGroup group)
        {
            this.command = command;
            this.group = group;
        }

        protected CommandMenuContribution(string label, MenuGroup group)
            : this(new MenuCommand(label), group)
        {
        }

        /// <returns>whether the command is offered for the elements (some are selected)</returns>
        protected virtual bool AppliesTo(IList<T> elements, object parentView)
        {
            return elements.Count > 0;
        }

        protected abstract void Run(IList<T> elements, object parentView);

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection == null || !selection.AreAllOfType(typeof(T)))
            {
                return;
            }
            List<T> elements = selection.SelectedElements.Cast<T>().ToList();
            if (AppliesTo(elements, selection.ParentView))
            {
                result.Add(new ContributedMenuItem { Header = command.Text, Command = command.With(p => Run(elements, selection.ParentView)), MenuGroup = group });
            }
        }
    }

    /// <summary>A contribution of one command whose work (and, when given, whether it applies) the creator hands in.</summary>
    public class ActionMenuContribution<T> : CommandMenuContribution<T> where T : class
    {
        private readonly Action<IList<T>, object> run;
        private readonly Func<IList<T>, bool> applies;

        public ActionMenuContribution(string label, MenuGroup group, Action<IList<T>, object> run, Func<IList<T>, bool> applies = null)
            : this(new MenuCommand(label), group, run, applies)
        {
        }

        public ActionMenuContribution(MenuCommand command, MenuGroup group, Action<IList<T>, object> run, Func<IList<T>, bool> applies = null)
            : base(command, group)
        {
            this.run = run;
            this.applies = applies;
        }

        protected override bool AppliesTo(IList<T> elements, object parentView)
        {
            return base.AppliesTo(elements, parentView) && (applies == null || applies(elements));
        }

        protected override void Run(IList<T> elements, object parentView)
        {
            run(elements, parentView);
        }
    }
}
