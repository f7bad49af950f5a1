/*
 * An empty DTO that Value's known-type scan registers because it subclasses Value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto
{
    /// <summary>
    /// Shares its contract name with the other ComponentDTO; only the namespace tells them apart.
    /// </summary>
    [DataContract(Name = "ComponentDTO", Namespace = "com.ibm.team.repository.service.internal.dto")]
    public class ComponentDTO : Value
    {
    }
}
