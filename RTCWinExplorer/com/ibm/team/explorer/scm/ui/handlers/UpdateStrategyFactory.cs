/*
 * Picks the Explorer refresh strategy by OS major version. Any version below 6, for example 5.1 as
 * on Windows XP, gets WinXpUpdateStrategy. Version 6 and above gets Win7UpdateStrategy.
 */
using System;

namespace com.ibm.team.explorer.scm.ui.handlers {

    internal class UpdateStrategyFactory {
        public static IUpdateStrategy GetUpdateStrategy() {
            if (Environment.OSVersion.Version.Major < 6) {
                return new WinXpUpdateStrategy();
            }

            return new Win7UpdateStrategy();
        }
    }
}
