namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// 要求時のメソッド種別定義
    /// </summary>
    public enum MethodType
    {
        /// <summary>
        /// 参照
        /// </summary>
        GET = 0,
        
        /// <summary>
        /// Values follow GET = 0, so PUT is 1, POST 2, DELETE 3.
        /// </summary>
        PUT,
        
        POST,
        
        DELETE
    }
}
