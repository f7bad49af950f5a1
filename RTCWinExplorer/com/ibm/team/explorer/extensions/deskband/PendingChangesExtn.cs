/*
 * Registers the pending changes band as a COM-visible desk band docked at the bottom of the
 * Explorer window. The constructor builds the band's WPF control with its start page and help
 * provider, then wraps it in a container. It passes the container, the braced GUID string and the
 * title to Initialize. It also hooks compare-editor changes and keyboard focus changes. COM
 * registration goes through a static instance, so registering or unregistering runs this whole
 * constructor.
 */
namespace com.ibm.team.explorer.extensions.deskband
{
    using System;
    using System.Windows;
    using System.Runtime.InteropServices;
    using com.ibm.team.explorer.scm;
    using com.ibm.team.explorer.scm.events;
    using com.ibm.team.explorer.scm.util;
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.filesystem.ui.resources;
    using com.ibm.team.foundation.core.explorer.events;
    using com.ibm.team.process.ui;
    using com.ibm.team.scm.workitem;
    using System.Windows.Forms;

    [Guid("B50850B7-1BD5-447B-87AA-D3007E3567DF")]
    [ComVisible(true)]
    public class PendingChangesExtn:DeskBandExtensionBase
    {
        /// <summary>
        /// The static initializer runs before Register or UnRegister can use this instance, so both
        /// run the full constructor, including building the control.
        /// </summary>
        static PendingChangesExtn DefaultInstance = new PendingChangesExtn();
        Guid guid;

        public PendingChangesExtn()
        {
            // Same value as the class's Guid attribute; the "B" format passed to Initialize yields
            // the braced form.
            guid = new Guid("B50850B7-1BD5-447B-87AA-D3007E3567DF");
            PendingChangesBandControl c = new PendingChangesBandControl (new PendingChangesBandInitialPage());
            c.SetHelpProvider(new WinExplorerPendingChangesHelpProvider());
            WPFControlContainer toolControl = new WPFControlContainer(c);
            Initialize(guid.ToString("B"), GetTitle(), toolControl , Position.Bottom);
            SccWinExplorerInit scmInitializer = SccWinExplorerInit.DefaultInstance;
            CoreWinExplorerEventsMediator.DefaultInstance.CompareEditorSet += new EventHandler<CompareEditorSetEventArgs>(this.CompareEditorSet);
            ScmWorkItemsContributionsInitializer scmWorkItemsInitializer = ScmWorkItemsContributionsInitializer.DefaultInstance;
            toolControl.WpfControl.IsKeyboardFocusWithinChanged += this.KeyBoardFocusChangedWithinEventHandler;
        }

        private void CompareEditorSet(object sender, CompareEditorSetEventArgs e)
        {
            // Forwards the external compare tool and its configuration from the event to the SCM
            // initializer singleton.
            SccWinExplorerInit.DefaultInstance.SetCompareEditor(e.externalCompareTool, e.externalCompareConfiguration);
        }
		
        protected override string GetTitle()
        {
            return FileSystemUILibraryCommonResources.PendingChangesViewTitle;
        }
		
        public override Guid GetGuid()
        {
            return this.guid;
        }

        [ComRegisterFunction()]
		public static void Register(Type t)
        {
            DefaultInstance.RegisterFunc(t);
        }
 
        [ComUnregisterFunction()]
		public static void UnRegister(Type t)
        {
            DefaultInstance.UnRegisterFunc(t);
        }        
    }
}
