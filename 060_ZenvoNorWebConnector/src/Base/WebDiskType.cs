namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// WebDiskType
    /// </summary>
    /// <remarks>
    /// 物理 -> 論理
    ///   RDM Dedicated       Raw_Physical
    ///   RDM Virtual         Raw_Virtual
    ///   ローカルディスク    Thin
    ///   レプリカ            Thin
    ///   バックアップ        Thin
    ///   フラッシュ          Thin
    /// </remarks>
    internal enum WebDiskType : int
    {

        /// <summary>
        /// Thin and Thick match DiskVolume_DiskType; the raw kinds share the low 0x4 bit and differ
        /// in 0x40000 versus 0x20000.
        /// </summary>
        Thin                = 0x1000,
        Thick               = 0x2000,
        Raw_Physical        = 0x40004,
        Raw_Virtual         = 0x20004,

    }
}
