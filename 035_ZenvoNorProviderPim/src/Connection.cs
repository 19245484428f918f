/*
 * Holds one machine's account and protocol records for a connection and writes the connection
 * status back into the configuration store. A derived class loads the account and protocol through
 * one of the Set overloads. Until then, Update returns without writing. Update reserves the
 * account, re-reads the stored records and writes the status only when they still match the loaded
 * copy.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.OutOfBand;

namespace ZenvoNor.Provider.Pim
{
    internal abstract class Connection : IConnection
    {
        private readonly Model.Machine _machine;
        private Model.MachineAccount _account;
        private Model.Protocol _protocol;

        public Model.Machine Machine { get { return _machine; } }
        public Model.MachineAccount Account { get { return _account; } }
        public Model.Protocol Protocol { get { return _protocol; } }
        public ConnectionProcType ConnectionProcFlags { get; set; }
        /// <summary>
        /// True only when the UpdateStatus bit is set in ConnectionProcFlags; other bits have no
        /// effect on it.
        /// </summary>
        public bool IsUpdate { get { return ((ConnectionProcFlags & ConnectionProcType.UpdateStatus) == ConnectionProcType.UpdateStatus); } }
        public string Owner { get; set; }
        public string OperationName { get; set; }
        public string TargetName { get; set; }
        public bool IsTrace { get; set; }
        //----------------------------------------------------
        protected Connection(Model.Machine machine)
        {
            ConnectionProcFlags = ConnectionProcType.None;
            Owner = "";
            OperationName = "";
            TargetName = "";
            // Tracing is on by default; callers turn it off by setting IsTrace to false.
            IsTrace = true;
            _machine = machine;
        }
        /// <summary>
        /// Uses records the caller supplies instead of reading them from the store.
        /// </summary>
        protected void Set(Model.MachineAccount account, Model.Protocol protocol)
        {
            _account = account;
            _protocol = protocol;
        }
        /// <summary>
        /// Reads the account by machine and connection type, and the protocol by machine,
        /// connection type and protocol type, within one transaction. Nothing is written, so there
        /// is no commit.
        /// </summary>
        protected void Set(ConnectType cType, AccountProtocolType aType)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                MachineAccount dMachineAccount = transaction.GetDao<MachineAccount>();
                Protocol dProtocol = transaction.GetDao<Protocol>();
                _account = dMachineAccount.ReadAny(_machine.Identifier, cType);
                _protocol = dProtocol.ReadAny(_machine.Identifier, cType, aType);
            }
        }
		/// <summary>
		/// Wraps Update so that a failure is logged with the account type and protocol and returned
		/// as false instead of thrown. A true result also covers the cases where Update returned
		/// early without writing anything.
		/// </summary>
		public bool TryUpdate(ConnectionStatus status)
        {
            try
            {
                Update(status);
                return true;
            }
            catch (global::System.Exception e)
            {
                PimProviderLog.TraceError(Owner, string.Format(Properties.Resources.TraceError, PimUtility.GetMethodName(), OperationName, TargetName, string.Format("<<<< {0}-{1}", _account.Type, _protocol.AccountProtocol)), e);
            }
            return false;
        }
        public void Update(ConnectionStatus status)
        {
            if (IsUpdate == false)
            {
                return;
            }
            // Without loaded records there is nothing to compare, so the call does nothing.
            if (_account == null || _protocol == null)
            {
                return;
            }
            if (IsTrace)
            {
                PimProviderLog.TraceMethod(Owner, PimUtility.GetMethodName(), "====>", string.Format("Status[{0}]", status));
            }
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                using (Reservation dReservation = new Reservation(MappedFileMode.ReadWrite))
                {
                    MachineAccount dMachineAccount = transaction.GetDao<MachineAccount>();
                    Protocol dProtocol = transaction.GetDao<Protocol>();
                    // The reservation key is the account identifier plus the provider name. Two
                    // status updates for the same account through this provider therefore cannot
                    // overlap.
                    Model.Reservation rsv = new Model.Reservation(_account.Identifier, PimProvider.ProviderName);
                    if (dReservation.TryCreate(rsv) == false)
                    {
                        //排他エラー
                        PimProviderLog.TraceWarn(Owner, string.Format(Properties.Resources.TraceWarn, PimUtility.GetMethodName(), OperationName, TargetName, string.Format(Properties.Resources.ErrorResourceReservationFailed, _account.Hostname)));
                        return;
                    }
                    try
                    {
                        //是非確認のため再取得する
                        Model.MachineAccount account = dMachineAccount.ReadAny(_machine.Identifier, _account.Type);
                        Model.Protocol protocol = dProtocol.ReadAny(_machine.Identifier, _account.Type, _protocol.AccountProtocol);
                        // The status is written only when the host name, user name, password and
                        // port all equal the loaded copy. If the account was edited meanwhile, the
                        // stale connection result is not recorded and the transaction is disposed
                        // without a commit.
                        if (protocol != null && account.Hostname == _account.Hostname && account.UserName == _account.UserName && account.Password == _account.Password && protocol.PortNo == _protocol.PortNo)
                        {
                            protocol.ConnectStatus = status;
                            dProtocol.Update(protocol);
                            transaction.Commit();
                        }
                        else
                        {
                            PimProviderLog.TraceWarn(Owner, string.Format(Properties.Resources.TraceWarn, PimUtility.GetMethodName(), OperationName, TargetName, string.Format(Properties.Resources.ErrorAccountDataConflict, _account.Hostname)));
                        }
                    }
                    finally
                    {
                        // Released on success, on a skipped write and on an exception, so the
                        // account never stays reserved after this method.
                        dReservation.Delete(rsv);
                    }
                }
            }
        }
    }
}
