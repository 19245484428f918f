namespace ZenvoNor.Provider.VCNSProvider
{
    #region Enumeration

    /// <summary>
    /// It is a list of MethodType.
    /// </summary>
    public enum MethodType
    {
        /// <summary>
        /// It is GET Method.
        /// </summary>
        GET,

        /// <summary>
        /// It is PUT Method.
        /// </summary>
        PUT,

        /// <summary>
        /// It is POST Method.
        /// </summary>
        POST,

        /// <summary>
        /// It is DELETE Method.
        /// </summary>
        DELETE
    }

    #endregion Enumeration
}
