/*
 * Plugs the file transfer service into the host's module system: Load opens the service hosts
 * through FileTransferServer.Start, Unload closes them through Stop, and install and uninstall do
 * nothing.
 */
using System;

namespace ZenvoNor.FileTransferConnector
{
    using Core;

    [Module("FileTransferConnector")]
    public class FileTransferConnector : IModule
    {
        public string Name { get { return "FileTransferConnector"; } }        // F6.5 Interface

        /// <summary>
        /// The reported version is the assembly version of this DLL.
        /// </summary>
        public Version Version { get { return GetType().Assembly.GetName().Version; } }    // F6.5 Interface

        public bool Install()       // F6.5 Interface
        {
            return true;
        }

        public bool Uninstall()     // F6.5 Interface
        {
            return true;
        }

        public bool Load()      // F6.5 Interface
        {
            // Initialize
            FileTransferServer.Start();

            // Start's result is not checked, so Load returns true even when a host failed to open;
            // that failure is only logged.
            return true;
        }

        public bool Unload()        // F6.5 Interface
        {
            // End
            FileTransferServer.Stop();

            return true;
        }

        public Type[] GetListenerInterface()        // F6.5 Interface
        {
            Type[] array = new Type[0];
            return array;
        }

        public string[] GetBaseModuleName()     // F6.5 Interface
        {
            return new string[] {"UniversalConnector"};
        }
    }
}
