/*
 * Static entry point that returns the process-wide default repository client and event mediator,
 * each taken from its implementation's DefaultInstance property.
 */
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.repository.client
{
    public class TeamPlatform
    {
        public static ITeamRepositoryClient GetTeamRepositoryClient()
        {
            return TeamRepositoryClient.DefaultInstance;
        }

        public static ITeamRepositoryEventMediator GetTeamRepositoryEventMediator()
        {
            return TeamRepositoryEventMediator.DefaultInstance;
        }
    }
}
