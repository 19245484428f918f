namespace ZenvoNor.Tools.Util
{
    using System;

    /// <summary>
    /// Indicate Files Type.
    /// </summary>
    internal enum FilesType
    {
        /// <summary>
        /// FilesType:File.
        /// </summary>
        File = 0,

        /// <summary>
        /// FilesType:Folder.
        /// </summary>
        Folder = 1,

        /// <summary>
        /// FilesType:ExceptFile.
        /// </summary>
        ExceptFile = 2,

        /// <summary>
        /// FilesType:ExceptFolder.
        /// </summary>
        ExceptFolder = 3
    }
}
