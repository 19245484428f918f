namespace ZenvoNor.Tools.Util
{
    /// <summary>
    /// file identification set.
    /// </summary>
    internal struct FileIdSet
    {
        /// <summary>
        /// file name
        /// </summary>
        internal string fileName;
        /// <summary>
        /// identifier
        /// </summary>
        internal string id;
    }
}
