namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// RESTメソッド種類の共通定義
    /// </summary>
    public enum MethodType
    {
        /// <summary>情報取得メソッド</summary>
        GET,
        /// <summary>情報更新メソッド</summary>
        PUT,
        /// <summary>操作実行メソッド</summary>
        POST,
        /// <summary>情報削除メソッド</summary>
        DELETE
    }
}
