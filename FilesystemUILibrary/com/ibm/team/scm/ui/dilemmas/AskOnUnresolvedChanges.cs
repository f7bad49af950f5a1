using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.dilemmas
{
    /// <summary>Asks the user whether an operation goes on although the files have local changes; Cancel stops it.</summary>
    public delegate MessageBoxResult AskOnUnresolvedChanges(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos);
}
