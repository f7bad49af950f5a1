/*
 * Gives callers an IProcessClient by returning whatever ProcessClient.GetInstance supplies, so
 * they never name the internal implementation class.
 */
using com.ibm.team.process.client.internalimpl;

namespace com.ibm.team.process
{
    public class ProcessFactory
    {
        public static client.IProcessClient GetProcessClient()
        {

            return ProcessClient.GetInstance();
        }
    }
}
