/*
 * Base for each screen state. It owns the title, main view, apply and reject buttons with their
 * shortcut twins, destination text, remote host info, time info and total progress that a window
 * binds to. StateBuilder drives a fixed order: Initialize, then the Setup methods, then PostSetup.
 * So subclasses may create their command in InitializeImpl and use it in every later step. Remote
 * host info and time info come from the argument container, so states share those instances.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;
using System.Windows;
using System.Windows.Input;

namespace ZenvoNor.Gui.FileTransferClient
{
    abstract class StateBase : IState
    {
        public IStateManager Manager { get; private set; }

        public IArgumentContainer ArgumentContainer { get; private set; }

        public NotifyProperty<string> Title { get; protected set; }

        public NotifyProperty<FrameworkElement> Main { get; protected set; }

        public ICommandProperty ApplyCommand { get; protected set; }

        public ICommandProperty ApplyShortcut { get; private set; }

        public ICommandProperty RejectCommand { get; protected set; }

        public ICommandProperty RejectShortcut { get; private set; }

        public NotifyProperty<string> RemoteHostOrIp { get; protected set; }

        public IRemoteHostInfo RemoteHostInfo { get; protected set; }

        public ITimeInfo TimeInfo { get; private set; }

        public NotifyProperty<double> TotalProgress { get; protected set; }

        public StateBase()
        {
            // Title, Main, RemoteHostOrIp and TotalProgress are not assigned in this class; this
            // call gives them instances before the setup methods write their Value.
            NotifyProperty.SetNewInstance(this);

            ApplyCommand = new CommandProperty();
            ApplyShortcut = new CommandProperty();

            var applyShortcutCommand = new DelegateSyncCommand();
            // The shortcut reads the apply button when it is called, so it follows whatever
            // command SetupApplyCommand assigns later.
            applyShortcutCommand.OnCanExecute += o => ApplyCommand.CanExecute(o);
            applyShortcutCommand.OnExecute += o => { ApplyCommand.Command.Value.Execute(o); };
            ApplyShortcut.Command.Value = applyShortcutCommand;

            RejectCommand = new CommandProperty();
            RejectShortcut = new CommandProperty();

            var rejectShortcutCommand = new DelegateSyncCommand();
            // The reject shortcut works the same way, deferring to RejectCommand each time it is
            // checked or run.
            rejectShortcutCommand.OnCanExecute += o => RejectCommand.CanExecute(o);
            rejectShortcutCommand.OnExecute += o => { RejectCommand.Command.Value.Execute(o); };
            RejectShortcut.Command.Value = rejectShortcutCommand;
        }

        public void Initialize(IStateManager manager, IArgumentContainer argumentContainer)
        {
            Assertion.CheckNull(manager, "manager");
            Assertion.CheckNull(argumentContainer, "argumentContainer");
            Assertion.CheckNull(argumentContainer.Arguments, "argumentContainer.Arguments");

            Manager = manager;
            ArgumentContainer = argumentContainer;
            RemoteHostInfo = argumentContainer.RemoteHostInfo;
            TimeInfo = argumentContainer.TimeInfo;

            InitializeImpl();
        }

        protected virtual void InitializeImpl()
        { }

        public virtual void SetupTitle()
        {
            string operation = ArgumentContainer.Arguments.IsUpload
                               ? Properties.Resources.Title_Upload
                               : Properties.Resources.Title_Download;

            // The job id and product name fall back to empty strings when there is no context or
            // product info yet, for example before the session has a context.
            string jobId = "";
            if (null != ArgumentContainer.Arguments.Session && null != ArgumentContainer.Arguments.Session.Context)
            {
                jobId = ArgumentContainer.Arguments.Session.Context.JobId;
            }

            string productFullName = "";
            if (null != ArgumentContainer.ProductInfo)
            {
                productFullName = ArgumentContainer.ProductInfo.ProductFullName;
            }

            // The resource text is a format string that takes the job id as {0} and the product
            // name as {1}.
            Title.Value = string.Format(operation, jobId, productFullName);
        }

        public abstract void SetupMain();

        public abstract void SetupApplyCommand();

        public abstract void SetupRejectCommand();

        public virtual void SetupRemoteHostOrIp()
        {
            // The destination host is put into the status bar text through a format resource.
            RemoteHostOrIp.Value = string.Format(Properties.Resources.StatusBar_Destination, ArgumentContainer.Arguments.RemoteHostOrIp);
        }

        public virtual void PostSetup()
        { }
    }
}
