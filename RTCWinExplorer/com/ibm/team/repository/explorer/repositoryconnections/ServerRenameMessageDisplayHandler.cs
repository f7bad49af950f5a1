/*
 * Keeps a process-wide list of repository URLs that have already had the server-renamed message,
 * reached through a shared instance created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    public class ServerRenamedMessageDisplayHandler
    {
        private List<string> renamedRepositories = new List<string>();
        private static object lockInstance = new object();

        public ServerRenamedMessageDisplayHandler()
        {

        }

        private static ServerRenamedMessageDisplayHandler instance;

        public static ServerRenamedMessageDisplayHandler DefaultInstance
        {
            get
            {
                // The lock ensures concurrent first reads create just one instance.
                lock(lockInstance)
                {
                    if( instance == null)
                    {
                        instance = new ServerRenamedMessageDisplayHandler();
                    }
                }
                return instance;
            }            
        }

        /// <summary>
        /// Tests and records in one step: the first call for a URL adds it and returns false, and
        /// later calls return true. Matching is exact string equality, so URLs differing only in
        /// case count as different.
        /// </summary>
        public bool IsMessageDisplayedForRepository(string url)
        {
            if(renamedRepositories.Contains(url))
            {
                return true;
            }
            else
            {
                renamedRepositories.Add(url);
                return false;
            }
        }
    }
}
