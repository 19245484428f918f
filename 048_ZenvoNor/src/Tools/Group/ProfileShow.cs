/*
 * Shows a machine profile for a tree path or, when -named is given, for a named profile. The -type
 * option selects the standard, network or storage section, or all three. ParseParams checks the
 * option counts and sets verticalFlag and showType. MakeParameterConversionTable skips path
 * conversion under -named, because the positional argument is then a profile name. Invoke chooses
 * the element type, fetches the profile, fills infoMap with rows for each section, and prints each
 * section either as CSV with a header or, with -vertical, as numbered blocks.
 * GetStorageProfileInfo adds LUN settings taken from the host of a virtual machine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Group {
	/*
	 * @file		ProfileShow.cs
	 * @brief		マシンプロファイル表示コマンド
	 * History		2011/04/04　新規作成
	 */
	[Command("show profile",	// コマンド名
		Alias = "profile show")]	// Alias指定
	[Command("profile show",	// コマンド名
		Help = "COMMANDProfileShow",		// 対象名
		Description = "TargetProfileShow")]		// ヘルプドキュメント存在フォルダ名
	[CommandParameter(
		Location = 0,
		Length = 1,
		ParamType = "Path",
		SubInformation = new string[] { "operation" })]
	[CommandConstants(
		MinParamNumber = 1, MaxParamNumber = 6,
		Options = new string[] { "-type", "-vertical", "-host", "-named" })]
	internal class ProfileShow : CommandBase {
		/// <summary>標準プロファイル情報表題</summary>
		private const string standardTitle = "Machine Profile";
		/// <summary>ネットワークプロファイル情報表題</summary>
		private const string networkTitle = "Machine Profile Network";
		/// <summary>ストレージプロファイル情報表題</summary>
		private const string storageTitle = "Machine Profile Storage";

		/// <summary>表示種別</summary>
		private const string type = "-type";
		/// <summary>縦表示指定</summary>
		private const string vertical = "-vertical";
		/// <summary>ホスト指定</summary>
		private const string host = "-host";
		/// <summary>プロファイル名指定</summary>
		private const string named = "-named";

		/// <summary>標準プロファイル</summary>
		private const string standard = "standard";
		/// <summary>ネットワークプロファイル</summary>
		private const string network = "network";
		/// <summary>ストレージプロファイル</summary>
		private const string storage = "storage";
		/// <summary>全プロファイル</summary>
		private const string all = "all";

		/// <summary>縦表示フラグ</summary>
		private bool verticalFlag;
		/// <summary>表示種別</summary>
		private string showType;

		/// <summary>
		/// パラメータチェック
		/// </summary>
		/// <param name="args">パラメータ全体</param>
		/// <returns>true: パラメータ正常, false: パラメータ異常</returns>
		protected override bool ParseParams(string[] args) {
			Logger.StartMessage();

			// 第1パラメータ 対象パス
			if (this.CommandParams.Length != 1) {
				// パラメータ異常
				this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "Path");
				// Exactly one positional argument is allowed: the path, or the profile name under
				// -named.
				return false;
			}

			// -type指定数
			if (this.OptionParamTable.ContainsKey(type) && this.OptionParamTable[type].Length != 1) {
				// パラメータ異常
				this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", type);
				// -type must carry exactly one value, for example "-type network". Whether that
				// value is valid is checked later, in Invoke's switch.
				return false;
			}
			// -vertical指定数
			if (this.OptionParamTable.ContainsKey(vertical) && this.OptionParamTable[vertical].Length > 0) {
				// パラメータ異常
				this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", vertical);
				// -vertical is a flag, so giving it any value is an error. The same rule applies
				// to -named below.
				return false;
			}
			// -host指定数
			if (this.OptionParamTable.ContainsKey(host) && this.OptionParamTable[host].Length != 1) {
				// パラメータ異常
				this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", host);
				return false;
			}
			// -named指定数
			if (this.OptionParamTable.ContainsKey(named) && this.OptionParamTable[named].Length > 0) {
				// パラメータ異常
				this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", named);
				return false;
			}
			// -host-namedの同時指定
			if (this.OptionParamTable.ContainsKey(host) && this.OptionParamTable.ContainsKey(named)) {
				// -host works on a tree node, and -named supplies no tree node, so the two options
				// cannot be used together.
				this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, host, named);
				return false;
			}

			// 縦表示フラグ
			this.verticalFlag = this.OptionParamTable.ContainsKey(vertical);
			// 表示種別
			if (this.OptionParamTable.ContainsKey(type)) {
				this.showType = this.OptionParamTable[type][0];
			} else {
				// When -type is not given, only the standard section is shown.
				this.showType = standard;
			}

			// パラメータ正常
			Logger.CompleteMessage();
			return true;
		}

		/// <summary>
		/// パラメータ名変換テーブル作成
		/// </summary>
		protected override void MakeParameterConversionTable() {
			// named指定の場合は変換情報を作成しない
			if (this.OptionParamTable.ContainsKey(named)) {
				// Under -named the positional argument is a profile name and not a tree path, so
				// no path conversion is built.
				return;
			}
			base.MakeParameterConversionTable();
		}

		/// <summary>
		/// コマンドを実行する。
		/// </summary>
		/// <returns></returns>
		protected override string Invoke() {
			Logger.StartMessage();

			// 引数解析
			TreeNodeItem targetNode = null;
			ElementType elmType = ElementType.Unknown;
			MachineProfile profile = null;
			// -named指定
			if (this.OptionParamTable.ContainsKey(named)) {
				// プロファイル名
				string profileName = this.CommandParams[0];
				// プロファイル一覧取得
				MachineProfile[] profileList = Context.Instance.Proxy.EnumerateNamedMachineProfile()
					.Where(p => p.ProfileName == profileName).ToArray();
				// The name must match exactly one profile. Both zero matches and duplicate names
				// fail.
				if (profileList.Length != 1) {
					// 存在チェックエラー
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.InvalidValueError, "Path", profileName));
				}
				elmType = ElementType.MachineProfile;
				profile = profileList[0];
			} else {
				// Path指定
				// ツリーより対象ノード取得
				// パラメータチェック処理にて取得済
				// -host指定変換処理用
				targetNode = (TreeNodeItem)this.CommandConversionParams[0];
				// 仮想マシンフラグ
				bool isVM = false;
				// 物理、カテゴリ
				if (targetNode.GroupType == ServerGroupType.Category ||
					targetNode.GroupType == ServerGroupType.Physical ||
					targetNode.GroupType == ServerGroupType.VMServer) {
					// Category, physical and VM-server groups have no machine profile to show and
					// are rejected.
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.TypeError, "GroupType", targetNode.GroupType));
				}
				// 種別チェック(VMチェック)
				if (targetNode.MachineType != MachineType.Unspecified || 
					targetNode.ManagerType != ManagerType.Unspecified ||
					targetNode.PhysicalGroupType != PhysicalGroupType.Unspecified) {
					// 仮想マシンの場合
					if ((targetNode.MachineType & MachineType.VirtualMachine) == MachineType.VirtualMachine) {
						// A node with a type set is accepted only if its MachineType carries the
						// VirtualMachine flag. The bitwise test lets other flags appear alongside
						// it.
						isVM = true;
					} else {
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.InvalidValueError, "Path", this.CommandParams[0]));
					}
				}

				// VM確認
				if (!isVM && targetNode.GroupType != ServerGroupType.VM) {
					// VM配下のグループ取得
					Guid groupId = (targetNode.GroupType == ServerGroupType.Unknown) ? targetNode.ParentId : targetNode.Guid;
					ServerGroupCollection groupColl = Context.Instance.Proxy.EnumerateSubgroup(groupId);
					if (groupColl == null || groupColl.Count < 1 ||
						groupColl[0].Type != ServerGroupType.VM) {
						throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
							Resource.InvalidValueError, "Path", this.CommandParams[0]));
					}
				}

				// -host指定
				if (OptionParamTable.ContainsKey(host)) {
					// 物理ホスト変換
					targetNode = GetHost(targetNode);
					if (targetNode == null) {
						// This throws with whatever text ParameterCheckErrorString holds at this
						// point.
						throw new ArgumentException(this.ParameterCheckErrorString);
					}
				}

				// グループ
				elmType = ElementType.ServerGroup;
				// サーバ定義
				if (!isVM && targetNode.GroupType == ServerGroupType.Unknown) {
					elmType = ElementType.ServerDefinition;
				}
				// マシン(仮想)
				if (isVM) {
					elmType = ElementType.Machine;
				}
				// プロファイル取得
				profile = Context.Instance.Proxy.GetMachineProfile(elmType, targetNode.Guid, Guid.Empty);
			}
			// A missing profile is always reported with the standard title, whichever type was
			// requested.
			if (profile == null) {
				// 対象のプロファイルが存在しない場合
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.NotFound3, standardTitle));
			}
			
			// 情報作成用変数
			Dictionary<string, string[]> titleMap = new Dictionary<string, string[]>();
			Dictionary<string, string>[] infoArray = null;
			// プロファイル情報取得
			Dictionary<string, Dictionary<string, string>[]> infoMap = new Dictionary<string, Dictionary<string, string>[]>();
			// ToLower makes the match case-insensitive, so "Network" selects the network section.
			switch (showType.ToLower()) {
				case standard:
					titleMap.Add(standardTitle, ShowUtility.standardMachineProfileList);
					infoArray = ShowUtility.GetStandardMachineProfileInfo(elmType, profile);
					infoMap[standardTitle] = infoArray;
					break;
				case network:
					titleMap.Add(networkTitle, ShowUtility.networkMachineProfileList);
					infoArray = ShowUtility.GetNetworkMachineProfileInfo(elmType, profile);
					infoMap[networkTitle] = infoArray;
					break;
				case storage:
					titleMap.Add(storageTitle, ShowUtility.storageMachineProfileList);
					// In -named mode targetNode is null here; GetStorageProfileInfo then builds
					// the storage rows without LUN settings.
					infoArray = GetStorageProfileInfo(elmType, targetNode, profile);
					infoMap[storageTitle] = infoArray;
					break;
				// "all" fills the three sections in the same way the single-type cases do, one
				// after another.
				case all:
					titleMap.Add(standardTitle, ShowUtility.standardMachineProfileList);
					titleMap.Add(networkTitle, ShowUtility.networkMachineProfileList);
					titleMap.Add(storageTitle, ShowUtility.storageMachineProfileList);
					// 標準プロファイル取得
					infoArray = ShowUtility.GetStandardMachineProfileInfo(elmType, profile);
					infoMap[standardTitle] = infoArray;
					// ネットワークプロファイル取得
					infoArray = ShowUtility.GetNetworkMachineProfileInfo(elmType, profile);
					infoMap[networkTitle] = infoArray;
					// ストレージプロファイル取得
					infoArray = GetStorageProfileInfo(elmType, targetNode, profile);
					infoMap[storageTitle] = infoArray;
					break;
				default:
					// Any other -type value is rejected only at this point, after the profile has
					// already been fetched.
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.InvalidValueError, "Option", type));
			}
			foreach (KeyValuePair<string, Dictionary<string, string>[]> info in infoMap) {
				// プロファイル種別
				string profileType = info.Key;
				// An empty mode means vertical output; anything else prints CSV.
				string mode = (this.verticalFlag) ? "" : ShowUtility.showMode_CSV;
				string infoKey = null;
				int infoCounter = 0;
				// Every branch of the switch adds the same key to titleMap and infoMap, so this
				// test passes for every entry.
				if (titleMap.ContainsKey(info.Key)) {
					// プロファイル情報項目一覧
					List<string> titleList = new List<string>(titleMap[info.Key]);
					if (mode == ShowUtility.showMode_CSV) {
						// In CSV mode the header row is printed once per section, before that
						// section's rows.
						ShowUtility.ShowFormatHeader(titleList);
					}
					// プロファイル情報表示
					foreach (Dictionary<string, string> i in info.Value) {
						// 縦表示モード
						if (mode != ShowUtility.showMode_CSV) {
							infoCounter++;
							// Vertical blocks are keyed by section and row number, starting at 1;
							// the second network row, for example, becomes "Machine Profile
							// Network-2".
							infoKey = profileType + "-" + infoCounter.ToString();
						}
						ShowUtility.ShowData(mode, i, titleList, infoKey);
					}
				}
			}

			Logger.CompleteMessage();
			return null;
		}

		/// <summary>
		/// プロファイルストレージ情報取得
		/// </summary>
		/// <param name="elmType">対象要素種別</param>
		/// <param name="targetNode">対象ノード</param>
		/// <param name="profile">プロファイル情報</param>
		/// <returns></returns>
		private Dictionary<string, string>[] GetStorageProfileInfo(ElementType elmType, TreeNodeItem targetNode, MachineProfile profile) {
			Dictionary<string, string>[] infoArray = null;

			// LUNマッピング情報
			MachineDetail vmServerMachine = null;
			LunSetting[] lunSettings = null;
			// LUN settings are looked up only for virtual machine nodes. For a null node or a
			// non-VM node, lunSettings stays null.
			if (targetNode != null && (targetNode.MachineType & MachineType.VirtualMachine) == MachineType.VirtualMachine) {
				// 仮想マシンマシン情報取得
				vmServerMachine = Context.Instance.Proxy.GetVMServerMachineByVMMachineId(targetNode.Guid);
				// A virtual machine whose host machine cannot be found is reported as an invalid
				// path.
				if (vmServerMachine == null) {
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
						Resource.InvalidValueError, "Path", this.CommandParams[0]));
				}
				// LUNマッピング情報取得
				lunSettings = Context.Instance.Proxy.EnumerateLunSetting(vmServerMachine.Machine.Identifier);
			}

			// プロファイル情報作成
			infoArray = ShowUtility.GetStorageMachineProfileInfo(elmType, profile, lunSettings);

			return infoArray;
		}
	}
}
