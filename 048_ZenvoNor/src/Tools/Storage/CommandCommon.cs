namespace ZenvoNor.Tools.Storage
{
    /// <summary>
    /// Option names and item names shared by the storage commands (show diskvolume).
    /// </summary>
    internal static class CommandCommon
    {
        internal const string numParam = "-num";
        internal const string nameParam = "-name";
        internal const string serialNoParam = "-serialno";
        internal const string verticalParam = "-vertical";
        internal const string iopsParam = "-iops";
        internal const string DiskArrayName = "DiskArrayName";
        internal const string DiskVolume = "DiskVolume";
    }
}
