/*
 * Talks to a PVM server by posting form fields, through the inherited Post, to two fixed action
 * pages relative to the base URI. LogOn and LogOut share the login page and send different action
 * values. GetConsoleInfo asks the console page for a machine's connection data. Every request goes
 * through Call, which wraps a successful body in a PvmAjaxResponse and turns a WebException into a
 * PvmAjaxException that carries the error body.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Properties;

namespace ZenvoNor.Gui.Web
{
    /// <summary>
    /// PVM サーバーに Ajax POST ベースのリクエストを送る <see cref="AjaxClient"/> の拡張です。
    /// </summary>
    public class PvmAjaxClient : AjaxClient
    {
        static private ILogger logger = LogManager.Default.GetLogger(typeof(PvmAjaxClient));
        static private readonly string LoginActionPath = "Common/MainPage/Action/LoginAction.aspx";
        static private readonly string MachineConsoleActionPath = "Common/ConsolePageAction/MachineConsoleAction.aspx";

        /// <summary><see cref="PvmAjaxClient"/> を生成します。</summary>
        /// <param name="baseUri">PVM サーバーのベース URI。</param>
        public PvmAjaxClient(string baseUri) : base(baseUri) { }

        /// <summary><see cref="PvmAjaxClient"/> を生成します。</summary>
        /// <param name="baseUri">PVM サーバーのベース URI。</param>
        public PvmAjaxClient(Uri baseUri) : base(baseUri) { }

        /// <summary>PVM サーバーにログインします。</summary>
        /// <param name="username">PVM ユーザー名。</param>
        /// <param name="password">PVM パスワード。</param>
        /// <exception cref="PvmAjaxException">ログインに失敗しました。</exception>
        public void LogOn(string username, string password)
        {
            PvmAjaxResponse res = Call(
                LoginActionPath,
                new NameValueCollection()
                {
          { "action", "login" },
          { "username", username },
          { "password", password }
                }
            );

            bool access;
            // A reply without a readable boolean access value is handled the same as access being
            // false: it is logged with the raw JSON and raised as a login failure.
            if (!res.TryGetJsonObjectValue<bool>("access", out access) || !access)
            {
                logger.Error("LogIn failed (cannot access). JSON={0}", res.ResponseText);
                throw new PvmAjaxException(res, Resources.Msg_Error_FailedToLogin);
            }

            logger.Info("Logon OK");
        }

        /// <summary>PVM サーバーからログアウトします。</summary>
        public void LogOut()
        {
            try
            {
                // The logout reply body is never inspected. Only whether the POST raised an error
                // decides which log line is written.
                Call(
                    LoginActionPath,
                    new NameValueCollection() { { "action", "logout" } }
                );
            }
            catch (PvmAjaxException)
            {
                // An error reply from the server is still logged as a logout and is not rethrown,
                // so PvmAjaxException never leaves LogOut.
                logger.Info("Logout OK");
                return;
            }

            logger.Info("Logout OK (200)");
        }

        /// <summary>指定した MachineId の DOS コンソールの SessionId などの接続情報を取得します。</summary>
        /// <param name="machineId">MachineId。</param>
        /// <returns>接続情報を含む Ajax レスポンス。</returns>
        public PvmAjaxResponse GetConsoleInfo(Guid machineId)
        {
            return Call(
                MachineConsoleActionPath,
                new NameValueCollection() {
          { "action", "getconsoleinfointernal" },
          { "MachineId", machineId.ToString() },
                }
            );
        }

        private PvmAjaxResponse Call(string path, NameValueCollection data)
        {
            byte[] result;
            try
            {
                result = Post(path, data);
                return new PvmAjaxResponse(this.BaseUri, path, result);
            }
            catch (WebException e)
            {
                // The error response is disposed once its body has been read and the new exception
                // has been built from those bytes.
                using (WebResponse res = e.Response)
                {
                    byte[] errorResult = GetResult(res);
                    throw new PvmAjaxException(this.BaseUri, path, errorResult, e);
                }
            }
        }
    }
}
