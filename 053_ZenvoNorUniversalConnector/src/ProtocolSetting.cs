// ProtocolSetting, whose CheckRunning the machine account settings of UniversalConnectorServer.11.cs call on the
// target machine and the protocols asked for (another version's check; not in the tree). What it checks stands in
// no file, so it refuses rather than let the protocols pass unchecked.
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    internal static class ProtocolSetting
    {
        internal static void CheckRunning(Machine machine, Protocol[] protocols)
        {
            throw new NotSupportedException("The protocol check of a machine account stands in no file of the tree.");
        }

        internal static void CheckRunning(Machine machine, KeyValuePair<Protocol, bool>[] protocols)
        {
            throw new NotSupportedException("The protocol check of a machine account stands in no file of the tree.");
        }
    }
}
