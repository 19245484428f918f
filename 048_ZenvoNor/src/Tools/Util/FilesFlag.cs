namespace ZenvoNor.Tools.Util
{
    using System;

    /// <summary>
    /// Indicate Files Flag.
    /// </summary>
    [Flags]
    internal enum FilesFlag
    {
        /// <summary>
        /// FilesFlag:none.
        /// </summary>
        none = 0x00,

        /// <summary>
        /// FilesFlag:db.
        /// </summary>
        db = 0x01,

        /// <summary>
        /// FilesFlag:reg.
        /// </summary>
        reg = 0x02,

        /// <summary>
        /// FilesFlag:file.
        /// </summary>
        file = 0x04,

        /// <summary>
        /// all.
        /// </summary>
        all = db | reg | file
    }
}
