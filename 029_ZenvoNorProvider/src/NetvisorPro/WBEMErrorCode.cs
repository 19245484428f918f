namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// <para>エラーコード</para>
    /// </summary>
    public enum WBEMErrorCode
    {
        /// <summary>
        /// <para>未定義の失敗が発生した。</para>
        /// </summary>
        CimErrFailed = 1,

        /// <summary>
        /// <para>呼び出し元がこの操作を実行する適切なアクセス権を持っていない。</para>
        /// </summary>
        CimErrAccessDenied = 2,

        /// <summary>
        /// <para>指定された名前空間が存在しない。</para>
        /// </summary>
        CimErrInvalidNamespace = 3,

        /// <summary>
        /// <para>指定されたパラメータが正しくない。</para>
        /// </summary>
        CimErrInvalidParameter = 4,

        /// <summary>
        /// <para>指定されたクラスが存在しない。</para>
        /// </summary>
        CimErrInvalidClass = 5,

        /// <summary>
        /// <para>要求されたオブジェクトが存在しない。</para>
        /// </summary>
        CimErrNotFound = 6,

        /// <summary>
        /// <para>CIM Serverは要求された操作をサポートしていない。</para>
        /// </summary>
        CimErrNotSupported = 7,

        /// <summary>
        /// <para>サブクラスを持つことができないクラスが削除対象に指定された。</para>
        /// <para>（削除または修正）</para>
        /// </summary>
        CimErrClassHasChildren = 8,

        /// <summary>
        /// <para>インスタンスを持つことができないクラスが削除対象に指定された。</para>
        /// <para>（削除）</para>
        /// </summary>
        CimErrClassHasInstances = 9,

        /// <summary>
        /// <para>スーパークラスが存在しない。</para>
        /// <para>（クラス作成）</para>
        /// </summary>
        CimErrInvalidSuperClass = 10,

        /// <summary>
        /// <para>既に存在している。（名前空間作成）</para>
        /// </summary>
        CimErrAlreadyExists = 11,

        /// <summary>
        /// <para>存在しないプロパティに対してのアクセス。</para>
        /// <para>（要求メソッド内）</para>
        /// </summary>
        CimErrNoSuchProperty = 12,

        /// <summary>
        /// <para>値の設定時、要求クラスと型を持たない。</para>
        /// </summary>
        CimErrTypeMismatch = 13,

        /// <summary>
        /// <para>システムがサポートしないクエリー形式や文法を使っている。</para>
        /// </summary>
        CimErrQueryLanguageNotSupported = 14,

        /// <summary>
        /// <para>システムがサポートしているクエリー型と文法で、クエリーが表現されていない。</para>
        /// </summary>
        CimErrInvalidQuery = 15,

        /// <summary>
        /// <para>メソッドは利用可能であるが、特定のインスタンスやクラスで実行されていない。</para>
        /// </summary>
        CimErrMethodNotAvailable = 16,

        /// <summary>
        /// <para>メソッドがプロバイダ内に存在しない。</para>
        /// </summary>
        CimErrMethodNotFound = 17,

        /// <summary>
        /// <para>要求されたResponseDestinationが将来サポートされていない。</para>
        /// </summary>
        CimErrInvalidResponseDestination = 19,

        /// <summary>
        /// <para>要求された名前空間がEMPTYでない。</para>
        /// </summary>
        CimErrNamespaceNotEMPTY = 20
    }
}
