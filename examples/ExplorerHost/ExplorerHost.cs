using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using com.ibm.team.explorer.extensions.common;
using com.ibm.team.explorer.extensions.deskband;
using com.ibm.team.explorer.extensions.@namespace;
using com.ibm.team.explorer.initializer;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.examples
{
    /// <summary>
    /// Plays Explorer's part: starts the program as Explorer does, makes the FileItem selection of the paths given,
    /// prints the FileItem context menu (label, enabled, children indented) and, given --invoke "label", runs that
    /// item's handler; given --views, opens the Repository Connections view and the Pending Changes desk band
    /// instead. Usage: ExplorerHost [--invoke "label"] path... | ExplorerHost --views
    /// </summary>
    public static class ExplorerHost
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // The value is -1 without --invoke. The argument after --invoke is the label, not a
            // path.
            int option = Array.IndexOf(args, "--invoke");
            try
            {
                // The program is initialized before either mode, as Explorer does.
                new PackageInitializer().Initialize();
                if (Array.IndexOf(args, "--views") >= 0)
                {
                    return ShowViews();
                }
                List<FileItem> items = new List<FileItem>();
                for (int i = 0; i < args.Length; i++)
                {
                    // Every other argument is taken as a path. If --invoke is last, no label
                    // follows, so the label is null and only the menu is printed.
                    if (option < 0 || (i != option && i != option + 1))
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

        /// <summary>Opens the views as Explorer does and prints their windows (their content is WPF).</summary>
        private static int ShowViews()
        {
            Site site = new Site();
            RepositoryConnectionExtension connections = new RepositoryConnectionExtension();
            connections.SetSite(site);
            Console.WriteLine("Repository Connections view: window " + connections.GetViewWindow());
            PendingChangesExtn band = new PendingChangesExtn();
            band.SetSite(site);
            IntPtr window;
            band.GetWindow(out window);
            band.ShowDW(true);
            Console.WriteLine("Pending Changes band: window " + window);
            return 0;
        }

        /// <summary>Explorer's site of its views and bands, told when one takes or loses the focus.</summary>
        private class Site : IInputObjectSite
        {
            public int OnFocusChangeIS(IntPtr punkObj, int fSetFocus)
            {
                Console.WriteLine(fSetFocus != 0 ? "focus in" : "focus out");
                // Returns 0 (S_OK) for every focus change.
                return 0;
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
            // The search covers submenus at any depth. The first item with a matching label wins,
            // and later duplicates are never reached.
            ExplorerMenuItem item = All(menu.OfType<ExplorerMenuItem>()).FirstOrDefault(i => i.DisplayName == invoke);
            // A disabled item is refused just like a missing one, with exit code 1.
            if (item == null || !item.ShouldEnable(items))
            {
                Console.Error.WriteLine("No enabled item " + invoke);
                return 1;
            }
            // IntPtr.Zero is passed as the window handle.
            item.Handler(IntPtr.Zero, items);
            // the handler's dialogs and completions run on this thread's dispatcher, as on Explorer's: serve it until Enter
            DispatcherFrame frame = new DispatcherFrame();
            // The thread is a background thread so it cannot keep the process alive. Input is read
            // there because this STA thread must stay in the frame.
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
            // Depth first, with each item listed before its children.
            return items.SelectMany(i => new[] { i }.Concat(All(i.ChildMenuItems)));
        }
    }
}
