using System;

namespace ZenvoNor.Provider.FirewallProvider
{
    /// <summary>
    /// 一致するルールが見つからない場合の例外クラスです。
    /// </summary>
    public class NoMatchRuleException : Exception
    {
        /// <summary>
        /// メッセージを指定して新しいインスタンスを作成するコンストラクタ
        /// </summary>
        /// <param name="message">メッセージ</param>
        public NoMatchRuleException(string message)
            : base(message)
        {
        }

    }
}
