/*
 * Updates an existing monitoring manager in the CMDB. It follows the same steps as adding one: it
 * supplements parameters, validates fields, rejects a duplicate manager, connects to the
 * NetvisorPro and copies the product name and major.minor version. It also resolves a missing IP
 * address from the host name before updating the record in one committed transaction. The
 * updatePassword flag is fixed at construction and passed to the DAO update. Progress is reported
 * at 25, 50 and 100, and once the try block is entered the protocol is released in a finally.
 */
using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// 監視装置を更新するクラスです。
    /// </summary>
    public class ModifyManager : NetvisorProOperationBase, IModifyManager
    {
        /// <summary>
        /// パスワード更新有無フィールド
        /// </summary>
        private bool updatePassword;

        /// <summary>
        /// パスワード更新有無プロパティ
        /// </summary>
        public bool UpdatePassword
        {
            // Read-only view of the flag given to the constructor; nothing in this class changes
            // it afterwards.
            get { return updatePassword; }
        }

        /// <summary>
        /// 監視装置を更新するクラスのインスタンスを初期化します。<br/>
        /// </summary>
        /// <param name="manager">更新する監視装置のデータ</param>
        /// <param name="updatePassword">パスワードを更新する/しない(true/false)</param>
        public ModifyManager(Manager manager, bool updatePassword) : base(manager)
        {
            // Stored once here and read only by Worker when it calls dao.Update.
            this.updatePassword = updatePassword;
        }

        /// <summary>
        /// 監視装置を更新する処理を実行します。<br/>
        /// </summary>
        protected override void Worker()
        {
            // 追加パラメータの補足
            SupplementManagerParameter();

            // StartLog stores the start time in ProcessTime; EndLog below uses it to log the
            // elapsed time.
            NetvisorProProviderLog.StartLog(
                NetworkUtility.GetMethodName(),
                String.Format(CultureInfo.CurrentCulture, Resources.TraceModifyManager, Resources.Start, getManagerString(Manager)),
                ref ProcessTime);

            // Manager引数項目の有効性を検証します。
            ThrowArgumentExceptionByManagerField(Manager);

            // 警告ログを出力し、重複したManagerが存在している際には処理を中断します。
            ThrowOperationExceptionByDoubleManager(Manager);

            // Reached only after the field validation and the duplicate check have both passed
            // without throwing.
            SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

            // NetvisorPro処理を行うプロキシを生成します。
            CreateProtocol(Manager);

            // The protocol now exists, so ProductName and ProductVersion can be read inside the
            // transaction.
            SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

            // The finally below is entered only after CreateProtocol succeeded, so DeleteProtocol
            // always has a protocol to release.
            try
            {
                // トランザクション(CMDB)を作成します。
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // Managerのデータアクセスコンポーネントを生成します。
                    ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();

                    // A failure in the version split, host name lookup, update or commit is logged
                    // and handed to ErrorCmdbOperation.
                    try
                    {
                        // 製品情報とバージョン情報を取得します。
                        Manager.ProductName = ProductName;
                        Manager.Version = ProductVersion.Split('.')[0] + "." + ProductVersion.Split('.')[1];

                        // もしもManagerのipアドレスがパラメーターにはない場合、
                        if (Manager.IpAddress == null)
                        {
                            // Only a null IP address is filled in, from a lookup of HostName; an
                            // address that is already set is kept as given.
                            Manager.IpAddress = NetworkUtility.GetHostIPAddress(Manager.HostName);
                        }

                        // Managerレコードを更新します。
                        dao.Update(Manager, updatePassword);

                        // トランザクションをコミットします。
                        session.Commit();
                    }
                    catch (Exception ex)
                    {
                        // ログを記録します
                        NetvisorProProviderLog.NetExceptionLog(NetworkUtility.GetMethodName(), DLevel.ERROR, ex);
                        // 操作に失敗した時、例外が発生しました。
                        ErrorCmdbOperation(NetworkUtility.GetMethodName(), String.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString(Manager), ex.Message));
                    }
                }

                // Reached after the transaction is disposed, whether the update committed or its
                // failure was reported.
                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);
                // Logs the end message and the time elapsed since StartLog stored ProcessTime.
                NetvisorProProviderLog.EndLog(
                    NetworkUtility.GetMethodName(),
                    String.Format(CultureInfo.CurrentCulture, Resources.TraceModifyManager, Resources.End, getManagerString(Manager)),
                    ProcessTime);
            }
            finally
            {
                // Pairs with CreateProtocol and runs even if the end logging throws.
                DeleteProtocol();
            }
        }
    }
}
