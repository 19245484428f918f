/*
 * Holds one keyword tag attached to a parent element and converts between a whitespace-separated
 * keyword string and tags. Split breaks a string into trimmed, distinct words in first-seen order;
 * CreateFromKeywords makes a Tag of each for one parent; ToKeywords goes back, trimming, dropping
 * blanks and repeats, sorting and joining with single spaces. ParentId, ParentType and Keyword
 * report changes through AddDiff unless IgnoreDiffFlag is set; the identifier does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
    /// <summary>
    /// タグ情報のクラス
    /// </summary>
    [DataContract]
    public class Tag : ModelBase {
        private Guid m_Identifier;

        /// <summary>
        /// 要素タグ情報NOへのアクセサ
        /// </summary>
        [DataMember]
        override public Guid ElementId {
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        /// <summary>
        /// 要素タグ情報NO へのアクセサ
        /// </summary>
        [DataMember]
        public Guid Identifier {
            get { return this.m_Identifier; } 
            set { this.m_Identifier = value; }
        }

        private Guid m_ParentId;

        /// <summary>
        /// 要素NOへのアクセサ
        /// </summary>
        [DataMember]
        public Guid ParentId {
            get { return this.m_ParentId; }
            set {
                this.m_ParentId = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("ParentId", "System.Guid" , this.m_ParentId);
            }
        }

        private ElementType m_ParentType;

        /// <summary>
        /// 要素種別へのアクセサ
        /// </summary>
        [DataMember]
        public ElementType ParentType {
            get { return this.m_ParentType; }
            set {
                this.m_ParentType = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("ParentType", "ElementType" , this.m_ParentType);
            }
        }

        /// <summary>
        /// Keywordへのアクセサ
        /// </summary>
        [DataMember]
        public string Keyword {
            get { return this.m_Keyword; }
            set {
                this.m_Keyword = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Keyword", "System.String" , this.m_Keyword);
            }
        }

        /// <summary>
        /// Keyword starts empty rather than null, so a new Tag counts as blank for ToKeywords.
        /// </summary>
        private string m_Keyword = string.Empty;

        public static IEnumerable<string> Split(string keywords) {
            // Split is an iterator, so this check and all work below run only when the result is
            // enumerated.
            if (string.IsNullOrEmpty(keywords)) yield break;
            var found = new Dictionary<string, bool>();

            var split = keywords.Split(TAG_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            // Duplicates are matched ordinally and case-sensitively, keeping first occurrences: "b
            // a  b c" yields b, a, c.
            foreach(string entry in split.Select(e => e.Trim())) {
                if (found.ContainsKey(entry))
                    continue;
                found[entry] = true;
                yield return entry;
            }
        }

        public static IEnumerable<Tag> CreateFromKeywords(string keywords, Guid parentIdentifier, ElementType parentType) {
            foreach (string keyword in Tag.Split(keywords)) {
                // Only Keyword, ParentId and ParentType are set, in that order; Identifier is left
                // unset, and a fresh set of tags is built on each enumeration.
                yield return new Tag() { Keyword = keyword, ParentId = parentIdentifier, ParentType = parentType };
            }
        }

        static readonly string[] TAG_SEPARATORS = new string[] { " ", "\t", "\n" };

        public static string ToKeywords(IEnumerable<Tag> tags) {
            if (tags == null) return "";
            var found = new Dictionary<string, bool>();
            var result = new List<string>();
            foreach(Tag tag in tags) {
                if (tag == null || string.IsNullOrEmpty(tag.Keyword))
                    continue;
                // Trimming happens before the duplicate check, so " a" and "a" count as one
                // keyword.
                string entry = tag.Keyword.Trim();
                if (found.ContainsKey(entry))
                    continue;
                found[entry] = true;
                result.Add(entry);
            }
            // The default string comparer is culture-sensitive, so the result is alphabetical
            // rather than in tag order.
            result.Sort();
            // A keyword of only spaces passes the empty check, trims to an empty entry and sorts
            // first; joining "" and "a" gives " a", which this Trim turns into "a".
            return string.Join(TAG_SEPARATORS[0], result.ToArray()).Trim();
        }

    }

    /// <summary>
    /// タグ情報のコレクションのクラス
    /// </summary>
    [CollectionDataContract]
    public class TagCollection : ModelCollection<Tag> {
    }
}
