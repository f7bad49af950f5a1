using System.Windows;
using System.Windows.Forms;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.scm.util
{
    /// <summary>
    /// Makes a folder the current sandbox: the given one, or one the user picks (the parent is the caller's window).
    /// </summary>
    public class NewSandboxUtil
    {
        /// <summary>
        /// A null or empty path means the user is asked with a folder browser.
        /// </summary>
        private readonly string sandboxPath;

        public NewSandboxUtil(DependencyObject parent)
            : this(parent, null)
        {
        }

        public NewSandboxUtil(DependencyObject parent, string sandboxPath)
        {
            this.sandboxPath = sandboxPath;
        }

        public void SetASandbox()
        {
            string path = sandboxPath;
            if (string.IsNullOrEmpty(path))
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                // Cancelling the folder dialog leaves the current sandbox unchanged.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                path = dialog.SelectedPath;
            }
            FilesystemSandboxUtil.SetSandboxWithRefresh(path);
        }
    }
}
