/*
 * Reads and edits key-value data stored in host tags written as "@key" or "@key=value". A
 * constructor picks the hosts, either directly or from a server group, and loads their matching
 * tags once into an in-memory map; read methods answer only from that map. SetValue and Delete
 * change the map at once and record pending updates and deletes per host. Commit writes those in
 * one transaction, updates before deletes, then clears the pending records. Tags that do not match
 * the pattern are never read, changed or removed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using Tag = ZenvoNor.Model.Tag;

namespace ZenvoNor.OptimalPlacement
{
    public class HostTagManager
    {
        /// <summary>
        /// Static, so commits from all instances are serialized with each other.
        /// </summary>
        private static object lockObject = new object();

        private const string kvTagFormat = @"^@(?<key>[\w\-:]+)(?:=(?<value>\S+)){0,1}$";

        /// <summary>
        /// Current values for loaded hosts, holding only hosts with at least one key; updateMap and
        /// deleteMap hold what Commit still has to write.
        /// </summary>
        private Dictionary<Guid, KvTagData> kvTagMap;
        private Dictionary<Guid, KvTagData> updateMap;
        private Dictionary<Guid, KvTagData> deleteMap;
        private Regex kvRegex;

        public ICollection<ServerDefinition> TargetHosts { get; private set; }
        public ServerGroupType ModelType { get; private set; }

        /// <summary>
        /// TargetHosts and ModelType both come from GetTargetHosts.
        /// </summary>
        public HostTagManager(ServerGroup group)
            : this()
        {
            TargetHosts = GetTargetHosts(group);
            Init(TargetHosts);
        }

        public HostTagManager(ICollection<ServerDefinition> hosts)
            : this()
        {
            ModelType = ServerGroupType.None;
            TargetHosts = hosts;
            Init(hosts);
        }

        public HostTagManager(ServerDefinition host)
            : this(new ServerDefinition[] { host })
        {
        }

        /// <summary>
        /// Only the pending maps are created here; kvTagMap is filled by Init in each public
        /// constructor.
        /// </summary>
        private HostTagManager()
        {
            updateMap = new Dictionary<Guid, KvTagData>();
            deleteMap = new Dictionary<Guid, KvTagData>();
        }

        public string GetValue(ServerDefinition host, string key)
        {
            if (host == null)
            {
                return null;
            }
            return GetValue(host.Identifier, key);
        }

        public string GetValue(Guid host, string key)
        {
            if (!kvTagMap.ContainsKey(host))
            {
                return null;
            }
            KvTagData data = kvTagMap[host];
            if (!data.HasKey(key))
            {
                return null;
            }
            return data[key];
        }

        public Dictionary<string, string> GetKvMap(ServerDefinition host)
        {
            if (host == null)
            {
                return new Dictionary<string, string>();
            }
            return GetKvMap(host.Identifier);
        }

        /// <summary>
        /// Returns the manager's own dictionary, not a copy, so edits by the caller change what
        /// this manager reports; an unknown host gets a fresh empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetKvMap(Guid host)
        {
            if (!kvTagMap.ContainsKey(host))
            {
                return new Dictionary<string, string>();
            }
            return kvTagMap[host].KeyValueMap;
        }

        public ICollection<string> GetKeys(ServerDefinition host)
        {
            if (host == null)
            {
                return new List<string>();
            }
            return GetKeys(host.Identifier);
        }

        /// <summary>
        /// As with GetKvMap, the returned key collection is a live view of the stored keys.
        /// </summary>
        public ICollection<string> GetKeys(Guid id)
        {
            if (!kvTagMap.ContainsKey(id))
            {
                return new List<string>();
            }

            return kvTagMap[id].Keys;
        }

        /// <summary>
        /// Returns every loaded host that has the key, each with its value.
        /// </summary>
        public Dictionary<Guid, string> GetValues(string key)
        {
            Dictionary<Guid, string> map = new Dictionary<Guid, string>();
            foreach (Guid id in kvTagMap.Keys)
            {
                KvTagData data = kvTagMap[id];
                if (data.HasKey(key))
                {
                    map[id] = data[key];
                }
            }
            return map;
        }

        public void SetValue(ServerDefinition host, string key, string value)
        {
            if (host == null)
            {
                return;
            }

            SetValue(host.Identifier, key, value);
        }

        public void SetValue(Guid hostId, string key, string value)
        {
            if (!updateMap.ContainsKey(hostId))
            {
                updateMap[hostId] = new KvTagData();
            }
            updateMap[hostId][key] = value;
            if (deleteMap.ContainsKey(hostId))
            {
                deleteMap[hostId].DeleteKey(key);
            }

            if (!kvTagMap.ContainsKey(hostId))
            {
                kvTagMap[hostId] = new KvTagData();
            }
            kvTagMap[hostId][key] = value;
        }

        /// <summary>
        /// If writing throws, the pending maps keep their contents, since they are replaced only
        /// after the using block completes.
        /// </summary>
        public void Commit()
        {
            lock (lockObject)
            {
                using (MyTransaction session = MyTransaction.Begin())
                {
                    foreach (Guid id in updateMap.Keys)
                    {
                        Update(session, id, updateMap[id]);
                    }

                    foreach (Guid id in deleteMap.Keys)
                    {
                        Delete(session, id, deleteMap[id]);
                    }

                    session.Commit();
                }

                updateMap = new Dictionary<Guid, KvTagData>();
                deleteMap = new Dictionary<Guid, KvTagData>();
            }
        }

        public bool Delete(ServerDefinition host, string key)
        {
            if (host == null)
            {
                return false;
            }
            return Delete(host.Identifier, key);
        }

        /// <summary>
        /// Returns false when the key is not currently loaded for the host, so a tag unknown to the
        /// map is never deleted. A key set earlier stays in updateMap, and Commit applies updates
        /// before deletes.
        /// </summary>
        public bool Delete(Guid hostId, string key)
        {
            if (!kvTagMap.ContainsKey(hostId))
            {
                return false;
            }

            if (!kvTagMap[hostId].HasKey(key))
            {
                return false;
            }

            if (!deleteMap.ContainsKey(hostId))
            {
                deleteMap[hostId] = new KvTagData();
            }
            // Only the key matters in deleteMap; the null value is never read.
            deleteMap[hostId][key] = null;
            kvTagMap[hostId].DeleteKey(key);

            // Dropping an emptied host keeps kvTagMap holding only hosts that have keys.
            if (kvTagMap[hostId].Size == 0)
            {
                kvTagMap.Remove(hostId);
            }

            return true;
        }

        /// <summary>
        /// A null group, or a missing parent group, yields no hosts. For a non-Global group,
        /// ModelType is the group's own type and the hosts are those of its parent group whose
        /// RunningGroupId equals this group. A Global group yields all of its own server
        /// definitions, with ModelType taken from the first child group, or None when there are no
        /// children.
        /// </summary>
        private ServerDefinition[] GetTargetHosts(ServerGroup group)
        {
            if (group == null)
            {
                return new ServerDefinition[0];
            }
            ServerGroup parentGroup = group;
            ServerGroup subGroup = null;
            ModelType = ServerGroupType.None;
            using (MyTransaction session = MyTransaction.Begin())
            {
                if (group.Type != ServerGroupType.Global)
                {
                    ModelType = group.Type;
                    parentGroup = session.GetParentGroup(group);
                    subGroup = group;
                }
                else
                {
                    foreach (ServerGroup child in session.sgDao.Enumerate(group))
                    {
                        ModelType = child.Type;
                        break;
                    }
                }

                if (parentGroup == null)
                {
                    return new ServerDefinition[0];
                }

                ServerDefinition[] hosts = session.GetServerDefinitions(parentGroup);
                if (subGroup == null)
                {
                    return hosts;
                }

                List<ServerDefinition> target = new List<ServerDefinition>(hosts.Length);
                foreach (ServerDefinition host in hosts)
                {
                    if (host.RunningGroupId == subGroup.Identifier)
                    {
                        target.Add(host);
                    }
                }
                return target.ToArray();
            }
        }

        /// <summary>
        /// Hosts with no tags, or with no matching tag, are left out of the map; when a host has
        /// several tags with the same key, the last one read wins.
        /// </summary>
        private void Init(ICollection<ServerDefinition> targetHosts)
        {
            kvRegex = new Regex(kvTagFormat);
            var tagMap = new Dictionary<Guid, List<Tag>>();

            using (MyTransaction session = MyTransaction.Begin())
            {
                foreach (ServerDefinition host in targetHosts)
                {
                    List<Tag> tags = session.GetTags(host.Identifier);
                    if (tags.Count == 0)
                    {
                        continue;
                    }
                    tagMap[host.Identifier] = tags;
                }
            }

            var kvMap = new Dictionary<Guid, KvTagData>();

            foreach (Guid id in tagMap.Keys)
            {
                var kvData = new KvTagData();
                foreach (Tag tag in tagMap[id])
                {
                    string key;
                    string value;
                    GetKeyValue(tag.Keyword, out key, out value);
                    if (key != null)
                    {
                        kvData[key] = value;
                    }
                }
                if (kvData.Size > 0)
                {
                    kvMap[id] = kvData;
                }
            }
            kvTagMap = kvMap;
        }

        /// <summary>
        /// key stays null when the tag does not match; an unmatched value group gives an empty
        /// string, not null.
        /// </summary>
        private void GetKeyValue(string input, out string key, out string value)
        {
            key = null;
            value = null;

            var m = kvRegex.Match(input);
            if (!m.Success)
            {
                return;
            }

            key = m.Groups["key"].Value;
            value = m.Groups["value"].Value;
        }

        /// <summary>
        /// Rewrites the existing tag that holds each key, or creates a new Machine tag for the host
        /// when none does.
        /// </summary>
        private void Update(MyTransaction session, Guid id, KvTagData data)
        {
            var kvTagMap = GetKvTag(session, id);

            foreach (string key in data.Keys)
            {
                // Written as "@key=value", or as a bare "@key" when the value is empty.
                string tagData = string.IsNullOrEmpty(data[key]) ? "@" + key : string.Format("@{0}={1}", key, data[key]);
                if (kvTagMap.ContainsKey(key))
                {
                    Tag tag = kvTagMap[key];
                    tag.Keyword = tagData;
                    session.tagDao.Update(tag);
                    continue;
                }

                Tag newTag = new Tag();
                newTag.ParentId = id;
                newTag.ParentType = ElementType.Machine;
                newTag.Keyword = tagData;
                session.tagDao.Create(newTag);
            }
        }

        /// <summary>
        /// Deletes the stored tag for each key; keys with no matching stored tag are skipped.
        /// </summary>
        private void Delete(MyTransaction session, Guid id, KvTagData data)
        {
            var kvTagMap = GetKvTag(session, id);

            foreach (string key in data.Keys)
            {
                if (!kvTagMap.ContainsKey(key))
                {
                    continue;
                }

                Tag tag = kvTagMap[key];
                session.tagDao.Delete(tag);
            }
        }

        /// <summary>
        /// Maps each key to its stored tag. If several tags share a key, only the last one
        /// enumerated is kept, so only that tag is updated or deleted.
        /// </summary>
        private Dictionary<string, Tag> GetKvTag(MyTransaction session, Guid id)
        {
            var map = new Dictionary<string, Tag>();
            foreach (Tag tag in session.GetTags(id))
            {
                string key;
                string value;
                GetKeyValue(tag.Keyword, out key, out value);
                if (key != null)
                {
                    map[key] = tag;
                }
            }
            return map;
        }

        /// <summary>
        /// Thin wrapper over a string dictionary. The indexer's getter throws for a missing key, so
        /// callers test HasKey first, while DeleteKey ignores missing keys.
        /// </summary>
        private class KvTagData
        {
            public KvTagData()
            {
                KeyValueMap = new Dictionary<string, string>();
            }

            public Dictionary<string, string> KeyValueMap { get; private set; }

            public string this[string key]
            {
                get
                {
                    return KeyValueMap[key];
                }
                set
                {
                    KeyValueMap[key] = value;
                }
            }

            public ICollection<string> Keys
            {
                get
                {
                    return KeyValueMap.Keys;
                }
            }

            public int Size
            {
                get
                {
                    return KeyValueMap.Count;
                }
            }

            public bool HasKey(string key)
            {
                return KeyValueMap.ContainsKey(key);
            }

            public void DeleteKey(string key)
            {
                if (KeyValueMap.ContainsKey(key))
                {
                    KeyValueMap.Remove(key);
                }
            }
        }
    }
}
