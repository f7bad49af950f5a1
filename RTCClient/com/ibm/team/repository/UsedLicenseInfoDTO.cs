/*
 * A DTO with no data members, so only its type is read.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository
{
    [DataContract(Name = "UsedLicenseInfoDTO", Namespace = "com.ibm.team.repository")]
    public class UsedLicenseInfoDTO : Value
    {
    }
}
