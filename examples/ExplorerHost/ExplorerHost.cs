using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.explorer.initializer;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.examples
{
    /// <summary>
    /// Plays Explorer's part: starts the program as Explorer does, makes the FileItem selection of the paths given,
    /// prints the FileItem context menu (label, enabled, children indented) and, given --invoke "label", runs that
    /// item's handler. Usage: ExplorerHost [--invoke "label"] path...
    /// </summary>
    public static class ExplorerHost
    {
        [STAThread]
        public static int Main(string[] args)
        {
            int option = Array.IndexOf(args, "--invoke");
            try
            {
                new PackageInitializer().Initialize();
                List<FileItem> items = new List<FileItem>();
                for (int i = 0; i < args.Length; i++)
                {
                    if (i != option && i != option + 1)
                    {
                        items.Add(new FileItem(Path.GetFullPath(args[i])));
                    }
                }
                return ShowMenu(items, option >= 0 && option + 1 < args.Length ? args[option + 1] : null);
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException || e is BadImageFormatException)
            {
                Console.Error.WriteLine("Stopped where WPF is missing: " + e.Message);
                return 2;
            }
        }

        /// <summary>Prints the FileItem context menu and runs the item labelled invoke (menu items are WPF MenuItems).</summary>
        private static int ShowMenu(List<FileItem> items, string invoke)
        {
            Selection selection = Selection.Create(null, items);
            List<ContributedMenuItem> menu = new List<ContributedMenuItem>();
            foreach (MenuContribution contribution in MenuContributionRegistry.INSTANCE.GetContextMenuContributions(typeof(FileItem)))
            {
                contribution.CreateMenuItems(selection, menu);
            }
            Print(menu.OfType<ExplorerMenuItem>(), items, "");
            if (invoke == null)
            {
                return 0;
            }
            ExplorerMenuItem item = All(menu.OfType<ExplorerMenuItem>()).FirstOrDefault(i => i.DisplayName == invoke);
            if (item == null || !item.ShouldEnable(items))
            {
                Console.Error.WriteLine("No enabled item " + invoke);
                return 1;
            }
            item.Handler(IntPtr.Zero, items);
            // the handler's dialogs and completions run on this thread's dispatcher, as on Explorer's: serve it until Enter
            DispatcherFrame frame = new DispatcherFrame();
            new Thread(() => { Console.ReadLine(); frame.Continue = false; }) { IsBackground = true }.Start();
            Dispatcher.PushFrame(frame);
            return 0;
        }

        private static void Print(IEnumerable<ExplorerMenuItem> items, IList<FileItem> selection, string indent)
        {
            foreach (ExplorerMenuItem item in items)
            {
                Console.WriteLine(indent + item.DisplayName + (item.ShouldEnable(selection) ? "" : " (disabled)"));
                Print(item.ChildMenuItems, selection, indent + "    ");
            }
        }

        private static IEnumerable<ExplorerMenuItem> All(IEnumerable<ExplorerMenuItem> items)
        {
            return items.SelectMany(i => new[] { i }.Concat(All(i.ChildMenuItems)));
        }
    }
}
