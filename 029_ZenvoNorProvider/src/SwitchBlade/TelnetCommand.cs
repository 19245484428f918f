using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// These are telnet command bytes, so each value can be cast straight to the byte sent after
    /// IAC.
    /// </summary>
    public enum TelnetCommand : byte
    {
        /// <summary>
        /// Non is zero and is not a telnet command. It serves as the "no command" value.
        /// </summary>
        Non = 0,

        /// <summary>
        /// <para>記録終り <c>[IAC EOR]</c></para>
        /// </summary>
        Eor = (byte)0xef,

        /// <summary>
        /// <para>サブネゴシエーション終了 <c>[IAC SE]</c></para>
        /// </summary>
        Se = (byte)0xf0,

        /// <summary>
        /// <para>指令無し <c>[241]</c></para>
        /// </summary>
        Nop = (byte)0xf1,

        /// <summary>
        /// <para>データマーク<c>[IAC SYNCH]</c></para>
        /// </summary>
        Dm = (byte)0xf2,

        /// <summary>
        /// <para>中止 <c>[IAC BRK]</c></para>
        /// </summary>
        Brk = (byte)0xf3,

        /// <summary>
        /// <para>プロセス中止 <c>[IAC IP]</c></para>
        /// </summary>
        Ip = (byte)0xf4,

        /// <summary>
        /// <para>出力中止 <c>[IAC AO]</c></para>
        /// </summary>
        Ao = (byte)0xf5,

        /// <summary>
        /// <para>応答確認 <c>[IAC AYT]</c></para>
        /// </summary>
        Ayt = (byte)0xf6,

        /// <summary>
        /// <para>キャラクタ消去 <c>[IAC EC]</c></para>
        /// </summary>
        Ec = (byte)0xf7,

        /// <summary>
        /// <para>行消去 <c>[IAC EL]</c></para>
        /// </summary>
        El = (byte)0xf8,

        /// <summary>
        /// <para>回線転換許可<c>[IAC GA]</c></para>
        /// </summary>
        Ga = (byte)0xf9,

        /// <summary>
        /// <para>追加開始 <c>[IAC SB]</c></para>
        /// </summary>
        Sb = (byte)0xfa,

        /// <summary>
        /// <para>有効要求 <c>[IAC WILL option]</c></para>
        /// </summary>
        Will = (byte)0xfb,

        /// <summary>
        /// <para>無効要求 <c>[IAC WONT option]</c></para>
        /// </summary>
        Wont = (byte)0xfc,

        /// <summary>
        /// <para>有効依頼 <c>[IAC DO option]</c></para>
        /// </summary>
        Do = (byte)0xfd,

        /// <summary>
        /// <para>無効依頼 <c>[IAC DONT option]</c></para>
        /// </summary>
        Dont = (byte)0xfe,

        /// <summary>
        /// <para>IAC開始 <c>[IAC SB option(subnegotiation parameters)IAC SE]</c></para>
        /// </summary>
        Iac = (byte)0xff
    }
}
