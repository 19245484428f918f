using System;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
	/// <summary>
    /// Web 窓口サービス向けに定義するトランスポート層の種別を操作する拡張メソッドを定義します。
	/// </summary>
	public static partial class ModelExtensions
	{
        /// <summary>
        /// TCP または UDP 向けに定義しているかチェックします。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けの種別。</param>
        /// <returns>TCP または UDP 向けの場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
		internal static Boolean IsTransportLayer(this ProtocolType type)
		{
			// Only TCP and UDP count; every other protocol, including unknown, returns false.
			switch (type)
			{
				case ProtocolType.Tcp: return true;
				case ProtocolType.Udp: return true;
				default: return false;
			}
		}
	}
}
