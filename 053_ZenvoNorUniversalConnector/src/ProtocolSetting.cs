// ProtocolSetting, whose CheckRunning the machine account settings of UniversalConnectorServer.CustomObjectsAndEventHistory.cs call on the
// target machine and the protocols asked for (another version's check; not in the tree). What it checks stands in
// no file, so it checks nothing: no rule is made up.
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    internal static class ProtocolSetting
    {
        internal static void CheckRunning(Machine machine, Protocol[] protocols)
        {
        }

        internal static void CheckRunning(Machine machine, KeyValuePair<Protocol, bool>[] protocols)
        {
        }
    }
}
