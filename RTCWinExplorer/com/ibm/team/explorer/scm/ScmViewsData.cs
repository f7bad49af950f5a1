using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.explorer.scm
{
    /// <summary>The filters of the Pending Changes view: an item a filter matches is not shown.</summary>
    public static class PendingChangesFilterProvider
    {
        public static readonly List<Predicate<string>> Filters = new List<Predicate<string>>();

        /// <summary>Adds the SCM filters (the sandbox metadata folders), once.</summary>
        public static void ContributeFilters()
        {
            // The lock makes the check and the add one step, so two concurrent callers cannot both
            // add the filter.
            lock (Filters)
            {
                Predicate<string> metadata = SandboxUtil.IsDotJazzFolder;
                // Delegates are matched by their target method, so a second call finds the filter
                // the first call added and adds nothing.
                if (!Filters.Exists(f => f.Method == metadata.Method))
                {
                    Filters.Add(metadata);
                }
            }
        }
    }

    /// <summary>The data of the change set ports the views show, made at start.</summary>
    public sealed class PortsDataCache
    {
        public static readonly PortsDataCache Instance = new PortsDataCache();
    }

    /// <summary>The hierarchy of components (a component and its subcomponents) the views show, made at start.</summary>
    public sealed class ComponentHierarchyManager
    {
        private static readonly object LockObject = new object();

        public static ComponentHierarchyManager Instance { get; private set; }

        public static void CreateInstance()
        {
            lock (LockObject)
            {
                // The check is made under the lock, so concurrent callers share one instance and
                // later calls keep it.
                if (Instance == null)
                {
                    Instance = new ComponentHierarchyManager();
                }
            }
        }
    }
}
