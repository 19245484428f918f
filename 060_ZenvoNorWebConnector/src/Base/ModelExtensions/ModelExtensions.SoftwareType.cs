/*
 * Maps a scenario's flags to a single web software type, preferring any matching specific type
 * over the OS image fallback.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
	/// <summary>
    /// Web 窓口サービス向けの全般種別を操作する拡張メソッドを定義します。
	/// </summary>
	public static partial class ModelExtensions
	{
        /// <summary>
        /// Web 窓口サービス向けにシナリオポートフォリオ設定で定義する種別を返します。
        /// </summary>
        /// <param name="type">サーバコンポーネント向けのシナリオ種別。</param>
        /// <returns>シナリオポートフォリオ設定で定義するソフトウェア種別。</returns>
		internal static WebSoftwareType ToWebSoftwareType(this ScenarioType type)
		{
		    // Enum.GetValues returns the values sorted by numeric value, so the lowest matching
		    // flag wins. Each web value is cast to ScenarioType and tested as a flag.
		    foreach (WebSoftwareType webType in Enum.GetValues(typeof(WebSoftwareType)))
		    {
		        switch (webType)
		        {
		            case WebSoftwareType.Unknown:
					case WebSoftwareType.OsImage:
		                break;
                    default:
                        if (type.IsSet((ScenarioType)webType))
                        {
                            return webType;
                        }
                        break;
		        }
		    }

            // The OS image type is chosen only when no other type matched, and Unknown is returned
            // when neither did.
            if (type.IsSet(ScenarioType.IncludeOSImage)) { return WebSoftwareType.OsImage; }
            return WebSoftwareType.Unknown;
		}
	}
}
