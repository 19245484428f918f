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

        /// <summary>
        /// 公開プロパティを「名前=値」の行にしてログ用の文字列にします（null は "null"）。
        /// </summary>
        internal static string ObjectToString(object obj)
        {
            if (obj == null)
                return "null";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (System.Reflection.PropertyInfo pi in obj.GetType().GetProperties())
            {
                if (pi.GetIndexParameters().Length != 0)
                    continue;
                object value;
                try { value = pi.GetValue(obj, null); }
                catch (Exception e) { value = e.GetType().Name; }
                sb.AppendFormat("{0}={1}", pi.Name, value == null ? "null" : value).AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// レジストリの整数値を読みます（IndicationUtility.TryGetValue）。値がないときは既定値、整数にならないときは既定値を返し false とします。
        /// </summary>
        internal static bool TryGetValue(Microsoft.Win32.RegistryKey regKey, string name, int defaultValue, out int value)
        {
            return ZenvoNor.Core.IndicationUtility.TryGetValue(regKey, name, defaultValue, out value);
        }

        /// <summary>
        /// BMC の System GUID（Get System GUID の応答バイト列）が対象マシンの UUID と一致するか調べます。
        /// 応答はそのままの順序と逆順（LSB 先頭）の両方で比べます。
        /// </summary>
        internal static bool IsMatchByUUID(Guid uuid, byte[] data)
        {
            if (data == null || data.Length != 16)
                return false;
            if (new Guid(data) == uuid)
                return true;
            byte[] reverse = (byte[])data.Clone();
            Array.Reverse(reverse);
            return new Guid(BitConverter.ToString(reverse).Replace("-", "")) == uuid;
        }
    }
}
