/*
 * Exposes the server's remote operations for machine profiles, machine power control, placement
 * restrictions, home positions, virtual machine creation, import and export, host details, and
 * network, VLAN and firewall settings. Almost every public method builds a new operation object
 * from its arguments, calls its Invoke and hands the result back, so these methods keep no state
 * between calls. Creating or updating a machine profile takes two steps: the write operation's
 * Invoke result is passed to a GetNamedMachineProfileById lookup, and the caller gets that
 * lookup's result. Several endpoints share one operation and differ only in fixed arguments, such
 * as the power feature value, a boolean flag or a file-type filter. The ticket string from
 * GetTicketForFileTransfer is one of the values passed to the import and export methods.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using System.ServiceModel;
using ZenvoNor.OptimalPlacement;
using System.Text.RegularExpressions;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// ユニバーサルコネクターサーバクラス
	/// </summary>
	public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
	{

	#region Mathod

		#region  Namedmachineprofile

		/// <summary>
		/// マシンプロファイルの作成
		/// </summary>
		/// <param name="machineProfile">マシンプロファイル</param>
		/// <returns>生成したマシンプロファイル</returns>
		public MachineProfile CreateNamedMachineProfile(MachineProfile machineProfile)
		{
			// The create operation's Invoke result is used as the key for the lookup built on the
			// next line, so the caller gets the profile as it was stored, not the object it passed
			// in.
			CreateNamedMachineProfile createMachineProfile = new CreateNamedMachineProfile(machineProfile);
			// This is the same lookup type that GetNamedMachineProfileById builds, so create,
			// update and get return profiles through one read path.
			GetNamedMachineProfileById getMachineProfile = new GetNamedMachineProfileById(createMachineProfile.	Invoke());
			// The create operation's own return value is used only as the lookup key and never
			// reaches the caller.
			return getMachineProfile.Invoke();
		}

		/// <summary>
		/// マシンプロファイルの削除
		/// </summary>
		/// <param name="machineProfileIdList">マシンプロファイル識別子リスト</param>
		public void DeleteNamedMachineProfile(List<Guid> machineProfileIdList)
		{
			// The whole identifier list goes to one delete operation rather than one call per id,
			// and no value comes back to the caller.
			DeleteNamedMachineProfile deleteMachineProfile = new DeleteNamedMachineProfile(machineProfileIdList);
			deleteMachineProfile.Invoke();
		}

		/// <summary>
		/// マシンプロファイルの更新
		/// </summary>
		/// <param name="machineProfile">機能設定情報を含むマシンプロファイル</param>
		/// <returns>更新したマシンプロファイル</returns>
		public MachineProfile UpdateNamedMachineProfile(MachineProfile machineProfile)
		{
			// Uses the same two-step pattern as creation: the update's Invoke result becomes the
			// lookup key, so the returned profile reflects what was stored after the update.
			UpdateNamedMachineProfile updateMachineProfile = new UpdateNamedMachineProfile(machineProfile);
			// The caller gets the profile as it was read back, not the argument that was passed to
			// the update.
			GetNamedMachineProfileById getMachineProfile = new GetNamedMachineProfileById(updateMachineProfile.Invoke());
			// The lookup's result is returned unchanged.
			return getMachineProfile.Invoke();
		}

		/// <summary>
		/// 基準マシンプロファイルの照会
		/// </summary>
		/// <returns>機能設定情報を含まない基準マシンプロファイル一覧</returns>
		public IEnumerable<MachineProfileSetting> EnumerateReferenceMachineProfile()
		{
			// No arguments are passed, so no caller-side filter reaches the operation, unlike
			// EnumerateReferenceMachineProfileByTargetId, which passes a type and a target id.
			EnumerateReferenceMachineProfile refMachineProfile = new EnumerateReferenceMachineProfile();
			return refMachineProfile.Invoke();
		}

		/// <summary>
		/// マシンプロファイルの取得
		/// </summary>
		/// <param name="namedMachineProfileId">マシンプロファイル識別子</param>
		/// <returns>機能設定情報を含むマシンプロファイル</returns>
		public MachineProfile GetNamedMachineProfileById(Guid namedMachineProfileId)
		{
			// CreateNamedMachineProfile and UpdateNamedMachineProfile build this same lookup after
			// writing, so a change to its constructor affects all three endpoints.
			GetNamedMachineProfileById machineProfile = new GetNamedMachineProfileById(namedMachineProfileId);
			return machineProfile.Invoke();
		}

		/// <summary>
		/// 基準マシンプロファイルの照会(対象ハードウェアのIDより)
		/// </summary>
		/// <param name="type">システム区分</param>
		/// <param name="targetId">対象ハードウェアのID</param>
		/// <returns>基準のマシンプロファイルの一覧</returns>
		public IEnumerable<MachineProfileSetting> EnumerateReferenceMachineProfileByTargetId(ElementType type, Guid targetId)
		{
			// Both the element type and the hardware id are passed through unchanged, and the
			// operation decides how they narrow the reference list.
			EnumerateReferenceMachineProfileByTargetId refMachineProfile = new EnumerateReferenceMachineProfileByTargetId(type, targetId);
			return refMachineProfile.Invoke();
		}

		/// <summary>
		/// IPアドレス情報チェック
		/// </summary>
		/// <param name="machineIdentifier">機器ID</param>
		/// <returns>各DCにおける登録済みのIPアドレス情報</returns>
		public IEnumerable<IpAddressDefinition> EnumerateIPAddressInfoByMachineId(Guid machineIdentifier)
		{
			// The machine id is the only input, and the enumerable from the operation is returned
			// as it is, without further filtering in this method.
			EnumerateIPAddressDefinitionByMachineId api = new EnumerateIPAddressDefinitionByMachineId(machineIdentifier);
			return api.Invoke();
		}

		#endregion 

		#region Machineidentifier

		/// <summary>
		/// 機器のリブート
		/// </summary>
		/// <param name="machineIdentifierList">操作対象機器識別子リスト</param>
		/// <returns>ジョブ識別子</returns>
		[APIAttribute(Outline = "RebootMachine")]
		public String RebootMachine(Guid[] machineIdentifierList)
		{
			// All four power endpoints build PowerControlToMachine and differ only in the feature
			// value and the info dictionary. Here info is null, so this call matches
			// RebootMachineWithInfo when that method is given a null dictionary.
			PowerControlToMachine api = new PowerControlToMachine(TALTANORSupportFeatures.RebootMachine, machineIdentifierList, null);
			return api.Invoke();
		}

		/// <summary>
		/// 機器のリブート(追加情報付き)
		/// </summary>
		/// <param name="machineIdentifierList">操作対象機器識別子リスト</param>
		/// <param name="info">追加情報</param>
		/// <returns>ジョブ識別子</returns>
		[APIAttribute(Outline = "RebootMachine")]
		public String RebootMachineWithInfo(Guid[] machineIdentifierList, Dictionary<string, int> info)
		{
			// Uses the same operation and feature as RebootMachine, but forwards the caller's
			// dictionary instead of null. Both methods carry the same Outline value in
			// APIAttribute.
			PowerControlToMachine api = new PowerControlToMachine(TALTANORSupportFeatures.RebootMachine, machineIdentifierList, info);
			return api.Invoke();
		}


		/// <summary>
		/// 機器の中断
		/// </summary>
		/// <param name="machineIdentifierList">操作対象機器識別子リスト</param>
		/// <returns>ジョブ識別子</returns>
		[APIAttribute(Outline = "SuspendMachine")]
		public String SuspendMachine(Guid[] machineIdentifierList)
		{
			// Suspend has no WithInfo variant in this class, so the operation always gets a null
			// info dictionary from this endpoint.
			PowerControlToMachine api = new PowerControlToMachine(TALTANORSupportFeatures.SuspendMachine, machineIdentifierList, null);
			return api.Invoke();
		}

		/// <summary>
		/// 機器の起動
		/// </summary>
		/// <param name="machineIdentifierList">操作対象機器識別子リスト</param>
		/// <returns>ジョブ識別子</returns>
		[APIAttribute(Outline = "StartupMachine")]
		public String StartupMachine(Guid[] machineIdentifierList)
		{
			// Passes null info. StartupMachineWithInfo is the variant that forwards a caller
			// dictionary to the same feature.
			PowerControlToMachine api = new PowerControlToMachine(TALTANORSupportFeatures.StartupMachine, machineIdentifierList, null);
			return api.Invoke();
		}

		/// <summary>
		/// 機器の起動
		/// </summary>
		/// <param name="machineIdentifierList">操作対象機器識別子リスト</param>
        /// <param name="info">追加情報</param>
		/// <returns>ジョブ識別子</returns>
        [APIAttribute(Outline = "StartupMachine")]
        public String StartupMachineWithInfo(Guid[] machineIdentifierList, Dictionary<string, int> info)
        {
            // Matches StartupMachine in every argument except info, which comes from the caller.
            // Both methods share the StartupMachine Outline.
            PowerControlToMachine api = new PowerControlToMachine(TALTANORSupportFeatures.StartupMachine, machineIdentifierList, info);
            return api.Invoke();
        }

		/// <summary>
		/// 機器のシャットダウン
		/// </summary>
		/// <param name="machineIdentifierList">操作対象機器識別子リスト</param>
		/// <returns>ジョブ識別子</returns>
		[APIAttribute(Outline = "ShutdownMachine")]
		public String ShutdownMachine(Guid[] machineIdentifierList)
		{
			// Shutdown has no WithInfo variant here, so info is always null when the operation is
			// built from this endpoint.
			PowerControlToMachine api = new PowerControlToMachine(TALTANORSupportFeatures.ShutdownMachine, machineIdentifierList, null);
			// The job identifier string from the operation goes back to the caller unchanged.
			return api.Invoke();
		}

		#endregion 

		#region Restriction group

		/// <summary>
		/// レガシー制約から制約リストを返却
		/// </summary>
		/// <param name="groupId">グループ識別子</param>
		/// <returns>制約項目一覧</returns>
		public IEnumerable<PlacementRestrictionDetail> EnumerateLegacyRestriction(Guid groupId) 
		{
			// The group id is the only input, and the list of restriction details comes straight
			// from the operation.
			EnumerateLegacyRestriction api = new EnumerateLegacyRestriction(groupId);
			return api.Invoke();
		}

		/// <summary>
		/// 配置制約事前チェック
		/// </summary>
		/// <param name="groupId">グループ識別子</param>
		/// <returns>必須制約のエラー情報</returns>
		public Dictionary<PlacementRestriction, RestrictionErrorType> VerifyPlacementRestriction(Guid groupId)
		{
			// The result maps each restriction to an error type, and the operation builds it from
			// the group id alone.
			VerifyPlacementRestriction api = new VerifyPlacementRestriction(groupId);
			return api.Invoke();
		}

		/// <summary>
		/// 制約条件グループの一覧取得
		/// </summary>
		/// <param name="parentId">親要素識別子</param>
		/// <param name="type">親要素の区分</param>
		/// <returns>制約条件グループの一覧</returns>
		public IEnumerable<RestrictionGroup> EnumerateRestrictionGroup(Guid parentId, RestrictionGroupType type) 
		{
			// The type argument tells the operation what kind of element parentId refers to. Both
			// values are forwarded as they are.
			EnumerateRestrictionGroup api = new EnumerateRestrictionGroup(parentId, type);
			return api.Invoke();
		}

		/// <summary>
		/// 制約条件グループの検索
		/// </summary>
		/// <param name="restGroupId">表示対象の制約グループ識別子</param>
		/// <returns>指定した制約条件グループ</returns>
		public RestrictionGroup GetRestrictionGroupById(Guid restGroupId)
		{
			// Looks up a single restriction group by its own id, not by a parent id as
			// EnumerateRestrictionGroup does.
			GetRestrictionGroupById api = new GetRestrictionGroupById(restGroupId);
			return api.Invoke();
		}

		/// <summary>
		/// 制約条件グループ指定した筐体の一覧取得
		/// </summary>
		/// <param name="groupId">グループ識別子</param>
		/// <returns>グループに属するサーバの一覧</returns>
		public IEnumerable<ServerDefinition> EnumerateServerDefinitionByRestrictionGroup(Guid groupId)
		{
			// The server definitions come from the operation for the given group id, with no
			// filtering in this method.
			EnumerateServerDefinitionByRestrictionGroup api = new EnumerateServerDefinitionByRestrictionGroup(groupId);
			return api.Invoke();
		}

		/// <summary>
		/// 制約条件グループの設定
		/// </summary>
		/// <param name="id">グループ識別子</param>
		/// <param name="parentId">親要素識別子</param>
		/// <param name="name">制約条件グループの名前(未入力の場合は自動命)</param>
		/// <param name="members">管理対象一覧</param>
		/// <returns>成功した場合はnull</returns>
		public object SetRestrictionGroup(Guid id, Guid parentId, string name, Guid[] members)
		{
			// All four arguments are forwarded untouched, including a null or empty name and an
			// empty members array. Handling of an unnamed group is left to the operation.
			SetRestrictionGroup api = new SetRestrictionGroup(id, parentId, name, members);
			return api.Invoke();
		}

		/// <summary>
		/// 制約条件グループの削除
		/// </summary>
		/// <param name="id">グループ識別子</param>
		/// <returns>正常終了の場合はnull</returns>
		public object DeleteRestrictionGroup(Guid id)
		{
			// Only the group id is passed, and the object from Invoke is returned as it is.
			DeleteRestrictionGroup api = new DeleteRestrictionGroup(id);
			return api.Invoke();
		}

		/// <summary>
		/// 配下グループが存在するかどうかの判定
		/// </summary>
		/// <param name="groupId">グループ識別子</param>
		/// <param name="restrictionGroups">パラメータ一覧</param>
		/// <returns>配下グループの存在判定</returns>
		public Dictionary<Guid, RestrictionType> SelectRestrictionGroupWithVMRelation(Guid groupId, RestrictionGroup[] restrictionGroups)
		{
			// The group id and the caller's array of groups both go to the operation. The result
			// maps Guid keys to RestrictionType values.
			SelectRestrictionGroupWithVMRelation api = new SelectRestrictionGroupWithVMRelation(groupId, restrictionGroups);
			return api.Invoke();
		}

		#endregion 

		#region Placement restriction
		/// <summary>
		/// 仮想マシンの配置制約設定
		/// </summary>
		/// <param name="restriction">作成、編集する配置制約情報</param>
		/// <returns>正常に終った場合はnull</returns>
		public object SetPlacementRestriction(PlacementRestriction restriction)
		{
			// The whole restriction object is handed over, and this method does not decide whether
			// it is created or edited.
			SetPlacementRestriction api = new SetPlacementRestriction(restriction);
			return api.Invoke();
		}

		/// <summary>
		/// 仮想マシンの配置制約消去
		/// </summary>
		/// <param name="restrictionIds">削除するその識別子一覧</param>
		/// <returns>正常に終った場合はnull</returns>
		public object DeletePlacementRestriction(Guid[] restrictionIds)
		{
			// Every id in the array goes to a single delete operation.
			DeletePlacementRestriction api = new DeletePlacementRestriction(restrictionIds);
			return api.Invoke();
		}

		/// <summary>
		/// 仮想マシンの配置制約消去
		/// </summary>
		/// <param name="groupId">制約条件グループ識別子</param>
		/// <param name="targetId">配置制約対象識別子</param>
		/// <returns>正常に終った場合はnull</returns>
		public object DeletePlacementRestrictionByGroupId(Guid groupId, Guid targetId)
		{
			// Unlike DeletePlacementRestriction, this selects what to remove by a group id and a
			// target id rather than by restriction ids.
			DeletePlacementRestrictionByGroupId api = new DeletePlacementRestrictionByGroupId(groupId, targetId);
			return api.Invoke();
		}

		#endregion 

		#region Home position

		/// <summary>
		/// ホームポジションの設定
		/// </summary>
		/// <param name="groupId">制約条件グループ</param>
		/// <param name="sourceId">配置元識別子</param>
		/// <param name="targetId">設定対象識別子(サーバまたはプール)</param>
		/// <param name="keyword">設定キー</param>
		/// <returns>正常に終った場合はnull</returns>
		public object SetHomePosition(Guid groupId, Guid sourceId, Guid targetId, string keyword)
		{
			// The keyword has the same role as the keyword parameter of ShowHomePosition,
			// DeleteHomePosition and ApplyHomePosition, so a setting made here is addressed later
			// by the same group id and keyword.
			SetHomePosition api = new SetHomePosition(groupId, sourceId, targetId, keyword);
			return api.Invoke();
		}

		/// <summary>
		/// ホームポジションの表示
		/// </summary>
		/// <param name="groupId">制約条件グループ</param>
		/// <param name="keyword">設定キー</param>
		/// <returns>ホームポジションのキーワード一覧</returns>
		public Dictionary<ServerDefinition, ServerDefinition> ShowHomePosition(Guid groupId, string keyword)
		{
			// Returns server definitions mapped to server definitions for the given group and
			// keyword, exactly as the operation produced them.
			ShowHomePosition api = new ShowHomePosition(groupId, keyword);
			return api.Invoke();
		}

		/// <summary>
		/// ホームポジションのキーワード照会
		/// </summary>
		/// <param name="groupId">制約条件グループ</param>
		/// <returns>ホームポジションのキーワード一覧</returns>
		public string[] ShowHomePositionKeys(Guid groupId)
		{
			// Returns only the keyword strings for the group, which are the values the other
			// home-position methods take as their keyword argument.
			ShowHomePositionKeys api = new ShowHomePositionKeys(groupId);
			return api.Invoke();
		}

		/// <summary>
		/// ホームポジション設定の消去
		/// </summary>
		/// <param name="groupId">制約条件グループ</param>
		/// <param name="hostId">筐体識別子</param>
		/// <param name="keyword">設定キー</param>
		/// <returns>正常に終った場合はnull</returns>
		public object DeleteHomePosition(Guid groupId, Guid hostId, string keyword)
		{
			// Takes a host id here, where SetHomePosition takes a source id and a target id.
			DeleteHomePosition api = new DeleteHomePosition(groupId, hostId, keyword);
			return api.Invoke();
		}

		/// <summary>
		/// ホームポジションの適用
		/// </summary>
		/// <param name="groupId">制約条件グループ</param>
		/// <param name="targetId">プールまたはサーバのID</param>
		/// <param name="keyword">設定キー</param>
		/// <returns>起動したジョブのID</returns>
		[APIAttribute(Outline = "ApplyHomePosition")]
		public string ApplyHomePosition(Guid groupId, Guid targetId, string keyword)
		{
			// This is the only home-position method with APIAttribute, and the string it returns
			// is the id of a started job rather than a setting or list.
			ApplyHomePosition api = new ApplyHomePosition(groupId, targetId, keyword);
			return api.Invoke();
		}

		#endregion

		#region Actualgroup
		/// <summary>
		/// スマートグループのパスから機器ID一覧を取得
		/// </summary>
		/// <param name="groupPath">グループのパス</param>
		/// <param name="smartGroupPath">スマートグループのパス</param>
		/// <returns>機器ID一覧</returns>
		public IEnumerable<Guid> EnumerateMachineIdBySmartGroupPath(string groupPath, string smartGroupPath)
		{
			// Both paths are forwarded as raw strings, and no parsing or validation happens here.
			EnumerateMachineIdBySmartGroupPath api = new EnumerateMachineIdBySmartGroupPath(groupPath, smartGroupPath);
			return api.Invoke();
		}

		/// <summary>
		/// マシンプロファイル一覧を返却（予定値付き）
		/// </summary>
		/// <param name="groupId">グループ識別子</param>
		/// <param name="resourcePooolId">リソースプール識別子</param>
		/// <returns>予想されるマシンプロファイル</returns>
		public IEnumerable<MachineProfile> EnumerateNamedMachineProfileWithEstimated(Guid groupId, Guid resourcePooolId)
		{
			// The pool id is forwarded under its parameter name as spelled, with the group id
			// first.
			EnumerateNamedMachineProfileWithEstimated enumNamedMachineProfile = new EnumerateNamedMachineProfileWithEstimated(groupId, resourcePooolId);
			return enumNamedMachineProfile.Invoke();

		}
		#endregion 

		#region Serverdefinition list

		/// <summary>
		/// 筐体一覧を返却します(マネージャー監視用のIPアドレスも取得する)
		/// </summary>
		/// <param name="groupIdList">グループ識別子</param>
		/// <returns>詳細情報</returns>
		public Dictionary<ServerDefinition, MachineDetail> EnumerateHostDetailAndMonitoringIp(List<Guid> groupIdList)
		{
			// Both host-detail endpoints use EnumerateHostDetail. The true flag here is the only
			// difference from EnumerateHostDetailByGroupId, which passes false, and according to
			// the summary it adds monitoring IP addresses.
			EnumerateHostDetail api = new EnumerateHostDetail(groupIdList, true);
			return api.Invoke();
		}

		/// <summary>
		/// グループ識別子に所属する筐体一覧を返却
		/// </summary>
		/// <param name="groupIdentifier">グループ識別子</param>
		/// <returns>筐体一覧</returns>
		public Dictionary<ServerDefinition, MachineDetail> EnumerateHostDetailByGroupId(Guid groupIdentifier)
		{
			// Wraps the single group id in a one-element list so that the list-based operation can
			// serve this endpoint, with the flag set to false.
			EnumerateHostDetail api = new EnumerateHostDetail(new List<Guid> { groupIdentifier }, false);
			return api.Invoke();
		}

		#endregion

        #region Parts List
        /// <summary>
        /// 機器識別子リストに対するパーツリストを取得する
        /// </summary>
        /// <param name="machineIds">マシンIDのリスト </param>
        /// <returns>マシンIDに対するパーツリスト</returns>
        public Dictionary<Guid, List<Parts>> EnumeratePartsByMachineIds(List<Guid> machineIds)
        {
            // The result is keyed by machine id, with a list of parts for each key.
            EnumeratePartsByMachineIds api = new EnumeratePartsByMachineIds(machineIds);
            return api.Invoke();
        }

        /// <summary>
        /// デバイススロット情報取得(vBlade用)
        /// </summary>
        /// <param name="machineId">マシンID</param>
        /// <returns>デバイススロット情報一覧</returns>
        public List<DeviceSlotInformation> EnumerateDeviceSlots(Guid machineId)
        {
            // Works on a single machine id and returns a concrete List, not an IEnumerable.
            EnumerateDeviceSlots api = new EnumerateDeviceSlots(machineId);
            return api.Invoke();
        }
        #endregion

        /// <summary>
		/// 仮想マシンの作成(作成数指定)
		/// </summary>
		/// <param name="vmName">仮想マシンの名前</param>
		/// <param name="serverGroupIdentifier">サーバグループの識別子</param>
		/// <param name="machineVmsIdentifier">VMS機器の識別子</param>
		/// <param name="vmfsIdentifier">vmfsのデータストア識別子</param>
		/// <param name="count">作成数量</param>
		/// <returns>ジョブ識別子</returns>
		[APIAttribute(Outline = "CreateMachineToGroup")]
		public String CreateVirtualMachineWithCount(string vmName, Guid serverGroupIdentifier, Guid machineVmsIdentifier, Guid vmfsIdentifier, int count)
		{
			// The count is forwarded without a range check here, so zero or negative values reach
			// the operation as they are.
			CreateVirtualMachineWithCount api = new CreateVirtualMachineWithCount(vmName, serverGroupIdentifier, machineVmsIdentifier, vmfsIdentifier, count);
			return api.Invoke();
		}

		/// <summary>
		/// 空の仮想マシンを作成してグループに登録
		/// </summary>
		/// <param name="vm">マシン</param>
		/// <param name="serverGroupId">VMグループ</param>
		/// <param name="machineVmsId">VMサーバ</param>
		/// <param name="vmfsId">データストア</param>
		/// <param name="serverDefinitionIds">サーバ</param>
		/// <param name="resourcePoolId">リソースプール</param>
		/// <param name="osNameCode">OS種別選択値</param>
		/// <param name="imageFiles">OVFファイル</param>
		/// <returns>ジョブID</returns>
		[APIAttribute(Outline = "CreateMachineToGroup")]
		public String CreateEmptyMachineToGroup(Machine vm, Guid serverGroupId, Guid machineVmsId, Guid vmfsId, Guid[] serverDefinitionIds, Guid resourcePoolId, int osNameCode, DatastoreFile[] imageFiles)
		{
			// All eight arguments are forwarded in the order received, including the server id
			// array and the image file array.
			CreateEmptyMachineToGroup api = new CreateEmptyMachineToGroup(vm, serverGroupId, machineVmsId, vmfsId, serverDefinitionIds, resourcePoolId, osNameCode, imageFiles);
			return api.Invoke();
		}
		
		/// <summary>
		/// 仮想マシンを作成(概要ダイアログ用)
		/// </summary>
		/// <param name="vm">概要ダイアログ設定値</param>
		/// <param name="vmsId">VMシステムID</param>
		/// <param name="profile">マシンプロファイル</param>
		/// <param name="osCode">OS選択値</param>
		/// <returns>ジョブID</returns>
		[APIAttribute(Outline = "CreateMachineToGroup")]
		public String CreateEmptyVirtualMachine(Machine vm, Guid vmsId, MachineProfile profile ,int osCode)
		{
			// The profile and the OS code go to the operation together with the VM and its VMS id.
			// This method has the same Outline as the other create endpoints.
			CreateEmptyVirtualMachine api = new CreateEmptyVirtualMachine(vm, vmsId, profile, osCode);
			return api.Invoke();
		}

		#region Hardware parts status

		/// <summary>
		/// ハードウェアプロファイルの取得処理
		/// </summary>
		/// <param name="machineId">マシンID</param>
		public void ReadHardwarePartsStatus(Guid machineId)
		{
			// The machine id is the only input, and no value is returned to the caller.
			ReadHardwarePartsStatus api = new ReadHardwarePartsStatus(machineId);
			api.Invoke();
		}

		#endregion

		#region CPUインフォメーション
		/// <summary>
		/// CPUインフォメーションを返却
		/// </summary>
		/// <param name="machineIds">指定したマシンのCPUインフォメーション</param>
		/// <returns>CPUインフォメーション</returns>
		public Dictionary<Guid, MachineProcessor> GetMachinesSocketInfo(Guid[] machineIds)
		{
			// Returns processor information keyed by machine id for the ids passed in.
			GetMachinesSocketInfo api = new GetMachinesSocketInfo(machineIds);
			return api.Invoke();
		}
		#endregion 

		/// <summary>
		/// 仮想マシンファイル一覧を取得
		/// </summary>
		/// <param name="machineId">機器のID</param>
		/// <returns>仮想マシンファイル一覧</returns>
		public VirtualMachineFormat[] GetVirtualMachineFormatByMachineId(Guid machineId)
		{
			// Calls the one-argument constructor, so no file-type filter is applied, unlike
			// GetVirtualMachineFormatForAllocateByMachineId.
			GetVirtualMachineFormatByMachineId api = new GetVirtualMachineFormatByMachineId(machineId);
			return api.Invoke();
		}

		/// <summary>
		/// サーバ払い出し対象となる仮想マシンファイル一覧を取得
		/// </summary>
		/// <param name="machineId">機器のID</param>
		/// <returns>仮想マシンファイル一覧</returns>
		public VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByMachineId(Guid machineId)
		{
			// Allocation lists are limited to the Ova and Ovf types. This array is the only
			// difference from GetVirtualMachineFormatByMachineId.
			FileExtensionType[] types = new FileExtensionType[] { FileExtensionType.Ova, FileExtensionType.Ovf };
			// The two-argument constructor carries the type filter into the same operation that
			// the unfiltered endpoint uses.
			GetVirtualMachineFormatByMachineId api = new GetVirtualMachineFormatByMachineId(machineId, types);
			return api.Invoke();
		}

		/// <summary>
		/// idに対応する仮想マシンファイルを取得
		/// </summary>
		/// <param name="type">ファイルタイプ</param>
		/// <returns>仮想マシンファイル</returns>
		public VirtualMachineFormat GetVirtualMachineFormatByType(FileExtensionType type)
		{
			// Looks up a single format by file type alone, without a machine id.
			GetVirtualMachineFormatByType api = new GetVirtualMachineFormatByType(type);
			return api.Invoke();
		}

		/// <summary>
		/// グループのリソースプール設定を元に、仮想マシンファイル一覧を取得
		/// </summary>
		/// <param name="serverGroup">グループ設定情報</param>
		/// <param name="resourcePoolId">リソースプールID</param>
		/// <returns>仮想マシンファイル一覧</returns>
		public VirtualMachineFormat[] GetVirtualMachineFormatByGroup(ServerGroup serverGroup, Guid resourcePoolId)
		{
			// The declared type names its full namespace, and it is the same class as the
			// unqualified constructor on the right.
			ZenvoNor.UniversalConnector.GetVirtualMachineFormatByGroup api = new GetVirtualMachineFormatByGroup(serverGroup, resourcePoolId);
			return api.Invoke();
		}

		/// <summary>
		/// 払い出し対象となる初期化OVA/OVFファイルの一覧を取得
		/// </summary>
		/// <param name="serverGroup">グループ設定情報</param>
		/// <param name="resourcePoolId">リソースプールID</param>
		/// <returns>仮想マシンファイル一覧</returns>
		public VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByGroup(ServerGroup serverGroup, Guid resourcePoolId)
		{
			// Uses the same Ova and Ovf filter as the machine-id allocation variant, so the two
			// allocation endpoints list the same file types.
			FileExtensionType[] types = new FileExtensionType[] { FileExtensionType.Ova, FileExtensionType.Ovf };
			// The three-argument constructor adds the type filter. The two-argument form in
			// GetVirtualMachineFormatByGroup leaves the list unfiltered.
			ZenvoNor.UniversalConnector.GetVirtualMachineFormatByGroup api = new GetVirtualMachineFormatByGroup(serverGroup, resourcePoolId, types);
			return api.Invoke();
		}

		/// <summary>
		/// ファイル情報からマシンプロファイル情報を生成する
		/// </summary>
		/// <param name="fileContents">ファイルパスの入ったFileContents配列</param>
		/// <param name="type">拡張子</param>
		/// <returns>マシンプロファイル</returns>
		public MachineProfile ConvertToMachineProfileFromFile(FileContents[] fileContents, FileExtensionType type)
		{
			// The file contents and the extension type are forwarded together, and the operation
			// builds the profile from them.
			ConvertToMachineProfileFromFile api = new ConvertToMachineProfileFromFile(fileContents, type);
			return api.Invoke();
		}

		/// <summary>
		/// ファイル転送時における、SOAPのタイムアウト回避対応ため、実ファイルのダウンロード・アップロード処理を開始する前に必ずコールするメソッドを追加します。
		/// CXFの設定値で、5;000ミリ秒が設定されているが、実ファイルの転送に時間かかって、SOAPのタイムアウトが発生する。
		/// </summary>
		/// <returns>処理チケットID</returns>
		public string GetTicketForFileTransfer()
		{
			// The string returned here is the value that the import and export methods receive as
			// their upload or download ticket parameter.
			GetTicketForFileTransfer api = new GetTicketForFileTransfer();
			return api.Invoke();
		}
		#region VmwareOvf

		#region "Export/Import"
		/// <summary>
		/// 仮想マシンのインポート
		/// </summary>
		/// <param name="vm">仮想マシン情報</param>
		/// <param name="vmServerMachineId">登録先VMサーバ識別子</param>
		/// <param name="dirContents">アップロードする仮想マシンファイルが格納されているディレクトリ</param>
		/// <param name="fileContents">アップロードファイルが格納個されているファイルリスト</param>
		/// <param name="type">ファイル形式</param>
		/// <param name="machineProfile">機能名-機能情報のディクショナリ</param>
		/// <param name="fileUploadTicket">ファイルアップロード前に取得したWCFのTicket情報</param>
		[APIAttribute(Outline = "ImportMachine")]
		public String ImportVirtualMachine(Machine vm, Guid vmServerMachineId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, MachineProfile machineProfile, string fileUploadTicket)
		{
			// All seven arguments are forwarded, including the ticket obtained before the upload,
			// and the job id from Invoke is returned.
			ImportVirtualMachine api = new ImportVirtualMachine(vm, vmServerMachineId, dirContents, fileContents, type, machineProfile, fileUploadTicket);
			return api.Invoke();
		}

		/// <summary>
		/// 仮想マシンのエクスポート
		/// </summary>
		/// <param name="machineId">マシンID</param>
		/// <param name="type">形式</param>
		/// <param name="folderFullPath">格納フォルダのフルパス</param>
		/// <param name="fileDownloadTicket">ファイルをダウンロードする前に取得したWCFのTicket情報</param>
		/// <returns>ジョブID</returns>
		[APIAttribute(Outline = "ExportMachine")]
		public String ExportVirtualMachine(Guid machineId, FileExtensionType type, string folderFullPath, string fileDownloadTicket)
		{
			// The download ticket goes last, after the folder path where the exported files are
			// placed.
			ExportVirtualMachine api = new ExportVirtualMachine(machineId, type, folderFullPath, fileDownloadTicket);
			return api.Invoke();
		}
		#endregion

		/// <summary>
		/// インポートとグループ設定を並列実行する
		/// </summary>
		/// <param name="vm">仮想マシン情報</param>
		/// <param name="serverGroupId">設定先のサーバグループの文字列表現</param>
		/// <param name="vmServerMachineId">登録先VMサーバ識別子</param>
		/// <param name="datastoreId">配置先のデータストア識別子</param>
		/// <param name="serverDefinitionIds">リソースを設定する対象の筐体の文字列表現</param>
		/// <param name="resourcePoolId">リソースプール識別子</param>
		/// <param name="dirContents">アップロードする仮想マシンファイルが格納されているディレクトリ</param>
		/// <param name="fileContents">アップロードファイルが格納されているファイルリスト</param>
		/// <param name="type">ファイル形式</param>
		/// <param name="fileUploadTicket">ファイルアップロード前に取得したWCFのTicket情報</param>
		[APIAttribute(Outline = "CreateMachineToGroup")]
		public String ImportVirtualMachineToGroup(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionIds, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, string fileUploadTicket)
		{
			// Takes the same argument list as ImportAndAssignVirtualMachine but builds a different
			// operation. This one carries the CreateMachineToGroup Outline, while that method has
			// no APIAttribute.
			ImportVirtualMachineToGroup api = new ImportVirtualMachineToGroup(vm, serverGroupId, vmServerMachineId, datastoreId, serverDefinitionIds, resourcePoolId, dirContents, fileContents, type, fileUploadTicket);
			return api.Invoke();
		}

		/// <summary>
		/// インポートした仮想マシン　単位でグループ設定を行う
		/// </summary>
		/// <param name="vm">仮想マシン情報</param>
		/// <param name="serverGroupId">設定先のサーバグループの文字列表現</param>
		/// <param name="vmServerMachineId">登録先VMサーバ識別子</param>
		/// <param name="datastoreId">配置先のデータストア識別子</param>
		/// <param name="serverDefinitionIds">リソースを設定する対象の筐体の文字列表現</param>
		/// <param name="resourcePoolId">リソースプール識別子</param>
		/// <param name="dirContents">アップロードする仮想マシンファイルが格納されているディレクトリ</param>
		/// <param name="fileContents">アップロードファイルが格納されているファイルリスト</param>
		/// <param name="type">ファイル形式</param>
		/// <param name="fileUploadTicket">ファイルアップロード前に取得したWCFのTicket情報</param>
		public String ImportAndAssignVirtualMachine(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionIds, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, string fileUploadTicket)
		{
			// All ten arguments are forwarded in the same order as ImportVirtualMachineToGroup.
			ImportAndAssignVirtualMachine api = new ImportAndAssignVirtualMachine(vm, serverGroupId, vmServerMachineId, datastoreId, serverDefinitionIds, resourcePoolId, dirContents, fileContents, type, fileUploadTicket);
			return api.Invoke();
		}
		#endregion VmwareOvf

		/// <summary>
		/// 機器種別からテンプレートを取得
		/// </summary>
		/// <param name="hostId">機器ID</param>
		/// <param name="modelId">機器種別ID</param>
		/// <returns>カスタムプロファイル</returns>
		public CustomProfile GetHostProfileByModel(Guid hostId, Guid modelId)
		{
			// Both the host id and the model id are passed, and a CustomProfile comes back.
			GetHostProfileByModel api = new GetHostProfileByModel(hostId, modelId);
			return api.Invoke();
		}

		#region HostOsCustomSetting

		/// <summary>
		/// 機器に対応するOSファイアウォール設定の照会
		/// </summary>
		/// <param name="machineId">機器ID</param>
		/// <returns>OS機能設定情報</returns>
		public OsServiceSetting[] EnumerateOsServiceSettingByMachineId(Guid machineId)
		{
			// Returns an array of service settings for the machine, exactly as the operation
			// produced it.
			EnumerateOsServiceSettingByMachineId api = new EnumerateOsServiceSettingByMachineId(machineId);
			return api.Invoke();
		}

		/// <summary>
		/// OS機能設定の設定
		/// </summary>
		/// <param name="setting">OS機能設定</param>
		public void UpdateOsServiceSetting(OsServiceSetting setting)
		{
			// The setting object is the only input, and no value is returned.
			UpdateOsServiceSetting api = new UpdateOsServiceSetting(setting);
			api.Invoke();
		}
		#endregion HostOsCustomSetting

		/// <summary>
		/// 該当IDの機器に対して機種変更の依頼を送信
		/// </summary>
		/// <param name="oldId">変換元の機器ID</param>
		/// <param name="newId">変換先の機器ID</param>
		/// <returns>ジョブID(依頼できない場合は空文字と理由)</returns>
		public string UpdateServerManager(Guid oldId, Guid newId)
		{
			// The old and new ids are forwarded in that order, and the string from Invoke is
			// returned unchanged.
			UpdateServerManager api = new UpdateServerManager(oldId, newId);
			return api.Invoke();
		}

		#region "Actual target update"

		/// <summary>
		/// 機器の通知関連情報の更新
		/// </summary>
		/// <param name="machine">マシン情報</param>
		/// <param name="isUuid">UUIDを更新するかどうか</param>
		/// <param name="oldValue">変更前値</param>
		/// <param name="newValue">変更値</param>
		public string UpdateMachineNotifySubSystem(Machine machine, bool isUuid, string oldValue, string newValue)
		{
			// The isUuid flag is forwarded with the old and new values, and this method does not
			// interpret it.
			UpdateMachineNotifySubSystem api = new UpdateMachineNotifySubSystem(machine, isUuid, oldValue, newValue);
			return api.Invoke();
		}

        /// <summary>
        /// 機器の停止状態を確認する。（マイレビューアー用）
        /// </summary>
        /// <param name="modes">Power状態</param>
        /// <returns>判定結果</returns>
        public CheckMachineStatusResult CheckMachineStatus(string modes)
        {
            // The modes string is passed as is, with no parsing in this method.
            CheckMachineStatus api = new CheckMachineStatus(modes);
            return api.Invoke();
        }

        /// <summary>
        /// メンテナンス状態を設定
        /// </summary>
        /// <param name="spec">プロビジョニングオーナー情報</param>
        /// <returns>ジョブID(キャンセル、実行できない場合は空文字)</returns>
        [APIAttribute(Outline = "SetMaintenanceStatus")]
        public string SetMaintenanceOwner(SetMaintenanceOwnerSpec spec)
        {
            // The spec object is forwarded whole, and the job id string is returned.
            SetMaintenanceOwner api = new SetMaintenanceOwner(spec);
            return api.Invoke();
        }
		#endregion

		#region ProductVersion

		/// <summary>
		/// 動作確認処理
		/// </summary>
		public void Ping()
		{
			// NOP 
		}
        /// <summary>
        /// PvmProductVersionのファイルに記録されているバージョン情報を取得する
        /// </summary>
        /// <returns>バージョン情報</returns>
        public string GetPvmProductVersion()
        {
            // Uses its own operation, separate from GetProductVersion, although both take no
            // arguments and return a string.
            GetPvmProductVersion api = new GetPvmProductVersion();
            return api.Invoke();
        }

		/// <summary>
		/// PvmProductVersion.xmlに記録されているバージョン情報を取得する
		/// </summary>
		/// <returns>バージョン情報</returns>
		public string GetProductVersion()
		{
			// Uses a different operation from GetPvmProductVersion, so the two version endpoints
			// can return different strings.
			GetProductVersion api = new GetProductVersion();
			return api.Invoke();
		}

		#endregion ProductVersion

        /// <summary>
        /// ジョブID一覧よりジョブ詳細一覧を取得する
        /// </summary>
		/// <param name="jobId">ジョブID。(","で繋げた形式を入力)</param>
		/// <returns>ジョブ詳細一覧</returns>
		public Dictionary<string, JobInfo[]> GetJobList(string jobId)
		{
			// The id string is not split here; the whole string goes to the operation, and the
			// result is keyed by string.
			GetJobList api = new GetJobList(jobId);
			return api.Invoke();
		}

        #region LicenseKey

        /// <summary>
        /// ライセンスキー登録API
        /// </summary>
        /// <param name="licenseKeys">ライセンスキーリストを指定</param>
        public void AddLicenseKeys(List<string> licenseKeys)
        {
            // The whole key list goes to one operation, and no value is returned.
            AddLicenseKeys api = new AddLicenseKeys(licenseKeys);
            api.Invoke();
        }

		#endregion LicenseKey
        #region "Exclude Manager"
		/// <summary>
		/// 一斉更新対象とするマネージャーの登録を行う
        /// </summary>
		public void UpdateRefreshAllTarget(Dictionary<Guid, bool> managerRefreshInfo)
		{
			// The dictionary keys are manager ids and each maps to a bool, and it is forwarded as
			// a whole.
			UpdateRefreshAllTarget api = new UpdateRefreshAllTarget(managerRefreshInfo);
			api.Invoke();
		}
        #endregion "Exclude Manager"

        #region VlanManage

        /// <summary>
        /// 障害のあるマネージャを取得
        /// </summary>
        /// <returns>マネージャ一覧</returns>
        public IEnumerable<Manager> EnumerateFailureManager()
        {
            // Takes no arguments, so no filter from the caller reaches the operation.
            EnumerateFailureManager api = new EnumerateFailureManager();
            return api.Invoke();
        }

        /// <summary>
        /// DeviceVLANを取得
        /// </summary>
        /// <returns>DeviceVLAN一覧</returns>
        public IEnumerable<DeviceVlan> EnumerateVlan()
        {
            // Takes no arguments and returns the operation's DeviceVlan sequence as it is.
            EnumerateVlan api = new EnumerateVlan();
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク機器識別子に対するポート情報を取得
        /// </summary>
        /// <param name="networkDeviceId">ネットワーク機器識別子</param>
        /// <returns>ポート情報一覧</returns>
        public IEnumerable<PortDetail> EnumeratePortDetailByNetworkDeviceId(Guid networkDeviceId)
        {
            // The network device id is the only input.
            EnumeratePortDetailByNetworkDeviceId api = new EnumeratePortDetailByNetworkDeviceId(networkDeviceId);
            return api.Invoke();
        }

        /// <summary>
        /// プライベートVLAN一覧の取得
        /// </summary>
        /// <param name="dvSwitchId">分散仮想スイッチ識別子</param>
        /// <returns>プライベートVLAN一覧</returns>
        public IEnumerable<PrivateVlan> EnumeratePrivateVlanBydvSwitchId(Guid dvSwitchId)
        {
            // The port list from the operation is returned without any change here.
            EnumeratePrivateVlanBydvSwitchId api = new EnumeratePrivateVlanBydvSwitchId(dvSwitchId);
            return api.Invoke();
        }

        /// <summary>
        /// プライベートVLANの作成
        /// </summary>
        /// <param name="privateVlan">プライベートVLANの情報</param>
        /// <param name="dvSwitchId">分散仮想スイッチ識別子</param>
        /// <returns>処理結果</returns>
        [APIAttribute(Outline = "CreatePrivateVlan")]
        public string CreatePrivateVlan(PrivateVlan privateVlan, Guid dvSwitchId)
        {
            // Passes the VLAN data and the switch id in the same order this method received them.
            CreatePrivateVlan api = new CreatePrivateVlan(privateVlan, dvSwitchId);
            return api.Invoke();
        }

        /// <summary>
        /// プライベートVLANの削除
        /// </summary>
        /// <param name="privateVlanIds">プライベートVLANのID</param>
        /// <param name="dvSwitchId">分散仮想スイッチ識別子</param>
        /// <returns>処理結果</returns>
        [APIAttribute(Outline = "DeletePrivateVlan")]
        public string DeletePrivateVlan(Guid[] privateVlanIds, Guid dvSwitchId)
        {
            // The constructor takes the switch id first and the VLAN ids second, the reverse of
            // this method's parameter order, so both sides must keep that order in step.
            DeletePrivateVlan api = new DeletePrivateVlan(dvSwitchId, privateVlanIds);
            return api.Invoke();
        }

        /// <summary>
        /// プライベートVLANの取得
        /// </summary>
        /// <param name="privateVlanId">プライベートVLAN識別子</param>
        /// <returns>プライベートVLAN情報</returns>
        public PrivateVlan QueryPrivateVlan(Guid privateVlanId)
        {
            // Looks up a single private VLAN by its own id, without a switch id.
            QueryPrivateVlan api = new QueryPrivateVlan(privateVlanId);
            return api.Invoke();
        }

        /// <summary>
        /// プライベートVLANの更新
        /// </summary>
        /// <param name="privateVlan">プライベートVLAN情報</param>
        /// <returns>処理結果</returns>
        [APIAttribute(Outline = "UpdatePrivateVlan")]
        public string UpdatePrivateVlan(PrivateVlan privateVlan)
        {
            // The VLAN object is forwarded whole, and the result string is returned.
            UpdatePrivateVlan api = new UpdatePrivateVlan(privateVlan);
            return api.Invoke();
        }

        /// <summary>
        /// VLANポート切断
        /// </summary>
        /// <param name="vlanId">VLAN識別子</param>
        /// <param name="devicePortIds">デバイスポート識別子</param>
        /// <returns>処理結果</returns>
        [APIAttribute(Outline = "DisconnectPort")]
        public string DisconnectVlanPort(Guid vlanId, Guid[] devicePortIds)
        {
            // One VLAN and many ports; DisconnectPortFromVlan is the reverse shape, and both share
            // the DisconnectPort Outline.
            DisconnectVlanPort api = new DisconnectVlanPort(vlanId, devicePortIds);
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク機器に対するポート情報を取得
        /// </summary>
        /// <param name="vlanId">VLAN識別子</param>
        /// <returns>ポート情報一覧</returns>
        public Dictionary<NetworkDevice, List<PortDetail>> EnumeratePortDetailWithNetworkDeviceByVlanId(Guid vlanId)
        {
            // The result maps each network device to its port list for the given VLAN id.
            EnumeratePortDetailWithNetworkDeviceByVlanId api = new EnumeratePortDetailWithNetworkDeviceByVlanId(vlanId);
            return api.Invoke();
        }

        /// <summary>
        /// デバイスポートを取得
        /// </summary>
        /// <param name="devicePortId">デバイスポート識別子</param>
        /// <returns>デバイスポート及び、ネットワークデバイス、結合データ</returns>
        public PortDetail QueryPortDetail(Guid devicePortId)
        {
            // Looks up a single port by its id.
            QueryPortDetail api = new QueryPortDetail(devicePortId);
            return api.Invoke();
        }

        #endregion VlanManage

        #region "Network generic target"

        /// <summary>
        /// ネットワーク設定情報一覧を取得
        /// </summary>
        /// <returns>ネットワーク設定情報一覧</returns>
        public IEnumerable<Network> EnumerateNetwork()
        {
            // This shares its operation with EnumerateAvailableNetwork, but uses ElementType.Unknown
            // and Guid.Empty in place of a caller-supplied target.
            EnumerateNetwork api = new EnumerateNetwork(ElementType.Unknown, Guid.Empty);
            // The operation's result goes back to the caller without further filtering in this
            // method.
            return api.Invoke();
        }

        /// <summary>
        /// リソースプールに紐づいたネットワーク設定情報一覧を取得
        /// </summary>
        /// <param name="type">区分</param>
        /// <param name="targetId">識別子</param>
        /// <returns>ネットワーク設定情報一覧</returns>
        public IEnumerable<Network> EnumerateAvailableNetwork(ElementType type, Guid targetId)
        {
            // Uses the same operation as EnumerateNetwork, but the caller's type and target id
            // replace the fixed values used there.
            EnumerateNetwork api = new EnumerateNetwork(type, targetId);
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報一覧を取得
        /// </summary>
        /// <returns>ネットワーク設定情報一覧</returns>
        public IEnumerable<NetworkSetting> EnumerateNetworkSetting()
        {
            // Takes no arguments and returns NetworkSetting values, not the Network values that
            // EnumerateNetwork returns.
            EnumerateNetworkSetting api = new EnumerateNetworkSetting();
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報の取得
        /// </summary>
        /// <param name="networkId">ネットワーク設定情報識別子</param>
        /// <returns>ネットワーク設定情報</returns>
        public NetworkSetting QueryNetworkSetting(Guid networkId)
        {
            // Calls the one-argument constructor. QueryNetworkSettingInfo is the variant that also
            // passes the sync flag.
            QueryNetworkSetting api = new QueryNetworkSetting(networkId);
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報の取得
        /// </summary>
        /// <param name="networkId">ネットワーク設定情報識別子</param>
        /// <param name="isSync">同期フラグ</param>
        /// <returns>ネットワーク設定情報</returns>
        public NetworkSetting QueryNetworkSettingInfo(Guid networkId, bool isSync)
        {
            // Uses the same operation as QueryNetworkSetting, with the caller's isSync added to
            // the constructor.
            QueryNetworkSetting api = new QueryNetworkSetting(networkId, isSync);
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報を作成
        /// </summary>
        /// <param name="networkSetting">ネットワーク情報</param>
        /// <param name="tag">登録・更新用情報</param>
        /// <returns>ネットワーク設定情報</returns>
        public NetworkSetting CreateNetworkSetting(NetworkSetting networkSetting, string tag)
        {
            // The tag is forwarded alongside the setting, and the caller gets the setting returned
            // by Invoke, not the argument it passed.
            CreateNetworkSetting api = new CreateNetworkSetting(networkSetting, tag);
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報を更新
        /// </summary>
        /// <param name="networkSetting">ネットワーク設定情報</param>
        /// <param name="tag">登録・更新用情報</param>
        /// <returns>ネットワーク設定情報</returns>
        public NetworkSetting UpdateNetworkSetting(NetworkSetting networkSetting, string tag)
        {
            // Mirrors CreateNetworkSetting, taking a setting and a tag and returning the result of
            // Invoke.
            UpdateNetworkSetting api = new UpdateNetworkSetting(networkSetting, tag);
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報の削除
        /// </summary>
        /// <param name="networkIds">ネットワーク識別子</param>
        public void DeleteNetwork(Guid[] networkIds)
        {
            // Every id in the array goes to one delete operation, and no value is returned.
            DeleteNetwork api = new DeleteNetwork(networkIds);
            api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報のTAG情報を取得
        /// </summary>
        /// <param name="networkId">ネットワーク識別子</param>
        /// <returns>TAG情報</returns>
        public string GetTagByNetworkId(Guid networkId)
        {
            // Returns the tag string for a single network id.
            GetTagByNetworkId api = new GetTagByNetworkId(networkId);
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク識別子により、VLAN一覧を取得
        /// </summary>
        /// <param name="networkId">ネットワーク識別子</param>
        /// <returns>VLAN一覧</returns>
		public Dictionary<ServerGroup, VlanDetail[]> EnumerateVlanDetailSettingByNetworkId(Guid networkId)
        {
			// The result is keyed by ServerGroup, with an array of VLAN details for each key.
			EnumerateVlanDetailSettingByNetworkId api = new EnumerateVlanDetailSettingByNetworkId(networkId);
			return api.Invoke();
        }

        /// <summary>
        /// VMサーバ識別子より、VLAN一覧を取得
        /// </summary>
        /// <param name="vmsMachineId">VMサーバ識別子</param>
        /// <returns>VLAN一覧</returns>
        public IEnumerable<VlanDetail> EnumerateVlanDetailByVMServerId(Guid vmsMachineId)
        {
            // The VM server id is the only input.
            EnumerateVlanDetailByVMServerId api = new EnumerateVlanDetailByVMServerId(vmsMachineId);
            return api.Invoke();
        }

        /// <summary>
        /// VMサーバ識別子より、仮想スイッチ一覧を取得
        /// </summary>
        /// <param name="vmsMachineId">VMサーバ識別子</param>
        /// <returns>仮想スイッチ一覧</returns>
        public IEnumerable<NetworkDevice> EnumerateVirtualSwitchByVMServerId(Guid vmsMachineId)
        {
            // Takes the same VM server id as EnumerateVlanDetailByVMServerId but returns switch
            // devices instead of VLAN details.
            EnumerateVirtualSwitchByVMServerId api = new EnumerateVirtualSwitchByVMServerId(vmsMachineId);
            return api.Invoke();
        }

        /// <summary>
        /// データセンター識別子に対する分散仮想スイッチ一覧を取得
        /// </summary>
        /// <param name="dataCenterId">データセンター識別子</param>
        /// <returns>分散仮想スイッチ一覧</returns>
        public IEnumerable<NetworkDevice> EnumerateDistributedVirtualSwitchByDataCenterId(Guid dataCenterId)
        {
            // The data center id is the only input, and switch devices come back as they are.
            EnumerateDistributedVirtualSwitchByDataCenterId api = new EnumerateDistributedVirtualSwitchByDataCenterId(dataCenterId);
            return api.Invoke();
        }

        /// <summary>
        /// グループに対するネットワーク設定情報を取得
        /// </summary>
        /// <param name="groupId">グループ識別子</param>
        /// <returns>ネットワーク設定情報</returns>
        public IEnumerable<NetworkSetting> EnumerateNetworkSettingByGroupId(Guid groupId)
        {
            // Returns the network settings for a single group id.
            EnumerateNetworkSettingByGroupId api = new EnumerateNetworkSettingByGroupId(groupId);
            return api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報をグループに接続
        /// </summary>
        /// <param name="groupId">グループ識別子</param>
        /// <param name="networkSettings">ネットワーク設定情報</param>
        public void ConnectNetworkSettingToGroup(Guid groupId, List<NetworkSetting> networkSettings)
        {
            // The group id and the list of settings go to the operation together, and no value is
            // returned.
            ConnectNetworkSettingToGroup api = new ConnectNetworkSettingToGroup(groupId, networkSettings);
            api.Invoke();
        }

        /// <summary>
        /// ネットワーク設定情報をグループから切断
        /// </summary>
        /// <param name="groupId">グループ識別子</param>
        /// <param name="networkSettings">ネットワーク設定情報</param>
        public void DisconnectNetworkSettingFromGroup(Guid groupId, List<NetworkSetting> networkSettings)
        {
            // Mirrors ConnectNetworkSettingToGroup with a different operation and the same
            // arguments.
            DisconnectNetworkSettingFromGroup api = new DisconnectNetworkSettingFromGroup(groupId, networkSettings);
            api.Invoke();
        }

        #endregion "Network generic target"

        #region "Port group target"

        /// <summary>
        /// 現在と指定されたポートグループ一覧との差分情報取得
        /// </summary>
        /// <param name="vlanId">VLAN No.識別子</param>
        /// <param name="devicePortIds">ポートグループ一覧</param>
        /// <returns>切断ポートグループ</returns>
        public Dictionary<string, Dictionary<NetworkDevice, List<PortDetail>>> GetDifferencePortInfo(Guid vlanId, List<Guid> devicePortIds)
        {
            // The outer key is a string and the inner map is keyed by network device, exactly as
            // the operation built it.
            GetDifferencePortInfo api = new GetDifferencePortInfo(vlanId, devicePortIds);
            return api.Invoke();
        }

        /// <summary>
		/// ポート切断
        /// </summary>
        /// <param name="portId">ポート識別子</param>
        /// <param name="vlanIds">VLAN No.識別子一覧</param>
        /// <returns>処理結果</returns>
        [APIAttribute(Outline = "DisconnectPort")]
        public string DisconnectPortFromVlan(Guid portId, Guid[] vlanIds)
        {
            // One port and many VLANs is the reverse of DisconnectVlanPort, and both carry the
            // DisconnectPort Outline.
            DisconnectPortFromVlan api = new DisconnectPortFromVlan(portId, vlanIds);
            return api.Invoke();
        }

		/// <summary>
		/// グループからVLAN Pool情報を取得
		/// </summary>
		/// <param name="groupId">グループ識別子</param>
		/// <returns>VLAN Pool情報</returns>
		public IEnumerable<VlanDetail> EnumerateNetworkPool(Guid groupId)
		{
			// The group id is the only input, and VLAN details come back.
			EnumerateNetworkPool api = new EnumerateNetworkPool(groupId);
			return api.Invoke();
		}

		/// <summary>
		/// VMモデル/筐体に至るまでと、グループ内で使用されているポートグループ情報一覧を取得
		/// </summary>
		/// <param name="vmModelGroupId">VMモデル/グループ識別子</param>
		/// <param name="hostId">筐体識別子</param>
		/// <returns>ポートグループ名一覧</returns>
		public IEnumerable<string> EnumeratePortGroupNameByGroupInfo(Guid vmModelGroupId, Guid hostId)
		{
			// Passes the model or group id first and the host id second.
			EnumeratePortGroupNameByGroupInfo api = new EnumeratePortGroupNameByGroupInfo(vmModelGroupId, hostId);
			return api.Invoke();
		}
		#endregion "Port group target"

		#region "Virtual network target"

		/// <summary>
		/// VMモデル/筐体に至るまでで使用される仮想ネットワーク情報一覧を取得
		/// </summary>
		/// <param name="groupId">VMモデル/グループ識別子</param>
		/// <param name="hostId">筐体識別子</param>
		/// <returns>仮想ネットワーク名一覧(key：VMネットワーク区分/value：仮想ネットワーク名一覧</returns>
		public Dictionary<NetworkType, List<string>> EnumerateVirtualNetworkNameByGroupInfo(Guid groupId, Guid hostId)
		{
			// The result is keyed by NetworkType, with a list of names for each key.
			EnumerateVirtualNetworkNameByGroupInfo api = new EnumerateVirtualNetworkNameByGroupInfo(groupId, hostId);
			return api.Invoke();
		}
        #endregion "Virtual network target"

		#region "DeviceVlan"

		/// <summary>
		/// 管理下の全スイッチに対するVLANを取得
		/// </summary>
		/// <param name="managerId">マネージャー識別子</param>
		/// <returns>VLAN一覧</returns>
		public IList<DeviceVlan> EnumerateDeviceVlanByManagerId(Guid managerId)
		{
			// Returns an IList rather than an IEnumerable for the manager id.
			EnumerateDeviceVlanByManagerId api = new EnumerateDeviceVlanByManagerId(managerId);
			return api.Invoke();
		}

		#endregion "DeviceVlan"

		#region "TrafficShapingPolicy"

		/// <summary>
		/// VLAN IDによる、トラフィックシェーピングポリシーを取得
		/// </summary>
		/// <param name="vlanId">VLAN ID</param>
		/// <returns>トラフィックシェーピングポリシー一覧</returns>
		public TrafficShapingPolicy[] EnumerateTrafficShapingPolicyByVlanId(Guid vlanId)
		{
			// Returns a policy array for the VLAN id.
			EnumerateTrafficShapingPolicyByVlanId api = new EnumerateTrafficShapingPolicyByVlanId(vlanId);
			return api.Invoke();
		}

		#endregion "TrafficShapingPolicy"

		#region "LB RealServer"

		/// <summary>
		/// ロードバランサーグループからリアルサーバを解除
		/// </summary>
		/// <param name="lbGroupId">ロードバランサーグループID</param>
		/// <param name="targetIdList">リアルサーバが設定された対象一覧</param>
		/// <returns>ジョブID</returns>
		[APIAttribute(Outline = "ReleaseLBRealServer")]
		public String ReleaseLBRealServer(Guid lbGroupId, List<Guid> targetIdList)
		{
			// The target list goes to the operation as a whole, and the job id string is returned.
			ReleaseLBRealServer api = new ReleaseLBRealServer(lbGroupId, targetIdList);
			return api.Invoke();
		}

		/// <summary>
		/// LB Groupに追加されているサーバグループ情報、筐体情報（ロードバランサー可能な筐体情報を取得）を取得
		/// </summary>
		/// <param name="targetLbGroupId">LB Group ID</param>
		/// <returns>LB Groupの情報一覧</returns>
		public List<LBRealServer> EnumerateLBRealServer(Guid targetLbGroupId)
		{
			// The LB group id is the only input, and a concrete List comes back.
			EnumerateLBRealServer api = new EnumerateLBRealServer(targetLbGroupId);
			return api.Invoke();
		}
		#endregion "LB RealServer"

		#region "Network detail"

		/// <summary>
		/// グループ識別子に対するネットワーク情報が入ったリストを取得
		/// </summary>
		/// <param name="groupId">グループ識別子</param>
		/// <param name="isSync">同期フラグ</param>
		/// <returns>ネットワーク情報詳細一覧</returns>
		public IEnumerable<NetworkDetail> EnumerateNetworkDetail(Guid groupId, bool isSync)
		{
			// The sync flag is forwarded with the group id.
			EnumerateNetworkDetail api = new EnumerateNetworkDetail(groupId, isSync);
			return api.Invoke();
		}

		#endregion

        #region "UsedVlanInfo"
        /// <summary>
        /// 使用されているVLANを端末から取得
        /// </summary>
        /// <returns>使用されているVLAN</returns>
        public IEnumerable<VlanSetting> EnumerateUsedVlanInfo()
        {
            // Takes no arguments and returns the VLAN settings the operation found.
            EnumerateUsedVlanInfo api = new EnumerateUsedVlanInfo();
            return api.Invoke();
        }

		#endregion

		#region FwmIp

		/// <summary>
		/// IPアドレスプール情報(UI表示用)。ネットワークのUI－Webサーバ間でデータを受け渡しする際に使用。
		/// </summary>
		/// <param name="ipAddressPoolId">IPアドレスプールID</param>
		/// <returns>IPアドレス詳細情報</returns>
		public IpAddressDetail QueryIpAddressDetailById(Guid ipAddressPoolId)
		{
			// Looks up a single detail object by the pool id.
			QueryIpAddressDetailById api = new QueryIpAddressDetailById(ipAddressPoolId);
			return api.Invoke();

		}

		#endregion FwmIp

		#region "FirewallSetting"

		/// <summary>
		/// FW制御定義IDにより、FW制御定義の詳細情報を取得
		/// </summary>
		/// <param name="firewallSettingId">FW制御定義ID</param>
		/// <returns>FW制御定義詳細情報</returns>
		public FirewallSetting QueryFirewallSetting(Guid firewallSettingId)
		{
			// Looks up a single firewall setting by its id.
			QueryFirewallSetting api = new QueryFirewallSetting(firewallSettingId);
			return api.Invoke();
		}
		#endregion

		#region "FirewallProfile"

		/// <summary>
		/// FWプロファイル情報をDBから取得する
		/// </summary>
		/// <param name="firewallProfileId">FWプロファイル識別子</param>
		/// <returns>取得したFWプロファイル情報</returns>
		public FirewallProfile QueryFirewallProfile(Guid firewallProfileId)
        {
			// Looks up a single firewall profile by its id, and the result from Invoke is returned
			// unchanged.
			QueryFirewallProfile api = new QueryFirewallProfile(firewallProfileId);
			return api.Invoke();
        }
		#endregion

		#endregion Methodtype

	}
}
