using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 資源プールの資源量の集計 (CPU・メモリ・ストレージ・マシン数) を表すモデルクラスを定義します。
    /// ResourcePoolCompound DAO の GetResourceSummary が集計の種類ごとに埋めます。
    /// </summary>
    [DataContract()]
    public class ResourceSummary
    {
        /// <summary>
        /// CPU数 (vCPU の合計) を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 CpuQuantity { get; set; }

        /// <summary>
        /// CPUコア数を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 CpuCores { get; set; }

        /// <summary>
        /// CPU性能 (クロックの合計) を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 CpuSpec { get; set; }

        /// <summary>
        /// メモリ量の合計を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 MemoryQuantity { get; set; }

        /// <summary>
        /// メモリ性能 (搭載量の合計) を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 MemorySpec { get; set; }

        /// <summary>
        /// マシンのストレージ容量の合計を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 MachineCapacity { get; set; }

        /// <summary>
        /// ストレージサイズの合計を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 StorageSize { get; set; }

        /// <summary>
        /// マシン数を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 MachineNumber { get; set; }
    }
}
