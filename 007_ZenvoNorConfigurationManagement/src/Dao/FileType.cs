namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// sp_helpfile の usage 列 (データベースファイルの種類) の値。
    /// </summary>
    internal enum FileType : short
    {
        /// <summary>プライマリファイルグループのデータファイル</summary>
        AssociatedWithPrimaryfilegroup = 1,
        /// <summary>ログファイル</summary>
        Logfile = 2,
        /// <summary>元の定義のファイルグループのデータファイル (セカンダリ)</summary>
        Filegroupintheoriginaldefinition = 3,
    }
}
