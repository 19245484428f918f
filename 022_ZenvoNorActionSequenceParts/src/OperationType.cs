namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// The operation type.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// The none.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// The full clone.
        /// </summary>
        FullClone = 1,

        /// <summary>
        /// The linked clone.
        /// </summary>
        LinkedClone = 2,

        /// <summary>
        /// The linked create.
        /// </summary>
        LinkedCreate = 3,

        /// <summary>
        /// The hw profile clone.
        /// </summary>
        HwProfileClone = 4,

        /// <summary>
        /// The disk clone.
        /// </summary>
        DiskClone = 5,
        // 022 parts: members of another version
        ImageDiskClone = 299,
        Undefined = 300,
    }
}
