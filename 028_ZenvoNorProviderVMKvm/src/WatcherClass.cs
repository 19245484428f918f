/*
 * Declares two separate interfaces with identical parameterless Check methods returning bool.
 */
namespace ZenvoNor.Provider.VM.Kvm
{
    public interface IWatcherHelper
    {
        bool Check();
    }

    public interface ISubWatcherHelper
    {
        bool Check();
    }

}
