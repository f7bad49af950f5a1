/*
 * Tests two tree helpers of the foundation UI. PendingChildrenComputer joins the children returned
 * by several background providers into one list. TreeItem.InsertByName keeps a parent's sub-items
 * sorted by name, and FindSubItem looks them up.
 */
using System;
using System.Collections.Generic;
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
            // A provider that returns null and one that throws each add nothing. The join follows
            // the order of the invocation list, so the names come out as a, b, c.
            providers += (p, m) => null;
            providers += (p, m) => { throw new InvalidOperationException("down"); };
            providers += (p, m) => new List<TreeItem> { new TreeItem("b", null, p, 2), new TreeItem("c", null, p, 3) };

            List<TreeItem> children = PendingChildrenComputer.RaiseChildrenComputation(providers.GetInvocationList(), parent, null);
            Assert.Equal(new[] { "a", "b", "c" }, children.ConvertAll(c => c.Name));

            // When the monitor is already marked cancelled, the same computation throws
            // OperationCanceledException instead of returning children.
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
            // The items are inserted as beta, Alpha, gamma, alpha, yet they come out sorted by
            // name, with Alpha ahead of alpha.
            Assert.Equal(new[] { "Alpha", "alpha", "beta", "gamma" }, new List<TreeItem>(root.SubItems).ConvertAll(c => c.Name));
            // Here "beta" is both the name and the handle. FindSubItem finds the inserted item,
            // whose Parent was set to root when it was inserted.
            Assert.Same(root, root.FindSubItem("beta").Parent);
            Assert.Null(root.FindSubItem("delta"));
        }
    }
}
