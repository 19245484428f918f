/*
 * Defines the "indication register filter" command and its two space-less spellings. It accepts no
 * positional parameters, and Invoke returns the string from RegisterFilter on the shared connector
 * proxy as the command result.
 */
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Indication
{
    /// <summary>
    /// フィルタを登録します。
    /// 指定方法：”indication register filter”
    /// [フォーマット]
    /// sscadm indication register filter
    /// [返り値]
    /// 処理結果を返します。
    /// [動作概要]
    /// SOAP通信でUniversalConnector.UniversalConnectorのメソッドを呼びます。
    /// </summary>
    [CommandAttribute("indication registerfilter", Alias = "indication register filter")]
    [CommandConstants(MaxParamNumber = 0)]
    [CommandAttribute("indication register filter", Help = "COMMANDIndicationRegisterFilter", Description = "TargetIndicationRegisterFilter")]
    [CommandAttribute("indicationregisterfilter", Alias = "indication register filter")]
    class IndicationRegisterFilter : CommandBase
    {
        /// <summary>
        /// 処理を実行
        /// </summary>
        /// <returns>処理結果</returns>
        protected override string Invoke()
        {
            // UniversalConnectorServerClientのインスタンス取得
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            return proxy.RegisterFilter();
        }
    }
}
