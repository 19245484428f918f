namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// <para>
    /// NetvisorPro API Messageコードクラス
    /// </para>
    /// </summary>
    public enum NetvisorProMessageCode
    {
        /// <summary>
        /// <para>内部のFileI/Oエラー</para>
        /// </summary>
        FileIo				= -101,

        /// <summary>
        /// <para>他文字列との組み合わせで利用されること多数</para>
        /// <para>他モジュールの使用</para>
        /// </summary>
        OtherModuleUse		= -104,
        
        /// <summary>
        /// <para>規定された装置が管理物理分離等で使用できない装置</para>
        /// </summary>
        NotFoundDevice		= -109,

        /// <summary>
        /// <para>Telnetコマンド実行失敗（Enableを除く）</para>
        /// </summary>
        TelnetError			= -112,
            
        /// <summary>
        /// <para>Telnetコマンド中のenable以外の実行失敗．</para>
        /// </summary>
        TelnetAccess		= -113,
        
        /// <summary>
        /// <para>Telnetコマンド中のenable実行失敗</para>
        /// </summary>
        TelnetEnableAccess	= -114,

        /// <summary>
        /// <para>規定された装置上でのコマンドエラー</para>
        /// </summary>
        TelnetCommand		= -115,

        /// <summary>
        /// <para>Tftp通信での失敗．</para>
        /// </summary>
        TftpConnection		= -118

    }
}
