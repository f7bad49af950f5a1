/*
 * Publishes the choice of an external compare tool and its configuration to the subscribers of the
 * shared DefaultInstance. OnCompareEditorSet wraps both values in read-only event arguments and
 * raises CompareEditorSet.
 */
using System;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.core.explorer.events
{
    /// <summary>The external compare tool (and how it is used) was chosen.</summary>
    public class CompareEditorSetEventArgs : EventArgs
    {
        public readonly IExternalCompareTool externalCompareTool;
        public readonly IExternalCompareConfiguration externalCompareConfiguration;

        public CompareEditorSetEventArgs(IExternalCompareTool externalCompareTool, IExternalCompareConfiguration externalCompareConfiguration)
        {
            this.externalCompareTool = externalCompareTool;
            this.externalCompareConfiguration = externalCompareConfiguration;
        }
    }

    /// <summary>Announces changes of the Explorer integration's shell preferences.</summary>
    public sealed class CoreWinExplorerEventsMediator
    {
        /// <summary>
        /// Code that raises the event and code that handles it must use this same instance, or the
        /// event does not reach the handlers.
        /// </summary>
        public static readonly CoreWinExplorerEventsMediator DefaultInstance = new CoreWinExplorerEventsMediator();

        public event EventHandler<CompareEditorSetEventArgs> CompareEditorSet;

        public void OnCompareEditorSet(IExternalCompareTool externalCompareTool, IExternalCompareConfiguration externalCompareConfiguration)
        {
            // With no subscriber nothing is raised; otherwise the handlers run synchronously on
            // the caller's thread, in the order they subscribed.
            if (CompareEditorSet != null)
            {
                CompareEditorSet(this, new CompareEditorSetEventArgs(externalCompareTool, externalCompareConfiguration));
            }
        }
    }
}
