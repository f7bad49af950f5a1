using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>One section of the hover presentation of a work item. Returned, not read by the client.</summary>
    [DataContract(Name = "QuickInformationDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class QuickInformationDTO : Value
    {
    }
}
