/*
 * Holds the name, display name, start mode, delayed-start flag and state of one service, mapped
 * from Win32_Service.
 */
namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Win32_Service mapping class.
    /// </summary>
    internal class VMService
    {
        public bool DelayedAutoStart;
        public string DisplayName;
        public string Name;
        public string StartMode;
        public string State;
    }
}
