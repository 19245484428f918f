/*
 * Gathers datastore and LUN disk partitions and indexes them three ways: a plain list for each
 * kind, per-tag lists keyed by tag keyword, and per-identifier keyword lists. AddDatastore and
 * AddLun each record the identifier, append the partition and then pass it to AddTaggedStorage,
 * which fills the tag maps. Contains and GetTags look up by Identifier, so two partitions with the
 * same Identifier share membership and tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.Provider {
    public class ResourcePoolStorageSet {
        public List<DiskPartition> Datastores {
            get; set;
        }
        public Dictionary<string, List<DiskPartition>> TaggedDatastores {
            get; set;
        }
        public List<DiskPartition> Luns {
            get; set;
        }
        public Dictionary<string, List<DiskPartition>> TaggedLuns {
            get; set;
        }
        private HashSet<Guid> Ids {
            get; set;
        }
        private Dictionary<Guid, List<string>> Tags {
            get; set;
        }

        public ResourcePoolStorageSet() {
            this.Datastores = new List<DiskPartition>();
            this.TaggedDatastores = new Dictionary<string, List<DiskPartition>>();
            this.Luns = new List<DiskPartition>();
            this.TaggedLuns = new Dictionary<string, List<DiskPartition>>();
            this.Ids = new HashSet<Guid>();
            this.Tags = new Dictionary<Guid, List<string>>();
        }

        /// <summary>
        /// Adding the same partition twice lists it twice in Datastores, while Ids holds its
        /// identifier only once.
        /// </summary>
        public void AddDatastore(DiskPartition datastore, IEnumerable<Tag> tags) {
            this.Ids.Add(datastore.Identifier);
            this.Datastores.Add(datastore);
            AddTaggedStorage(datastore, TaggedDatastores, tags);
        }

        public void AddLun(DiskPartition lun, IEnumerable<Tag> tags) {
            this.Ids.Add(lun.Identifier);
            this.Luns.Add(lun);
            AddTaggedStorage(lun, TaggedLuns, tags);
        }

        private void AddTaggedStorage(DiskPartition storage, Dictionary<string, List<DiskPartition>> taggedStorages, IEnumerable<Tag> storageTags) {
            var tags = new List<string>();
            foreach (var tag in storageTags) {
                // Tags with a null or empty keyword are skipped and never create a tag entry.
                if (string.IsNullOrEmpty(tag.Keyword)) {
                    continue;
                }
                List<DiskPartition> ls;
                // The first partition with a keyword creates that keyword's list; a keyword
                // repeated within storageTags adds the partition to the list again.
                if (!taggedStorages.TryGetValue(tag.Keyword, out ls)) {
                    ls = new List<DiskPartition>();
                    taggedStorages[tag.Keyword] = ls;
                }
                ls.Add(storage);
                tags.Add(tag.Keyword);
            }
            // Tags is written only when at least one keyword was kept, and it replaces any earlier
            // list for that identifier; a later call with no keywords keeps the earlier list.
            if (tags.Count > 0) {
                this.Tags[storage.Identifier] = tags;
            }
        }

        public bool Contains(DiskPartition dp) {
            return this.Ids.Contains(dp.Identifier);
        }

        /// <summary>
        /// Returns null, not an empty list, for a partition that was never added with a keyword.
        /// </summary>
        public List<string> GetTags(DiskPartition dp) {
            List<string> tags;
            if (!Tags.TryGetValue(dp.Identifier, out tags)) {
                return null;
            }
            return tags;
        }

    }
}
