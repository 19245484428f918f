/*
 * Creates a state from its type and runs its whole setup in one fixed order: Initialize with the
 * shared manager and argument container, then the title, main view, apply and reject commands,
 * destination text, and finally PostSetup. Because PostSetup runs last, a state may start its
 * command there once every handler is attached.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class StateBuilder
    {
        private IStateManager Manager { get; set; }
        private IArgumentContainer ArgumentContainer { get; set; }

        public StateBuilder(IStateManager manager, IArgumentContainer argumentContainer)
        {
            Assertion.CheckNull(manager, "manager");
            Assertion.CheckNull(argumentContainer, "argumentContainer");

            Manager = manager;
            ArgumentContainer = argumentContainer;
        }

        public T Create<T>() where T : IState, new()
        {
            T t = new T();

            t.Initialize(Manager, ArgumentContainer);
            t.SetupTitle();
            t.SetupMain();
            t.SetupApplyCommand();
            t.SetupRejectCommand();
            t.SetupRemoteHostOrIp();
            t.PostSetup();

            return t;
        }
    }
}
