using System.Windows;

using ZenvoNor.Gui.ConsoleBase.Tools;


namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents state interface.
    /// </summary>
    public interface IState
    {
        #region Properties
        /// <summary>
        /// Gets a reference to the state manager.
        /// </summary>
        /// <value>The manager.</value>
        IStateManager Manager { get; }
        /// <summary>
        /// Gets a reference to the storage object for communication.
        /// </summary>
        /// <value>The argument container.</value>
        IArgumentContainer ArgumentContainer { get; }
        /// <summary>
        /// Gets the title text.
        /// </summary>
        /// <value>The title text.</value>
        NotifyProperty<string> Title { get; }
        /// <summary>
        /// Gets a reference to the view for main.
        /// </summary>
        /// <value>The main.</value>
        NotifyProperty<FrameworkElement> Main { get; }
        /// <summary>
        /// Gets apply command object.
        /// </summary>
        /// <value>The apply command.</value>
        ICommandProperty ApplyCommand { get; }
        /// <summary>
        /// Gets the reject command object.
        /// </summary>
        /// <value>The reject command.</value>
        ICommandProperty RejectCommand { get; }
        /// <summary>
        /// Gets the hostname or ip address.
        /// </summary>
        /// <value>The hostname or ip address.</value>
        NotifyProperty<string> RemoteHostOrIp { get; }
        /// <summary>
        /// Gets the remote host information.
        /// </summary>
        /// <value>The remote host information.</value>
        IRemoteHostInfo RemoteHostInfo { get; }
        /// <summary>
        /// Gets the time information.
        /// </summary>
        /// <value>The time information.</value>
        ITimeInfo TimeInfo { get; }
        /// <summary>
        /// Gets the total progress.
        /// </summary>
        /// <value>The total progress.</value>
        NotifyProperty<double> TotalProgress { get; }
        #endregion
        #region Methods
        /// <summary>
        /// Initializes the state.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="argumentContainer">The argument container.</param>
        void Initialize(IStateManager manager, IArgumentContainer argumentContainer);
        /// <summary>
        /// Setups the title.
        /// </summary>
        void SetupTitle();
        /// <summary>
        /// Setups the main.
        /// </summary>
        void SetupMain();
        /// <summary>
        /// Setups the apply command.
        /// </summary>
        void SetupApplyCommand();
        /// <summary>
        /// Setups the reject command.
        /// </summary>
        void SetupRejectCommand();
        /// <summary>
        /// Setups the hostname or ip address.
        /// </summary>
        void SetupRemoteHostOrIp();
        /// <summary>
        /// Posts the setup.
        /// </summary>
        void PostSetup();
        #endregion
    }
}
