/*
 * Contract for a cache keyed by T: store with optional overwrite, remove, get, list values, mark
 * stale, clear and clean up.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.foundation.service.cachemanager
{
    public interface ICache<T>
    {
        void StoreObject(T key, Object storeObject, bool overwrite);

        Object RemoveObject(T key);

        Object GetObject(T key);

        ICollection<Object> GetAllObjects() ;

        void MarkStale(T key);

        void MarkCacheStale();

        void ClearCache();

        void CleanupCache();
    }
}
