/*
 * Tests the shared context-menu contribution registry and the Selection type. Contributions are
 * registered under a type, read back for that type and for a subtype, and then removed. A
 * Selection is built from a list of elements and asked whether its elements share a type.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.ui.registry;
using Xunit;

namespace com.ibm.team.tests
{
    public class MenuRegistryTests
    {
        private class Element
        {
        }

        private class DerivedElement : Element
        {
        }

        private class Other
        {
        }

        // no override: its signature names a WPF type, which Mono cannot load
        private class Contribution : MenuContribution
        {
        }

        [Fact]
        public void RegistryReturnsContributionsOfTheTypeOnly()
        {
            MenuContributionRegistry registry = MenuContributionRegistry.INSTANCE;
            Contribution first = new Contribution();
            Contribution second = new Contribution();
            registry.AddContextMenuContribution(typeof(Element), first);
            registry.AddContextMenuContribution(typeof(Element), second);

            Assert.Equal(new MenuContribution[] { first, second }, registry.GetContextMenuContributions(typeof(Element)));
            // A subtype also gets the contributions registered for its base type, so
            // DerivedElement yields the two added under Element. The unrelated Other yields none.
            Assert.Equal(2, registry.GetContextMenuContributions(typeof(DerivedElement)).Count);
            Assert.Empty(registry.GetContextMenuContributions(typeof(Other)));

            // INSTANCE is shared, so clearing Element here keeps these two contributions out of
            // other tests.
            registry.RemoveAllContextMenuContributions(typeof(Element));
            Assert.Empty(registry.GetContextMenuContributions(typeof(Element)));
        }

        [Fact]
        public void SelectionKnowsItsElementTypes()
        {
            // A typed list gives SelectedElements as an Element[] array, which the as-cast below
            // checks. The parent view is null here.
            Selection same = Selection.Create(null, new List<Element> { new Element(), new Element() });
            Assert.True(same.AreAllOfSameType());
            Assert.True(same.AreAllOfType(typeof(Element)));
            Assert.NotNull(same.SelectedElements as Element[]);

            // The runtime types are mixed, so AreAllOfSameType is false. AreAllOfType accepts the
            // common base Element but not DerivedElement, because one element is a plain Element.
            Selection mixed = Selection.Create<object>("view", new object[] { new Element(), new DerivedElement() });
            Assert.False(mixed.AreAllOfSameType());
            Assert.True(mixed.AreAllOfType(typeof(Element)));
            Assert.False(mixed.AreAllOfType(typeof(DerivedElement)));
            Assert.Equal("view", mixed.ParentView);

            // An empty selection answers false to both questions, not a vacuous true.
            Selection empty = Selection.Create(null, new List<Other>());
            Assert.False(empty.AreAllOfSameType());
            Assert.False(empty.AreAllOfType(typeof(Other)));
        }
    }
}
