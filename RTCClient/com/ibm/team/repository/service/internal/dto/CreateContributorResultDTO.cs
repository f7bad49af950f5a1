/*
 * An empty DTO: with no data members, deserializing it yields only its type.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository.service.@internal.dto
{
    [DataContract(Name = "CreateContributorResultDTO", Namespace = "com.ibm.team.repository.service.internal.dto")]
    public class CreateContributorResultDTO : Value
    {
    }
}
