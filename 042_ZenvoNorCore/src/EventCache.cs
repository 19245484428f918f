using System;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Cache of resource event
    /// </summary>
    class EventCache
    {
        /// <summary>
        /// System Policy : EventCache max count parameter.
        /// </summary>
        private const string PolicyEventCacheCountKey = "Policy_EventCacheCount";

        /// <summary>
        /// System Policy : EventCache hold time parameter.
        /// </summary>
        private const string PolicyEventCacheHoldTimeKey = "Policy_EventCacheHoldTime";

        /// <summary>
        /// Event cache maximum count per element.
        /// </summary>
        static private int maxCount = 10;

        /// <summary>
        /// Maximum count of event per element.
        /// </summary>
        public static int MaxCount
        {
            get { return maxCount; }
        }

        /// <summary>
        /// Event cache hold time. ( Unit is minute.)
        /// </summary>
        static private int holdTime = 10;

        /// <summary>
        /// Hold time of event.
        /// </summary>
        public static int HoldTime
        {
            get { return holdTime; }
        }

        /// <summary>
        /// Index tables of the cache.
        /// </summary>
        static private Hashtable[] cache1 = new Hashtable[256];

        /// <summary>
        /// Count of created index tables.
        /// </summary>
        static private int cache1Length = 0;

        /// <summary>
        /// Load event cache parameter from database and overwrite member field.
        /// </summary>
        public static void UpdateEventCacheParameter()
        {
            // Any failure while reading policy is swallowed, so the cache keeps running on the
            // defaults of 10 events and 10 minutes or the last values loaded.
            try
            {
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.GeneralParameter dao = trans.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                    // Counts down one per policy key found, so the scan stops once both keys have
                    // been read; a duplicated key still decrements and can end the scan early.
                    int findCount = 2;
                    foreach (Model.GeneralParameter p in dao.Enumerate())
                    {
                        if (p.ParameterKey == PolicyEventCacheCountKey)
                        {
                            findCount--;

                            // Load max count parameter.
                            int count = -1;
                            // Zero is accepted as a count; a stored value that is negative or not
                            // a number leaves the previous count in place.
                            if (Int32.TryParse(p.Value, out count) && count > -1)
                            {
                                // Register max count.
                                maxCount = count;
                            }
                        }
                        else if (p.ParameterKey == PolicyEventCacheHoldTimeKey)
                        {
                            findCount--;

                            // Load hold time parameter.
                            int time = -1;
                            // Hold time must be at least one minute; zero, negative or non-numeric
                            // values keep the previous hold time.
                            if (Int32.TryParse(p.Value, out time) && time > 0)
                            {
                                // Register hold time.
                                holdTime = time;
                            }                            
                        }

                        if (0 == findCount)
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Calculate index value of cache from Uuid.
        /// </summary>
        /// <param name="id">Uuid</param>
        /// <returns>ハッシュ値</returns>
        static private byte makeCacheIndex(Guid id)
        {
            // The table index is the last byte of the Guid's byte form, so there are at most 256
            // index tables, matching the size of cache1.
            byte[] array = id.ToByteArray();
            return array[array.Length - 1];
        }

        /// <summary>
        /// Add history in collection.
        /// </summary>
        /// <param name="item">History of event</param>
        public static void Add(Model.EventHistory item)
        {
            // Empty Uuid is invalid.
            if (item.Uuid == Guid.Empty)
            {
                return;
            }

            // If the Uuid or any of its related Uuids is already cached, the event is filed under
            // that existing entry, so one device keeps a single history.
            Guid currentUuid = Guid.Empty;
            byte keyOfIndexTable = 0;
            lock (cache1)
            {
                currentUuid = getCacheIndexUuid(item.Uuid);
                if (currentUuid == Guid.Empty)
                {
                    currentUuid = item.Uuid;
                }
                
                // The index is taken from the Uuid actually used as the key, so the event lands in
                // the same table that getCacheIndexUuid searches.
                keyOfIndexTable = makeCacheIndex(currentUuid);
                if (cache1[keyOfIndexTable] == null)
                {
                    cache1[keyOfIndexTable] = new Hashtable();
                    // Counts each index table once, when it is first created; tables are never
                    // removed, so this value never goes down.
                    cache1Length++;
                }

                if (!cache1[keyOfIndexTable].ContainsKey(currentUuid))
                {
                    // A new list is created only when no related Uuid was found, and then
                    // currentUuid equals item.Uuid, so the key checked and the key added are the
                    // same.
                    cache1[keyOfIndexTable].Add(item.Uuid, new List<Model.EventHistory>());
                }
            }

            List<Model.EventHistory> eventHistoryList;
            // Only this device's list is locked here, so adds for different devices do not wait on
            // each other once the index lock is released.
            lock (cache1[keyOfIndexTable][currentUuid])
            {
                // Remove overflowed data.
                eventHistoryList = (List<Model.EventHistory>)cache1[keyOfIndexTable][currentUuid];
                // Keeps at most MaxCount entries by dropping the oldest first. With MaxCount 10
                // and 10 stored, the first is removed before the new one is added. Lowering
                // MaxCount later removes only one entry per add.
                if (eventHistoryList.Count >= MaxCount && eventHistoryList.Count > 0)
                {
                    eventHistoryList.RemoveAt(0);
                }

                // Add event history.
                eventHistoryList.Add(item);
            }
        }

        /// <summary>
        /// Get the count of the managed event.
        /// </summary>
        public static int Count
        {
            // Returns the number of cached devices, meaning Uuid keys, not the number of events.
            get
            {
                int num = 0;
                lock (cache1)
                {
                    foreach (Hashtable subSystem in cache1)
                    {
                        if (subSystem != null)
                            num += subSystem.Count;
                    }
                }

                return num;
            }
        }

        /// <summary>
        /// Get event history.
        /// </summary>
        /// <param name="uuid">The UUID of the resource you want to get.</param>
        /// <returns>Event history</returns>
        public static Model.EventHistory[] GetEventHistory(Guid uuid)
        {
            // The Uuid is resolved through its related Uuids first, so asking with any related id
            // returns the shared history.
            Guid currentUuid = getCacheIndexUuid(uuid);
            byte keyOfIndexTable = makeCacheIndex(currentUuid);
            if (cache1[keyOfIndexTable] == null)
                return new Model.EventHistory[] { };

            if (!cache1[keyOfIndexTable].ContainsKey(currentUuid))
                return new Model.EventHistory[] { };

            // Returns a copy, so the caller can use it while later adds change the stored list.
            return ((List<Model.EventHistory>)cache1[keyOfIndexTable][currentUuid]).ToArray();
        }

        /// <summary>
        /// Get event history.
        /// </summary>
        /// <param name="uuid">The UUID of the resource you want to get.</param>
        /// <param name="checkTime">First time to get.</param>
        /// <returns>Event history</returns>
        public static Model.EventHistory[] GetEventHistory(Guid uuid, DateTime checkTime)
        {
            Guid currentUuid = getCacheIndexUuid(uuid);
            byte keyOfIndexTable = makeCacheIndex(currentUuid);
            if (cache1[keyOfIndexTable] == null)
                return new Model.EventHistory[] { };

            if (!cache1[keyOfIndexTable].ContainsKey(currentUuid))
                return new Model.EventHistory[] { };

            // Copy.
            List<Model.EventHistory> eventHistoryList = new List<Model.EventHistory>();
            lock (cache1[keyOfIndexTable][currentUuid])
            {
                foreach (Model.EventHistory eh in (List<Model.EventHistory>)cache1[keyOfIndexTable][currentUuid])
                {
                    // Keeps only events accepted at or after checkTime; AcceptDate is set from UTC
                    // time, so checkTime should also be UTC.
                    if (null != eh && eh.AcceptDate >= checkTime) 
                        eventHistoryList.Add(eh);
                }
            }

            return eventHistoryList.ToArray();
        }

        /// <summary>
        /// Get count of elements in same index table.
        /// </summary>
        /// <param name="uuid">The UUID of the resource you want to get.</param>
        /// <returns>Count of elements in same index table.</returns>
        public static int GetSametableCount(Guid uuid)
        {
            // The Uuid is used as given, without resolving related Uuids, so this counts the table
            // it hashes to directly.
            byte keyOfIndexTable = makeCacheIndex(uuid);
            if (cache1[keyOfIndexTable] == null)
                return 0;

            return cache1[keyOfIndexTable].Count;
        }

        /// <summary>
        /// Count of index table.
        /// </summary>
        public static int IndexTableCount
        {
            get { return cache1Length; }
        }

        /// <summary>
        /// Get collection of index table that contains data.
        /// </summary>
        /// <returns>Collection of index table that contains data</returns>
        public static List<int> GetIndexTable()
        {
            List<int> tableList = new List<int>();
            lock (cache1)
            {
                for (int i = 0; i <= 0xff; i++)
                {
                    if (null != cache1[i])
                        tableList.Add(i);
                }
            }

            return tableList;
        }

        /// <summary>
        /// Get collection of Uuid from index table.
        /// </summary>
        /// <param name="index">Index of table</param>
        /// <returns>Collection of Uuid</returns>
        public static List<Guid> GetUuidList(int index)
        {
            List<Guid> uuidList = new List<Guid>();
            lock (cache1)
            {
                if (null == cache1[index])
                    return uuidList;
               
                foreach (Guid uuid in cache1[index].Keys)
                {
                    uuidList.Add(uuid);
                }
            }

            return uuidList;
        }

        /// <summary>
        /// Remove over hold time.
        /// </summary>
        /// <param name="uuid">The UUID of the resource you want to get.</param>
        /// <returns>Count of data.</returns>
        public static int CleanupCache(Guid uuid)
        {
            byte keyOfIndexTable = makeCacheIndex(uuid);
            if (cache1[keyOfIndexTable] == null)
                return 0;

            if (!cache1[keyOfIndexTable].ContainsKey(uuid))
                return 0;

            // Anything accepted more than holdTime minutes ago is stale; with holdTime 10 and the
            // current time 12:30 UTC, events accepted at 12:20 or earlier are removed.
            DateTime limitTime = DateTime.UtcNow.Subtract(TimeSpan.FromMinutes(holdTime));
            List<Model.EventHistory> eventHistoryList = cache1[keyOfIndexTable][uuid] as List<Model.EventHistory>;
            if (null == eventHistoryList)
                return 0;

            // Cleanup
            lock (cache1[keyOfIndexTable][uuid])
            {
                // Events are appended in accept order, so removal stops at the first entry still
                // inside the hold time. The device key stays in place even when its list becomes
                // empty.
                while (eventHistoryList.Count > 0)
                {
                    if (eventHistoryList[0].AcceptDate > limitTime)
                        return eventHistoryList.Count;

                    eventHistoryList.RemoveAt(0);
                }
            }

            return eventHistoryList.Count;
        }

        /// <summary>
        /// Get Uuid for cache index from uuid and sub-uuid collection.
        /// </summary>
        /// <param name="uuid">The UUID of the resource you want to get.</param>
        /// <returns>Uuid of index</returns>
        private static Guid getCacheIndexUuid(Guid uuid)
        {
            // Returns the first candidate from the related-Uuid list that already has a cache
            // entry, or Guid.Empty when none do.
            foreach (Guid checkUuid in Utility.CreateUuidList(uuid.ToByteArray()))
            {
                byte keyOfIndexTable = makeCacheIndex(checkUuid);
                if (cache1[keyOfIndexTable] != null && cache1[keyOfIndexTable].ContainsKey(checkUuid))
                    return checkUuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Get GUID of CMDB from Uuid.
        /// </summary>
        /// <param name="uuid">The UUID of the resource you want to get.</param>
        /// <returns>GUID of CMDB</returns>
        public static Guid GetCmdbGuidByUuid(Guid uuid)
        {
            // Empty Uuid is invalid.
            if (uuid == Guid.Empty)
            {
                return Guid.Empty;
            }

            // When no related Uuid is cached, the lookup is made with Guid.Empty.
            Guid currentUuid = getCacheIndexUuid(uuid);
            return getCmdbGuidByUuid(currentUuid);
        }

        private static Guid getCmdbGuidByUuid(Guid uuid)
        {
            byte keyOfIndexTable = makeCacheIndex(uuid);
            if (cache1[keyOfIndexTable] == null)
                return Guid.Empty;

            if (!cache1[keyOfIndexTable].ContainsKey(uuid))
                return Guid.Empty;

            lock (cache1[keyOfIndexTable][uuid])
            {
                List<Model.EventHistory> eventHistoryList = (List<Model.EventHistory>)cache1[keyOfIndexTable][uuid];
                if (eventHistoryList.Count == 0)
                    return Guid.Empty;

                // The CMDB GUID comes from the newest event only; an older non-empty TargetId is
                // not used when the last event has none.
                if (null != eventHistoryList[eventHistoryList.Count - 1] && eventHistoryList[eventHistoryList.Count - 1].TargetId != Guid.Empty)
                    return eventHistoryList[eventHistoryList.Count - 1].TargetId;
            }

            return Guid.Empty;
        }
    }
}
