/*
 * Gathers the ranked droplets of several TagCloud objects into one list, tagged with a set of
 * server ids. AddDroplets runs Calculate on each cloud in turn and appends the results, so levels
 * are computed within each cloud and not across clouds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// タグクラウドの結果値格納オブジェクト
    /// </summary>
    [DataContract]
    public class TagCloudCluster
    {
        /// <summary>
        /// 対象の要約データのサーバIDリスト
        /// </summary>
        [DataMember]
        public IEnumerable<Guid> ServerIds { get; set; }
        /// <summary>
        /// タグクラウドのキーワードと要約レベルのリスト
        /// </summary>
        [DataMember]
        public List<TagCloudDroplet> Droplets { get; set; }


        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public TagCloudCluster()
        {
            // Droplets starts empty so that appending works at once. ServerIds stays null until it
            // is set.
            Droplets = new List<TagCloudDroplet>();
        }

        /// <summary>
        /// タグクラウドの結果値リストにタグクラウドクラスのリストを加えます。
        /// </summary>
        /// <param name="clouds">タグクラウドクラスのリスト</param>
        /// <returns></returns>
        public TagCloudCluster AddDroplets(IEnumerable<TagCloud> clouds)
        {
            foreach (TagCloud t in clouds)
            {
                // Null clouds are skipped. AddRange enumerates the deferred result right away.
                if(t != null)  Droplets.AddRange(t.Calculate());
            }
            return this;
        }
    }
}
