using System;
using System.Collections.Generic;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Comparator for two repository instances
    /// This will compare two instances with respect to the repository uri
    /// </summary>
    public class RepositoryComparer : System.Collections.Generic.EqualityComparer<ITeamRepository>
    {
        /// <summary>
        /// returns true only if both the repository instances have same repository uri
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>true if x and y are equal</returns>
        public override bool Equals(ITeamRepository x, ITeamRepository y)
        {
            bool result = x.ConnectionInfo.RepositoryURI.Equals(y.ConnectionInfo.RepositoryURI, System.StringComparison.OrdinalIgnoreCase);

            return result;
        }

        /// <summary>
        /// Hashes with the same ordinal, case-ignoring comparer as Equals, so equal repositories
        /// land in the same bucket. A null URI hashes to 0.
        /// </summary>
        public override int GetHashCode(ITeamRepository obj)
        {
            String uri = obj.ConnectionInfo.RepositoryURI;
            return uri == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(uri);
        }
    }
}
