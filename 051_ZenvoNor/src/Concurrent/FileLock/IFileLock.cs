using System.IO;

namespace ZenvoNor.Concurrent.FileLock
{
    /// <summary>
    /// Describes objects related to file lock.
    /// </summary>
    public interface IFileLock
    {
        /// <summary>
        /// Gets the path of the lock file.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Gets the mode of the lock file.
        /// </summary>
        FileMode FileMode { get; }

        /// <summary>
        /// Gets the file partition of the lock file.
        /// </summary>
        FileAccess FileAccess { get; }

        /// <summary>
        /// Gets the sharing option of the lock file.
        /// </summary>
        FileShare FileShare { get; }

        /// <summary>
        /// Open the lock file.
        /// </summary>
        void Open();

        /// <summary>
        /// Close the lock file.
        /// </summary>
        void Close();

        /// <summary>
        /// Enter the lock blocks until succeeded to enter.
        /// </summary>
        /// <returns>Return the opened and locked file stream.</returns>
        FileStream Enter();

        /// <summary>
        /// Exit the lock.
        /// </summary>
        void Exit();
    }
}
