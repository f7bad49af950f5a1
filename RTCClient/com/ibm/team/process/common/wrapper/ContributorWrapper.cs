/*
 * Describes one contributor as a Wrapper, holding the name, user id, item id and email given to
 * the constructor. RepositoryURL returns the URL given there, and unlike ProjectAreaWrapper, none
 * of the arguments are checked.
 */
using System;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.process.common.wrapper
{
    public class ContributorWrapper : Wrapper
    {
        public String UserName { get; private set; }
        public String UserId { get; private set; }
        public String ItemId { get; private set; }
        public String ParentProjectId { get; private set; }

        public String EmailAdress { get; private set; }
        private readonly String repoURL;

        public override String RepositoryURL { get { return this.repoURL; } }

        public ContributorWrapper(String repoURL, String name, String id, String itemId,String email)
        {
            this.repoURL = repoURL;
            this.UserName = name;
            this.UserId = id;
            this.ItemId = itemId;
            this.EmailAdress = email;
        }
    }
}
