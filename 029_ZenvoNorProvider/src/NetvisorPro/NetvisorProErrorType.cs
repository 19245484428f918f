namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// <para>NetvisorPro エラー種別</para>
    /// </summary>
    public enum NetvisorProErrorType
    {
        /// <summary>
        /// <para>不明なエラー</para>
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// <para>WMIが返すエラー</para>
        /// </summary>
        WbemErr = 1,

        /// <summary>
        /// <para>NetvisorProの内部処理エラー</para>
        /// </summary>
        NetvisorProErr = 2,

        /// <summary>
        /// <para>NetvisorProメッセージエラー</para>
        /// </summary>
        NetvisorProMessageErr = 3,
        
        /// <summary>
        /// <para>NetvisorProが実行するコマンドによるエラー</para>
        /// </summary>
        NetvisorProCommandErr = 4,

        /// <summary>
        /// <para>NetvisorProのコマンドが返すエラー</para>
        /// </summary>
        NetvisorProCommandErrMsg = 5,
    }
}
