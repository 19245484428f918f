/*
 * Removes firewall configuration from a set of network devices given by identifier. GetParameter
 * reads each id and keeps only the devices that exist. CreateOperation builds one
 * configure-network operation per device, each with its own FirewallRemove profile list, and drops
 * any device for which the factory returns null. TryOperation starts every operation
 * asynchronously before waiting on any. InvokeImpl logs the device names only after all waits
 * finish without an exception.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.DataAccess;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;

namespace ZenvoNor.UniversalConnector
{
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    /// <summary>
    /// ファイアウォールの情報を削除するクラス。
    /// </summary>
    internal class ReleaseFirewall : OperationContract<object>
    {
        #region -- 定数 --

        private const string KEY_NETWORKDEVICE = "networkDeviceIds";

        #endregion

        #region -- フィールド --

        private List<NetworkDevice> networkDevices;

        #endregion

        #region -- プロパティ --

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.OperationAndUtility;
            }
        }

        protected override sealed bool UseEvent
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region -- 構築／破棄 --

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="networkDeviceIds">ネットワークデバイスID</param>
        public ReleaseFirewall(IEnumerable<Guid> networkDeviceIds)
        {
            ParameterList[KEY_NETWORKDEVICE] = networkDeviceIds;
            networkDevices = new List<NetworkDevice>();
        }

        #endregion

        #region -- メソッド --

        private void GetParameter()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.NetworkDevice networkDeviceDao = transaction.GetDao<Dao.NetworkDevice>();

                // Unknown ids are skipped without error, and a duplicate id adds the same device
                // more than once.
                foreach (Guid networkDeviceId in (IEnumerable<Guid>)ParameterList[KEY_NETWORKDEVICE])
                {
                    NetworkDevice device = networkDeviceDao.Read(networkDeviceId);
                    if (device != null)
                    {
                        networkDevices.Add(device);
                    }
                }
            }
        }

        #region -- オーバーライド処理 --

        /// <summary>
        /// ファイアウォールの情報を削除する処理。
        /// </summary>
        /// <returns>なし</returns>
        protected override object InvokeImpl()
        {
            // パラメータ取得処理
            GetParameter();

            List<IConfigureNetwork> operationList = CreateOperation();
            TryOperation(operationList);

            List<string> targets = new List<string>();
            foreach (IConfigureNetwork operation in operationList)
            {
                // Names come from the operations, not from networkDevices, so a device whose
                // operation was null is left out of the log.
                targets.Add(operation.NetworkDevice.Name);
            }
            InformationLog(EventHistoryLevel.Default,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetFirewall,
                    ActionLog.GetTargets(targets),
                    Resource.ActionRemove)
                );

            return null;
        }

        private List<NetworkProfile> CreateProfile()
        {
            // A new list is built on each call, so no two operations share a profile object.
            NetworkProfile profile = new NetworkProfile();
            profile.Request = ProfileRequest.FirewallRemove;

            List<NetworkProfile> profiles = new List<NetworkProfile>();
            profiles.Add(profile);

            return profiles;
        }

        private List<IConfigureNetwork> CreateOperation()
        {
            List<IConfigureNetwork> operationList = new List<IConfigureNetwork>();
            IConfigureNetwork operation;

            foreach (NetworkDevice device in networkDevices)
            {
                operation = OperationFactory.ConfigureNetwork(
                    null,
                    null,
                    device,
                    null,
                    CreateProfile()
                    );
                // A null operation is skipped quietly here, whereas CreateFirewall raises
                // NotSupportedException for one.
                if (operation != null)
                {
                    operationList.Add(operation);
                }
            }

            return operationList;
        }

        private void TryOperation(List<IConfigureNetwork> operationList)
        {
            // With no operations nothing is started, and InvokeImpl goes on to log an empty target
            // list.
            if (operationList == null || operationList.Count <= 0)
            {
                return;
            }

            operationList.ForEach(delegate(IConfigureNetwork operation)
            {
                // Starting every operation before the first wait lets their work overlap.
                operation.InvokeAsync();
            });

            operationList.ForEach(delegate(IConfigureNetwork operation)
            {
                operation.WaitAsync();

                if (operation.Exception != null)
                {
                    // Waits go in list order. Throwing inside ForEach leaves the loop, so
                    // operations after the failing one are not waited on and their exceptions are
                    // not examined.
                    throw operation.Exception;
                }
            });
        }

        #endregion

        #endregion
    }
}
