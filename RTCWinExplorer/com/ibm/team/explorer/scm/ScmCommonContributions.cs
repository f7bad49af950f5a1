/*
 * Provides Windows Explorer versions of two SCM client contracts. One opens a file path through
 * the Windows shell. The other is a plain settings object that describes external compare tools
 * and when to use them.
 */
using System;
using System.Windows;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;

using com.ibm.team.repository.common;

using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Lets SCM operations open a local file with whatever program the shell associates with it.
    /// </summary>
    internal sealed class WindowsExplorerFileOpenUtility : IFileOpenUtility
    {
        /// <summary>
        /// The special flag is not read, so every call goes to the shell in the same way.
        /// </summary>
        public void OpenFile(String path, bool special)
        {
            com.ibm.team.foundation.core.utils.Shell32.OpenFile(path);
        }
    }

    /// <summary>
    /// Keeps external compare settings only in memory as auto-properties. Nothing in this class
    /// reads or writes preferences, so the values are only what callers assign.
    /// </summary>
    public sealed class WinExplorerCompareOptions : IExternalCompareOptions, IExternalCompareTool, IExternalCompareConfiguration
    {
        #region IExternalCompareOptions Members

        public bool UseExternalEditor { get; set; }

        public int ExternalEditorFilterInstruction { get; set; }

        public string ExternalEditorFilter { get; set; }

        public bool UseExternalAuto { get; set; }

        public int ExternalAutoFilterInstruction { get; set; }

        public string ExternalAutoFilter { get; set; }

        #endregion

        #region IExternalCompareTool Members

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool SupportsCompare { get; set; }

        public string TwoWayExecutable { get; set; }

        public string TwoWayLocalArguments { get; set; }

        public string TwoWayRemoteArguments { get; set; }

        public bool SupportsThreeWayCompare { get; set; }

        public string ThreeWayExecutable { get; set; }

        public string ThreeWayArguments { get; set; }

        public bool SupportsAuto { get; set; }

        public string AutoExecutable { get; set; }

        public string AutoArguments { get; set; }

        public string CompareProperties { get; set; }

        #endregion

        #region IExternalCompareConfiguration Members

        /// <summary>
        /// PreOpen and Save have empty bodies, so calling them changes no state and persists
        /// nothing.
        /// </summary>
        public void PreOpen()
        {

        }

        public void Save()
        {

        }

        #endregion
    }
}
