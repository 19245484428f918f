/*
 * Registers a new monitoring manager in the CMDB. Worker fills in missing parameters and logs the
 * start. It then validates the manager fields and rejects a duplicate manager, all before any
 * connection is made. Next it opens a protocol to the NetvisorPro and copies the product name and
 * major.minor version onto the manager. Finally it marks the manager to refresh all targets and
 * creates its record in one committed transaction. Progress is reported at 25, 50 and 100, and
 * once the try block is entered the protocol is released in the finally block.
 */
using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// 監視装置を追加するクラスです。
    /// </summary>
    public class AddManager : NetvisorProOperationBase, IAddManager
    {
        /// <summary>
        /// 監視装置を追加するクラスのインスタンスを初期化します。<br/>
        /// </summary>
        /// <param name="manager">追加する監視装置のデータ</param>
        public AddManager(Manager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// 監視装置を追加する処理を実行します。<br/>
        /// </summary>
        protected override void Worker()
        {
            // 追加パラメータの補足
            SupplementManagerParameter();

            // StartLog writes the current time into ProcessTime; EndLog later subtracts it to log
            // how long the whole add took.
            NetvisorProProviderLog.StartLog(
                NetworkUtility.GetMethodName(),
                String.Format(CultureInfo.CurrentCulture, Resources.TraceAddManager, Resources.Start, getManagerString(Manager)),
                ref ProcessTime);

            // Manager引数項目の有効性を検証します。
            ThrowArgumentExceptionByManagerField(Manager);

            // 警告ログを出力し、重複したManagerが存在している際には処理を中断します。
            ThrowOperationExceptionByDoubleManager(Manager);

            // Validation and the duplicate check have passed at this point, so a rejected manager
            // never reaches 25%.
            SetProgressPercentage(NetworkUtility.GetMethodName(), 25);

            // NetvisorProの処理を行うプロキシを生成します。
            CreateProtocol(Manager);

            // The protocol now exists, so ProductName and ProductVersion below can be read from
            // it.
            SetProgressPercentage(NetworkUtility.GetMethodName(), 50);

            // The finally below is entered only after CreateProtocol has succeeded, so
            // DeleteProtocol never runs for a protocol that was not created.
            try
            {
                // トランザクション(CMDB)を作ります。
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // Managerのデータアクセスコンポーネントを生成します。
                    ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();

                    // Failures from setting the fields, creating the record or committing are
                    // logged and handed to ErrorCmdbOperation with the manager description and the
                    // exception message.
                    try
                    {
                        // 製品情報とバージョン情報を取得します。
                        Manager.ProductName = ProductName;
                        Manager.Version = ProductVersion.Split('.')[0] + "." + ProductVersion.Split('.')[1];

                        // RefreshAllTargets
                        Manager.RefreshAllTarget = true;

                        // Managerレコードを作成します。
                        dao.Create(Manager);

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
                // This is reached after the transaction is disposed, whether the create was
                // committed or its failure was handed to ErrorCmdbOperation.
                SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

                NetvisorProProviderLog.EndLog(
                    NetworkUtility.GetMethodName(),
                    String.Format(CultureInfo.CurrentCulture, Resources.TraceAddManager, Resources.End, getManagerString(Manager)),
                    ProcessTime);
            }
            finally
            {
                // Pairs with CreateProtocol above and runs even when logging or the CMDB step
                // throws.
                DeleteProtocol();
            }
        }
    }
}
