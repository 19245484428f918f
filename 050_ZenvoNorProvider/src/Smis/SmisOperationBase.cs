using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>
    /// SMI-S プロバイダの操作の基底クラス
    /// </summary>
    public abstract class SmisOperationBase : OperationBase
    {
        /// <summary>
        /// コンストラクタ（中断はサポートしません）
        /// </summary>
        /// <param name="manager">管理マネージャオブジェクト</param>
        protected SmisOperationBase(Manager manager)
            : this(manager, false)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理マネージャオブジェクト</param>
        /// <param name="createWatcher">SMI-S のジョブをウォッチャで待つ操作か（待つ操作は待機中に中断できます）</param>
        protected SmisOperationBase(Manager manager, bool createWatcher)
            : base(manager, createWatcher)
        {
        }

        /// <summary>
        /// 操作名（実行時の型名）
        /// </summary>
        public string Name
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// 例外処理メソッド: 中断・タイムアウト・操作例外はそのまま、CMDB のアクセス例外は
        /// CmdbOperationException に変換し、それ以外はログを残してそのまま返します。
        /// </summary>
        /// <param name="methodname">スコープ情報</param>
        /// <param name="e">発生した例外</param>
        /// <returns>変換後の例外</returns>
        public Exception ParseException(string methodname, Exception e)
        {
            if (e is NotSupportedException || e is TimeoutException || e is ThreadAbortException || e is OperationException)
            {
                return e;
            }
            SmisProviderLog.DebugLog(methodname, DLevel.Error, e.ToString());
            if (e is DataAccessException)
            {
                return new CmdbOperationException(e.Message, e);
            }
            return e;
        }

        /// <summary>
        /// SMI-S の interop 名前空間（管理マネージャに Namespace がない時）
        /// </summary>
        internal const string InteropNamespace = "interop";

        /// <summary>
        /// 管理マネージャの URL が http か https の絶対 URL か確かめます。でなければ操作例外。
        /// </summary>
        protected void ProtocolCheck()
        {
            Uri url = Manager.Url;
            if (url == null || !url.IsAbsoluteUri || (url.Scheme != Uri.UriSchemeHttp && url.Scheme != Uri.UriSchemeHttps))
            {
                string message = string.Format(Resources.ErrorIllegalParameter, "Url");
                SmisProviderLog.DebugLog(Name, DLevel.Error, message);
                throw new OperationException(message);
            }
        }

        /// <summary>
        /// 同じ URL の SMI-S 管理マネージャがほかに登録されていれば操作例外。
        /// </summary>
        protected void DuplicateCheck(Transaction transaction)
        {
            foreach (Manager registered in transaction.GetDao<Dao.Manager>().Enumerate(ManagerType.SmisService))
            {
                if (registered.ElementId != Manager.ElementId && registered.Url != null && Uri.Compare(registered.Url, Manager.Url, UriComponents.SchemeAndServer | UriComponents.Path, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    string message = string.Format(Resources.ErrorManagerAlreadyExist, registered.Url);
                    SmisProviderLog.DebugLog(Name, DLevel.Error, message);
                    throw new OperationException(message);
                }
            }
        }

        /// <summary>
        /// 管理マネージャの SMI-S サービスにつながるか確かめます（interop 名前空間、または管理マネージャの Namespace）。
        /// </summary>
        protected void ConnectionCheck()
        {
            string ns;
            if (Manager.ExtendedParameters == null || !Manager.ExtendedParameters.TryGetValue("Namespace", out ns) || string.IsNullOrEmpty(ns))
            {
                ns = InteropNamespace;
            }
            ConnectionCheck(Manager, ns);
        }

        /// <summary>
        /// 管理マネージャの SMI-S サービスに名前空間 ns でつなぎ（その登録プロファイルを読みます）、クライアントを返します。
        /// 管理マネージャの接続状態を結果にします（CMDB への書き込みは呼び出し側）。つながらなければ操作例外。
        /// </summary>
        protected WbemStorageClient ConnectionCheck(Manager manager, string ns)
        {
            WbemStorageClient client = new WbemStorageClient(manager.Url, manager.UserId, ZenvoNor.Encoding.Decode(manager.Password), ns);
            try
            {
                client.EnumerateInstances(RegisteredProfileObj.CIM_NAME);
                manager.ConnectionStatus = ConnectionStatus.Connected;
                return client;
            }
            catch (WBEMCertificationException e)
            {
                manager.ConnectionStatus = ConnectionStatus.CertificationError;
                SmisProviderLog.DebugLog(Name, DLevel.Error, string.Format("{0} [{1}] {2}", Resources.SMIS_AuthError, manager.Url, e.Message));
                throw new OperationException(Resources.SMIS_AuthError, e);
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                bool auth = response != null && response.StatusCode == HttpStatusCode.Unauthorized;
                manager.ConnectionStatus = auth ? ConnectionStatus.NotAuthenticate : ConnectionStatus.NotResponding;
                string message = auth ? Resources.SMIS_AuthError : Resources.SMIS_CommunicationError;
                SmisProviderLog.DebugLog(Name, DLevel.Error, string.Format("{0} [{1}] {2}", message, manager.Url, e.Message));
                throw new OperationException(message, e);
            }
            catch (WBEMException e)
            {
                manager.ConnectionStatus = ConnectionStatus.Error;
                SmisProviderLog.DebugLog(Name, DLevel.Error, string.Format("{0} [{1}] {2}", Resources.SMIS_CommunicationError, manager.Url, e.Message));
                throw new OperationException(Resources.SMIS_CommunicationError, e);
            }
        }
    }
}
