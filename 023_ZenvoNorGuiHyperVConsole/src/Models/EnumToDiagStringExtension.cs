/*
 * Builds log-friendly text for the same enums, made of member name, hex value and description, in
 * one format that every overload shares.
 */
namespace ZenvoNor.Gui.HyperVConsole.Models
{
    public static class EnumToDiagStringExtension
    {
        public static string ToDiagString(this WindowsInstallerExitCode e)
        {
            return ToDiagString(e.ToString(), (uint)e, e.ToDescription());
        }

        public static string ToDiagString(this RdpDisconnectReason e)
        {
            return ToDiagString(e.ToString(), (uint)e, e.ToDescription());
        }

        public static string ToDiagString(this RdpExtendedDisconnectReason e)
        {
            return ToDiagString(e.ToString(), (uint)e, e.ToDescription());
        }

        public static string ToDiagString(this RdpFatalError e)
        {
            return ToDiagString(e.ToString(), (uint)e, e.ToDescription());
        }

        public static string ToDiagString(this RdpLogonError e)
        {
            return ToDiagString(e.ToString(), (uint)e, e.ToDescription());
        }

        public static string ToDiagString(this RdpWarning e)
        {
            return ToDiagString(e.ToString(), (uint)e, e.ToDescription());
        }

        public static string ToDiagString(string name, uint value, string description)
        {
            // Enum.ToString returns the number itself when no member has that value, which is how
            // unknown codes are detected; for example, 7 with no member gives "Unknown enum value
            // (0x07)".
            if (name == value.ToString())
            {
                return string.Format("Unknown enum value (0x{0:X2})", value);
            }
            if (string.IsNullOrEmpty(description))
            {
                // X2 pads to at least two hex digits: value 5 named A gives "A=0x05", while 1603
                // gives 0x643.
                return string.Format("{0}=0x{1:X2}", name, value);
            }
            return string.Format("{0}=0x{1:X2} ({2})", name, value, description);
        }
    }
}
