/*
 * Callback asked to prompt for network (proxy) credentials for a repository.
 */
using System;

namespace com.ibm.team.repository.common
{
	public interface IProxyAuthenticationHandler
	{
		Boolean ChallengeNetworkUser(ITeamRepository repository);
	}
}
