/*
 * Argument objects for the IFilesystemRestClient calls, each a serializable set of public fields
 * with no logic, which the caller fills before the call. Several calls share one shape:
 * ParmsSandbox serves getSync and postRepair, and ParmsChangeSets serves accept, deliver, discard
 * and reverse. ParmsVersionables serves undo and disconnect, and ParmsLock and ParmsIgnore inherit
 * its sandbox and file fields and add one switch.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [Serializable]
    public class ParmsSandbox : IParameterWrapper
    {
        public string sandboxPath;
    }

    [Serializable]
    public class ParmsResourceProperties : IParameterWrapper
    {
        public string sandboxPath;
        public string path;
    }

    [Serializable]
    public class ParmsRepository : IParameterWrapper
    {
        public string repositoryId;
    }

    [Serializable]
    public class ParmsLoad : IParameterWrapper
    {
        public string sandboxPath;
        public string repositoryUrl;
        public string repositoryId;
        public string workspaceItemId;
        public string[] componentItemIds;
    }

    /// <summary>A new change set when changeSetItemId is null; the changes by versionable id and/or by path.</summary>
    [Serializable]
    public class ParmsCheckin : IParameterWrapper
    {
        public string sandboxPath;
        public string workspaceItemId;
        public string componentItemId;
        public string changeSetItemId;
        public string comment;
        public string[] versionableItemIds;
        public string[] paths;
        public bool? ignoreDilemma;
    }

    /// <summary>Files of a sandbox by path and/or versionable id.</summary>
    [Serializable]
    public class ParmsVersionables : IParameterWrapper
    {
        public string sandboxPath;
        public string[] paths;
        public string[] versionableItemIds;
    }

    [Serializable]
    public class ParmsLock : ParmsVersionables
    {
        /// <summary>
        /// False unlocks instead of locking, as postLock reads it; null leaves it unset.
        /// </summary>
        public bool? lockResources;
    }

    [Serializable]
    public class ParmsIgnore : ParmsVersionables
    {
        /// <summary>
        /// False takes the files back out of the .jazzignore, as postIgnore reads it.
        /// </summary>
        public bool? ignore;
    }

    [Serializable]
    public class ParmsMove : IParameterWrapper
    {
        public string sandboxPath;
        public string sourcePath;
        public string targetPath;
    }

    [Serializable]
    public class ParmsWorkspaceDetails : IParameterWrapper
    {
        public string repositoryUrl;
        public string workspaceItemId;
        public bool? includeFlowTarget;
        /// <summary>
        /// These ask getWorkspaceDetails to fill FlowTargetItemId and ComponentItemIds of
        /// WorkspaceDetailsDTO, which it gives only when asked.
        /// </summary>
        public bool? includeComponents;
    }

    /// <summary>Change sets of a workspace's component in a sandbox; none named means all.</summary>
    [Serializable]
    public class ParmsChangeSets : IParameterWrapper
    {
        public string sandboxPath;
        public string workspaceItemId;
        public string componentItemId;
        public string[] changeSetItemIds;
    }

    [Serializable]
    public class ParmsResolve : IParameterWrapper
    {
        public string sandboxPath;
        public string[] paths;
        /// <summary>
        /// One of "mine", "proposed", "merged" or "auto", as postResolve takes them.
        /// </summary>
        public string resolution;
    }

    /// <summary>A path in a component, '/' separated.</summary>
    [Serializable]
    public class ParmsVersionable : IParameterWrapper
    {
        public string repositoryUrl;
        public string workspaceItemId;
        public string componentItemId;
        public string path;
    }

    [Serializable]
    public class ParmsContent : IParameterWrapper
    {
        public string repositoryUrl;
        public string workspaceItemId;
        public string componentItemId;
        public string itemId;
        /// <summary>
        /// With itemId this names one version of a file; FileItemWrapper carries the same
        /// workspace, component, item and state ids for it.
        /// </summary>
        public string stateId;
    }

    [Serializable]
    public class ParmsCheckinPolicy : IParameterWrapper
    {
        /// <summary>
        /// postCheckinPolicy applies this to every sandbox of the daemon; getCheckinPolicy takes
        /// the same class.
        /// </summary>
        public bool? autoCheckin;
    }

    [Serializable]
    public class ParmsLinkWorkItems : IParameterWrapper
    {
        public string sandboxPath;
        public string workspaceItemId;
        public string componentItemId;
        public string changeSetItemId;
        public string[] workItemItemIds;
        /// <summary>
        /// A plain bool, so left alone it is false and the work items are associated; true removes
        /// the associations.
        /// </summary>
        public bool remove;
    }

    [Serializable]
    public class ParmsUnload : IParameterWrapper
    {
        public string sandboxPath;
        public string workspaceItemId;
        public string[] componentItemIds;
        /// <summary>
        /// With no componentItemIds named, every component of the workspace is unloaded; delete
        /// also removes their files.
        /// </summary>
        public bool delete;
    }
}
