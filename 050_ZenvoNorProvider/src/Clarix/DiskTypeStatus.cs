namespace ZenvoNor.Model
{
    /// <summary>
    /// ディスクボリューム作成（BindDiskVolume）のストレージプロファイルの DiskType のうち、シンかどうかを示すビット
    /// （Clarix の BindDiskVolume が読みます）。どちらも立っていなければ RAID グループの LUN。
    /// </summary>
    public enum DiskTypeStatus
    {
        /// <summary>シン LUN（プールの LUN）</summary>
        Thin = (int)ZenvoNor.DiskType.Thin,
        /// <summary>シンでないプールの LUN</summary>
        NonThin = (int)ZenvoNor.DiskType.Thick,
    }
}
