/*
 * Data contract that declares no members of its own beyond Value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository
{
    [DataContract(Name = "LicensesInfo2DTO", Namespace = "com.ibm.team.repository")]
    public class LicensesInfo2DTO : Value
    {
    }
}
