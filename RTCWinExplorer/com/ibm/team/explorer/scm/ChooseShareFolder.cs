/*
 * Lets the user pick a folder to share and an ancestor directory to hold it, offered in
 * AncestorComboBox. The folder comes from the browse dialog or from typing. Typing calls
 * ComputeParent, which offers one candidate. Browsing or leaving the text box calls
 * ComputePossibleSandboxes, which can list every ancestor. Both reject a folder that is itself a
 * sandbox, and only they enable the action button, so PerformAction finds a selected entry to copy
 * into SelectedSandbox.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace com.ibm.team.explorer.scm
{
    public partial class ChooseShareFolder : RTCDialog
    {
        private string shareFolder;
        public String ShareFolder
        {
            get { return shareFolder; }
            set { shareFolder = value; }
        }
        public String SelectedSandbox { get; set; }
        public System.Windows.DependencyObject Parent { get; set; }

        /// <summary>
        /// The action button starts disabled and is only enabled once a candidate ancestor has been
        /// placed in the combo box.
        /// </summary>
        public ChooseShareFolder(System.Windows.DependencyObject parent)
            : base()
        {
            InitializeComponent();
            Parent = parent;
            ButtonPanel.SetActionHandler(this);
            ButtonPanel.EnableActionButton = false;
        }

        /// <summary>
        /// The browse dialog opens with no preselected path, so it does not start from whatever was
        /// typed into the text box.
        /// </summary>
        void OnBrowseLocation(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = string.Empty;
            DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Setting Text raises TextChanged, so ComputeParent runs here first; the
                // ComputePossibleSandboxes call below then replaces its single entry with the full
                // list.
                _Folder_Location.Text = dlg.SelectedPath;
                if (!String.IsNullOrEmpty(_Folder_Location.Text))
                {
                    ShareFolder = _Folder_Location.Text;
                    ShareFolder = ShareFolder.Trim();
                    ComputePossibleSandboxes();
                }
            }
        }

        /// <summary>
        /// Expects a selected combo item, which the compute methods provide before they enable the
        /// action button.
        /// </summary>
        public override void PerformAction()
        {
            SelectedSandbox = AncestorComboBox.SelectedItem.ToString();
            base.PerformAction();
        }

        private void _Folder_Location_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the box triggers no recompute, so ShareFolder and the combo box keep their
            // previous values.
            if(!String.IsNullOrEmpty(_Folder_Location.Text))
            {
                ShareFolder = _Folder_Location.Text;
                ShareFolder = ShareFolder.Trim();
                ComputeParent();
            }
        }

        /// <summary>
        /// Offers a single candidate: the nearest existing sandbox above the folder if there is
        /// one, otherwise the folder's immediate parent, e.g. C:\work\proj with no sandbox above
        /// gives C:\work. Any exception disables the action button without showing a message.
        /// </summary>
        private void ComputeParent()
        {
            try
            {
                if(!String.IsNullOrEmpty(ShareFolder) && Directory.Exists(ShareFolder) )
                {
                    // A folder that is already a sandbox cannot be shared again, so the error is
                    // shown and no candidate is offered.
                    if (SandboxUtil.IsAnExistingSandbox(ResilientPath.GetResilientPath(ShareFolder)) )
                    {
                        TopStackPanel.OnError(ScmWinExplorerResources.EXISTING_SANDBOX_NO_SHARE);
                        ButtonPanel.EnableActionButton = false;
                    }
                    else
                    {
                        String newDir = String.Empty;
                        String existingSandbox = SandboxUtil.FindExistingSandboxInParentHieracrchy(ShareFolder);
                        if (!String.IsNullOrEmpty(existingSandbox))
                        {
                            newDir = existingSandbox;
                        }
                        else
                        {
                            newDir = ResilientPath.GetDirectoryName(ShareFolder);                            
                        }

                        // If no candidate path was found, the combo box and the button are left as
                        // they were.
                        if (!String.IsNullOrEmpty(newDir))
                        {
                            AncestorComboBox.Items.Clear();
                            AncestorComboBox.Items.Add(newDir);
                            AncestorComboBox.SelectedIndex = 0;
                            TopStackPanel.ClearError();
                            ButtonPanel.EnableActionButton = true;
                        }
                    }
                }
                else
                {
                    // An empty or non-existent path gets an error message, unlike
                    // ComputePossibleSandboxes, which only disables the button.
                    TopStackPanel.OnError(ScmWinExplorerResources.CHOOSE_VALID_FOLDER_MESSAGE);
                    ButtonPanel.EnableActionButton = false;
                }
            }
            catch(Exception)
            {
                ButtonPanel.EnableActionButton = false;
            }
        }

        /// <summary>
        /// Rebuilds the combo box from scratch. An existing sandbox above the folder becomes the
        /// only entry; otherwise the entries are the immediate parent followed by each further
        /// ancestor.
        /// </summary>
        private void ComputePossibleSandboxes()
        {
            AncestorComboBox.Items.Clear();
            try
            {
                if(!String.IsNullOrEmpty(ShareFolder) && Directory.Exists(ShareFolder))
                {
                    if (SandboxUtil.IsAnExistingSandbox(ResilientPath.GetResilientPath(ShareFolder)))
                    {
                        TopStackPanel.OnError(ScmWinExplorerResources.EXISTING_SANDBOX_NO_SHARE);
                        ButtonPanel.EnableActionButton = false;
                        return;
                    }
                    String existingSandbox = SandboxUtil.FindExistingSandboxInParentHieracrchy(ShareFolder);
                    // When an enclosing sandbox exists, it is the only choice offered; the
                    // folder's other ancestors are not listed.
                    if (existingSandbox != null)
                    {
                        AncestorComboBox.Items.Add(existingSandbox);
                        AncestorComboBox.SelectedIndex = 0;
                        ButtonPanel.EnableActionButton = true;
                    }
                    else
                    {
                        String newDir = String.Empty;
                        newDir = ResilientPath.GetDirectoryName(ShareFolder);
                        if (!String.IsNullOrEmpty(newDir))
                        {                            
                            AncestorComboBox.Items.Add(newDir);

                            // Walks upward one level per pass and stops only when GetDirectoryName
                            // returns null; ResilientPath.Contains keeps a path from being listed
                            // twice.
                            while(true)
                            {
                                newDir = ResilientPath.GetDirectoryName(newDir); //go to next item
                                if (null == newDir)
                                { //no more parents
                                    break;
                                }

                                if (!ResilientPath.Contains(AncestorComboBox.Items, newDir))
                                {
                                    AncestorComboBox.Items.Add(newDir);
                                }
                            }

                            // The first entry, the immediate parent, is preselected.
                            AncestorComboBox.SelectedIndex = 0;
                            ButtonPanel.EnableActionButton = true;
                        }
                    }
                }
                else
                {
                    ButtonPanel.EnableActionButton = false;
                }
            }
            catch(Exception)
            {
                ButtonPanel.EnableActionButton = false;
            }
        }

        /// <summary>
        /// Leaving the text box replaces ComputeParent's single candidate with the full ancestor
        /// list.
        /// </summary>
        private void _Folder_Location_LostFocus(object sender, RoutedEventArgs e)
        {
            ComputePossibleSandboxes();
        }
    }
}
