using System;

namespace ZenvoNor.Provider.Pim
{
    /// <summary>
    /// PIMプロバイダー共通の処理
    /// </summary>
    internal static class PimUtility
    {
        /// <summary>
        /// 呼び出し元のクラス名を返します（取得できなければ空文字列）。
        /// </summary>
        internal static string GetClassName()
        {
            try
            {
                System.Reflection.MethodBase mb = new System.Diagnostics.StackFrame(1).GetMethod();
                return mb.DeclaringType.Name;
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// 呼び出し元のメソッド名を返します（取得できなければ空文字列）。
        /// </summary>
        internal static string GetMethodName()
        {
            try
            {
                return new System.Diagnostics.StackFrame(1).GetMethod().Name;
            }
            catch
            {
            }
            return "";
        }
    }
}
