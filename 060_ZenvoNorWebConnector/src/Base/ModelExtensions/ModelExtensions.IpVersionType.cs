using System;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
	/// <summary>
    /// Web 窓口サービス向けに定義する IP プロトコルの種別を操作する拡張メソッドを定義します。
	/// </summary>
	public static partial class ModelExtensions
	{
        /// <summary>
        /// Web 窓口サービス IPv4 向けに定義しているかチェックします。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けの種別。</param>
        /// <returns>Web 窓口サービス IPv4 向けの場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
		internal static Boolean IsIPv4(this IpVersionType type)
		{
			return type == IpVersionType.IPv4;
		}

        /// <summary>
        /// Web 窓口サービス IPv6 向けに定義しているかチェックします。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けの種別。</param>
        /// <returns>Web 窓口サービス IPv6 向けの場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
		internal static Boolean IsIPv6(this IpVersionType type)
		{
			return type == IpVersionType.IPv6;
		}
	}
}
