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
}
