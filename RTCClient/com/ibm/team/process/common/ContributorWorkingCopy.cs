/*
 * Holds one contributor loaded from a repository. The item id and origin repository are fixed by
 * the constructor, while user id, name, email, archived flag and process area list are set
 * afterwards.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.common
{
    [Serializable]
    public class ContributorWorkingCopy
    {
        private readonly String itemId;
        private readonly ITeamRepository origin;
        public String ItemId { get { return itemId; } }
        public ITeamRepository Origin { get { return origin; } }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public Boolean Archived { get; set; }
        /// <summary>
        /// Stays null until a caller assigns it, because the constructor does not create the list.
        /// </summary>
        public List<ProcessAreaWorkingCopy> ProcessAreas { get; set; }

        public ContributorWorkingCopy(string itemId, ITeamRepository repository)
        {

            this.itemId = itemId;
            this.origin = repository;
        }
    }
    
}
