using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 稼動中グループ、ポリシー所属グループ、ポリシーの集約モデルです。
    /// BatchCollector の GetRunningPolicy が埋めます。
    /// </summary>
    [DataContract()]
    public class PolicyGroups
    {
        /// <summary>
        /// 稼動中グループを取得、設定します。
        /// </summary>
        [DataMember()]
        public ServerGroup RunningGroup { get; set; }

        /// <summary>
        /// ポリシー所属グループを取得、設定します。
        /// </summary>
        [DataMember()]
        public ServerGroup PolicyGroup { get; set; }

        /// <summary>
        /// ポリシーを取得、設定します。
        /// </summary>
        [DataMember()]
        public Policy Policy { get; set; }
    }
}
