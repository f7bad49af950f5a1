using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>The root entries of one component of a workspace (IScmRestService getBatchChildEntriesForRoot); no caller reads its content yet.</summary>
    [DataContract(Name = "ComponentizedFolderEntryReport", Namespace = "com.ibm.team.scm.rest.dto")]
    public class ComponentizedFolderEntryReport : Value
    {
    }
}
