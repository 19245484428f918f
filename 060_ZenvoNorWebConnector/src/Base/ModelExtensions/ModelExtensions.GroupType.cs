/*
 * Maps a server group to its web group type: a Category group is a Tenant when its sub type is
 * Organization and a Category otherwise, and any other group type is a Group.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
	/// <summary>
    /// サーバグループに関する拡張メソッドを定義します。
	/// </summary>
	public static partial class ModelExtensions
	{
        internal static WebGroupType GetWebGroupType(this ServerGroup group)
        {
            if (group.Type == ServerGroupType.Category)
            {
                if (group.SubType == ServerGroupSubType.Organization) { return WebGroupType.Tenant; }
                return WebGroupType.Category;
            }
            return WebGroupType.Group;
        }
	}
}
