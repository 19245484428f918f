using System;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// サブクエリとしてのテーブル情報
    /// </summary>
    [Serializable]
    internal class TableData
    {
        /// <summary>テーブル名</summary>
        public string Name;
        /// <summary>JOINの接続キーワード</summary>
        public string Join;
        /// <summary>テーブル条件</summary>
        public string Condition;
    }
}
