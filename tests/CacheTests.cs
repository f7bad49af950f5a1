/*
 * Checks SimpleCache's store, keep-or-replace, remove and null-key rules in one test.
 */
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.service.cachemanager;
using Xunit;

namespace com.ibm.team.tests
{
    public class CacheTests
    {
        [Fact]
        public void SimpleCacheKeepsAndDropsEntries()
        {
            SimpleCache<string> cache = new SimpleCache<string>();
            cache.StoreObject("a", 1, false);
            // With false as the last argument, storing under a key that already exists keeps the
            // first value; the store passing true replaces it.
            cache.StoreObject("a", 2, false);
            Assert.Equal(1, cache.GetObject("a"));
            cache.StoreObject("a", 3, true);
            Assert.Equal(3, cache.GetObject("a"));
            // RemoveObject returns the value it removed, and null once the key is gone.
            Assert.Equal(3, cache.RemoveObject("a"));
            Assert.Null(cache.GetObject("a"));
            Assert.Null(cache.RemoveObject("a"));
            Assert.Empty(cache.GetAllObjects());
            // A null key is rejected with TeamFoundationException instead of giving null.
            Assert.Throws<TeamFoundationException>(() => cache.GetObject(null));
        }
    }
}
