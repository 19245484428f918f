/*
 * Registers a network device as a firewall through a network configuration operation. The
 * constructor only stores the device in ParameterList. InvokeImpl first checks the firewall
 * hardware license. GetParameter then reads the device back into the networkDevice field, marks it
 * as a firewall and encodes its logon password. CreateOperation reads that field, so it must come
 * after GetParameter. The resulting operation is run synchronously by TryOperation, and the
 * success entry is logged only if no exception surfaced.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.DataAccess;
using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;

namespace ZenvoNor.UniversalConnector
{
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    /// <summary>
    /// ファイアウォールの情報を登録するクラス。
    /// </summary>
    internal class CreateFirewall : OperationContract<object>
    {
        #region -- 定数 --

        private const string KEY_NETWORKDEVICE = "networkDevice";

        #endregion

        #region -- フィールド --

        private NetworkDevice networkDevice;

        #endregion

        #region -- プロパティ --

        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.OperationAndUtility;
            }
        }

        protected override bool UseEvent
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
        /// <param name="networkDevice">ネットワークのデバイス</param>
        public CreateFirewall(NetworkDevice networkDevice)
        {
            ParameterList[KEY_NETWORKDEVICE] = networkDevice;
        }

        #endregion

        #region -- メソッド --

        private void GetParameter()
        {
            // The as cast yields null both for a missing entry and for a value of another type,
            // and either case ends in ArgumentException.
            networkDevice = ParameterList[KEY_NETWORKDEVICE] as NetworkDevice;
            if (networkDevice == null)
            {
                throw new ArgumentException(string.Format(
                    Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, KEY_NETWORKDEVICE));
            }

            networkDevice.Type = NetworkDeviceType.Firewall;
            // The password on the retrieved object is replaced by the output of Encoding.Encode
            // before the operation receives the device.
            networkDevice.LogOnPassword = Encoding.Encode(networkDevice.LogOnPassword);
        }

        #region -- オーバーライド処理 --

        /// <summary>
        /// ファイアウォールの情報を登録する処理。
        /// </summary>
        /// <returns>なし</returns>
        protected override object InvokeImpl()
        {
            // This runs before any parameter handling, so an over-license state stops the request
            // before the device object is touched.
            CheckLicenseExcess();

            // パラメータ取得処理
            GetParameter();

            IConfigureNetwork operation = CreateOperation();
            TryOperation(operation);

            InformationLog(EventHistoryLevel.Default,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetFirewall, 
                    networkDevice.Name != null ? networkDevice.Name : string.Empty, 
                    Resource.ActionAdd)
                );

            return null;
        }

        /// <summary>
        /// ライセンス超過をチェックする。
        /// </summary>
        private void CheckLicenseExcess()
        {
            // The transaction is disposed without Commit and serves only the license lookup.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                NetworkUtility.ConfirmHardwareLicense(transaction, HardwareLicense.Firewall, EventData, false);
            }
        }

        private List<NetworkProfile> CreateProfile()
        {
            NetworkProfile profile = new NetworkProfile();
            // The operation receives a single profile whose request is FirewallEdit.
            profile.Request = ProfileRequest.FirewallEdit;

            List<NetworkProfile> profiles = new List<NetworkProfile>();
            profiles.Add(profile);

            return profiles;
        }

        private IConfigureNetwork CreateOperation()
        {
            // Only the device and the profile list are supplied; the other three arguments are
            // null.
            return OperationFactory.ConfigureNetwork(
                null, null, networkDevice, null, CreateProfile());
        }

        private void TryOperation(IConfigureNetwork operation)
        {
            if (operation == null)
            {
                // A null from OperationFactory ends the request with NotSupportedException before
                // anything runs.
                throw new NotSupportedException();
            }

            operation.Invoke();

            if (operation.Exception != null)
            {
                // The operation's Exception property is rethrown here, which stops InvokeImpl
                // before the success log is written.
                throw operation.Exception;
            }
        }

        #endregion

        #endregion
    }
}
