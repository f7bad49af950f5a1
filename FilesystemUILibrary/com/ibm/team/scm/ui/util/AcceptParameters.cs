using System.Collections.Generic;
using com.ibm.team.scm.ui.operationparms;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>What an accept of the incoming changes of selected files takes.</summary>
    public class AcceptParameters
    {
        public string sandbox;
        public string shareDir;
        /// <summary>The selected files and folders.</summary>
        public IList<string> versionables;
        public AcceptScmPreferences acceptScmPrefs;
        /// <summary>Accept the incoming change sets of the selection (also when neither this nor includeBaselines is set).</summary>
        public bool includeChangesets;
        /// <summary>Bring the components of the selection up to their flow target (its latest baseline and all).</summary>
        public bool includeBaselines;
    }
}
