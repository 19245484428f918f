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
        Eor = 0xef,

        /// <summary>
        /// <para>サブネゴシエーション終了 <c>[IAC SE]</c></para>
        /// </summary>
        Se = 0xf0,

        /// <summary>
        /// <para>指令無し <c>[241]</c></para>
        /// </summary>
        Nop = 0xf1,

        /// <summary>
        /// <para>データマーク<c>[IAC SYNCH]</c></para>
        /// </summary>
        Dm = 0xf2,

        /// <summary>
        /// <para>中止 <c>[IAC BRK]</c></para>
        /// </summary>
        Brk = 0xf3,

        /// <summary>
        /// <para>プロセス中止 <c>[IAC IP]</c></para>
        /// </summary>
        Ip = 0xf4,

        /// <summary>
        /// <para>出力中止 <c>[IAC AO]</c></para>
        /// </summary>
        Ao = 0xf5,

        /// <summary>
        /// <para>応答確認 <c>[IAC AYT]</c></para>
        /// </summary>
        Ayt = 0xf6,

        /// <summary>
        /// <para>キャラクタ消去 <c>[IAC EC]</c></para>
        /// </summary>
        Ec = 0xf7,

        /// <summary>
        /// <para>行消去 <c>[IAC EL]</c></para>
        /// </summary>
        El = 0xf8,

        /// <summary>
        /// <para>回線転換許可<c>[IAC GA]</c></para>
        /// </summary>
        Ga = 0xf9,

        /// <summary>
        /// <para>追加開始 <c>[IAC SB]</c></para>
        /// </summary>
        Sb = 0xfa,

        /// <summary>
        /// <para>有効要求 <c>[IAC WILL option]</c></para>
        /// </summary>
        Will = 0xfb,

        /// <summary>
        /// <para>無効要求 <c>[IAC WONT option]</c></para>
        /// </summary>
        Wont = 0xfc,

        /// <summary>
        /// <para>有効依頼 <c>[IAC DO option]</c></para>
        /// </summary>
        Do = 0xfd,

        /// <summary>
        /// <para>無効依頼 <c>[IAC DONT option]</c></para>
        /// </summary>
        Dont = 0xfe,

        /// <summary>
        /// <para>IAC開始 <c>[IAC SB option(subnegotiation parameters)IAC SE]</c></para>
        /// </summary>
        Iac = 0xff
    }
}
