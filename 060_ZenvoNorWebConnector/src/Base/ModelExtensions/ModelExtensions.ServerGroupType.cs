/*
 * Gives the display name of a server group type; the sub type is consulted only for categories.
 */
using System;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    /// <summary>
    /// Web 窓口サービス向けに定義するサーバ群の種別を操作する拡張メソッドを定義します。
    /// </summary>
    public static partial class ModelExtensions
    {
        /// <summary>
        /// 定義された表示名を返します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けに定義されたサーバ群の種別。</param>
        /// <param name="subType">Web 窓口サービス向けに定義されたサーバ群のサブ種別。</param>
        /// <returns>定義されたサーバ群の表示名。</returns>
        internal static String ToName(this ServerGroupType type, ServerGroupSubType subType = ServerGroupSubType.None)
        {
			switch (type)
			{
				case ServerGroupType.Category:
					// Organization turns a category into "Tenant", while the default None and
					// every other sub type give "Category".
					if (subType == ServerGroupSubType.Organization) { return "Tenant"; }
					else { return "Category"; }
				case ServerGroupType.General: return "Group";
				case ServerGroupType.Unknown: return "Unknown group";
				// Types without a name of their own print the enum name plus " model", so a value
				// named X gives "X model".
				default: return String.Format("{0} model", type);
			}
        }
    }
}
