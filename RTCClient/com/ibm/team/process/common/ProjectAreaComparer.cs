/*
 * Lets hash-based collections treat two project area working copies as one when their DTO item ids
 * match and their parent repositories' URIs match, whatever the instances are.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.common
{
    public class ProjectAreaComparer : EqualityComparer<ProjectAreaWorkingCopy>
    {
        public override bool Equals(ProjectAreaWorkingCopy x, ProjectAreaWorkingCopy y) {
            // Nothing is checked, so this throws if either argument, its DTO or its Parent is
            // null.
            string projectAreaId1 = ((ProjectAreaDTO)x.DTO).ItemId;           
            string projectAreaId2 = ((ProjectAreaDTO)y.DTO).ItemId;
            
            bool isEqual = string.Equals(projectAreaId1, projectAreaId2);
            String repositoryURI1 = x.Parent.ConnectionInfo.RepositoryURI;
            String repositoryURI2 = y.Parent.ConnectionInfo.RepositoryURI;
            // Differing URIs force false, so one id seen through two repositories counts as two
            // areas. Two null ids compare equal.
            isEqual = !string.Equals(repositoryURI1, repositoryURI2) ? false : isEqual;
            return isEqual;
        }

        public override int GetHashCode(ProjectAreaWorkingCopy obj)
        {
            string projectAreaId = ((ProjectAreaDTO)obj.DTO).ItemId;
            String repositoryURI = obj.Parent.ConnectionInfo.RepositoryURI;
            // Null parts hash to 0, so equal pairs always hash alike. The id hash is multiplied by
            // 31 and XORed with the URI hash.
            return ((projectAreaId == null ? 0 : projectAreaId.GetHashCode()) * 31) ^ (repositoryURI == null ? 0 : repositoryURI.GetHashCode());
        }
    }
}
