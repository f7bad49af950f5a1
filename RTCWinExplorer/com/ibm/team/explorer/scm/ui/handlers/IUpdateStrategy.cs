namespace com.ibm.team.explorer.scm.ui.handlers
{
    /// <summary>
    /// Tells the open Explorer windows that the given items changed (see UpdateStrategyFactory).
    /// </summary>
    internal interface IUpdateStrategy
    {
        /// <summary>
        /// e carries the changed items. Implementations choose how Explorer refreshes them.
        /// </summary>
        void UpdateItemsInExplorer(ExplorerRefreshArgs e);
    }
}
