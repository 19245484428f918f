namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// ESMPROエージェント種別列挙型
    /// 通常使用する「スタンダード」と「他社」「未取得」で定義
    /// </summary>
    public enum AgentType
    {
        /// <summary>
        /// 種別不明：未取得時
        /// </summary>
        Unknown,
        /// <summary>
        /// スタンダード：ESMPRO/AutomaticRunningController標準Agent
        /// </summary>
        Standard,
        /// <summary>
        /// Agents that are neither Standard nor still Unknown.
        /// </summary>
        Other,
        // Other versions' names used by the ESMPRO provider (026).
        None = Unknown,
        agent = Standard,
        agentless = 3,
        ESMPRO_M = 4,
        ESMPRO_S = 5,
    }
}
