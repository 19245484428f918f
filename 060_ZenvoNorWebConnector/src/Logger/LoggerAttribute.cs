using System;
using System.Reflection;

namespace ZenvoNor.WebConnector.Logger
{
    /// <summary>
    /// LoggerBase.GetMethod() でログ出力情報を取得する際の呼出し元情報を
    /// 取得をスキップさせるための属性
    /// </summary>
    /// <remarks>
    /// ログ出力機能はログ出力情報を取得する際に以下のものを特定する。
    /// <list type="">
    /// <item>呼出し元のクラス名</item>
    /// <item>呼出し元のメソッド名</item>
    /// </list>
    /// 具体的には LoggerBase.GetMethod() で呼出し元のクラス名やメソッド名を取得する時に、
    /// LoggerAttribute属性がクラスに適用されているか、メソッドに適用されているかを「呼出し元の
    /// スタックフレームから順番に」チェックします。LoggerAttribute属性の付いている
    /// メソッドやクラスがチェックの対象から除外されます。
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    public class LoggerAttribute : System.Attribute
    {
        /// <summary>
        /// Returns the first LoggerAttribute found, inherited ones included, or null.
        /// </summary>
        internal static LoggerAttribute Find(MemberInfo m)
        {
            foreach (LoggerAttribute attr in m.GetCustomAttributes(typeof(LoggerAttribute), true))
            {
                return attr;
            }
            return null;
        }
    }
}
