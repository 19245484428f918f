/*
 * Holds one connection to an ONTAP filer, and its Invoke is the single place where requests leave
 * the provider. The constructor configures an NaServer with login/password authentication, HTTP or
 * HTTPS, and the optional registry timeout from EnvironmentData. Invoke logs each request and
 * response, sends it, and turns library failures into OperationException. It keeps the
 * NaApiFailedException as the inner exception, so callers such as ModelVolume.Offline and
 * VolumeReader.GetByName can still test the ONTAP error number.
 */
using System;
using System.Net;
using NetApp.Manage;
using Microsoft.Win32;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// ONTAP へのセッションをマネージするクラスです
    /// </summary>
    internal class ONTAP
    {
        /// <summary>
        /// データプロパティ
        /// </summary>
        public IPAddress IpAddress { get; set; }
        /// <summary>
        /// UserName and Password only keep the values passed to Initialize; setting them later does
        /// not reconfigure the NaServer, which received the credentials once.
        /// </summary>
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Records the chosen protocol only; the transport actually used was fixed in Initialize.
        /// </summary>
        public AccountProtocolType Protocol { get; set; }

        /// <summary>
        /// Created once per instance in Initialize and reused by every Invoke call.
        /// </summary>
        private NaServer s;
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="ipAddress">ノードの IP アドレス</param>
        /// <param name="user">ユーザ名。</param>
        /// <param name="pass">パスワード。</param>
        public ONTAP(IPAddress ipAddress, string user, string pass)
        {
            // Reading EnvironmentData.TransportType runs its static constructor, so the registry
            // setting, HTTPS unless configured otherwise, decides the protocol here.
            Initialize(ipAddress, user, pass, EnvironmentData.TransportType);
        }

        public ONTAP(IPAddress ipAddress, string user, string pass, AccountProtocolType protocol)
        {
            Initialize(ipAddress, user, pass, protocol);
        }

        /// <summary>
        /// ConnectInfoの各パラメータを初期化する
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="user">ユーザ名</param>
        /// <param name="pass">パスワード</param>
        protected void Initialize(IPAddress ipAddress, string user, string pass, AccountProtocolType protocol)
        {
            // The filer address is passed in string form, and the two numeric arguments are the
            // same for every session.
            s = new NaServer(ipAddress.ToString(), 1, 12);
            IpAddress = ipAddress;
            s.Style = NaServer.AUTH_STYLE.LOGIN_PASSWORD;
            s.SetAdminUser(user, pass);
            UserName = user;
            Password = pass;
            // Any protocol other than HTTPS falls back to HTTP.
            if (protocol == AccountProtocolType.HTTPS) {
                s.TransportType = NaServer.TRANSPORT_TYPE.HTTPS;
            } else {
                s.TransportType = NaServer.TRANSPORT_TYPE.HTTP;
            }
            Protocol = protocol;

            // 接続情報にタイムアウト値を設定
            if (EnvironmentData.RequestTimeout.HasValue) {
                s.TimeOut = EnvironmentData.RequestTimeout.Value;
            }
        }

        /// <summary>
        /// 設定した情報を使用して ONTAPI を実行します
        /// </summary>
        /// <param name="input">入力パラメータ</param>
        /// <returns>出力パラメータ</returns>
        public NaElement Invoke(NaElement input)
        {
            // リクエストされた elem を NetAppProviderLogを使用してDebug出力する
            try {
                // Whole request and response elements are logged at VERBOSE through
                // NaElementToString, including any values they carry.
                NetAppProviderLog.DebugLog(NetAppUtility.GetMethodName(), 
                    DLevel.VERBOSE, NetAppUtility.NaElementToString(input));

                NaElement ret = s.InvokeElem(input);
                // ret をDebug出力する
                NetAppProviderLog.DebugLog(NetAppUtility.GetMethodName(), 
                    DLevel.VERBOSE, NetAppUtility.NaElementToString(ret));

                return ret;
            } catch (NaException ex) {
                // Only NaException is caught, and other exceptions propagate untouched. Connection
                // and authentication failures map to fixed messages, API failures go through
                // ParseException, and any other NaException is rethrown unchanged after logging.
                NetAppProviderLog.DebugLog(NetAppUtility.GetOwnerName(),
                    DLevel.ERROR, ex.ToString());

                if (ex is NaConnectionException) {
                    throw new OperationException(Resources.ONTAPI_ConnectError, ex);
                } else if (ex is NaAuthException) {
                    throw new OperationException(Resources.ONTAPI_AuthError, ex);
                } else if (ex is NaApiFailedException) {
                    // ParseException returns the exception rather than throwing it, so the throw
                    // happens here.
                    throw ParseException((NaApiFailedException)ex);
                }
                throw;
            }
        }

        /// <summary>
        /// エラーコードから例外を生成する
        /// </summary>
        /// <param name="e">変換する例外</param>
        /// <returns>生成した例外</returns>
        internal static Exception ParseException(NaApiFailedException e)
        {
            Exception ex = null;
            // Each listed error number selects a resource message formatted with that number, and
            // any unlisted number gets ONTAPI_OTHER. Every branch wraps e as the inner exception,
            // which callers rely on to read ErrorNo.
            switch ((ErrNo)e.ErrorNo) {
            case ErrNo.EVOLUMENOTONLINE:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMENOTONLINE, e.ErrorNo),
                                            e);
                break;
            case ErrNo.EONTAPI_ENOSPC:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EONTAPI_ENOSPC, e.ErrorNo),
                                            e);
                break;
            case ErrNo.ENOPARTNERIFC:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_ENOPARTNERIFC, e.ErrorNo),
                                            e);
                break;
            case ErrNo.EINTERNALERROR:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EINTERNALERROR, e.ErrorNo),
                                            e);
                break;
            case ErrNo.ELOWMEMORY:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_ELOWMEMORY, e.ErrorNo),
                                            e);
                break;
            case ErrNo.EVOLUMEDOESNOTEXIST:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMEDOESNOTEXIST, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMENAMEINVALID:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMENAMEINVALID, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMERGSIZEINVALID:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMERGSIZEINVALID, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMELANGUAGEINVALID:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMELANGUAGEINVALID, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMEDISKSIZEINVALID:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMEDISKSIZEINVALID, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMEDISKDUP:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMEDISKDUP, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMEPLEXINVALID:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMEPLEXINVALID, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMECIFSTERMINATE:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMECIFSTERMINATE, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EINVALIDINPUTERROR:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EINVALIDINPUTERROR, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMECREATING:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMECREATING, e.ErrorNo),
                                            e);
                break;

            case ErrNo.ESERVICENOTLICENSED:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_ESERVICENOTLICENSED, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EVOLUMEISSNAPMIRRORDEST:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EVOLUMEPLEXINVALID, e.ErrorNo),
                                            e);
                break;

            case ErrNo.EEXPORTSINCOMPATIBLE:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EEXPORTSINCOMPATIBLE, e.ErrorNo),
                                            e);
                break;

            // filer_config_set で存在しない IF を指定した場合
            case ErrNo.EINTERFACENOTFOUND:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_EINTERFACENOTFOUND, e.ErrorNo),
                                            e);
                break;

                // Unknown other err.
            default:
                ex = new OperationException(
                                            string.Format(Resources.ONTAPI_OTHER, e.ErrorNo),
                                            e);
                break;
            }
            return ex;
        }
    }
}
