/*
 * Holds a repository URL, checked by AssertNotNullOrEmpty in the constructor and returned
 * unchanged by the RepositoryURL override.
 */
using System;

using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.repository.common.wrapper
{
	public class RepositoryWrapper : Wrapper
	{
		private readonly String repoURL;

		public RepositoryWrapper(String repoURL)
		{
			AssertNotNullOrEmpty("Repository URL cannot be null or empty", repoURL);
			this.repoURL = repoURL;
		}

		public override String RepositoryURL
		{
			get { return repoURL; }
		}
	}
}
