using System.Globalization;
using System.Resources;

namespace com.ibm.team.scm.client.resources
{
    /// <summary>
    /// The progress messages of ScmClient, read from ScmClientResources.resx.
    /// </summary>
    internal static class ScmClientResources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("com.ibm.team.scm.client.resources.ScmClientResources",
                        typeof(ScmClientResources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        ///   Looks up a localized string similar to Adding components to the repository workspace.
        /// </summary>
        internal static string ADD_COMPONENTS_MESSAGE
        {
            get { return ResourceManager.GetString("ADD_COMPONENTS_MESSAGE", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Creating component {0}.
        /// </summary>
        internal static string CREATE_NEW_COMPONENT_MESSAGE
        {
            get { return ResourceManager.GetString("CREATE_NEW_COMPONENT_MESSAGE", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Creating stream {0}.
        /// </summary>
        internal static string CREATE_NEW_STREAM_MESSAGE
        {
            get { return ResourceManager.GetString("CREATE_NEW_STREAM_MESSAGE", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Creating repository workspace {0}.
        /// </summary>
        internal static string CREATE_WORKSPACE_MESSAGE
        {
            get { return ResourceManager.GetString("CREATE_WORKSPACE_MESSAGE", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Removing the component from the repository workspace.
        /// </summary>
        internal static string DELETE_COMPONENT_MESSAGE
        {
            get { return ResourceManager.GetString("DELETE_COMPONENT_MESSAGE", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fetching components.
        /// </summary>
        internal static string FETCHING_COMPONENTS
        {
            get { return ResourceManager.GetString("FETCHING_COMPONENTS", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fetching the repository workspace.
        /// </summary>
        internal static string FETCHING_WORKSPACE
        {
            get { return ResourceManager.GetString("FETCHING_WORKSPACE", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fetching repository workspaces.
        /// </summary>
        internal static string FETCHING_WORKSPACES
        {
            get { return ResourceManager.GetString("FETCHING_WORKSPACES", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Getting baselines.
        /// </summary>
        internal static string GETTING_BASELINES
        {
            get { return ResourceManager.GetString("GETTING_BASELINES", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Getting the changes of the change sets.
        /// </summary>
        internal static string GETTING_CONSOLIDATED_CHANGES
        {
            get { return ResourceManager.GetString("GETTING_CONSOLIDATED_CHANGES", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Getting project and team area details.
        /// </summary>
        internal static string GETTING_PROCESS_AREA_DETAILS
        {
            get { return ResourceManager.GetString("GETTING_PROCESS_AREA_DETAILS", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Getting user details.
        /// </summary>
        internal static string GETTTING_USER_DETAILS
        {
            get { return ResourceManager.GetString("GETTTING_USER_DETAILS", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Getting the folders of the repository workspace.
        /// </summary>
        internal static string GET_CHILD_FOLDERS
        {
            get { return ResourceManager.GetString("GET_CHILD_FOLDERS", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Getting the history of the component.
        /// </summary>
        internal static string GET_COMPONENT_HISTORY
        {
            get { return ResourceManager.GetString("GET_COMPONENT_HISTORY", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Getting your repository workspaces.
        /// </summary>
        internal static string GET_CURRENT_CONTRIBUTOR_WORSKPACES
        {
            get { return ResourceManager.GetString("GET_CURRENT_CONTRIBUTOR_WORSKPACES", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Getting the history of the file.
        /// </summary>
        internal static string GET_FILE_HISTORY
        {
            get { return ResourceManager.GetString("GET_FILE_HISTORY", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Searching repository workspaces and streams.
        /// </summary>
        internal static string GET_WORKSPACE_BY_CRITERIA
        {
            get { return ResourceManager.GetString("GET_WORKSPACE_BY_CRITERIA", Culture); }
        }
    }
}
