/*
 * Parameter holders for contributor administration: creating or updating one user, posting several
 * users at once, archiving, paged and filtered searching, password changes and resets, and lookups
 * by UUID or email address. Every class implements IParameterWrapper and keeps its values only in
 * public fields.
 */
using System;

namespace com.ibm.team.repository.service.rest.admin
{
    public class ParmsPostContributor : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        /// <summary>
        /// These nullable flags and numbers let a caller leave a value unset instead of sending
        /// false or zero.
        /// </summary>
        public System.Nullable<System.Boolean> archived;

        public System.Nullable<System.Boolean> repoOnly;

        public System.Nullable<System.Int64> photoChecksum;

        public System.Nullable<System.Int64> photoSize;

        public string emailAddress;

        public string itemId;

        public string stateId;

        public string jsonRoles;

        public string jsonLicenses;

        public string name;

        public System.String password;

        public System.String photoContentType;

        public System.String photoLocation;

        public System.String userId;
    }

    /// <summary>
    /// All users travel in this one string field rather than as an array of objects.
    /// </summary>
    public class ParmsPostMultipleContributors : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public string jsonUserInfo;
    }

    public class ParmsPostArchiveUser : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public string itemId;

        public System.Nullable<System.Boolean> archived;
    }

    public class ParmsGetContributors : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public string searchTerm;

        public string searchField;

        /// <summary>
        /// The paging values are nullable and may stay unset, while the hide and only flags below
        /// are plain booleans that always carry a value, false by default.
        /// </summary>
        public System.Nullable<System.Int32> pageNum;

        public System.Nullable<System.Int32> pageSize;

        public System.String sortBy;

        public System.String sortOrder;

        public System.Boolean hideAdmin;

        public System.Boolean hideGuest;

        public System.Boolean hideAdminGuest;

        public System.Boolean hideUnassigned;

        public System.Boolean hideArchivedUsers;

        public System.Boolean isLicenseSearch;

        public System.Boolean onlyArchivedUsers;

        public string filterOutUsers;
    }

    public class ParmsUUID : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public string uuid;
    }

    public class ParmsPostUserPassword : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public System.String userId;

        public System.String oldPassword;

        public System.String newPassword;
    }

    public class ParmsResetPassword : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public System.String userId;

        /// <summary>
        /// An array, so one reset request can name more than one email address.
        /// </summary>
        public System.String[] emailAddresses;
    }

    public class ParmsEmailAddress : com.ibm.team.foundation.dtos.IParameterWrapper
    {

        public System.String emailAddress;
    }
}
