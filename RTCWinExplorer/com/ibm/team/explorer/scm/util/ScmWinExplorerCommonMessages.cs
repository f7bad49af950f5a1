/*
 * Exposes the sandbox and work-area repair texts and the unset text from the resource class as
 * static read-only strings, which are read once when the class is first used.
 */
using com.ibm.team.explorer.scm.resources;

namespace com.ibm.team.explorer.scm.util
{
    public static class ScmWinExplorerCommonMessages
    {
        public static readonly string Repair = ScmWinExplorerResources.Repair;
        public static readonly string RepairSandboxMetadataHelp = ScmWinExplorerResources.RepairSandboxMetadataHelp;
        public static readonly string RepairWorkAreaMetadataHelp = ScmWinExplorerResources.RepairSandboxMetadataHelp;
        public static readonly string ErrorRepairingSandbox = ScmWinExplorerResources.ErrorRepairingSandbox;
        public static readonly string ErrorRepairingWorkArea = ScmWinExplorerResources.ErrorRepairingWorkArea;
        public static readonly string UnsetSandbox = ScmWinExplorerResources.Unset;
    }
}
