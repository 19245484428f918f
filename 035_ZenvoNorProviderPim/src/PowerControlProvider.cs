/*
 * Acts as a provider for remote power control over BMC/IPMI on machines with no manager of their
 * own. Protocol checks and protocol listing test only the given account, protocol and machine
 * type, while the power and shutdown factories also require a BMC/IPMI protocol record in the
 * configuration database. Each factory returns null for an unsupported machine and otherwise
 * builds the request with a dummy Manager created in the constructor, never with the caller's
 * manager.
 */
using System;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider.Pim.Properties;

namespace ZenvoNor.Provider.Pim
{
	///////////////////////////////////////////////////////////////////////////////////
	// <summary>電源リモート制御プロバイダーです</summary>
	// <remarks>本プロバイダーはプロトコル"電源リモート制御"に対応しています</remarks>
	///////////////////////////////////////////////////////////////////////////////////
    [Module("PowerControlProvider", RequiredLicenses = OptionLicenses.PIM)]
	public class PowerControlProvider : ManagerlessProviderBase, 
		ICheckProtocolFactory,
		IGetProtocolsFactory,
		IGetPowerStatusFactory,
		IPowerOnFactory,
		IPowerOffFactory,
		IResetRequestFactory,
		IPowerCycleFactory,
        IAcpiShutdownFactory,
        IShutdownFactory,
        ISafeShutdownFactory,
		IOperationFactory
	{
        // <summary>Managerを持たないプロバイダーからこのインターフェースを呼び出す為のダミーManager</summary>
		private	Manager	_dummyManager;

        // <summary>Providerのモジュール名称</summary>
        public static string ProviderName
        {
            get { return "PowerControlProvider"; }
        }
		
		///////////////////////////////////////////////////////////////////////////////////
		// <summary>コンストラクタです</summary>
		///////////////////////////////////////////////////////////////////////////////////
		public PowerControlProvider() : base()
		{
			_dummyManager	= new Manager ();
			// PimProvider builds the same kind of dummy Manager but with type IPMI.
			_dummyManager.Type			= ManagerType.BASEBOARDMGT;
			_dummyManager.ProductName	= "Out-of-Band Management";
		}

        /// <summary>
        /// 電源リモート制御可能かを調べます
        /// </summary>
        private bool isSupported(Machine machine, ConnectType cType, AccountProtocolType aType)
        {
            // Same rule as in PimProvider: true only when the machine type is allowed and a
            // matching protocol record exists. Database errors are rethrown as
            // CmdbOperationException and any other error is rethrown unchanged.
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
                PimProviderLog.TraceError(ProviderName,string.Format(Properties.Resources.TraceError,
                    PimUtility.GetMethodName(), PimUtility.GetTopMethodName(GetType().Name), machine.Name, string.Format("<<<< {0}-{1}", cType, aType)), e);
                if (e is DataAccessException)
                    throw new CmdbOperationException(string.Format(Properties.Resources.ErrorDataBaseFailedWithName, machine.Name), e);
                throw;
            }
            return false;
        }
		
	    /// <summary>
	    /// Bit tests, so any Type with the CMM or HASERVER flag set is refused even when other
	    /// flags are present.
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
		/// Works only from the objects passed in, with no database read; account and protocol must
		/// be non-null because their fields are read before the machine type is checked.
		/// </summary>
		private bool isSupportedByProtocol(Machine  machine, MachineAccount account, Protocol  protocol)
		{
            if (account.Type != ConnectType.BMC || protocol.AccountProtocol != AccountProtocolType.IPMI)
				return false;
	    	
	    	return isSupportedByMachine (machine);
		}

		///////////////////////////////////////////////////////////////////////////////////
		// <summary>CheckProtocolクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <param name="account">生成に使用するMachineAccountオブジェクト</param>
		// <param name="protocol">生成に使用するProtocolオブジェクト</param>
		// <returns>CheckProtocolクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
		public ICheckProtocol CheckProtocol(Manager manager, Machine machine, MachineAccount account, Protocol protocol)
		{
			// The protocol checked here is the one supplied by the caller, so no stored record is
			// needed.
			if (!isSupportedByProtocol(machine, account, protocol))
				return null;

			return new CheckProtocol(_dummyManager, machine, account, protocol);
		}

		///////////////////////////////////////////////////////////////////////////////////
		// <summary>GetProtocolsクラスのインスタンスを生成します</summary>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <param name="connectType">取得するプロトコルの接続形態</param>
		// <returns>GetProtocolsクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
		public IGetProtocols GetProtocols(Machine machine, ConnectType connectType)
		{
			// Checks only the machine type; connectType is passed through unchanged, and no stored
			// protocol record is needed.
			if (!isSupportedByMachine(machine))
				return null;

			return new GetProtocols(_dummyManager, machine, connectType);
		}

		///////////////////////////////////////////////////////////////////////////////////
		// <summary>PowerOnクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>PowerOnクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
		public IPowerOn PowerOn(Manager manager, Machine machine)
		{
			// A false result yields null; a database error reaches the caller as an exception from
			// isSupported.
			if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
				return null;

			return new PowerOn(_dummyManager, machine);
		}
		
		///////////////////////////////////////////////////////////////////////////////////
		// <summary>PowerOffクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>PowerOffクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
		public IPowerOff PowerOff(Manager manager, Machine machine)
		{
			if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
				return null;

			return new PowerOff(_dummyManager, machine);
		}
		
		///////////////////////////////////////////////////////////////////////////////////
		// <summary>ResetRequestクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>ResetRequestクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
		public IResetRequest ResetRequest(Manager manager, Machine machine)
		{
			if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
				return null;

			return new ResetRequest(_dummyManager, machine);
		}
		
		///////////////////////////////////////////////////////////////////////////////////
		// <summary>GetPowerStatusクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>GetPowerStatusクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
		public IGetPowerStatus GetPowerStatus(Manager manager, Machine machine)
		{
			if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
				return null;

			return new GetPowerStatus(_dummyManager, machine);
		}
			
		///////////////////////////////////////////////////////////////////////////////////
		// <summary>PowerCycleクラスのインスタンスを生成します</summary>
		// <param name="manager">生成に使用するManagerオブジェクト</param>
		// <param name="machine">生成に使用するMachineオブジェクト</param>
		// <returns>PowerCycleクラスのインスタンス</returns>
		///////////////////////////////////////////////////////////////////////////////////
	    public IPowerCycle PowerCycle(Manager manager, Machine machine)
	    {
	        if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
	            return null;

	        return new PowerCycle(_dummyManager, machine);
	    }
            
		#region IShutdownFactory メンバ
        /// <summary>
        /// Builds the same AcpiShutdown request type that AcpiShutdown and SafeShutdown return.
        /// </summary>
        public IShutdown Shutdown(Manager manager, Machine machine)
        {
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;

            return new AcpiShutdown(_dummyManager, machine);
        }
        #endregion
        #region IAcpiShutdownFactory メンバ

        public IAcpiShutdown AcpiShutdown(Manager manager, Machine machine)
        {
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;

            return new AcpiShutdown(_dummyManager, machine);
        }

        #endregion
        #region ISafeShutdownFactory メンバ

        /// <summary>
        /// Declared to return IShutdown, and builds an AcpiShutdown after the same BMC/IPMI check
        /// as the other shutdown factories.
        /// </summary>
        public IShutdown SafeShutdown(Manager manager, Machine machine)
        {
            if (!isSupported(machine, ConnectType.BMC, AccountProtocolType.IPMI))
                return null;

            return new AcpiShutdown(_dummyManager, machine);
        }

        #endregion
	}
}
