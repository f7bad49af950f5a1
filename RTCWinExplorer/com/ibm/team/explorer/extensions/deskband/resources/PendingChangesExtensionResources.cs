using System.Resources;

namespace com.ibm.team.explorer.extensions.deskband.resources
{
    /// <summary>The texts of the Pending Changes desk band, read from PendingChangesExtensionResources.resx.</summary>
    public static class PendingChangesExtensionResources
    {
        private static readonly ResourceManager resources = new ResourceManager(
            "com.ibm.team.explorer.extensions.deskband.resources.PendingChangesExtensionResources", typeof(PendingChangesExtensionResources).Assembly);

        /// <summary>The link to log in to a repository ({0}).</summary>
        public static readonly string LogOnTo = resources.GetString("LogOnTo");
    }
}
