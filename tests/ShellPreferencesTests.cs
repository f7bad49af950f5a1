using System;
using System.IO;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.io;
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
                Assert.True(first.GetSourceControlPreferences().TrackSandbox);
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
        public void ResilientPathComparesBelowAndBeside()
        {
            string root = Path.Combine(Path.GetTempPath(), "sandbox");
            string file = ResilientPath.Combine(root, "a" + Path.DirectorySeparatorChar + "b.txt");
            Assert.True(ResilientPath.IsChildOf(file, root + Path.DirectorySeparatorChar));
            Assert.False(ResilientPath.IsDirectChildOf(file, root));
            Assert.True(ResilientPath.IsDirectChildOf(ResilientPath.GetDirectoryName(file), root));
            Assert.False(ResilientPath.IsChildOf(root + "2" + Path.DirectorySeparatorChar + "x", root));
            Assert.False(ResilientPath.IsChildOf(root, root));
            Assert.Equal("a" + Path.DirectorySeparatorChar + "b.txt", ResilientPath.GetRelativePath(file, root));
            Assert.True(ResilientPath.Equals(root + Path.DirectorySeparatorChar, root));
            Assert.True(ResilientPath.Contains(new object[] { 3, root }, root + Path.DirectorySeparatorChar));
        }
    }
}
