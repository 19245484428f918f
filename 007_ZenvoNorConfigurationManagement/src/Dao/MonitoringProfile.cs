/*
 * Stores monitoring profiles with their monitoring settings, and works out which profile applies
 * to a server group or a server definition. Writes cascade downward: Create, Update and Delete
 * pass each setting to the MonitoringSetting DAO, which handles that setting's thresholds in turn,
 * so one call touches profiles, settings and thresholds. Reads start from the profile stored under
 * the target's own identifier. When that profile is missing or marked TakeOverFlag, it is merged
 * with the profile found for a parent or running group. The keys in ExtParaKeys are the only
 * extended parameters a host can inherit from its group profile.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.MonitoringProfileTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao {
	public class MonitoringProfile : Element<ZenvoNor.Model.MonitoringProfile> {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="session"></param>
		internal MonitoringProfile(Transaction session) : base(session) {

			TableAdapter = session.GetAdapter<TBL_MonitoringProfileTableAdapter>();
			ExtendedParameterFlag = true;
		}

		/// <summary>
		/// 監視設定情報を作る。
		/// </summary>
		/// <param name="model"></param>
		public override void Create(ZenvoNor.Model.MonitoringProfile model) {

			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
			base.Create(model);

			// Settings are written after the profile row, and each setting gets model.Identifier
			// as its parent id before it is created.
			ModifyModel(delegate() {

				MonitoringSetting dao = Session.GetDao<MonitoringSetting>();
				foreach (ZenvoNor.Model.MonitoringSetting setting in model.MonitoringSettings) {

					setting.MonitoringProfileId = model.Identifier;
					dao.Create(setting);
				}
			});
		}

		/// <summary>
		/// 監視設定情報を更新する。
		/// </summary>
		/// <param name="model"></param>
		public override void Update(ZenvoNor.Model.MonitoringProfile model) {

			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			ModifyModel(delegate()
			{
				MonitoringSetting dao = Session.GetDao<MonitoringSetting>();
				// Stored settings are compared with model.MonitoringSettings by Identifier: a
				// match is updated, an unmatched model entry is created, and stored entries still
				// in the list at the end are deleted. For example, stored {A, B} and model {A, C}
				// give Update A, Create C, Delete B.
				List<ZenvoNor.Model.MonitoringSetting> list = new List<ZenvoNor.Model.MonitoringSetting>(dao.Enumerate(model));
				bool existFlag = false;
				
				foreach (ZenvoNor.Model.MonitoringSetting setting in model.MonitoringSettings)
				{
					existFlag = false;
					foreach (ZenvoNor.Model.MonitoringSetting item in list)
					{
						if (item.Identifier == setting.Identifier)
						{
							setting.MonitoringProfileId = model.Identifier;
							dao.Update(setting);
							// Removing the matched entry stops it from matching twice and leaves
							// only unmatched rows for the delete pass. The break that follows ends
							// the inner loop before it can resume over the changed list.
							list.Remove(item);
							existFlag = true;
							break;
						}
					}
					if (!existFlag)
					{
						setting.MonitoringProfileId = model.Identifier;
						dao.Create(setting);
					}
				}

				foreach (ZenvoNor.Model.MonitoringSetting item in list)
				{
					dao.Delete(item);
				}
			});
			// The profile row itself is updated only after its settings have been brought in line.
			base.Update(model);
		}

		/// <summary>
		/// 監視設定情報を削除する。
		/// </summary>
		/// <param name="model"></param>
		public override void Delete(ZenvoNor.Model.MonitoringProfile model) {

			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			// Settings are deleted before the profile, and each MonitoringSetting.Delete also
			// removes that setting's thresholds.
			ModifyModel(delegate() {

				MonitoringSetting dao = Session.GetDao<MonitoringSetting>();
				foreach (ZenvoNor.Model.MonitoringSetting setting in dao.Enumerate(model)) {

					dao.Delete(setting);
				}
			});
			base.Delete(model);
		}

		/// <summary>
		/// サーバグループの監視設定情報を取得する。
		/// </summary>
		/// <param name="group">サーバグループ</param>
		/// <returns>監視設定情報</returns>
		public ZenvoNor.Model.MonitoringProfile Read(ZenvoNor.Model.ServerGroup group) {

			return this.ReadModel<ZenvoNor.Model.MonitoringProfile>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), group, "group");

				// A group whose own profile exists and is not a takeover gets that profile back
				// unchanged, with no merge.
				ZenvoNor.Model.MonitoringProfile profile = ReadByTargetId(group.Identifier);
				if (IsValid(profile)) {
					return profile;
				}

				// A group with an empty ParentGroupId has no parent to search, so the lookup ends
				// with null here.
				if (group.ParentGroupId == Guid.Empty) {
					return null;
				}
				// The group's own takeover profile, or null, is merged with the profile found from
				// the parent group. The group's Identifier becomes the target of any copy that is
				// built.
				return MergeForGroup(profile, FindMonitoringProfile(group.ParentGroupId, false), group.Identifier);
			});
		}

		/// <summary>
		/// グループの監視設定情報を取得する。
		/// </summary>
		/// <param name="groupId">グループID</param>
		/// <param name="ignoreNoMonitor"></param>
		/// <returns>監視設定情報</returns>
		private ZenvoNor.Model.MonitoringProfile FindMonitoringProfile(Guid groupId, bool ignoreNoMonitor) {

			return this.GetType<ZenvoNor.Model.MonitoringProfile>(delegate() {

				// The adapter resolves a profile id for the group, with ignoreNoMonitor passed
				// through as given. Guid.Empty means nothing was found and yields null; otherwise
				// the full profile is read by that id.
				Guid profileId = ((TBL_MonitoringProfileTableAdapter)TableAdapter).FindMonitoringProfile(groupId, ignoreNoMonitor);
				if (profileId == Guid.Empty) {
					return null;
				}
				return Read(profileId);
			});
		}

		/// <summary>
		/// サーバ定義情報の監視設定情報を取得する。
		/// 検索対象の監視設定情報は 引数のサーバ定義情報のグループ（配下となる物理サーバを指定している場合は
		/// 該当物理サーバに実行割当されているリソースプール）から見て、
		/// すべて、または、親のリソースプール までとなる。
		/// </summary>
		/// <param name="def">サーバ定義情報</param>
		/// <returns>監視設定情報</returns>
		public ZenvoNor.Model.MonitoringProfile Read(ZenvoNor.Model.ServerDefinition def) {

			return this.ReadModel<ZenvoNor.Model.MonitoringProfile>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), def, "def");

				ZenvoNor.Model.MonitoringProfile profile = ReadByTargetId(def.Identifier);
				// A server with UsedFlag set is matched against its running group instead of its
				// owner group, so the running group's profile becomes the parent in the merge.
				Guid groupId = def.OwnerGroupId;
				if (def.UsedFlag) {
					groupId = def.RunningGroupId;
				}
				ZenvoNor.Model.MonitoringProfile parentProfile = FindMonitoringProfile(groupId, false);
				return MergeForHost(profile, parentProfile, def.Identifier);
			});
		}

		/// <summary>
		/// 監視設定情報が直接設定されているか否か評価する。
		/// </summary>
		/// <param name="profile"></param>
		/// <returns></returns>
		private bool IsValid(ZenvoNor.Model.MonitoringProfile profile) {
			// Only a profile that exists and is not flagged TakeOverFlag counts as set directly; a
			// null or takeover profile sends the caller on to the parent.
			if ((profile != null) && (!profile.TakeOverFlag)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// マージする。
		/// </summary>
		/// <param name="myProfile"></param>
		/// <param name="mergeProfile"></param>
		/// <param name="targetId"></param>
		/// <returns></returns>
		private ZenvoNor.Model.MonitoringProfile MergeForGroup(ZenvoNor.Model.MonitoringProfile myProfile, ZenvoNor.Model.MonitoringProfile mergeProfile, Guid targetId) {

			// A disabled own profile is returned unmerged, so disabling it at group level stops
			// the parent's settings from flowing in.
			if ((myProfile != null) && (!myProfile.Enabled)) {
				return myProfile;
			}

			if (myProfile == null) {
				if (mergeProfile == null) {
					return null;
				}

				// With no own profile, a takeover copy is built from the parent's header fields
				// and all of its extended parameters, and is pointed at targetId.
				myProfile = new ZenvoNor.Model.MonitoringProfile();
				myProfile.TakeOverFlag = true;
				myProfile.TargetId = targetId;
				myProfile.Enabled = mergeProfile.Enabled;
				myProfile.Name = mergeProfile.Name;
				myProfile.Description = mergeProfile.Description;
				myProfile.TenantId = mergeProfile.TenantId;
				myProfile.ResourcePoolType = mergeProfile.ResourcePoolType;
				foreach (KeyValuePair<string, string> pair in mergeProfile.ExtendedParameters) {
					myProfile.ExtendedParameters.Add(pair.Key, pair.Value);
				}
			}

			// Whenever a parent profile exists, its settings replace those of the own profile. For
			// example, a takeover profile holding {X} with a parent holding {Y, Z} comes back
			// holding {Y, Z}.
			if (mergeProfile != null) {
				myProfile.MonitoringSettings.Clear();
				foreach (ZenvoNor.Model.MonitoringSetting setting in mergeProfile.MonitoringSettings) {
					myProfile.MonitoringSettings.Add(setting);
				}
			}

			return myProfile;
		}

		/// <summary>
		/// マージする。
		/// </summary>
		/// <param name="myProfile"></param>
		/// <param name="mergeProfile"></param>
		/// <param name="targetId"></param>
		/// <returns></returns>
		private ZenvoNor.Model.MonitoringProfile MergeForHost(ZenvoNor.Model.MonitoringProfile myProfile, ZenvoNor.Model.MonitoringProfile mergeProfile, Guid targetId) {

			// Without a group profile, the host's own profile is returned as it is, which may be
			// null.
			if (mergeProfile == null) {
				return myProfile;
			}

			if (myProfile == null) {
				myProfile = new ZenvoNor.Model.MonitoringProfile();
				myProfile.TakeOverFlag = true;
				myProfile.TargetId = targetId;
				myProfile.Enabled = mergeProfile.Enabled;
				myProfile.Name = mergeProfile.Name;
				myProfile.Description = mergeProfile.Description;
				myProfile.TenantId = mergeProfile.TenantId;
				myProfile.ResourcePoolType = mergeProfile.ResourcePoolType;
				// A host profile built here copies the group's settings only when the group
				// profile is enabled; a disabled group gives an empty settings list with Enabled
				// false.
				if (mergeProfile.Enabled) {
					foreach (ZenvoNor.Model.MonitoringSetting setting in mergeProfile.MonitoringSettings) {
						myProfile.MonitoringSettings.Add(setting);
					}
				}
			}

			// An existing host profile keeps its own settings. Only these four extended keys are
			// filled in from the group, and only when the host lacks the key and the group has it,
			// so host values are never overwritten.
			foreach (string oneKey in ExtParaKeys) {
				if ((!myProfile.ExtendedParameters.ContainsKey(oneKey)) && (mergeProfile.ExtendedParameters.ContainsKey(oneKey))) {
					myProfile.ExtendedParameters.Add(oneKey, mergeProfile.ExtendedParameters[oneKey]);
				}
			}

			return myProfile;
		}

		private const string SysmonPerfManagerName = "SysmonPerfManagerName";
		private const string SysmonPerfPortNo = "SysmonPerfPortNo";
		private const string SysmonPerfAccountName = "SysmonPerfAccountName";
		private const string SysmonPerfAccountPassword = "SysmonPerfAccountPassword";
		/// <summary>
		/// Extended-parameter keys that MergeForHost copies from the group profile into a host
		/// profile.
		/// </summary>
		private List<string> ExtParaKeys = new List<string> { 
			SysmonPerfManagerName,
			SysmonPerfPortNo,
			SysmonPerfAccountName,
			SysmonPerfAccountPassword
		};

		/// <summary>
		/// 管理対象IDをキーに監視設定情報を取得する。
		/// </summary>
		/// <param name="targetId"></param>
		/// <returns></returns>
		public ZenvoNor.Model.MonitoringProfile ReadByTargetId(Guid targetId) {

			return ((TBL_MonitoringProfileTableAdapter)TableAdapter).ReadByTargetId(targetId);
		}

		public void DeleteByTargetId(Guid targetId)
		{
			ModifyModel(delegate()
			{
				// An empty target id returns at once, without querying the adapter.
				if (targetId == Guid.Empty)
				{
					return;
				}
				ZenvoNor.Model.MonitoringProfile profile = ((TBL_MonitoringProfileTableAdapter)TableAdapter).ReadByTargetId(targetId);
				// When no profile is stored for the target there is nothing to delete. Otherwise
				// Delete also removes the profile's settings and their thresholds.
				if (profile == null) { return; }
				Delete(profile);

			});
		}

		/// <summary>
		/// プロフィール名で検索してプロフィールを返す。
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Model.MonitoringProfile FindByName(string name)
		{
			return ReadModel<Model.MonitoringProfile>(delegate()
			{
				Utility.ThrowNullException(Utility.GetMethodName(), name, "name");

				return ((TBL_MonitoringProfileTableAdapter)TableAdapter).FindByName(name);
			});
		}
	}
}
