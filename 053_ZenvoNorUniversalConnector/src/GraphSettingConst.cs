namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// グラフの設定XMLファイル名定義。
    /// </summary>
    public struct GraphSettingConst {
        /// <summary>グラフの設定XMLファイル名．</summary>
        public const string GraphSettingsFileName = "graphsettings.xml";
        /// <summary>1日の最後にDBの稼働統計履歴を保存するタイミングとなる時間</summary>
        public const string EveryDaySaveTime = "03:00:00";
    }
}
