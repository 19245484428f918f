/*
 * Gives each RDP and installer code enum a readable description. Every overload casts the value to
 * uint and passes its decimal text to DescriptionAttribute.GetDescription for that enum type.
 */
using System;

using ZenvoNor.Gui.HyperVConsole.Models;
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.HyperVConsole.Models
{
    public static class EnumToDescriptionExtension
    {
        public static string ToDescription(this WindowsInstallerExitCode e)
        {
            return ToDescription(typeof(WindowsInstallerExitCode), (uint)e);
        }

        public static string ToDescription(this RdpDisconnectReason e)
        {
            return ToDescription(typeof(RdpDisconnectReason), (uint)e);
        }

        public static string ToDescription(this RdpExtendedDisconnectReason e)
        {
            return ToDescription(typeof(RdpExtendedDisconnectReason), (uint)e);
        }

        public static string ToDescription(this RdpFatalError e)
        {
            return ToDescription(typeof(RdpFatalError), (uint)e);
        }

        public static string ToDescription(this RdpLogonError e)
        {
            return ToDescription(typeof(RdpLogonError), (uint)e);
        }

        public static string ToDescription(this RdpWarning e)
        {
            return ToDescription(typeof(RdpWarning), (uint)e);
        }

        static string ToDescription(Type t, uint enumValue)
        {
            // If no description is found, the result is the type name with the value in hex; for
            // example, 264 of RdpWarning gives "RdpWarning = 0x108". The result is therefore never
            // null.
            return DescriptionAttribute.GetDescription(t, enumValue.ToString()) ??
                string.Format("{0} = 0x{1:X}", t.Name, enumValue);
        }
    }
}
