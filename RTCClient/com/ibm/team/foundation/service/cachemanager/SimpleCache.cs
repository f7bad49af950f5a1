/*
 * Holds objects in a Dictionary keyed by T, with store, remove and get each running under one
 * shared lock so every check-then-act step is atomic. An ArgumentNullException from the
 * dictionary, as a null key raises, is rethrown as TeamFoundationException carrying the original
 * exception's text. The stale-marking, clearing and cleanup methods throw on every call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.ibm.team.foundation.core.exception;

namespace com.ibm.team.foundation.service.cachemanager {
    public class SimpleCache<T> : ICache<T>
    {
        Dictionary<T, Object> cache;
        Object cacheLock = new Object();

        public SimpleCache()
        {
            cache = new Dictionary<T, Object>();
        }

        #region ICache<T> Members

        public void StoreObject(T key, Object storeObject, bool overwrite)
        {
            try
            {
                Object value;
                // Remove then Add under one lock leaves the key mapped to the new object whether
                // or not it existed; Remove on a missing key returns false rather than throwing.
                if (overwrite)
                {
                    lock (cacheLock)
                    {
                        cache.Remove(key);
                        cache.Add(key, storeObject);
                    }
                }
                else
                {
                    // Without overwrite an existing entry is kept and the new object is dropped,
                    // with nothing returned to tell the caller which happened.
                    bool exists;
                    lock (cacheLock)
                    {
                        exists = cache.TryGetValue(key, out value);
                        if (!exists)
                        {
                            cache.Add(key, storeObject);
                        }
                    }
                }
            }
            catch (ArgumentNullException e)
            {
                throw new TeamFoundationException(e.ToString());
            } 
        }

        public Object RemoveObject(T key)
        {
            try
            {
                Object storedObject;
                bool exists;
                // Lookup and removal share one lock, so no other thread can remove the entry
                // between the check and the Remove.
                lock (cacheLock)
                {
                    exists = cache.TryGetValue(key, out storedObject);
                    if (exists)
                    {
                        cache.Remove(key);
                    }
                }
                // Null is returned both for a missing key and for a key stored with a null value;
                // callers cannot tell these apart.
                if (exists)
                {
                    return storedObject;
                }
                else
                {
                    return null;
                }
            } catch (ArgumentNullException e)
            {
                throw new TeamFoundationException(e.ToString());
            }
        }

        public Object GetObject(T key)
        {
            try
            {
                Object storedObject;
                bool exists;
                lock (cacheLock)
                {
                    exists = cache.TryGetValue(key, out storedObject);
                }
                if (exists)
                {
                    return storedObject;
                }
                else
                {
                    return null;
                }
            }
            catch (ArgumentNullException e)
            {
                throw new TeamFoundationException(e.ToString());
            } 
        }

        public ICollection<Object> GetAllObjects()
        {
            // Dictionary.Values is a live view rather than a copy, and it is read outside the
            // lock, so later stores and removes show through it.
            ICollection<Object> storedObjects = cache.Values;
            return storedObjects;
        }

        public void MarkObjectsStale(T key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void MarkCacheStale()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ClearCache()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void CleanupCache()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void MarkStale(T key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
