/*
 * Registers a new firewall device in the CMDB. It first validates the supplied device data and
 * rejects the device if the CMDB already holds a matching entry. It then opens an SSH session to
 * check the control file and read the model name, and looks up the host name from the IP address.
 * Last, it stores the device as managed. Each step fills fields on the shared NetworkDevice that
 * later steps persist, so the order of calls in Worker matters.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.FirewallProvider.Operation.FirewallDevice
{
    /// <summary>
    /// ファイアウォール機器追加操作クラス
    /// </summary>
    public class AddNetworkDevice : FirewallOperationBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理ホスト</param>
        /// <param name="device">機器情報</param>
        public AddNetworkDevice(Manager manager, NetworkDevice device)
            : base(manager, device)
        {
        }

        #region APIメソッド

        /// <summary>
        /// 実行
        /// </summary>
        public void InvokeApi()
        {
            // Public entry point that runs Worker on the caller's thread and adds no handling of
            // its own, so any exception from a step reaches the caller.
            Worker();
        }
        #endregion

        #region 操作メソッド

        /// <summary>
        /// 操作処理実行
        /// </summary>
        protected override void Worker()
        {
            // Starts the stopwatch that StopOperation reads for the elapsed time in the end log.
            StartOperation();

            // 設計書[処理詳細(新規ファイアウォール機器の登録) →(3)処理詳細を参照
            CheckNetworkDevice(NetworkDevice);

            //重複データチェック
            CheckSameData();

            // ファイアウォール機器接続確認
            ConnectFirewall();

            // CMDB登録処理
            CreateNetworkDeviceToCmdb();

            // Reached only when no earlier step throws; otherwise the stopwatch is left running
            // and no end log is written.
            StopOperation();
        }

        /// <summary>
        /// ファイアウォール機器接続確認
        /// </summary>
        private void ConnectFirewall()
        {
            // The session is opened outside the try, so if opening fails the finally is never
            // entered and SSHClose is not called.
            this.SSHOpen();

            // Every check in this block needs the open session, which is why the host-name lookup
            // below stays outside it.
            try
            {
                // 制御ファイル存在チェック
                // 実行コマンド成否チェック
                // 機種情報を取得
                CheckControlFile();
                // The model name is read from the device itself, so any value the caller set
                // beforehand is replaced.
                NetworkDevice.ModelName = GetProductData();
                // Set after the checks succeed, so the type is only assigned once the device has
                // answered over SSH.
                NetworkDevice.FunctionType = FunctionType.Firewall;
            }
            catch (Exception ex)
            {
                // エラーログ出力
                string message = string.Format(Resources.Error_Operation_AddNetworkDevice, ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice));
                // Wraps the original exception with a message that names the device, keeping the
                // underlying cause.
                ThrowOperationException(message, ex);
            }
            finally
            {
                // Runs whether the checks succeed or fail, so the session does not outlive this
                // method.
                this.SSHClose();
            }

            // ファイアウォール機器の名前引き
            NetworkDevice.Name = FirewallUtility.GetHostName(NetworkDevice.IpAddress);
        }

        /// <summary>
        /// CMDBにファイアウォール機器情報を作成する
        /// </summary>
        private void CreateNetworkDeviceToCmdb()
        {
            // ファイアウォール機器情報の設定
            NetworkDevice.ManagedStatus = ManagedStatus.Managed;
            // Both statuses are set immediately before creation, so the stored record is Managed
            // and Normal whatever values came in.
            NetworkDevice.ManagedSubStatus = ManagedSubStatus.Normal;

            //Cmdbクラスによるトランザクションの生成
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                //ファイアウォール機器を作成
                CmdbUtility.CreateNetworkDevice(transaction, NetworkDevice);

                // 処理のコミット
                transaction.Commit();
            }

            // デバッグ情報
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.TEST,
              string.Format(Resources.Trace_Cmdb_CreateNetworkDevice,
                ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice)));
        }

        /// <summary>
        /// 重複データチェック
        /// </summary>
        private void CheckSameData()
        {
            // Declared outside the using block so the list stays in scope after the transaction is
            // disposed.
            List<NetworkDevice> networkDevices = null;

            // トランザクションの生成
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // This transaction is only read through and never committed; the comparison below
                // runs on the list after it closes.
                networkDevices = CmdbUtility.GetNetworkDevices(transaction);
            }

            // ファイアウォールが存在するかどうかのチェック
            // ファイアウォール機器と管理ホストの組み合わせチェック
            if (ContainsNetworkDevice(NetworkDevice, networkDevices))
            {
                // Stops the operation before any SSH connection or CMDB write happens for a device
                // that is already registered.
                ThrowOperationException(
                  string.Format(Resources.Error_Parameter_SameFirewallData,
                  ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice)));
            }
        }

        /// <summary>
        /// 操作開始共通処理
        /// </summary>
        private void StartOperation()
        {
            // 操作開始開始ログ 
            Logger.StartLog(FirewallUtility.GetMethodName(),
              string.Format(Resources.Trace_Operation_StartCollectFirewall));

            // インベントリ機器型追加入力へ
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.TEST,
              ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice));

            // 時間計測開始
            stopwatch.Start();
        }

        /// <summary>
        /// 操作終了共通処理
        /// </summary>
        private void StopOperation()
        {
            // 時間計測終了
            stopwatch.Stop();

            // 操作終了開始ログ 
            Logger.EndLog(FirewallUtility.GetMethodName(),
              string.Format(Resources.Trace_Operation_EndCollectFirewall),
              stopwatch.Elapsed.ToString());
        }

        #endregion
    }
}
