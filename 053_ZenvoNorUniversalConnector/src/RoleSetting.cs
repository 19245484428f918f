/*
 * A data contract carrying one role assignment: the user, the role, the target resource (its kind
 * string, id, element type and whether child groups count), and a take-over flag. The constructor
 * fills every reference member, so a new instance has no null role, user or location.
 */
using System;
using System.Xml.Serialization ;

using System.Runtime.Serialization;
using ZenvoNor.DataAccess;
using ZenvoNor.Core;

using Model = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class RoleSetting
    {
        /// <summary>
        /// Defaults are an empty role and user object, an empty location, element type None and
        /// view type All; LocationId stays Guid.Empty and IsTakeOver stays false.
        /// </summary>
        public RoleSetting()
        {
            this.Role = new Model.Role();
            this.User = new Model.UserAccount();
            this.Location = String.Empty;
            this.LocationType = ElementType.None;
            this.LocationViewType = ViewType.All;
        }

        /// <summary>
        /// 対象ユーザーアカウント情報を取得または設定します。
        /// </summary>
        [DataMember()]
        public Model.UserAccount User { get; set;}

        /// <summary>
        /// 対象ロール情報を取得または設定します。
        /// </summary>
        [DataMember()]
        public Model.Role Role { get; set;}

        /// <summary>
        /// 対象資源種別を取得または設定します。
        /// </summary>
        [DataMember()]
        public String Location { get;  set; }

        /// <summary>
        /// 対象資源のIDを取得または設定します。
        /// </summary>
        [DataMember()]
        public Guid LocationId { get; set; }

        /// <summary>
        /// 責任リソース種別を取得または設定します。
        /// </summary>
        [DataMember()]
        public ElementType LocationType { get; set; }

        /// <summary>
        /// 対象資源がグループの場合、子グループも含まれるかを設定します。
        /// </summary>
        [DataMember()]
        public ViewType LocationViewType { get;  set; }

        /// <summary>
        /// 引き継ぎ権限フラグを取得または設定します。
        /// </summary>
        [DataMember()]
        public Boolean IsTakeOver { get; set; }
    }
}
