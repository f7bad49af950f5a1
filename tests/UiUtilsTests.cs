using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using Xunit;

namespace com.ibm.team.tests
{
    public class UiUtilsTests
    {
        [Fact]
        public void ChildrenOfAllProvidersAreJoinedAndAFailingOneAddsNothing()
        {
            TreeItem parent = new TreeItem("parent", null, null, null);
            PendingChildrenComputer.GetChildrenInBackground providers = null;
            providers += (p, m) => new List<TreeItem> { new TreeItem("a", null, p, 1) };
            providers += (p, m) => null;
            providers += (p, m) => { throw new InvalidOperationException("down"); };
            providers += (p, m) => new List<TreeItem> { new TreeItem("b", null, p, 2), new TreeItem("c", null, p, 3) };

            List<TreeItem> children = PendingChildrenComputer.RaiseChildrenComputation(providers.GetInvocationList(), parent, null);
            Assert.Equal(new[] { "a", "b", "c" }, children.ConvertAll(c => c.Name));

            NullProgressMonitor cancelled = new NullProgressMonitor();
            cancelled.Canceled = true;
            Assert.Throws<OperationCanceledException>(() => PendingChildrenComputer.RaiseChildrenComputation(providers.GetInvocationList(), parent, cancelled));
        }

        [Fact]
        public void InsertByNameKeepsSubItemsInNameOrder()
        {
            TreeItem root = new TreeItem("root", null, null, new DummyHandle());
            foreach (string name in new[] { "beta", "Alpha", "gamma", "alpha" })
            {
                TreeItem.InsertByName(root, new TreeItem(name, null, null, name));
            }
            Assert.Equal(new[] { "Alpha", "alpha", "beta", "gamma" }, new List<TreeItem>(root.SubItems).ConvertAll(c => c.Name));
            Assert.Same(root, root.FindSubItem("beta").Parent);
            Assert.Null(root.FindSubItem("delta"));
        }

        [Fact]
        public void CompareToolIsTheConfiguredOneNamedAndUsedOnlyWhenItCompares()
        {
            string file = Path.Combine(Path.GetTempPath(), "compareprefs-" + Guid.NewGuid() + ".xml");
            try
            {
                File.WriteAllText(file, "<shellPreferences><externalCompare id='externalCompare'>"
                    + "<value key='CurrentTool'>merge</value><value key='UseExternalEditor'>True</value><value key='UseExternalAuto'>True</value>"
                    + "<tool id='merge'><value key='DisplayName'>Merge</value><value key='TwoWayExecutable'>merge.exe</value></tool>"
                    + "</externalCompare></shellPreferences>");
                ExternalCompareToolPreferences prefs = new RTCShellPreferencesManager(file).GetShellPreferences().ExternalCompareToolPreferences;
                Assert.Equal("Merge", prefs.CurrentTool.DisplayName);
                Assert.True(prefs.CurrentTool.SupportsCompare);
                Assert.True(prefs.UseExternalEditor);
                Assert.False(prefs.UseExternalAuto);
                Assert.Equal(ExternalCompareToolPreferences.COMPARE_PROPERTIES_PROMPT, prefs.CompareProperties);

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
    }
}
