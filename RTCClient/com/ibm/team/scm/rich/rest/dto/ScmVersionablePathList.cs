using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The paths of files and folders (IScmRichClientRestService getVersionables, getVersionablePaths); no caller reads its content yet.</summary>
    [DataContract(Name = "ScmVersionablePathList", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePathList : Value
    {
    }
}
