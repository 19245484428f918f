using System;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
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
    /// Map of resource event.
    /// </summary>
    class EventMap
    {
        /// <summary>
        /// Provider mapping table of resource event.
        /// </summary>
        private static Hashtable providerMap = new Hashtable();

        /// <summary>
        /// Add a provider.
        /// </summary>
        /// <param name="providerId">Provider ID</param>
        /// <param name="eventId">Event ID</param>
        public static void AddEvent(string providerId, string eventId)
        {
            // Check exists.
            lock (providerMap)
            {
                // The key is added under the map lock so that two callers cannot both add the same
                // provider.
                if (!providerMap.ContainsKey(providerId))
                {
                    // Additional of provider key.
                    providerMap.Add(providerId, new List<string>());
                }
            }

            // A stored null list stops the add.
            if (null == providerMap[providerId])
            {
                return;
            }

            List<string> idList = (List<string>)providerMap[providerId];
            // Locking the per-provider list keeps the check-then-add step atomic, so an event id
            // is stored at most once for each provider.
            lock (idList)
            {
                // Avoid duplication.
                if (!idList.Contains(eventId))
                {
                    // Add event to map.
                    idList.Add(eventId);
                }
            }
        }

        /// <summary>
        /// Entry check of provider.
        /// </summary>
        /// <param name="providerId">Provider ID</param>
        /// <param name="eventId">Event ID</param>
        public static bool IsEntry(string providerId, string eventId)
        {
            // Check exists.
            if (!providerMap.ContainsKey(providerId))
            {
                return false;
            }

            List<string> idList = (List<string>)providerMap[providerId];
            lock (idList)
            {
                if (idList.Contains(eventId))
                {
                    return true;
                }
            }

            return false;

        }
    }
}
