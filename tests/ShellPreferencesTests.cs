/*
 * Tests the shell preferences manager. Source control settings are stored to an XML file and
 * reloaded by a new manager, and the current external compare tool is resolved from its id in that
 * file. Setting a tool through the explorer's events mediator is checked to reach the compare
 * editor's options. Each file test uses a unique temporary file and deletes it in finally. The
 * last test runs Explorer.CompareEditorSet through StartTests.InDomain and compares the string
 * that the method stores under "result" in the AppDomain's data.
 */
using System;
using System.IO;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.preferences;
using Xunit;

namespace com.ibm.team.tests
{
    public class ShellPreferencesTests
    {
        [Fact]
        public void StoredSourceControlPreferencesAreReadBackByANewManager()
        {
            string file = Path.Combine(Path.GetTempPath(), "shellprefs-" + Guid.NewGuid() + ".xml");
            try
            {
                RTCShellPreferencesManager first = new RTCShellPreferencesManager(file);
                // A new file starts from defaults: TrackSandbox is true, and OpenSandboxOnLoad is
                // still true after the reload below.
                Assert.True(first.GetSourceControlPreferences().TrackSandbox);
                // Edits are made both through GetShellPreferences().SourceControlPreferences and
                // through GetSourceControlPreferences(). The reload shows that
                // StoreSourceControlPreferences wrote all four.
                first.GetShellPreferences().SourceControlPreferences.EnableAutoLock = true;
                first.GetSourceControlPreferences().TrackSandbox = false;
                first.GetSourceControlPreferences().MaxHistoryEntries = 7;
                first.GetSourceControlPreferences().DeliverLockedAction = "release";
                first.StoreSourceControlPreferences();

                SourceControlPreferences read = new RTCShellPreferencesManager(file).GetSourceControlPreferences();
                Assert.True(read.EnableAutoLock);
                Assert.False(read.TrackSandbox);
                Assert.Equal(7, read.MaxHistoryEntries);
                Assert.Equal("release", read.DeliverLockedAction);
                Assert.True(read.OpenSandboxOnLoad);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CompareToolIsTheConfiguredOneNamedAndUsedOnlyWhenItCompares()
        {
            string file = Path.Combine(Path.GetTempPath(), "compareprefs-" + Guid.NewGuid() + ".xml");
            try
            {
                // The file names merge as CurrentTool and describes a tool with the id merge. Both
                // UseExternal flags are written as True.
                File.WriteAllText(file, "<shellPreferences><externalCompare id='externalCompare'>"
                    + "<value key='CurrentTool'>merge</value><value key='UseExternalEditor'>True</value><value key='UseExternalAuto'>True</value>"
                    + "<tool id='merge'><value key='DisplayName'>Merge</value><value key='TwoWayExecutable'>merge.exe</value></tool>"
                    + "</externalCompare></shellPreferences>");
                ExternalCompareToolPreferences prefs = new RTCShellPreferencesManager(file).GetShellPreferences().ExternalCompareToolPreferences;
                Assert.Equal("Merge", prefs.CurrentTool.DisplayName);
                // SupportsCompare comes back true although the tool entry gives only a display
                // name and a two-way executable.
                Assert.True(prefs.CurrentTool.SupportsCompare);
                Assert.True(prefs.UseExternalEditor);
                // UseExternalAuto reads false although the file says True, and CompareProperties
                // takes COMPARE_PROPERTIES_PROMPT because the file does not set it.
                Assert.False(prefs.UseExternalAuto);
                Assert.Equal(ExternalCompareToolPreferences.COMPARE_PROPERTIES_PROMPT, prefs.CompareProperties);

                // When CurrentTool names an id with no tool entry, the result is a tool with an
                // empty Name, and UseExternalEditor then reads false though the file still says
                // True.
                File.WriteAllText(file, File.ReadAllText(file).Replace(">merge<", ">other<"));
                prefs = new RTCShellPreferencesManager(file).GetShellPreferences().ExternalCompareToolPreferences;
                Assert.Equal(string.Empty, prefs.CurrentTool.Name);
                Assert.False(prefs.UseExternalEditor);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheShellsChoiceOfCompareToolReachesTheCompareEditor()
        {
            // The expected string is the executable, a space, then the two-way local arguments,
            // which is how CompareEditorSet joins them.
            Assert.Equal("merge.exe \"{0}\" \"{1}\"", StartTests.InDomain("CompareEditorSet"));
        }
    }

    internal static partial class Explorer
    {
        /// <summary>After the start, the tool the shell sets is the one the compare editor runs, with its arguments.</summary>
        private static void CompareEditorSet()
        {
            Initialize();
            ExternalCompareTool tool = new ExternalCompareTool { Name = "merge", TwoWayExecutable = "merge.exe", TwoWayLocalArguments = "\"{0}\" \"{1}\"", SupportsCompare = true };
            // The mediator event carries the tool and preferences that name it.
            // OpenCompareEditor.Options is read afterwards to see whether the tool arrived.
            CoreWinExplorerEventsMediator.DefaultInstance.OnCompareEditorSet(tool, new ExternalCompareToolPreferences { CurrentTool = tool, UseExternalEditor = true });
            // The method returns nothing, so its result is passed back as AppDomain data under the
            // key "result" for InDomain to return.
            AppDomain.CurrentDomain.SetData("result", OpenCompareEditor.Options.TwoWayExecutable + " " + OpenCompareEditor.Options.TwoWayLocalArguments);
        }
    }
}
