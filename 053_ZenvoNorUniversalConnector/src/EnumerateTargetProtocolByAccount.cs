/*
 * Lists the protocols a machine supports for one connection type, each paired with an Active or
 * Inactive status, declaring Admin as its authority. InvokeImpl reads the machine by id and throws
 * if it is missing. It then computes the default protocols for that machine and type and runs each
 * protocol provider returned by OperationFactory.GetProtcols. Supported protocols are collected
 * with no repeated AccountProtocol value, the first provider to report one winning. A protocol is
 * marked Active only when its AccountProtocol is among the defaults.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using static ZenvoNor.ConfigurationManagement.Condition.ConditionUtility;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    using Machine = ZenvoNor.Model.Machine;
	/// <summary>
	/// プロトコルを列挙するスクリプトクラス(Machine エンティティ指定)をアカウント優先で取得する。
	/// </summary>
	class EnumerateTargetProtocolByAccount : OperationContract<List<KeyValuePair<Protocol ,ProtocolStatus>>>
	{
		/// <summary>機器IDのパラメータ</summary>
		private const string machineIdParamKey = "machineId";

		/// <summary>
		/// Resource key passed to GetLocalizedMessage, not the message text itself.
		/// </summary>
		private const string ArgumentExceptionMessage = "ArgumentExceptionMessage";

		/// <summary>
		/// 利用可能な権限を取得する
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Admin; }
		}

		/// <summary>
		/// Selects both the providers that GetProtcols returns and the default protocol that
		/// GetDefaultRangeProtocolsForMachine yields.
		/// </summary>
		private readonly ConnectType type;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="machineId">機器のID</param>
		/// <param name="type"></param>
		public EnumerateTargetProtocolByAccount(Guid machineId, ConnectType type)
		{
			this.ParameterList[machineIdParamKey] = machineId;
			this.type = type;
		}

		/// <summary>
		/// スクリプトクラス内の一連の処理内容にて、独自の処理内容が記述されているスクリプトインスタンスメソッド
		/// </summary>
		protected override List<KeyValuePair<Protocol, ProtocolStatus>> InvokeImpl()
		{
			//cmdbからMachineエンティティを取得する
			using (var transaction = Cmdb.Default.GetTransaction())
			{
				var dao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
				var machine = dao.Read((Guid)this.ParameterList[machineIdParamKey]);
				if (machine == null)
				{
					// The machine id is formatted into the localized message, so the error names
					// the id that was not found.
					throw new ArgumentException(string.Format(this.GetLocalizedMessage(ArgumentExceptionMessage), this.ParameterList[machineIdParamKey]));
				}



				//機器の種類から割り当てられたigetprotocols実装を取得する
				var defaults = this.GetDefaultRangeProtocolsForMachine(machine, type);
				var ipp = OperationFactory.GetProtcols(machine,type);
				var list = new List<KeyValuePair<Protocol, ProtocolStatus>>();
				foreach (var obj in ipp)
				{
					// Exception is checked after each Invoke and rethrown, so one failing provider
					// aborts the whole list.
					obj.Invoke();
					if (obj.Exception != null)
					{
						throw obj.Exception;
					}
					// A provider whose SupportProtocols is null contributes nothing.
					if (obj.SupportProtocols != null)
					{
						foreach (var protocol in obj.SupportProtocols)
						{
							// Uniqueness is by AccountProtocol. If two providers both report IPMI,
							// only the first provider's Protocol object is kept.
							if (!list.Exists(p => p.Key.AccountProtocol == protocol.AccountProtocol))
							{
		                        // Example: for a BMC connection whose defaults hold only IPMI, an
		                        // IPMI entry becomes Active and every other reported protocol
		                        // Inactive. With empty defaults every entry is Inactive.
		                        if (defaults.Exists(p => protocol.AccountProtocol == p.AccountProtocol))
		                        {
		                        	list.Add(new KeyValuePair<Protocol, ProtocolStatus>(protocol, ProtocolStatus.Active));
		                        }
		                        else
		                        {
		                        	list.Add(new KeyValuePair<Protocol, ProtocolStatus>(protocol, ProtocolStatus.Inactive));
		                        }
							}
						}
					}
				}

				return list;
			}
		}

		/// <summary>
		/// 指定した機器のデフォルト割当プロトコルを返却する
		/// </summary>
		/// <param name="machine"></param>
		private List<Protocol> GetDefaultRangeProtocolsForMachine(Machine machine,ConnectType type)
		{
			var ret = new List<Protocol>();
		    // A ConnectType other than BMC or Host matches no case and yields an empty list.
		    switch (type)
		    {
                case ConnectType.BMC:
                        // IPMI becomes a default only when the machine type has none of the
                        // HostBmc bits set.
                        if ((machine.Type & MachineType.HostBmc) == 0)
                        {
                            var ipmiProtocol = new Protocol(AccountProtocolType.IPMI);
                            // This opens a second transaction while the one in InvokeImpl is still
                            // open.
                            using (var transaction = Cmdb.Default.GetTransaction())
                            {
                                var dao = transaction.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                                var parameter = new BmcAliveMonitoringConfiguration();
                                // Reads the BMC default-monitor setting from the general
                                // parameters, with true passed as the fallback, and copies it into
                                // the IPMI protocol's MonitoringEnable.
                                parameter.BmcDefaultEnableMonitor = dao.GetParameter(BmcAliveMonitoringConfiguration.GetName(() => parameter.BmcDefaultEnableMonitor), true);
                                ipmiProtocol.MonitoringEnable = parameter.BmcDefaultEnableMonitor;
                            }
                            ret.Add(ipmiProtocol);
                        }
                    break;
                case ConnectType.Host:
				    // For Host connections, WMI becomes the default only when none of the
				    // NotHostBmc bits are set on the machine type.
				    if ((machine.Type & MachineType.NotHostBmc) == 0)
				    {
				    	var ipmiProtocol = new Protocol(AccountProtocolType.Wmi);
				    	ret.Add(ipmiProtocol);
				    }
				    break;
		    }

		    return ret;
		}


	}
}
