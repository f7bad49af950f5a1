using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>Where change sets are found (IScmRichClientRestService getChangeSetLocations); no caller reads its content yet.</summary>
    [DataContract(Name = "ScmChangeSetLocationsResult", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSetLocationsResult : Value
    {
    }
}
