using com.ibm.team.process.client.@internal.impl;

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
