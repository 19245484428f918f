/*
 * Returns the IDs of the groups offered as targets when setting up a smart group, given a group
 * path. The path is split into a view target and a parent path, and the parent group is resolved
 * through two detail objects. The result is either every server group or all groups found
 * recursively under that parent.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using DfDao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// スマートグループ設定のターゲットグループ改造済みツリー用グループを取得するクラスです。
	/// </summary>
	class GetTargetGroup : OperationContract<IEnumerable<Guid>>
	{
		private const string groupPathParamKey = "groupPath";
		
		/// <summary>
		/// 操作を実行する権限を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.ViewGroup; }
		}

		/// <summary>
		/// 取得処理を実行するコンストラクタです。
		/// </summary>
		public GetTargetGroup(string groupPath)
		{
			this.ParameterList[groupPathParamKey] = groupPath;
		}

		/// <summary>
		/// スマートグループ設定のターゲットグループ改造済みツリー用グループを取得します。
		/// </summary>
		protected override IEnumerable<Guid> InvokeImpl()
		{
			List<Guid> result = null;

			//親のグループパス、グループ名でグループ情報を取得
			//【グループパス】
			//t_:全て
			//s_:静的グループ
			//d_:動的グループ
			//選択されているグループIDが所属しているグループ / 同ID
			string groupPath = (string)this.ParameterList[groupPathParamKey];

			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				//グループパス、グループの表示対象を取得
				ConditionUtility.TargetView viewTarget = ConditionUtility.TargetView.All;

				//※第2引数(out)で表示対象を保持:全て=0 / 静的=1 / 動的=2
				string parentGroupPath;
				SmartGroupUtility.SplitGroupPath(groupPath, out viewTarget, out parentGroupPath);

				//上位グループ情報取得
				SmartGroupdExtendedDetail targetGroup = new SmartGroupdExtendedDetail(tran, viewTarget, parentGroupPath);
				// The parent lookup uses the view type and parent path as resolved by targetGroup,
				// not the values split from groupPath directly.
				SmartGroupParentDetail parentGroup
					= new SmartGroupParentDetail(tran, targetGroup.ViewType, targetGroup.ParentGroupPath);


				// When the parent is a server group, the path's position is ignored and every
				// server group ID is listed, in DAO enumeration order.
				if (parentGroup.GroupType == GroupTypeForSmartGroup.ServerGroup)
				{
					//上位がサーバグループの場合、全サーバグループを対象とする。

					result = new List<Guid>();

					DfDao.ServerGroup dao = tran.GetDao<DfDao.ServerGroup>();
					foreach (ServerGroup sGroup in dao.Enumerate())
					{
						result.Add(sGroup.Identifier);
					}
				}
				else
				{
					result = new List<Guid>(parentGroup.GetAllRecursiveGroupId(tran));
				}
			}

			return result;
		}
	}
}
