/*
 * Acts as a provider that hands out BMC/IPMI request objects and alive-monitoring machine sets for
 * machines that have no manager of their own. The constructor fills two static lookup tables from
 * a sensor template XML file. Load creates and starts both alive-monitoring schedulers, and Unload
 * stops them, so Load must run before Unload. Each request factory asks isSupported whether the
 * machine type is allowed and a BMC/IPMI protocol record exists, returns null if not, and
 * otherwise builds the request with the shared dummy Manager. The alive-monitoring factories
 * filter machines through per-machine checks and return null when none remain.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ZenvoNor.Provider.Pim.AliveMonitoring;
using ZenvoNor.Provider.Pim.Properties;
using System.Collections.Generic;

namespace ZenvoNor.Provider.Pim
{
    using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;
	///////////////////////////////////////////////////////////////////////////////////
	// <summary>PIMと通信するプロバイダーです</summary>
	// <remarks>本プロバイダーはプロトコル"PIM"に対応しています</remarks>
	///////////////////////////////////////////////////////////////////////////////////
    [Module("PimProvider", RequiredLicenses = OptionLicenses.PIM)]
	public class PimProvider : ManagerlessProviderBase,
		ILEDTurnOnRequestFactory,
		ILEDTurnOffRequestFactory,	
		IClearSELRecordFactory,
		IGetSELInformationFactory,
		IDumpRequestFactory,
		IRefreshMachineFactory,
		ICollectOperationFactory,
		IInvestigateMachineFactory,
		IGetWattageFactory,
		IGetConsoleInfoFactory,
        IAliveMonitoringMachinesFactory,
        IBmcAliveMonitoringMachinesFactory,
		IOperationFactory
	{
		/// <summary>
		/// Bare file name; the constructor joins it with the directory from
		/// Utility.GetConfDirectoryPath, so the template must sit in that configuration directory.
		/// </summary>
		private const string	XMLFILENAME	= "PIMSensorTemplate.xml";		//Sensor Template

        // <summary>Managerを持たないプロバイダーからこのインターフェースを呼び出す為のダミーManager</summary>
		private Manager	_dummyManager;

        // <summary>Providerのモジュール名称</summary>
        public static string ProviderName
        {
            // Also passed as the source name in every log call of this class.
            get { return "PimProvider"; }
        }
		/////////////////////////////////////////////
        // Alive監視用の変数
        /////////////////////////////////////////////
        // Aliveマシン監視スケジューラ
        AliveMonitorScheduler aliveMonitorScheduler;

        /// <summary>
        /// Created in Load rather than in the constructor, so this field and aliveMonitorScheduler
        /// stay null until Load runs.
        /// </summary>
        BmcAliveMonitorScheduler bmcAliveMonitorScheduler;

		///////////////////////////////////////////////////////////////////////////////////
		// <summary>コンストラクタです</summary>
		///////////////////////////////////////////////////////////////////////////////////
		public PimProvider() : base()
		{
            
			// Every factory method below passes this object to the request it builds, and never
			// the manager argument it receives.
			_dummyManager	= new Manager ();
			_dummyManager.Type			= ManagerType.IPMI;
			_dummyManager.ProductName	= "Out-of-Band Management";
			
			// Any failure while loading the template, including a missing file, is logged and
			// swallowed, so the provider still constructs with whatever entries were added before
			// the failure.
			try
			{
				//XmlファイルのLoad
				string	dirPath	= Utility.GetConfDirectoryPath ();
				string	filePath= Path.Combine(dirPath, XMLFILENAME);
				PimProviderLog.TraceDetail(ProviderName,string.Format("filePath = [{0}]",filePath));
				using (FileStream fs = new FileStream(filePath, FileMode.Open))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(PIMSensorTemplate));
					// DTD content is ignored and no external resources are resolved while the
					// template is read.
					XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
					PIMSensorTemplate root = (PIMSensorTemplate)serializer.Deserialize(XmlReader.Create(fs, readerSettings));
					// ExclusionDefault is static and Dictionary.Add throws on a repeated key, so a
					// duplicate key in the file, or a second construction in the same process,
					// ends loading in the catch below.
					foreach (ExclusionDefault eventExclusion in root.ExclusionDefault)
					{
						ExclusionDefault.Add(eventExclusion.Key, eventExclusion.Default);
					}
					// Groups sensor types under their event ID; for example, entries (ID 5, type
					// 1) and (ID 5, type 2) give 5 → [1, 2], and duplicate sensor types are kept
					// as separate list items.
					foreach (ESMPROEventID esmpro in root.ESMPROEventID)
					{
						if (ESMPROEventIDList.ContainsKey(esmpro.EventID))
						{
							ESMPROEventIDList[esmpro.EventID].Add(esmpro.SensorType);
						}
						else
						{
							ESMPROEventIDList.Add(esmpro.EventID, new List<byte>{esmpro.SensorType});
						}
					}
				}
				// Counts are of distinct keys, so the event ID count can be lower than the number
				// of ESMPROEventID entries in the file.
				PimProviderLog.DebugLog(ProviderName,DLevel.INFO, string.Format("ExclusionDefault Count:{0}", ExclusionDefault.Count));
				PimProviderLog.DebugLog(ProviderName,DLevel.INFO, string.Format("ESMPROEventID    Count:{0}", ESMPROEventIDList.Count));
			}
			catch (Exception e)
			{
                PimProviderLog.TraceError(ProviderName,"PIMSensorTemplete.xml not found or read error.", e);
			}
		}

        /// <summary>
        /// プロバイダのロード時の動作を規定します。
        /// Aliveマシン監視スケジューラを作成し開始させます
        /// </summary>
        public override bool Load()
        {
            // Fresh schedulers replace any existing ones on each call.
            aliveMonitorScheduler = new AliveMonitorScheduler();
            bmcAliveMonitorScheduler = new BmcAliveMonitorScheduler();
            // The && chain short-circuits, so once one step returns false the later Load calls are
            // skipped and the method reports false.
            return base.Load() && AliveMonitor.Instance.Load() && aliveMonitorScheduler.Load() && bmcAliveMonitorScheduler.Load();
        }

        /// <summary>
        /// プロバイダのアンロード時動作を規定します。
        /// Aliveマシン監視スケジューラを停止させます。
        /// </summary>
        public override bool Unload()
        {
            // Stops in the order base, OS scheduler, shared AliveMonitor, BMC scheduler, and skips
            // the rest once one returns false; it relies on Load having set both scheduler fields.
            return base.Unload()
                && aliveMonitorScheduler.UnLoad()
                && AliveMonitor.Instance.Unload()
                && bmcAliveMonitorScheduler.Unload();
        }

        /// <summary>
        /// PIM通信可能かを調べます
        /// </summary>
        private bool isSupported(Machine machine, ConnectType cType, AccountProtocolType aType)
        {
            // Returns true only when the machine type is allowed and the configuration database
            // has a protocol record for this machine with the given connection and account
            // protocol types.
            try
            {
                if (isSupportedByMachine(machine))
                {
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        Protocol protocol = tran.GetDao<ConfigurationManagement.Dao.Protocol>().ReadAny(machine.Identifier, cType, aType);
                        if(protocol != null)
                            return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Database errors are logged and rethrown wrapped in CmdbOperationException with
                // the machine name; any other exception is rethrown unchanged, so callers see an
                // exception rather than false.
                PimProviderLog.TraceError(ProviderName,string.Format(Properties.Resources.TraceError,
                    PimUtility.GetMethodName(), PimUtility.GetTopMethodName(GetType().Name), machine.Name, string.Format("<<<< {0}-{1}", cType, aType)), e);
                if (e is DataAccessException)
                    throw new CmdbOperationException(string.Format(Properties.Resources.ErrorDataBaseFailedWithName, machine.Name), e);
                throw;
            }
            return false;
        }
		
	    /// <summary>
	    /// Uses bit tests, so a machine whose Type includes the CMM or HASERVER flag together with
	    /// other flags is still refused.
	    /// </summary>
	    private bool isSupportedByMachine(Machine machine)
		{
		    // CMM、HASERVER(DiffractionServer)はサポートしない
            if ((machine.Type & MachineType.CMM) == MachineType.CMM
                || (machine.Type & MachineType.HASERVER) == MachineType.HASERVER)
                return false;

		    return true;
		}	
        /// <summary>
        /// Admits a machine to OS-level alive monitoring only after three gates: run, event and
        /// maintenance state; ping and port status; and at least one alive-monitoring definition.
        /// Any exception, including one from a missing server definition, ends in false.
        /// </summary>
        private bool isSupportedForAliveMonitor(Machine machine)
        {
            try
            {
                // Skips a machine unless it is Started, forwards events and is not in maintenance.
                if (machine.RunningStatus != RunningStatus.Started
                    || machine.EventPolicyStatus != EventPolicyStatus.EventForward
                    || machine.MaintenanceStatus == MaintenanceStatus.IN)
                {
                    AliveMonitorLog.DebugLog("isSupportedForAliveMonitor", DLevel.INFO,
                        string.Format("{0} skip:RunningStatus={1}, EventPolicyStatus={2}, MaintenanceStatus={3}", 
                        machine.Name, machine.RunningStatus, machine.EventPolicyStatus, machine.MaintenanceStatus));
                    return false;
                }

                //機器データベースから値を取得する
                HardwarePartsStatus pingStatus = HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine.Identifier, HardwarePartsStatusName.PingStatus);
                HardwarePartsStatus portStatus = HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine.Identifier, HardwarePartsStatusName.PortStatus);

                // A missing status row counts as not monitored. Example: ping row null, port
                // NotMonitoring and hardware status not Normal skips the machine; the same machine
                // with Normal hardware status passes this gate.
                if ((pingStatus == null || pingStatus.PartsState == HardwarePartsState.NotMonitoring)
                 && (portStatus == null || portStatus.PartsState == HardwarePartsState.NotMonitoring)
                 && machine.HardwareStatus != HardwareStatus.Normal)
                {
                    var log = string.Format("{0} skip:HWStatus={1}, pingStatus={2}, portStatus={3}", 
                        machine.Name, machine.HardwareStatus,
                        pingStatus == null ? "null" : pingStatus.PartsState.ToString(),
                        portStatus == null ? "null" : portStatus.PartsState.ToString());
                    AliveMonitorLog.DebugLog("isSupportedForAliveMonitor", DLevel.INFO, log);
                    return false;
                }

                // 死活監視設定取得
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.ServerDefinition dao = tran.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                    ConfigurationManagement.Dao.AliveMonitoringDefinition aliveMonitoringDao = tran.GetDao<ConfigurationManagement.Dao.AliveMonitoringDefinition>();
                    ServerDefinition serverDef = dao.Read(machine);
                    // A definition may be held by the owner group, the running group or the
                    // machine itself; one of the three is enough to monitor the machine.
                    AliveMonitoringDefinition ownerGroupSetting = aliveMonitoringDao.ReadByTargetId(serverDef.OwnerGroupId);
                    AliveMonitoringDefinition runningGroupSetting = aliveMonitoringDao.ReadByTargetId(serverDef.RunningGroupId);
                    AliveMonitoringDefinition machineSetting = aliveMonitoringDao.ReadByTargetId(serverDef.Identifier);

                    if (ownerGroupSetting == null
                     && runningGroupSetting == null
                     && machineSetting == null)
                    {
                        return false;
                    }

                }
                return true;
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Admits a machine to BMC alive monitoring when it has a BMC/IPMI protocol with monitoring
        /// enabled, is not in maintenance, and has not had both BMC status rows set to
        /// NotMonitoring. Exceptions, including CmdbOperationException from isSupported, end in
        /// false.
        /// </summary>
        private bool isSupportedForBMCAliveMonitor(Machine machine)
        {
            try
            {
                if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI)
                    ||  machine.MaintenanceStatus == MaintenanceStatus.IN)
                {
                    var log = string.Format("{0} skip:RunningStatus={1}, EventPolicyStatus={2}, MaintenanceStatus={3}",
                        machine.Name, machine.RunningStatus, machine.EventPolicyStatus, machine.MaintenanceStatus);
                    BmcAliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.INFO, log);
                    return false;
                }
                // アカウント情報取得
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    // Reads the protocol again, now to check MonitoringEnable; isSupported only
                    // tests that a record exists.
                    Protocol protocol = tran.GetDao<ConfigurationManagement.Dao.Protocol>().ReadAny(machine.Identifier, ConnectType.BMC, AccountProtocolType.IPMI);
                    if(protocol == null || protocol.MonitoringEnable == false)
                    {
                        var log = string.Format("{0} skip: Account is Null or MonitoringEnable is false.", machine.Name);
                        BmcAliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.INFO, log);
                        return false;
                    }
                }

                //機器データベースから値を取得する
                HardwarePartsStatus pingStatus = HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine.Identifier, HardwarePartsStatusName.BMC_PingStatus);
                HardwarePartsStatus portStatus = HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine.Identifier, HardwarePartsStatusName.BMC_PortStatus);

                // Unlike the OS-level check, a missing status row here does not skip the machine;
                // it is skipped only when both rows exist and both are NotMonitoring.
                if (pingStatus != null && pingStatus.PartsState == HardwarePartsState.NotMonitoring
                 && portStatus != null && portStatus.PartsState == HardwarePartsState.NotMonitoring)
                {
                    var log = string.Format("{0} skip:HWStatus={1}, pingStatus={2}, ipmiStatus={3}",
                        machine.Name, machine.HardwareStatus, pingStatus.PartsState, portStatus.PartsState);
                    BmcAliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.INFO, log);
                    return false;
                }

                return true;
            }
            catch { }
            return false;
        }
        ///////////////////////////////////////////////////////////////////////////////////
        // <summary>DumpRequestクラスのインスタンスを生成します</summary>
        // <param name="manager">生成に使用するManagerオブジェクト</param>
        // <param name="machine">生成に使用するMachineオブジェクト</param>
        // <returns>DumpRequestクラスのインスタンス</returns>
        ///////////////////////////////////////////////////////////////////////////////////
        public IDumpRequest DumpRequest(Manager manager, Machine machine)
        {
            // Each request factory below keeps this pattern: a null result means the provider does
            // not handle the machine, and an exception means the database lookup failed.
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;

            return new DumpRequest(_dummyManager, machine);
        }

        ///////////////////////////////////////////////////////////////////////////////////
        // <summary>AliveMonitoringMachinesクラスのインスタンスを生成します</summary>
        // <param name="machines">生成に使用するMachineオブジェクトリスト</param>
        // <param name="targetType">監視対象の種別</param>
        // <returns>AliveMonitoringMachinesクラスのインスタンス</returns>
        ///////////////////////////////////////////////////////////////////////////////////
        public IAliveMonitoringMachines AliveMonitoringMachines(Machine[] machines,AliveMonitoringTargetType targetType)
        {
            // Handles only requests whose flags include Administration or
            // UnderlyingOperatingSystem; a request for other flags alone gets null.
            if ((targetType & (AliveMonitoringTargetType.Administration | AliveMonitoringTargetType.UnderlyingOperatingSystem)) == 0)
                return null;

            List<Machine> monitored = new List<Machine>();

            // The machines array must be non-null.
            foreach (Machine machine in machines)
            {
                if (isSupportedForAliveMonitor(machine))
                    monitored.Add(machine);
            }

            if (monitored.Count == 0)
                return null;

            return new AliveMonitoringMachines(monitored.ToArray(), targetType);
        }
        ///////////////////////////////////////////////////////////////////////////////////
        // <summary>BmcAliveMonitoringMachinesクラスのインスタンスを生成します</summary>
        // <param name="machines">生成に使用するMachineオブジェクトリスト</param>
        // <param name="targetType">監視対象の種別</param>
        // <returns>BmcAliveMonitoringMachinesクラスのインスタンス</returns>
        ///////////////////////////////////////////////////////////////////////////////////
        public IBmcAliveMonitoringMachines BmcAliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
        {
            // Handles only requests whose flags include BMC; as in AliveMonitoringMachines, null
            // also comes back when no machine passes the per-machine check.
            if ((targetType & AliveMonitoringTargetType.BMC) == 0)
                return null;

            List<Machine> monitored = new List<Machine>();

            foreach (Machine machine in machines)
            {
                if (isSupportedForBMCAliveMonitor(machine))
                    monitored.Add(machine);
            }

            if (monitored.Count == 0)
                return null;

            return new BmcAliveMonitoringMachines(monitored.ToArray(), targetType);
        }
		///////////////////////////////////////////////////////////////////////////////////
		// <summary>LEDTurnOnRequestクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>LEDTurnOnクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
		public ILEDTurnOnRequest LEDTurnOnRequest(Manager manager, Machine machine)
		{
			if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;
			
			return new LEDTurnOnRequest(_dummyManager,machine);
		}

		///////////////////////////////////////////////////////////////////////////////////
		// <summary>LEDTurnOffクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>LEDTurnOffクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
		public ILEDTurnOffRequest LEDTurnOffRequest(Manager manager, Machine machine)
		{
			if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;
			
			return new LEDTurnOffRequest(_dummyManager,machine);
		}
		
		///////////////////////////////////////////////////////////////////////////////////
		// <summary>ClearSELRecordの制御を行うクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>ClearSELRecordの制御を行うクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
	    public IClearSELRecord ClearSELRecord(Manager manager, Machine machine)
        {
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;
            return new ClearSELRecord(_dummyManager, machine);
        }

		///////////////////////////////////////////////////////////////////////////////////
		// <summary>GetSELInformationの制御を行うクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>GetSELInformationの制御を行うクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
	    public IGetSELInformation GetSELInformation(Manager manager, Machine machine)
        {
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;
            return new GetSELInformation(_dummyManager, machine);
        }

	    #region ICollectOperationFactory メンバ

	    public CollectTargetMap CollectableInformation
	    {
            // Declares the three targets this provider collects; RefreshMachine accepts a request
            // only if PowerStatus or Hardware is among them.
            get { return CollectTargetMap.PowerStatus | CollectTargetMap.Hardware | CollectTargetMap.Spec; }
	    }

	    public IRefreshMachine RefreshMachine(Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
	    {
	        // A request for Spec alone returns null.
	        if ((collectTargetRequest & (CollectTargetMap.PowerStatus | CollectTargetMap.Hardware)) == 0)
	            return null;

	        // ipmiが通信出来ないマシンはskip
	        if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
	            return null;
	        // A calculation-server subtype with Spec requested is refused. Example: Hardware|Spec
	        // for such a machine returns null, while Hardware alone yields a RefreshMachine.
	        if ((machine.MachineSubType & ModelConstant.MachineSubModelTypeCalcServer) == ModelConstant.MachineSubModelTypeCalcServer
	            && (collectTargetRequest & CollectTargetMap.Spec) == CollectTargetMap.Spec)
	            return null;
            return new RefreshMachine(_dummyManager, machine, collectTargetRequest, reserveMachineRequest);
	    }

	    #endregion

	    #region IInvestigateMachineFactory メンバ

	    public IInvestigateMachine InvestigateMachine(Manager manager, Machine machine, InvestigateTargetType targetType, params object[] investigateParam)
	    {
            // Only the HashResource investigation target is handled.
            if ((targetType & InvestigateTargetType.HashResource) == 0)
                return null;

            // ipmiが通信出来ないマシンはskip
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;

            return new InvestigateMachine(_dummyManager, machine, targetType, investigateParam);
        }

	    #endregion

        #region IGetWattageFactory メンバ

        public IGetWattage GetWattage(Manager manager, Machine machine)
        {
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;

            return new GetWattage(_dummyManager, machine);
        }

        #endregion

        #region IGetConsoleInfoFactory メンバ

        public IGetConsoleInfo GetConsoleInfo(Manager manager, Machine machine)
        {
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;

            return new GetConsoleInfo(_dummyManager, machine);
        }

        #endregion

        /// <summary>
        /// イベント除外リスト
        /// </summary>
        static internal Dictionary<string, bool> ExclusionDefault = new Dictionary<string,bool>();
        /// <summary>
        /// Static and internal, so the constructor's entries are shared by all instances; each
        /// event ID maps to the sensor type bytes the template lists for it.
        /// </summary>
        static internal Dictionary<UInt32, List<Byte>> ESMPROEventIDList = new Dictionary<uint,List<Byte>>();
    }
}
