/*
 * Data contract that adds no members; only its contract name and namespace are mapped.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository
{
    [DataContract(Name = "ContributorLicenseTypeDTO", Namespace = "com.ibm.team.repository")]
    public class ContributorLicenseTypeDTO : Value
    {
    }
}
