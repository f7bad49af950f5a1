using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>A component with its owner and the time it was last modified.</summary>
    [DataContract(Name = "ScmComponent", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponent : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "owner")]
        public ScmHandle Owner { get; set; }

        /// <summary>Milliseconds since 1970-01-01 UTC, as the server sends them.</summary>
        [DataMember(Name = "dateModified")]
        private long DateModifiedMilliseconds { get; set; }

        public DateTime DateModified
        {
            get { return DateUtils.FromTotalMilliseconds(DateModifiedMilliseconds); }
            set { DateModifiedMilliseconds = DateUtils.GetTotalMilliseconds(value); }
        }
    }
}
