using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// A contribution of one command for a selection of T: its menu item runs the command on the selected
    /// elements. Subclasses say when the command applies and what it does.
    /// </summary>
    public abstract class CommandMenuContribution<T> : MenuContribution where T : class
    {
        private readonly RoutedUICommand command;
        private readonly MenuGroup group;

        protected CommandMenuContribution(RoutedUICommand command, MenuGroup group)
        {
            this.command = command;
            this.group = group;
        }

        protected CommandMenuContribution(string label, MenuGroup group)
            : this(new RoutedUICommand(label, label, typeof(T)), group)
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
            if (!AppliesTo(elements, selection.ParentView))
            {
                return;
            }
            ContributedMenuItem item = new ContributedMenuItem { Header = command.Text, Command = command, MenuGroup = group };
            item.CommandBindings.Add(new CommandBinding(command, (sender, e) => Run(elements, selection.ParentView)));
            result.Add(item);
        }
    }

    /// <summary>A contribution of one command whose work (and, when given, whether it applies) the creator hands in.</summary>
    public class ActionMenuContribution<T> : CommandMenuContribution<T> where T : class
    {
        private readonly Action<IList<T>, object> run;
        private readonly Func<IList<T>, bool> applies;

        public ActionMenuContribution(string label, MenuGroup group, Action<IList<T>, object> run, Func<IList<T>, bool> applies = null)
            : base(label, group)
        {
            this.run = run;
            this.applies = applies;
        }

        public ActionMenuContribution(RoutedUICommand command, MenuGroup group, Action<IList<T>, object> run, Func<IList<T>, bool> applies = null)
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
