/*
 * Decides, for a VM replication step, whether a template-registration (Sysprep) scenario must run
 * and, if so, which scenarios and which SystemProvisioning manager to use. Invoke checks the
 * Machine, Replica, template and scenario-image parameters. It stops early with IsNeedSysprep
 * false when the replica already carries the frozen snapshot. Otherwise it lists the scenarios for
 * the machine at the given ScenarioPoint. When there are none, a registry switch either ends the
 * part quietly, or GetManager and GetUseScenario pick a default setup scenario from the template's
 * OS type and the image's VM mode. Finally it takes the first SystemProvisioning manager of those
 * scenarios from the CMDB and returns Scenario, Manager and IsNeedSysprep true.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using aslm = ZenvoNor.ActionSequence.ASLockManager;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Scenario = ZenvoNor.Model.Scenario;
using Manager = ZenvoNor.Model.Manager;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
	/// <summary>
	/// VM複製機能で使用するシナリオ・マネージャーを取得する部品クラス
	/// </summary>

	public class GetManagerAndScenario : PartBase
	{
		// 引数
		/// <summary>
		/// リソース管理情報
		/// </summary>
		private const string MACHINE = "Machine";
		/// <summary>
		/// 複製元VMリソース管理情報
		/// </summary>
		private const string REPLICA = "Replica";
		/// <summary>
		/// シナリオ(種類)
		/// </summary>
		private const string SCENARIOPOINT = "ScenarioPoint";
		
		/// <summary>
		/// テンプレート情報
		/// </summary>
		private const string TEMPLATE = "template";
		/// <summary>
		/// シナリオイメージ情報
		/// </summary>
		private const string SCENARIOIMAGE = "scenarioimage";
		
		// 戻り値
		
		/// <summary>
		/// シナリオ管理情報
		/// </summary>
		private const string MANAGER = "Manager";
		/// <summary>
		/// シナリオ情報コレクション
		/// </summary>
		private const string SCENARIO = "Scenario";
		/// <summary>
		/// Sysprep実施要否
		/// </summary>
		private const string ISNEEDSYSPREP = "IsNeedSysprep";

		/// <summary>
		/// Win系Windows系テンプレート登録用VM設定用シナリオ名取得キー(レジストリ)
		/// </summary>
		private const string DefaultWinMasterSetupVMScenarioRegKey = "DefaultWinMasterSetupVMScenarioName";
		/// <summary>
		/// Win系Windows系テンプレート登録用VM設定用シナリオ名取得キー(レジストリ)のデフォルト
		/// </summary>
		private const string DefaultWinMasterSetupVMScenarioName = "System_WindowsMasterSetupVM";
		/// <summary>
		/// Win系Windows系テンプレート登録用シナリオ名取得キー(レジストリ)
		/// </summary>
		private const string DefaultWinMasterSetupScenarioRegKey = "DefaultWinMasterSetupScenarioName";
		/// <summary>
		/// Win系Windows系テンプレート登録用シナリオ名取得キー(レジストリ)のデフォルト
		/// </summary>
		private const string DefaultWinMasterSetupScenarioName = "System_WindowsMasterSetup";
		/// <summary>
		/// Lin系テンプレート登録用VM設定用シナリオ名取得キー(レジストリ)
		/// </summary>
		private const string DefaultLinMasterSetupScenarioRegKey = "DefaultLinMasterSetupScenarioName";
		/// <summary>
		/// Lin系テンプレート登録用VM設定用シナリオ名取得キー(レジストリ)のデフォルト
		/// </summary>
		private const string DefaultLinMasterSetupScenarioName = "System_LinuxMasterSetup";
		/// <summary>
		/// Win系Windows系テンプレート登録用シナリオを実行しない場合のキー(レジストリ)
		/// </summary>
		private const string DoNotMasterSetupScenarioRegKey = "DoNotMasterSetupScenario";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetManagerAndScenario()
			: base()
		{
			// The key list holds both the input keys (Machine, Replica, ScenarioPoint, template,
			// scenarioimage) and the output keys (Manager, Scenario, IsNeedSysprep), each with its
			// expected type.
			PartsDescription = Resource.GetManagerAndScenario_PartsDescription;
			ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(REPLICA, typeof(ZenvoNor.Model.Machine)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIOPOINT, typeof(string)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE, typeof(ZenvoNor.Model.Scenario)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIOIMAGE, typeof(ZenvoNor.Model.ScenarioImage)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(MANAGER, typeof(ZenvoNor.Model.Manager)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIO, typeof(ZenvoNor.Model.ScenarioCollection)));
			ParamKeyList.Add(new KeyValuePair<string, Type>(ISNEEDSYSPREP, typeof(Boolean)));

			// Only the target machine is write-locked; the replica is read here but gets no lock
			// from this part.
			LockTarget.AddLockTargetKey(MACHINE, aslm.LockAction.WriteLock, true);
		}

		public override void Invoke()
		{
			// Each required input is cast with as, so a value of the wrong type is handled the
			// same as a missing one and reported as a null argument.
			Machine machine = PartsParams[MACHINE] as Machine;
			if (machine == null)
			{
				ThrowArgumentNullException(MACHINE);
			}

			Machine replica = PartsParams[REPLICA] as Machine;
			if (replica == null)
			{
				ThrowArgumentNullException(REPLICA);
			}

			Scenario template = PartsParams[TEMPLATE] as Scenario;
			if (template == null)
			{
				ThrowArgumentNullException(TEMPLATE);
			}

			Model.ScenarioImage image = PartsParams[SCENARIOIMAGE] as ScenarioImage;
			if (image == null)
			{
				ThrowArgumentNullException(SCENARIOIMAGE);
			}

			// 複製元VMにSysprep実施し、Frozenスナップショットを配置済みの場合  
			// テンプレート登録用シナリオは実行しない 
			if (CheckFrozenSnapShotExist(replica) == true)
			{
				// Only IsNeedSysprep is set on this path; Scenario and Manager are left unset.
				StatusDescription = Resource.GetManagerAndScenario_NoNeedSysprepForReusedReplica;
				SetReturnValue(ISNEEDSYSPREP, false);
				return;
			}

			// Type is a flag set, so a machine whose Type is VirtualMachine | Primary matches this
			// test and fails here, even though it also has the VirtualMachine flag.
			if ((machine.Type & MachineType.Primary) == MachineType.Primary)
			{
				// 内部エラー
				ThrowFailOperationException(Resource.RegisterMachine_MachineTypeLostVM);
			}

			if ((machine.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
			{
				Logger(DLevel.ERROR, "Exception!, because the machine type is not VirtualMachine, ");
				ThrowFailStatusException(Resource.GetManagerAndScenario_NotVM);
			}
			// The string must be a member name of ScenarioPoint, matched case-sensitively, so a
			// numeric string is rejected. A null value makes Enum.IsDefined throw
			// ArgumentNullException instead.
			if (!Enum.IsDefined(typeof(ScenarioPoint), PartsParams[SCENARIOPOINT] as string))
			{
				ThrowArgumentException(SCENARIOPOINT);
			}
			ScenarioPoint scenarioPoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), PartsParams[SCENARIOPOINT] as string);
			//管理ソフト1のシナリオ群の取得
			ScenarioCollection scenarios = DataAccess.Scenario.Enumerate(machine, scenarioPoint);

			// Extended parameters are set on each scenario found here from the machine identifier
			// and scenario point. A fallback scenario added further down does not go through this
			// step.
			foreach (Scenario scenario in scenarios)
			{
				DeploymentUtl.SetScenarioExtendParameters(scenario, machine.Identifier, scenarioPoint);
			}
			if (scenarios.Count <= 0)
			{
				// The switch counts as FALSE when the registry value is absent. The comparison
				// ignores case, so "true" or "True" also ends the part without Sysprep.
				string txt = GetStringValue(DoNotMasterSetupScenarioRegKey, "FALSE");
				if (String.Compare(txt, "TRUE", true) == 0)
				{
					// シナリオが見つからない　かつ DoNotMasterSetupScenario が"TRUE "⇒readmeだしてパーツ正常終了 ステータスは設定しない
					StatusDescriptionWithLevel(this, new MessageEventArgs(String.Format(Resource.GetManagerAndScenario_NoScenario), EventHistoryLevel.Easy, Progress));
					SetReturnValue(ISNEEDSYSPREP, false);
					return;
				}
				// マスター黎明用のシナリオが指定管理ソフトに登録されているかチェックを行い
				// 指定管理ソフトにシナリオが登録されていたら使用可能とします。
				//シナリオがない とDoNotMasterSetupScenarioRegKeyがTRUE以外⇒エラー
				Manager manager = GetManager(machine);
				// Without a SystemProvisioning manager the fallback scenario cannot be looked up,
				// so this case fails the part instead of exiting quietly.
				if (manager == null)
				{
					ThrowFailStatusException(String.Format(Resource.ExecuteSysprep_NoManager, machine.Name));
				}
				// The collection was empty, so on this path Scenario ends up holding exactly one
				// entry.
				Scenario useScenario = GetUseScenario(manager, machine, template, image);
				if (useScenario != null)
				{
					scenarios.Add(useScenario);
				}
				else
				{
					// シナリオが見つからない　かつ マスター黎明用のシナリオが未登録⇒readmeだしてパーツ正常終了 ステータスは設定しない
					StatusDescriptionWithLevel(this, new MessageEventArgs(String.Format(Resource.GetManagerAndScenario_NoScenario), EventHistoryLevel.Easy, Progress));
					SetReturnValue(ISNEEDSYSPREP, false);
					return;
				}
			}
			//CMDB中の管理ソフトの取得
			Manager cmdbManager = null;
			// The manager returned is the first SystemProvisioning one met while walking scenarios
			// in collection order and each scenario's managers in enumeration order. Once one is
			// found, later scenarios are not checked. It is looked up again here, separately from
			// GetManager.
			using (Transaction trans = Cmdb.Default.GetTransaction())
			{
				Dao.Manager dao = trans.GetDao<Dao.Manager>();
				foreach (Scenario scenario in scenarios)
				{
					foreach (Manager m in dao.Enumerate(scenario))
					{
						if (m.Type == ManagerType.SystemProvisioning)
						{
							cmdbManager = m;
							break;
						}
					}
					if (cmdbManager != null)
					{
						break;
					}
				}

			}
			// Finding scenarios but no manager still fails the part, so the three outputs below
			// are only ever set together.
			if (cmdbManager == null)
			{
				ThrowFailStatusException(Resource.GetManagerAndScenario_NoManager);
			}
			SetReturnValue(SCENARIO, scenarios);
			SetReturnValue(MANAGER, cmdbManager);
			SetReturnValue(ISNEEDSYSPREP, true);
		}

		/// <summary>
		/// 引数で指定されたサーバーに存在する指定スナップショット名のスナップショットの存在を確認する
		/// </summary>
		/// <param name="machine">サーバー情報</param>
		/// <returns>スナップショットが存在したらtrue、存在しなかったらfalse</returns>
		private bool CheckFrozenSnapShotExist(ZenvoNor.Model.Machine machine)
		{
			// Returns false when the machine has no snapshot operation, when the operation reports
			// or throws an exception, or when it yields no snapshots. It returns true only when a
			// snapshot is named exactly ":Frozen-Replica".
			try
			{
				IGetSnapshots getSnapShot = null;
				getSnapShot = OperationFactory.GetSnapshots(machine);
				if (getSnapShot == null)
				{
					Logger(DLevel.WARNING, "CheckFrozenSnapShotExist operation not found");
					return false;
				}
				getSnapShot.Invoke();
				if (getSnapShot.Exception != null)
				{
					string errorMes = getSnapShot.Exception.Message != null ? getSnapShot.Exception.Message : "";
					Logger(DLevel.WARNING, "CheckFrozenSnapShotExist operation has exception message:{0}", errorMes);
					// The stack trace is split on runs of three spaces so that each frame is
					// logged as its own warning line.
					string[] errorstack = (getSnapShot.Exception.StackTrace != null ? getSnapShot.Exception.StackTrace : "").Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string line in errorstack)
					{
						Logger(DLevel.WARNING, "      stacktrace: " + line);
					}
					return false;
				}
				IEnumerable<Snapshot> snapshots = getSnapShot.Snapshots;
				if (snapshots == null)
				{
					return false;
				}
				// i counts the snapshots examined, so an empty list can be told apart from a list
				// that lacks the frozen snapshot.
				int i = 0;
				foreach (Snapshot snapshot in snapshots)
				{
					if (snapshot.Name == ":Frozen-Replica")
					{
						return true;
					}
					++i;
				}
				if (i == 0)
				{
					return false;

				}
			}
			catch (Exception e)
			{
				string errorMes = e.Message != null ? e.Message : "";
				Logger(DLevel.WARNING, "CheckFrozenSnapShotExist exception message:{0}", errorMes);
				string[] errorstack = (e.StackTrace != null ? e.StackTrace : "").Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string line in errorstack)
				{
					Logger(DLevel.WARNING, "      stacktrace: " + line);
				}
				return false;
			}
			// Reached only when the replica has snapshots but none is the frozen one. The replica
			// is treated as invalid: IsNeedSysprep is set true and the part fails, since this
			// throw is outside the try.
			SetReturnValue(ISNEEDSYSPREP, true);
			ThrowFailOperationException(Resource.Invalid_ReplicaVM);
			return false;
		}

		/// <summary>
		/// 管理サーバから指定された仮想サーバを管理するシナリオ管理を１つ取得
		/// </summary>
		/// <param name="machine">サーバ情報</param>
		/// <returns>シナリオ管理情報</returns>
		private Manager GetManager(Machine machine)
		{
			// Prefers a SystemProvisioning manager linked to the machine itself and otherwise
			// takes the first one registered in the CMDB; each loop returns its first item. An
			// exception during enumeration gives null, the same result as finding nothing.
			using (Transaction trans = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.Manager manager = trans.GetDao<Dao.Manager>();
					//仮想マシンからシナリオ管理検索(複製の場合仮想サーバを作成しているためこちらだけになるはずだが、念のため)
					foreach (Manager m in manager.Enumerate(machine, ManagerType.SystemProvisioning))
					{
						return m;
					}
					//CMDBからシナリオ管理検索
					foreach (Manager m in manager.Enumerate(ManagerType.SystemProvisioning))
					{
						return m;
					}
				}
				catch
				{
					Logger(DLevel.ERROR, "Exception!, enumerate maneger of machine");
					return null;
				}
			}
			Logger(DLevel.ERROR, "not found maneger of machine");
			return null;
		}

		/// <summary>
		/// シナリオを取得
		/// </summary>
		/// <param name="manager">シナリオ管理情報</param>
		/// <param name="machine">サーバ情報</param>
		/// <param name="template">テンプレート情報</param>
		/// <returns>シナリオ情報</returns>
		private Scenario GetUseScenario(Manager manager, Machine machine, Scenario template, Model.ScenarioImage image)
		{
			// The scenario name comes from the OS type of the template's custom profile and, for
			// Windows, the image's VM mode. Each name can be overridden in the registry and is
			// then matched against the manager's scenarios.
			string scenarioName = null;
			OperatingSystemType ostype = 0;

			using (Transaction trans = Cmdb.Default.GetTransaction())
			{
				try
				{
					Dao.CustomProfile dao = trans.GetDao<Dao.CustomProfile>();
					// A failure here, including a missing profile or OS setting that causes a null
					// dereference, is caught and yields null.
					ostype = dao.GetCustomProfile(template).OsCustomSetting.OperatingSystemType;
				}
				catch
				{
					Logger(DLevel.ERROR, "Exception!, get ostype");
					return null;
				}
			}

			// 0 means no OS type was found; it is also the starting value, so this guards the
			// switch.
			if (ostype == 0)
			{
				Logger(DLevel.ERROR, "ostype none");
				return null;
			}
			// VM mode matters only for Windows and WindowsClient: true selects the snapshot-based
			// setup scenario name, false the disk-image one. Linux always uses a single name.
			bool vmMode = image.VmMode;
			switch (ostype)
			{
				case OperatingSystemType.Linux:
					//Linux系シナリオ(デフォルト)
					scenarioName = GetStringValue(DefaultLinMasterSetupScenarioRegKey, DefaultLinMasterSetupScenarioName);
					break;
				case OperatingSystemType.Windows:
				case OperatingSystemType.WindowsClient:
					//Windows系シナリオ(デフォルト)
					if (vmMode == true)
					{
						//Snapshot L服
						scenarioName = GetStringValue(DefaultWinMasterSetupVMScenarioRegKey, DefaultWinMasterSetupVMScenarioName);
					}
					else
					{
						//ディスクイメージ L服
						scenarioName = GetStringValue(DefaultWinMasterSetupScenarioRegKey, DefaultWinMasterSetupScenarioName);
					}
					break;
				default:
					Logger(DLevel.ERROR, "unknown ostype");
					return null;
			}
			try
			{
				using (Transaction trans = Cmdb.Default.GetTransaction())
				{
					Dao.Scenario dao = trans.GetDao<Dao.Scenario>();
					foreach (Scenario useScenario in dao.Enumerate(manager))
					{
						// Names are compared with exact, case-sensitive equality, and the first
						// match is returned.
						if (useScenario.ManagedName == scenarioName)
						{
							return useScenario;
						}
					}
				}
			}
			catch
			{
				Logger(DLevel.ERROR, "Exception!, Enumerate scenario of manager");
				return null;
			}
			Logger(DLevel.ERROR, "not found scenario");
			return null;
		}

		/// <summary>
		/// 指定キーから該当する値をレジストリより取得する。
		/// </summary>
		/// <param name="regKey">キー</param>
		/// <param name="defaultValue">デフォルト値</param>
		/// <returns>レジストリの値</returns>
		private string GetStringValue(string regKey, string defaultValue)
		{
			// The default is returned when the value is absent. When the subkey does not exist,
			// OpenSubKey returns null; the resulting exception is caught and logged, and the
			// default is still returned.
			string value = defaultValue;

			string KeyPath = @"SOFTWARE\CALTETIX\PVM\DPMProvider\";
			try
			{
				using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(KeyPath))
				{
					// ToString means a non-string registry value, such as a DWORD 1, comes back as
					// its text, "1".
					value = rk.GetValue(regKey, defaultValue).ToString();
				}
			}
			catch (Exception)
			{
				Logger(DLevel.ERROR, "Exception!, access Registry " + regKey);
			}
			return value;
		}

	}
}
