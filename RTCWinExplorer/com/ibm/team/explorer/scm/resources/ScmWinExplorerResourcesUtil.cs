/*
 * Exposes the two Accept Baselines strings from ScmWinExplorerResources as static fields, read
 * once when the class is initialized; DeliverAcceptMenuProvider uses them for its second entry.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using com.ibm.team.foundation.ui.explorer;

namespace com.ibm.team.explorer.scm.resources
{
    class ScmWinExplorerResourcesUtil
    {
        public ScmWinExplorerResourcesUtil()
        {
        }

        public static String ACCEPT_BASELINES = ScmWinExplorerResources.ACCEPT_BASELINES;
        public static String ACCEPT_BASELINES_HELP = ScmWinExplorerResources.ACCEPT_BASELINES_HELP;
    }
}
