/*
 * Treats two team area working copies as equal when their item ids match and their repositories'
 * URIs match.
 */
using System;
using System.Collections.Generic;


namespace com.ibm.team.process.common
{
    public class TeamAreaComparer :EqualityComparer<TeamAreaWorkingCopy>
    {
        public override bool Equals(TeamAreaWorkingCopy x, TeamAreaWorkingCopy y) {
            string teamAreaId1 = x.ItemId;           
            string teamAreaId2 = y.ItemId;
            
            bool isEqual = string.Equals(teamAreaId1, teamAreaId2);
            String repositoryURI1 = x.Repository.ConnectionInfo.RepositoryURI;
            String repositoryURI2 = y.Repository.ConnectionInfo.RepositoryURI;
            isEqual = !string.Equals(repositoryURI1, repositoryURI2) ? false : isEqual;

            return isEqual;
        }

        public override int GetHashCode(TeamAreaWorkingCopy obj)
        {
            // Hashes the id alone. Equal items share an id, so they hash alike; the same id in two
            // repositories only shares a bucket and still compares unequal.
            return obj.ItemId == null ? 0 : obj.ItemId.GetHashCode();
        }
    }
}
