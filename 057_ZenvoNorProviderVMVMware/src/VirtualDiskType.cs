using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VirtualDisk仮想ディスクの作成
    /// </summary>
    public enum VirtualDiskType
    {
        /// <summary>
        /// 不明。
        /// </summary>
        unknown,
        /// <summary>
        /// 今すぐ確保タイプで作るが、データとしては書き込まない
        /// </summary>
        eagerZeroedThick,
        /// <summary>
        /// 今すぐ確保タイプ
        /// </summary>
        preallocated,
        /// <summary>
        /// RawディスクRDMの作成に使用
        /// </summary>
        raw,
        /// <summary>
        /// rdm and rdmp are vSphere disk type strings that parsing needs, even though they have no
        /// summary.
        /// </summary>
        rdm,
        rdmp,
        /// <summary>
        /// 2GBSparseファイルのVirtualDiskを作成
        /// </summary>
        sparse2Gb,
        /// <summary>
        /// 今すぐ確保タイプ
        /// </summary>
        thick,
        /// <summary>
        /// 今すぐ確保タイプ(2Gb単位で生成)
        /// </summary>
        thick2Gb,
        /// <summary>
        /// 必要になったときに確保タイプ
        /// </summary>
        thin,
        /// <summary>
        /// 1ファイルで作成する非拡張タイプ
        /// </summary>
        flatMonolithic,
        /// <summary>
        /// 1ファイルで作成しSPARSEファイルで作る拡張タイプ
        /// </summary>
        sparseMonolithic,
        /// <summary>
        /// 高効率拡張タイプ。
        /// </summary>
        seSparse,
        /// <summary>
        /// Deltaディスク。
        /// </summary>
        delta,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        diskType_empty = 356,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        EagerZeroedThick = eagerZeroedThick,
        Thin = thin,
    }
}
