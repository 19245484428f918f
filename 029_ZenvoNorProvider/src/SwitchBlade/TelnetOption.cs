/*
 * Telnet option codes backed by byte, so each value fits in one protocol byte.
 */
namespace ZenvoNor.Provider.SwitchBlade
{
    public enum TelnetOption : byte
    {
        Binary = 0,

        Echo = 1,

        Sga = 3,

        Status = 5,

        Tm = 6,

        TType = 24,

        Eor = 25,

        Lt = 34,

        XWin = 35,

        Eol = 0xff
    }
}
