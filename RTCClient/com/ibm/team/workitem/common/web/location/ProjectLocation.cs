using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.common.web.location {
    /// <summary>
    /// A ProjectLocation represents the web location of WorkItem REST resources for a particular component in a project.
    /// The ProjectLocation consists of elements:
    /// 1) The Project name
    /// 2) The Component (or action) name
    /// And also provides features to support the options to these REST resources.
    /// </summary>
    public class ProjectLocation : Location {
        private readonly string projectAreaName;
        private string actionName;
        private readonly string[] parameters;
        private string parameterString;
        private readonly string relativeURI;

        /// <summary>
        /// Creates a new ProjectLocation instance based on a particular project area name,
        /// action name and parameters.
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="projectAreaName">the project area name</param>
        /// <param name="actionName">the action name</param>
        /// <param name="parameters">the parameters</param>
        public ProjectLocation(ITeamRepository repository, string projectAreaName, string actionName, string[] parameters)
            : base(repository) {
            // Fields must be assigned before GetProjectSpecificRelativeURI, which reads them.
            this.projectAreaName = projectAreaName;
            this.actionName = actionName;
            this.parameters = parameters;
            this.relativeURI = GetProjectSpecificRelativeURI();
        }

        /// <returns>The project area name</returns>
        public string ProjectAreaName { get { return projectAreaName; } }

        /// <returns>The action name</returns>
        public string ActionName { get { return this.actionName; } }

        /// <returns>The parameter string</returns>
        public string ParameterString {
            get {
                // Empty when no parameters were appended, including when parameters was null or
                // empty.
                return parameterString ?? string.Empty;
            }
        }

        public override string RelativeURI { get { return relativeURI; } }

        protected override bool UseResourceName { get { return false; } }

        private string GetProjectSpecificRelativeURI() {
            // The "projects/" segment appears only when a project area name is given.
            string uri = projectAreaName != null ? "web/projects/" : "web/";
            // actionString is decided from the caller's actionName, before that field is reset on
            // the next line.
            string actionString = actionName != null ? "#action=" : string.Empty;
            // After this, ActionName returns an empty string rather than null whenever either the
            // project name or the action name was null.
            actionName = (projectAreaName == null || actionName == null) ? string.Empty : actionName;
            string relativeURI = uri + projectAreaName + actionString + actionName;

            // If we have parameters add them to the relative url
	    if(projectAreaName!=string.Empty && actionName!=string.Empty && parameters!=null)
		    {
            string[] stringOfAllParams = parameters;
            foreach (string param in stringOfAllParams)
            {
                // parameterString starts null, and null + "&" gives "&", so every parameter,
                // including the first, gets an "&" prefix. Example: ["type=defect", "ts=1"] gives
                // "&type=defect&ts=1".
                this.parameterString = parameterString+"&"+param;
            }
            relativeURI +=this. parameterString;
	  }
            return relativeURI;
        }
    }
}
