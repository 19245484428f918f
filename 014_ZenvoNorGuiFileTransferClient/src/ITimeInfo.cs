using System;

namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents time information interface.
    /// </summary>
    public interface ITimeInfo
    {
        #region Properties
        /// <summary>
        /// Gets the started time.
        /// </summary>
        /// <value>The started time.</value>
        DateTime StartedTime { get; }
        /// <summary>
        /// Gets the elapsed time.
        /// </summary>
        /// <value>The elapsed time.</value>
        TimeSpan ElapsedTime { get; }
        #endregion
        #region Methods
        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();
        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();
        /// <summary>
        /// Updates this instance.
        /// </summary>
        void Update();
        #endregion
    }
}
