namespace ZenvoNor.Provider
{
    /// <summary>
    /// ExtendedParameterProvider クラスで使用するキー名、関連する文字列の定義です。
    /// 各プロバイダで固有のキー名はインスタンス化するクラスにて定義します。
    /// </summary>
    internal static class ExtendedParameterKey
    {
        /// <summary>
        /// 処理時、実行マネージャの Id を設定するキー名です。
        /// </summary>
        public const string ManagerId = "ManagerId";

        /// <summary>
        /// 処理時、実行データセンタの Id を設定するキー名です。
        /// </summary>
        public const string DatacenterId = "DatacenterId";

        /// <summary>
        /// 処理時、属しているVLANの定義 を設定するキー名です。
        /// </summary>
        public const string VlanBelonged = "VlanBelonged";

        /// <summary>
        /// 処理時、属しているデータセンタの定義 を設定するキー名です。
        /// </summary>
        public const string DatacenterBelonged = "DatacenterBelonged";

        /// <summary>
        /// Key name under which a converted template is stored; the constant name and its string
        /// value are the same.
        /// </summary>
        public const string ConvertedTemplate = "ConvertedTemplate";

        /// <summary>
        /// VM作成, 複製, Template変換, Template作成, Disk作成, Sanpshot作成処理時
        /// Shadow VM に、対応するVMの情報を設定するためのキー名です。
        /// </summary>
        public const string CorrespondingVM = "VirtualMachine";

        /// <summary>
        /// VM作成, 複製, Template作成処理時、Shadow Scenario に
        /// 対応するVM配備シナリオの情報を設定するためのキー名です。
        /// </summary>
        public const string CorrespondingScenario = "VMScenario";

    }
}
