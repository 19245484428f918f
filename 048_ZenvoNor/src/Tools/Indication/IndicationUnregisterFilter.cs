/*
 * Defines the "indication unregister filter" command and its two alternate spellings. It takes at
 * most one positional filter id, forwards it to UnregisterFilter on the shared connector proxy and
 * returns that call's string result.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Indication
{
    /// <summary>
    /// フィルタを削除します。
    /// 指定方法：”indication unregister filter”
    /// [フォーマット]
    /// sscadm indication unregister filter [<フィルタID>]
    /// [返り値]
    /// 処理結果を返します。
    /// [動作概要]
    /// SOAP通信でUniversalConnector.UniversalConnectorのメソッドを呼びます。
    /// </summary>
    [CommandConstants(MaxParamNumber = 1)]
    [CommandAttribute("indication unregister filter", Help = "COMMANDIndicationUnregisterFilter", Description = "TargetIndicationUnregisterFilter")]
    [CommandAttribute("indication unregisterfilter", Alias = "indication unregister filter")]
    [CommandAttribute("indicationunregisterfilter", Alias = "indication unregister filter")]
    class IndicationUnregisterFilter : CommandBase
    {

        /// <summary>
        /// 処理を実行
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {
            // UniversalConnectorServerClientのインスタンス取得
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            string filterId = null;

            // With no parameter, filterId stays null and UnregisterFilter receives null; with
            // exactly one parameter, that value is passed as the id.
            if (1 == this.CommandParams.Length)
            {
                filterId = this.CommandParams[0];
            }
            
            return proxy.UnregisterFilter(filterId);
        }
    }
}
