/*
 * Carries the sandbox and share directory to the base parameter class, plus a list of versionable
 * identifiers. The list given to the constructor is the one that VersionableIds returns later.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using System.Dynamic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.explorer.scm.data
{
    public class ScmDelegateParmsVersionables : SCMDelegateOutParms
    {
        private List<string> m_versionableIds;

        public List<string> VersionableIds
        {
            get
            {
                return m_versionableIds;
            }
        }

        public ScmDelegateParmsVersionables(String _sandbox, String _sharedir, List<String> _versionables):base(_sandbox, _sharedir)
        {
            // The list reference is kept as given, not copied, so the caller's later edits to that
            // list show through VersionableIds; a null argument stays null.
            m_versionableIds = _versionables;
        }
    }
}
