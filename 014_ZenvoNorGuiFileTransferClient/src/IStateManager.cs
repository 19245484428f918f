using System.Windows;


namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents state manager interface.
    /// </summary>
    public interface IStateManager
    {
        #region Properties
        /// <summary>
        /// Gets the current state.
        /// </summary>
        /// <value>The current state.</value>
        IState CurrentState { get; }
        #endregion
        #region Methods
        /// <summary>
        /// Updates the state to next.
        /// </summary>
        /// <typeparam name="T">The target state type.</typeparam>
        void UpdateNext<T>() where T : IState, new();
        #endregion
    }
}
