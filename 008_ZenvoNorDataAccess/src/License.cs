/*
 * Wraps the license DAO for checking, adding, deleting and listing licenses. Each public static
 * method writes a start entry through LogWriter, gets a transaction from Cmdb.Default and a
 * license DAO from it, and writes an end entry in its finally block whatever the outcome. A
 * DataAccessException or ArgumentException is logged with LogWriter.Exception and rethrown
 * unchanged; any other exception type passes through with no exception entry. Only AddLicense and
 * DeleteLicense commit. The constructor is private and every member is static, so the class cannot
 * be instantiated from outside.
 */
namespace ZenvoNor.DataAccess
{
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    /// <summary>
    /// ライセンス関連モデルの入出力クラスです。
    /// </summary>
    public sealed class License
    {
        #region メソッド

        #region Confirm

        /// <summary>
        /// 指定された OS に対するライセンス（OS 認証番号）の使用状況を確認します。
        /// </summary>
        /// <param name="licenseOS">OS</param>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static void Confirm(OperatingSystemType licenseOS)
        {
            // The method name is captured once, so the start, exception and end entries all carry
            // the same name.
            string methodName = Utility.GetMethodName();
            LogWriter.Start(methodName);
            try
            {
                Model.License totalLicense;
                // Only the read of the aggregate license happens inside the transaction, which is
                // disposed before the check runs.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.License dao = transaction.GetDao<ConfigurationManagement.Dao.License>();
                    totalLicense = dao.GetTotalLicense();
                }

                // The check itself runs in the model's Confirm for the given OS, outside the
                // transaction. A DataAccessException or ArgumentException raised here is logged by
                // the catches below, just like one raised by the DAO.
                totalLicense.Confirm(licenseOS);
            }
            catch (DataAccessException ex)
            {
                LogWriter.Exception(methodName, ex);
                // A bare throw rethrows the same exception with its stack trace intact, so the
                // caller sees the original failure after it has been logged.
                throw;
            }
            catch (System.ArgumentException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            finally
            {
                // This runs on success and on every exception, so each start entry is paired with
                // an end entry.
                LogWriter.End(methodName);
            }
        }

        /// <summary>
        /// 指定された Option に対するライセンス（開通用プロダクトキー）の使用状況を確認します。
        /// </summary>
        /// <param name="pvmOption">Option</param>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static void Confirm(OptionLicenses pvmOption)
        {
            string methodName = Utility.GetMethodName();
            LogWriter.Start(methodName);
            try
            {
                Model.License totalLicense;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.License dao = transaction.GetDao<ConfigurationManagement.Dao.License>();
                    // The flow matches the OS overload; only the model's Confirm overload taking
                    // an OptionLicenses value differs.
                    totalLicense = dao.GetTotalLicense();
                }

                totalLicense.Confirm(pvmOption);
            }
            catch (DataAccessException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            catch (System.ArgumentException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            finally
            {
                LogWriter.End(methodName);
            }
        }

        #endregion

        #region AddLicense

        /// <summary>
        /// ライセンスを追加します。
        /// </summary>
        /// <param name="key">ライセンスキー</param>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static void AddLicense(string key)
        {
            string methodName = Utility.GetMethodName();
            LogWriter.Start(methodName);
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.License dao = transaction.GetDao<ConfigurationManagement.Dao.License>();
                    dao.Add(key);

                    // Commit is the last step inside the using block. If dao.Add throws, Commit is
                    // skipped and the exception goes to the catches below.
                    transaction.Commit();
                }
            }
            catch (DataAccessException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            catch (System.ArgumentException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            finally
            {
                LogWriter.End(methodName);
            }
        }

        #endregion

        #region DeleteLicense

        /// <summary>
        /// ライセンスを削除します。
        /// </summary>
        /// <param name="key">ライセンスキー</param>
        /// <exception cref="DataAccessException">設定の適用中に問題が発生した場合</exception>
        /// <exception cref="System.ArgumentException">
        /// 引数の値が不正です。
        /// </exception>
        public static void DeleteLicense(string key)
        {
            string methodName = Utility.GetMethodName();
            LogWriter.Start(methodName);
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.License dao = transaction.GetDao<ConfigurationManagement.Dao.License>();
                    dao.Delete(key);

                    // As in AddLicense, the delete is committed only when dao.Delete returns
                    // without throwing.
                    transaction.Commit();
                }
            }
            catch (DataAccessException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            catch (System.ArgumentException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            finally
            {
                LogWriter.End(methodName);
            }
        }

        #endregion

        #region GetTotalLicense

        /// <summary>
        /// ライセンスの合計内容のオブジェクトを返します。
        /// </summary>
        /// <returns>ライセンスの合計内容のオブジェクト</returns>
        public static Model.License GetTotalLicense()
        {
            string methodName = Utility.GetMethodName();
            LogWriter.Start(methodName);
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.License dao = transaction.GetDao<ConfigurationManagement.Dao.License>();
                    // Returning from inside the using block disposes the transaction before the
                    // finally block writes the end entry.
                    return dao.GetTotalLicense();
                }
            }
            catch (DataAccessException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            catch (System.ArgumentException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            finally
            {
                LogWriter.End(methodName);
            }
        }

        #endregion

        #region GetLicenses

        /// <summary>
        /// ライセンスのコレクションを返します。
        /// </summary>
        /// <returns>ライセンスのコレクション</returns>
        public static Model.License[] GetLicenses()
        {
            string methodName = Utility.GetMethodName();
            LogWriter.Start(methodName);
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.License dao = transaction.GetDao<ConfigurationManagement.Dao.License>();
                    // The DAO's array is returned unchanged, after the transaction has been
                    // disposed.
                    return dao.GetLicenses();
                }
            }
            catch (DataAccessException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            catch (System.ArgumentException ex)
            {
                LogWriter.Exception(methodName, ex);
                throw;
            }
            finally
            {
                LogWriter.End(methodName);
            }
        }

        #endregion

        #endregion

        #region コンストラクタ

        /// <summary>
        /// License クラスの新しいインスタンスを初期化します。
        /// </summary>
        private License()
            : base()
        {
        }

        #endregion
    }
}
