/*
 * Web operations to delete, read, list and create-or-update restriction groups, each tied to a
 * group path. Each one checks the restriction group name, logs its inputs, gets
 * IRestrictionGroupLogic from LogicFactory and passes it Group along with the name. The update
 * operation first looks the name up without a group, then updates or creates and sets 200 or 201.
 * It then reads the record back by Request.Group and the resolved name, so the response shows the
 * stored state.
 */
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20151201;
using ZenvoNor.WebConnector.Models.Responses.v20151201;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Base.Extensions;
using HttpBadRequestException = ZenvoNor.WebConnector.Base.HttpBadRequestException;

namespace ZenvoNor.WebConnector.Api.RestrictionGroups
{
	/// <summary>
	/// 再配置制御情報－削除
	/// </summary>
	[SupportedVersion(ApiVersion.v20151201, ApiVersion.v20160708)]
	class DeleteRestrictionGroup : WebOperationBase<object>
	{
		/// <summary>
		/// 再配置制御情報名
		/// </summary>
		public string RestrictionGroup { get; set; }

		/// <summary>
		/// 再配置制御が適用されるグループパス
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// DeleteRestrictionGroup
		/// </summary>
		/// <param name="restrictionGroup">再配置制御情報名</param>
		/// <param name="group">再配置制御が適用されるグループパス</param>
		public DeleteRestrictionGroup(string restrictionGroup, string group)
		{
			RestrictionGroup = restrictionGroup;
			Group = group;
		}
        
		internal override object InvokeImpl()
		{
			// Only the restriction group name is required. Group is logged and passed on even when
			// it is blank, and the logic layer decides what that means.
			if (RestrictionGroup.IsBlank())
			{
				throw new HttpBadRequestException("Missing restrictionGroup parameter.");
			}

			Logger.Info("RestrictionGroup = {0}", RestrictionGroup);
			Logger.Info("Group = {0}", Group);

			var restrictionGroupLogic = LogicFactory.Get<IRestrictionGroupLogic>();
			// The arguments go group first and name second, the reverse of the constructor order.
			restrictionGroupLogic.DeleteRestrictionGroup(Group,RestrictionGroup);

			// Returns 204 with a null result; this is reached only after DeleteRestrictionGroup
			// returns without throwing.
			HttpStatusCode = HttpStatusCode.NoContent;

			return null;
		}
	}

	/// <summary>
	/// 再配置制御情報－参照
	/// GetRestrictionGroup
	/// </summary>
	[SupportedVersion(ApiVersion.v20151201,ApiVersion.v20160708)]
	class GetRestrictionGroup : WebOperationBase<RestrictionGroup>
	{
		/// <summary>
		/// 再配置制御情報名
		/// </summary>
		public string RestrictionGroup { get; set; }

		/// <summary>
		/// 再配置制御が適用されるグループパス
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// GetRestrictionGroup
		/// </summary>
		/// <param name="restrictionGroup">再配置制御情報名</param>
		/// <param name="group">再配置制御が適用されるグループパス</param>
		public GetRestrictionGroup(string restrictionGroup, string group)
		{
			RestrictionGroup = restrictionGroup;
			Group = group;
		}

		internal override RestrictionGroup InvokeImpl()
		{
			if (RestrictionGroup.IsBlank())
			{
				throw new HttpBadRequestException("Missing restrictionGroup parameter.");
			}

			Logger.Info("RestrictionGroup = {0}", RestrictionGroup);
			Logger.Info("Group = {0}", Group);

			var restrictionGroupLogic = LogicFactory.Get<IRestrictionGroupLogic>();
			// Uses the same group-then-name argument order as the delete operation.
			return restrictionGroupLogic.GetRestrictionGroup(Group, RestrictionGroup);
		}
	}

	/// <summary>
	/// 再配置制御情報－一覧
	/// </summary>
	[SupportedVersion(ApiVersion.v20151201,ApiVersion.v20160708)]
	class EnumerateRestrictionGroup : WebOperationBase<RestrictionGroupList>
	{
		/// <summary>
		/// 再配置制御が適用されるグループパス
		/// </summary>
		public string Group { get; set; }

		/// <summary>
		/// EnumerateRestrictionGroup
		/// </summary>
		/// <param name="group">再配置制御が適用されるグループパス</param>
		public EnumerateRestrictionGroup(string group)
		{
			Group = group;
		}

		internal override RestrictionGroupList InvokeImpl()
		{
			// There is no parameter check here: a missing Group is passed straight to
			// EnumerateRestrictionGroupList.
			Logger.Info("Group = {0}", Group);

			var restrictionGroupLogic = LogicFactory.Get<IRestrictionGroupLogic>();
			return new RestrictionGroupList
			{
			    RestrictionGroups = restrictionGroupLogic.EnumerateRestrictionGroupList(Group)
			};
		}
	}

	/// <summary>
	/// 再配置制御情報－更新/登録
	/// </summary>
	[SupportedVersion(ApiVersion.v20151201,ApiVersion.v20160708)]
	class UpdateOrCreateRestrictionGroup : WebOperationBase<RestrictionGroup>
	{
		/// <summary>
		/// 再配置制御情報名
		/// </summary>
		public string RestrictionGroup { get; set; }

		/// <summary>
		/// 再配置制御情報
		/// </summary>
		public Models.Requests.v20151201.UpdateOrCreateRestrictionGroup Request { get; set; }
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="restrictionGroup">再配置制御情報名</param>
		/// <param name="req">更新情報</param>
		public UpdateOrCreateRestrictionGroup(string restrictionGroup, Models.Requests.v20151201.UpdateOrCreateRestrictionGroup req)
		{
			RestrictionGroup = restrictionGroup;
			Request = req;
		}

		internal override RestrictionGroup InvokeImpl()
		{
			if (RestrictionGroup.IsBlank())
			{
				throw new HttpBadRequestException("Missing restrictionGroup parameter.");
			}
			if (Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}
			// 再配置制御情報のバリデーションを行います
			RestrictionGroupValidator.Validate(Request);

			Logger.Info("RestrictionGroup = {0}", RestrictionGroup);
			Logger.Info("Group = {0}", Request.Group);
			Logger.Info("Name = {0}", Request.Name);
			
			if (Request.Hosts.IsEmpty())
			{
				Logger.Info("Hosts = <empty>");
			}
			else
			{
				Logger.Info("Hosts:");
				foreach (var host in Request.Hosts)
				{
					Logger.Info("  Host = {0}", host);
				}
			}

			var restrictionGroupLogic = LogicFactory.Get<IRestrictionGroupLogic>();
			// The lookup passes a null group, so whether the record exists is decided by name
			// alone and not by Request.Group.
			var restrictionGroup = restrictionGroupLogic.FindRestrictionGroup(null,RestrictionGroup);

			// The status and name are held in locals and the property is set once after the
			// branch, so HttpStatusCode is not touched if either logic call throws.
			string objectName;
			HttpStatusCode objectStatusCode;
			if (restrictionGroup != null)
			{
				Logger.Info("Update RestrictionGroup: {0}, group={1}", RestrictionGroup,Request.Group);
				restrictionGroupLogic.UpdateRestrictionGroup(restrictionGroup, Request);
				objectStatusCode = HttpStatusCode.OK;
				// The stored name of the record that was found is used for the read-back.
				objectName = restrictionGroup.Name;
			}
			else
			{
				Logger.Info("Create RestrictionGroup: {0}, group={1}", RestrictionGroup,Request.Group);
				restrictionGroupLogic.CreateRestrictionGroup(RestrictionGroup, Request);
				objectStatusCode = HttpStatusCode.Created;
				objectName = RestrictionGroup;
			}

			HttpStatusCode = objectStatusCode;

			// The read-back uses Request.Group, not the group the record was found under. For a
			// create, objectName is the name from the URL.
			return restrictionGroupLogic.GetRestrictionGroup(Request.Group, objectName);
		}
	}

}
