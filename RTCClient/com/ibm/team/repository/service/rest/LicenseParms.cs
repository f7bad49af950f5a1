/*
 * Parameter holders for license operations: pairing a user with a license, one license for several
 * users, posting license info, ending a lease, and moving assignments from a source license id to
 * a target one. Each class implements IParameterWrapper and keeps its values only in public
 * fields.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest
{
    public class ParamUserLicensePair : IParameterWrapper
    {
        public String userId;

        public String licenseId;
    }

    public class ParamUserLicenseMultiple : IParameterWrapper
    {
        public String jsonUserIds;

        public String licenseId;
    }

    public class ParamUserId : IParameterWrapper
    {
        public String userId;
    }

    public class ParmsPostLicenseInfo : IParameterWrapper
    {

        public System.String serverFile;

        public System.String[] calFiles;

        public System.String jsonMaxCounts;

        public System.String[] operationIds;

        /// <summary>
        /// Nullable, so leaving commit unset stays distinct from passing an explicit false.
        /// </summary>
        public Nullable<System.Boolean> commit;
    }

    public class ParmsPostTerminateLease : IParameterWrapper
    {

        public System.String leaseId;
    }

    public class ParamLicenseId : IParameterWrapper
    {
        public String licenseId;
    }

    public class ParamLicenseAssignments : IParameterWrapper
    {

        public System.String[] licenseIds;
    }

    public class ParamReassignLicenses : IParameterWrapper
    {

        public System.String sourceLicenseId;

        public System.String targetLicenseId;
    }

}
