/*
 * Identifies a managed machine in one of two ways: by a GUID that is already known, or by a name
 * path of VC URL, datacenter, ESX host and VM name, optionally with a UUID. The Guid getter
 * resolves the path lazily against the configuration database. It tries the UUID first, then walks
 * the name path through getVM, getESX, getDataCenter and getVirtualCenter. Each of these calls the
 * next level up, then searches that level's children by exact name. Guid.Empty marks an unresolved
 * target, and LogMessage renders the most specific part of the path for logging.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// IdttifierTargetをVMwareモジュールのGUIDへ変換する
	/// </summary>
	public class Target : ITargetIdentifier
	{
		private Guid guid;
		private String url;
		private String dataCenter;
		private String esx;
		private String vmName;
		private readonly static Guid INVALID_UUID = new Guid("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF");
		private Guid uuid;

		/// <summary>
		/// VMwareモジュールの要求するパラメーターを文字列整形してログ出力用に整形します。
		/// </summary>
		public string LogMessage
		{
			get
			{
				string args = "";

				// Checks run from the most specific field to the least, so a set url hides the
				// GUID: new Target(g, "u") gives "VC[u]", and GUID[...] appears only when url is
				// also null. Null fields in between print as empty brackets, e.g. "VC[u]
				// DataCenter[] ESX[h]".
				if (vmName != null)
				{
					args = string.Format(CultureInfo.CurrentCulture, "VC[{0}] DataCenter[{1}] ESX[{2}] VM[{3}]", url, dataCenter, esx, vmName);
				}
				else if (esx != null)
				{
					args = string.Format(CultureInfo.CurrentCulture, "VC[{0}] DataCenter[{1}] ESX[{2}]", url, dataCenter, esx);
				}
				else if (dataCenter != null)
				{
					args = string.Format(CultureInfo.CurrentCulture, "VC[{0}] DataCenter[{1}]", url, dataCenter);
				}
				else if (url != null)
				{
					args = string.Format(CultureInfo.CurrentCulture, "VC[{0}]", url);
				}
				else if (guid != Guid.Empty)
				{
					args = string.Format(CultureInfo.CurrentCulture, "GUID[{0}]", guid);
				}
				else
				{
					args = "";
				}

				return args;
			}
		}

		/// <summary>
		/// VMware モジュールで操作に必要なGUIDを返します。
		/// </summary>
		public Guid Guid
		{
			get
			{
				// すでにGUIDが解決済みならGUIDを返す
				if (guid != Guid.Empty) return guid;

				// Logger.Unregister is called before each of the two returns below.
				Logger.Register(Logger.Event);
				// GUIDの値はまだインスタンスに存在しないので、文字情報よりGUIDを探す
				ZenvoNor.Model.Machine resultMachine = null;

				// UUIDのみが指定された場合はこちらの条件に入る
				resultMachine = DbUtil.GetMachineByUuid(uuid);
				// A UUID hit returns at once, and the name path is not checked against it.
				if (resultMachine != null)
				{
					guid = resultMachine.Identifier;
					Logger.Unregister();

					// UUIDで見つかった場合には名前で見る整合性検査を行わない
					return guid;
				}

				// The VM name takes precedence over the ESX name. When neither is set (only url or
				// datacenter), no name lookup is made and the result is Guid.Empty.
				if (vmName != null)
				{
					resultMachine = getVM(url, dataCenter, esx, vmName);
				}
				else if (esx != null)
				{
					resultMachine = getESX(url, dataCenter, esx);
				}

				// Only a found machine is kept. When nothing is found, guid stays Guid.Empty, so
				// the next read of Guid repeats the whole lookup.
				if (resultMachine == null)
				{
					// 見つからなかった場合=とりあえずGUIDを空で返します。
					guid = Guid.Empty;
				}
				else
				{
					guid = resultMachine.Identifier;
				}

				Logger.Unregister();

				return guid;
			}
			set
			{
				// The setter only fills an unresolved target. Once guid is set, whether by a
				// constructor, a lookup or this setter, later assignments are ignored.
				if (guid == Guid.Empty)
				{
					guid = value;
				}
			}
		}

		public Guid Uuid => uuid;

		internal Target()
		{
			this.url = null;
			this.dataCenter = null;
			this.esx = null;
			this.vmName = null;
			this.guid = Guid.Empty;
		}

		/// <summary>
		/// Leaves datacenter, ESX and VM name null and uuid at its default. Guid therefore returns
		/// the given guid directly, unless that guid is Guid.Empty.
		/// </summary>
		internal Target(Guid guid, string url)
		{
			this.guid = guid;
			this.url = url;
		}

		internal Target(string url, string datacenter, string esx, string vmName, Guid uuid)
		{
			this.url = url;
			this.dataCenter = datacenter;
			this.esx = esx;
			this.vmName = vmName;
			this.guid = Guid.Empty;
			this.uuid = uuid;
		}

		internal Target(string url, string datacenter, string esx, string vmName)
		{
			this.url = url;
			this.dataCenter = datacenter;
			this.esx = esx;
			this.vmName = vmName;
			this.guid = Guid.Empty;
			this.uuid = Guid.Empty;
		}

		internal Target(string url, string datacenter, string esx, Guid uuid)
		{
			this.url = url;
			this.dataCenter = datacenter;
			this.esx = esx;
			this.vmName = null;
			this.guid = Guid.Empty;
			this.uuid = uuid;
		}

		internal Target(string url, string datacenter, string esx)
		{
			this.url = url;
			this.dataCenter = datacenter;
			this.esx = esx;
			this.vmName = null;
			this.guid = Guid.Empty;
			this.uuid = Guid.Empty;
		}

		private ZenvoNor.Model.Machine getVM(String url, String datacenter, String esx, String vmName)
		{
			Logger.Out.Trace5("in");
			// Resolves the ESX host first, then finds the manager record for that host, then
			// searches the machines under it for the first exact VM-name match.
			ZenvoNor.Model.Machine esxInfo = getESX(url, datacenter, esx);
			ZenvoNor.Model.Manager esxMgr = null;
			ZenvoNor.Model.Machine retMachine = null;
			if (esxInfo == null)
			{
				Logger.Out.Trace5("out");
				return null;
			}

			using (var cmdbTransaction = Cmdb.Default.GetTransaction())
			{
				Manager daoManager = cmdbTransaction.GetDao<Manager>();
				esxMgr = daoManager.Find(esxInfo);
			}
			// A host with no manager record ends the lookup with null.
			if (esxMgr == null)
			{
				Logger.Out.Trace1(esx + " is not VMS");
				Logger.Out.Trace5("out");
				return null;
			}

			{
				List<ZenvoNor.Model.Machine> vmList = null;
				using (var cmdbTransaction = Cmdb.Default.GetTransaction())
				{
					Machine daoMachine = cmdbTransaction.GetDao<Machine>();
					// The list is copied inside the using block, so the DAO enumeration finishes
					// before the transaction is disposed.
					vmList = new List<ZenvoNor.Model.Machine>(daoMachine.Enumerate(esxMgr));
				}

				if (vmList == null)
				{
					Logger.Out.Trace1(esxMgr.HostName + " don't have VM");
					Logger.Out.Trace5("out");
					return null;
				}

				foreach (ZenvoNor.Model.Machine tmpVM in vmList)
				{
					if (tmpVM.Name == vmName)
					{
						retMachine = tmpVM;
						break;
					}
				}

				if (retMachine == null)
				{
					Logger.Out.Trace1(vmName + " is not managed by " + esxMgr.HostName);
					Logger.Out.Trace5("out");
					return null;
				}

				Logger.Out.Trace5("out");
				return retMachine;
			}
		}

		private ZenvoNor.Model.Machine getESX(String url, String datacenter, String esx)
		{
			Logger.Out.Trace5("in");
			// The ESX name is searched only among machines under the resolved datacenter, so a
			// host of the same name under another datacenter is not matched.
			ZenvoNor.Model.PhysicalGroup datacenterInfo = getDataCenter(url, datacenter);
			ZenvoNor.Model.Machine retMachine = null;
			if (datacenterInfo == null)
			{
				Logger.Out.Trace5("out");
				return null;
			}

			List<ZenvoNor.Model.Machine> esxList = null;
			using (var cmdbTransaction = Cmdb.Default.GetTransaction())
			{
				Machine daoMachine = cmdbTransaction.GetDao<Machine>();
				esxList = new List<ZenvoNor.Model.Machine>(daoMachine.Enumerate(datacenterInfo));
			}
			if (esxList == null)
			{
				Logger.Out.Trace1("Machine does not exist at " + datacenter + " in DB");
				Logger.Out.Trace5("out");
				return null;
			}

			foreach (ZenvoNor.Model.Machine tmpMachine in esxList)
			{
				if (tmpMachine.Name == esx)
				{
					retMachine = tmpMachine;
					break;
				}
			}
			if (retMachine == null)
			{
				Logger.Out.Trace1(esx + " does not exist at " + datacenter + " in DB");
				Logger.Out.Trace5("out");
				return null;
			}

			Logger.Out.Trace5("out");
			return retMachine;
		}

		private ZenvoNor.Model.PhysicalGroup getDataCenter(String url, String datacenter)
		{
			Logger.Out.Trace5("in");
			ZenvoNor.Model.Manager vcInfo = getVirtualCenter(url);
			ZenvoNor.Model.PhysicalGroup retPg = null;
			if (vcInfo == null)
			{
				Logger.Out.Trace5("out");
				return null;
			}

			List<ZenvoNor.Model.PhysicalGroup> pgList = null;
			using (var cmdbTransaction = Cmdb.Default.GetTransaction())
			{
				PhysicalGroup daoPhysicalGroup = cmdbTransaction.GetDao<PhysicalGroup>();
				pgList = new List<ZenvoNor.Model.PhysicalGroup>(daoPhysicalGroup.Enumerate(vcInfo));
			}
			if (pgList == null)
			{
				Logger.Out.Trace1("DataCenter dose not exsit at " + url + " in DB");
				Logger.Out.Trace5("out");
				return null;
			}
			foreach (ZenvoNor.Model.PhysicalGroup tmpPg in pgList)
			{
				// Both type and name must match, so a group of another type with the same name is
				// skipped.
				if (tmpPg.Type == ZenvoNor.PhysicalGroupType.DataCenter && tmpPg.Name == datacenter)
				{
					retPg = tmpPg;
					break;
				}
			}

			if (retPg == null)
			{
				Logger.Out.Trace1(datacenter + " does not exist at " + url + " in DB");
				Logger.Out.Trace5("out");
				return null;
			}

			Logger.Out.Trace5("out");
			return retPg;
		}


		private ZenvoNor.Model.Manager getVirtualCenter(String url)
		{
			Logger.Out.Trace5("in");
			var retManager = default(ZenvoNor.Model.Manager);
			List<ZenvoNor.Model.Manager> managerList = null;

			using (var cmdbTransaction = Cmdb.Default.GetTransaction())
			{
				Manager daoManager = cmdbTransaction.GetDao<Manager>();
				managerList = new List<ZenvoNor.Model.Manager>(daoManager.Enumerate());
			}
			if (managerList == null)
			{
				Logger.Out.Trace1("Manager does not exist in DB");
				Logger.Out.Trace5("out");
				return null;
			}
			foreach (ZenvoNor.Model.Manager tmpManager in managerList)
			{
				// url must equal the text of VMwareOperation.BuildUrl for the manager exactly, as
				// an ordinal, case-sensitive string comparison. The first VC-type manager that
				// matches is used.
				if (tmpManager.Type == ZenvoNor.ManagerType.VC && VMwareOperation.BuildUrl(tmpManager).ToString() == url)
				{
					retManager = tmpManager;
					break;
				}
			}

			if (retManager == null)
			{
				Logger.Out.Trace1(url + " does not exist in DB");
				Logger.Out.Trace5("out");
				return null;
			}

			Logger.Out.Trace5("out");
			return retManager;
		}
	}
}
