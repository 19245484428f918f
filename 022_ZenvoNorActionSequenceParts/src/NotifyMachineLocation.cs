/*
 * Two action-sequence parts that send machine location information to each DPM manager.
 * NotifyMachineLocation resolves a server group from its GroupPath parameter and asks
 * BatchCollector for that group's machines, grouped by manager. NotifyMachineLocationAll takes no
 * parameter and asks for all managers. For each manager, OperationFactory builds an operation and
 * ProviderOperation runs it. A build failure or provider failure is logged or ignored and the loop
 * continues, while a cancellation is rethrown.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Part limited to one server group, named by the GroupPath parameter as a full path.
    /// </summary>
    [Accessible()]
    internal class NotifyMachineLocation : PartBase
    {
        // KeyList
        private const string GROUPPATH = "GroupPath";

        /// <summary>
        /// Registers the description, the single string parameter GroupPath, and the start, end,
        /// cancel and error event IDs.
        /// </summary>
        public NotifyMachineLocation()
            : base()
        {
            base.PartsDescription = Resource.NotifyMachineLocation_PartsDescription;
            // パラメータの説明
            base.PartsParamsDescription.Add(GROUPPATH, new ParamsDescription(Resource.NotifyMachineLocation_ParamDescription_GroupPath));

            ParamKeyList.Add(new KeyValuePair<string, Type>(GROUPPATH, typeof(string)));

            this.EventStart = 3308;
            this.EventEnd = 3309;
            this.EventCancel = 3310;
            this.EventError = 3311;
        }

        public override void Invoke()
        {
            // The `as` cast yields null when the value is not a string; it is passed to
            // CheckParameter with its key before use.
            string groupPath = this.PartsParams[GROUPPATH] as string;
            base.CheckParameter(groupPath, GROUPPATH);

            ServerGroup serverGroup = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup group = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                serverGroup = group.GetByFullPath(groupPath);
            }
            // A path that resolves to no group is reported as an argument error on GroupPath.
            if (serverGroup == null)
            {
                this.ThrowArgumentException(GROUPPATH);
            }

            Dictionary<Manager, Dictionary<string, List<Machine>>> managerMachineList = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.BatchCollector bcDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                managerMachineList = bcDao.GetMachinesInDpmLocation(serverGroup);
            }
            // A null result means there is no manager to notify; the part logs a warning and ends
            // without error.
            if (managerMachineList == null)
            {
                PartsLog.Logger(DLevel.WARN, "DPM which needs the notice of change does not exist.");
                return;
            }

            // DPMの位置情報を通知する
            foreach (KeyValuePair<Manager, Dictionary<string, List<Machine>>> managerMachine in managerMachineList)
            {
                // If the operation for one manager cannot be built, only that manager is skipped;
                // the rest are still notified.
                try
                {
                    this.Operation = OperationFactory.NotifyMachineLocation(managerMachine.Key, managerMachine.Value);
                }
                catch (Exception exception)
                {
                    PartsLog.Logger(DLevel.ERROR, exception.Message);
                    // ログだけ残してループを継続する
                    continue;
                }
                // A manager whose factory returns no operation is passed to
                // ThrowNotSupportedException instead of being skipped.
                if (this.Operation == null)
                {
                    this.ThrowNotSupportedException(Resource.NotifyMachineLocation_NotSupport);
                }

                // The two true flags are fixed here, so the part ignores any Request setting, as
                // the comment below notes.
                try
                {
                    // Providerを呼び出す(ここでは、Requestで指定した動作は一切考慮しない[他のParts参照])
                    ProviderOperation provider = new ProviderOperation(this, true, true);
                    provider.InvokeOperation<INotifyMachineLocation>((INotifyMachineLocation)this.Operation);
                }
                catch (CancelException exception)
                {
                    this.Logger(DLevel.INFO, exception.GetType().Name);
                    this.Logger(DLevel.INFO, exception.Message);
                    throw;
                }
                catch
                {
                    continue;
                }
            }
        }
    }
    // ------------------------------------------
    // 配下のDPMを取得し、配下machineの位置情報を通知するパーツ
    // ------------------------------------------
    [Accessible()]
    internal class NotifyMachineLocationAll : PartBase
    {
        /// <summary>
        /// Same description resource as NotifyMachineLocation, but with no parameters and its own
        /// event IDs.
        /// </summary>
        public NotifyMachineLocationAll()
            : base()
        {
            base.PartsDescription = Resource.NotifyMachineLocation_PartsDescription;

            this.EventStart = 3312;
            this.EventEnd = 3313;
            this.EventCancel = 3314;
            this.EventError = 3315;
        }

        public override void Invoke()
        {
            Dictionary<Manager, Dictionary<string, List<Machine>>> managerMachineList = null;
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.BatchCollector bcDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                // The parameterless call asks for machines of every manager rather than of one
                // server group.
                managerMachineList = bcDao.GetMachinesInDpmLocation();
            }
            // Here the empty result is detected with Count; the part warns and returns without
            // error.
            if (managerMachineList.Count == 0)
            {
                PartsLog.Logger(DLevel.WARN, "DPM which needs the notice of change does not exist.");
                return;
            }

            // DPMの位置情報を通知する
            foreach (KeyValuePair<Manager, Dictionary<string, List<Machine>>> managerMachine in managerMachineList)
            {
                try
                {
                    this.Operation = OperationFactory.NotifyMachineLocation(managerMachine.Key, managerMachine.Value);
                }
                catch (Exception exception)
                {
                    PartsLog.Logger(DLevel.ERROR, exception.Message);
                    // ログだけ残してループを継続する
                    continue;
                }
                if (this.Operation == null)
                {
                    this.ThrowNotSupportedException(Resource.NotifyMachineLocation_NotSupport);
                }

                try
                {
                    // Providerを呼び出す(ここでは、Requestで指定した動作は一切考慮しない[他のParts参照])
                    ProviderOperation provider = new ProviderOperation(this, true, true);
                    provider.InvokeOperation<INotifyMachineLocation>((INotifyMachineLocation)this.Operation);
                }
                catch (CancelException exception)
                {
                    this.Logger(DLevel.INFO, exception.GetType().Name);
                    this.Logger(DLevel.INFO, exception.Message);
                    throw;
                }
                catch
                {
                    continue;
                }
            }
        }
    }
}
