/*
 * Links a machine's NICs to SwitchBlade ports by running CollectMachineRelationsBase for every
 * pairing of NIC and SwitchBlade manager. The physical machine behind the given machine, its NICs
 * and the manager list are all read in one transaction that closes before any pairing runs. If no
 * physical machine is found, no pairing runs. Exceptions thrown by a pairing are caught and
 * logged, so the remaining pairs still run. Progress is reported in fixed steps of 25, 75 and 100.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.SwitchBlade
{
	/// <summary>
	/// CollectMachineRelations クラスは、SwitchBladeOperationBase クラスから派生し、
	/// ICollectMachineRelations インターフェイスを実装して、ネットワーク関連の
	/// 操作をおこなうオペレーションのマシン関連モデル情報の収集を行います。
	/// </summary>
	public class CollectMachineRelations : SwitchBladeOperationBase, ICollectMachineRelations
	{
		/// <summary>
		/// 対象のマシンを示します。
		/// </summary>
		private Machine machine;

		/// <summary>
		/// マシンを取得または設定します。
		/// </summary>
		public Machine Machine
		{
			get { return this.machine; }
			set { this.machine = value; }
		}

		/// <summary>
		/// CollectMachineRelations クラスのインスタンスを初期化します。
		/// </summary>
		public CollectMachineRelations(Machine machine)
			: base(null)
		{
			this.machine = machine;
		}

		/// <summary>
		/// 実際の処理を行います。
		/// </summary>
		protected override void Worker()
		{
			// Starts as an empty list rather than null, so the loops below are simply skipped when
			// no physical machine is found.
			List<Parts> nics = new List<Parts>();
			List<Manager> managers = null;
			
			SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
				String.Format(CultureInfo.CurrentCulture, Resources.TraceCollectMachineRelations, Resources.Start, getMachineString(this.machine)));

			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				Machine physicalMachine = getPhysicalMachine(session, this.machine);

				if (physicalMachine != null)
				{
					nics = getNICs(session, physicalMachine);
				}
				
				ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
				managers = new List<Manager>(managerDao.Enumerate(ManagerType.SwitchBlade));
			}

			SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 25);

			foreach (Parts nic in nics)
			{
				// Each NIC is tried against every manager; for example, 2 NICs and 3 managers give
				// six operations, run one after another.
				foreach (Manager manager in managers)
				{
					try
					{
						SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, getManagerString(manager));
						CollectMachineRelationsBase operation = new CollectMachineRelationsBase(manager, nic);
						operation.Invoke();
					}
					catch (Exception exception)
					{
						// The failing pair is logged with its manager, and the loops go on to the
						// next pair.
						SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, exception);
						SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
							String.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally,
								getManagerString(manager),
								exception.Message));
					}
				}
			}

			// Progress goes from 25 straight to 75 and then 100; no progress is reported per pair.
			SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 75);
			SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100);

			SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
				String.Format(CultureInfo.CurrentCulture, Resources.TraceCollectMachineRelations, Resources.End, getMachineString(this.machine)));
		}
	}
}
