/*
 * Builds CIM-XML request trees and posts them through the inherited HttpPostClientProtocol.Invoke,
 * returning the deserialized CIM reply. ExecuteQuery and InvokeMethod nest the same chain, CIM
 * holding a MESSAGE holding a SIMPLEREQ, and differ only in the innermost call: an IMETHODCALL
 * named ExecQuery with the query as two IPARAMVALUEs, or a METHODCALL targeting a LOCALCLASSPATH.
 * The instance field nameSpace feeds both the XML body and the extra Invoke arguments, so
 * CIMNameSpace should be set before either call. Message IDs come from a static counter and date
 * format shared by every instance.
 */
using System;
using ZenvoNor.WBEM;
using System.Xml.Serialization;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml.XPath;
using System.Globalization;

namespace ZenvoNor.Provider.NetvisorPro {
    /// <summary>
    /// WBEM HTTPプロトコルクラス。
    /// </summary>
    public class WbemHttpClientProtocol : HttpPostClientProtocol {

        /// <summary>
        /// DTDバージョン。
        /// </summary>
        protected const string DTDVERSION = "2.0";


        /// <summary>
        /// プロトコルバージョン。
        /// </summary>
        protected const string PROTOCOLVERSION = "1.0";


        /// <summary>
        /// CIMバージョン。
        /// </summary>
        protected const string CIMVERSION = "2.0";


        /// <summary>
        /// 日付からメッセージIDを生成する際に使用する書式情報の保管場所。
        /// </summary>
        private static System.Globalization.DateTimeFormatInfo format;


        /// <summary>
        /// 日付からメッセージIDを生成する際に使用する採番番号。
        /// </summary>
        private static int uniqueId = 0;


        /// <summary>
        /// 名前空間。
        /// </summary>
        protected string nameSpace = "";


        /// <summary>
        /// 初期化メソッド。
        /// </summary>
        static WbemHttpClientProtocol()
        {
            // Built once here and reused by getMessageId, so all instances share the same custom
            // AM/PM designators.
            WbemHttpClientProtocol.format = new System.Globalization.DateTimeFormatInfo();
            // PMは1、AMは0と設定する。
            WbemHttpClientProtocol.format.AMDesignator = "0";
            WbemHttpClientProtocol.format.PMDesignator = "1";
        }


        /// <summary>
        /// 日付からメッセージIDを作成する。
        /// 1998.7.28 9:50:09 AMは 1998:7:28:0:9:50:9:採番番号 となる。
        /// </summary>
        /// <returns>メッセージID。</returns>
        private string getMessageId() {
            // The static format object doubles as the lock guarding the shared counter across
            // threads and instances.
            lock (format) {
                // At int.MaxValue the counter wraps to 0 instead of overflowing.
                if (uniqueId < int.MaxValue) {
                    uniqueId++;
                }
                else {
                    uniqueId = 0;
                }
            }
            // The "t" specifier prints the first character of the custom designator, giving 0 or
            // 1, and "h" is 12-hour; 9:50:09 AM on 1998-07-28 with counter 5 gives
            // "1998:7:28:0:9:50:9:5".
            return string.Format(WbemHttpClientProtocol.format, "{0:yyyy:M:d:t:h:m:s}:{1}", DateTime.Now, uniqueId);
        }


        /// <summary>
        /// 名前空間。
        /// </summary>
        public string CIMNameSpace{
            get { return this.nameSpace;  }
            set { this.nameSpace = value; }
        }


        /// <summary>
        /// WQLを実行する。
        /// </summary>
        /// <param name="wql">実行するWQL。</param>
        /// <returns>WQLの結果。</returns>
        public virtual CIM ExecuteQuery(string wql){
            // The same ID goes into the MESSAGE element and into the Invoke arguments, so request
            // and body carry matching IDs.
            string messageId = this.getMessageId();
            try {

                // CIMプロトコル設定。
                CIM cim = new CIM(DTDVERSION, CIMVERSION);
                MESSAGE message = new MESSAGE(messageId, PROTOCOLVERSION);
                // Each Item assignment links one level of the tree; the serializer picks the
                // element name from the assigned object's type.
                cim.Item = message;
                SIMPLEREQ simpleReq = new SIMPLEREQ();
                message.Item = simpleReq;
                IMETHODCALL method = new IMETHODCALL("ExecQuery");
                simpleReq.Item = method;

                // 名前空間を設定。
                method.LOCALNAMESPACEPATH = this.getNameSpace();

                // 引数を設定。
                method.IPARAMVALUE = new IPARAMVALUE[]{
                  new IPARAMVALUE("QueryLanguage", "WQL"),
                  new IPARAMVALUE("Query", wql),
                };

                // WBEMを呼び出し、結果取得。
                CIM ret = (CIM)base.Invoke("ExecuteQuery", base.Url, new object[] { messageId, "ExecQuery", this.nameSpace, cim});
                // The reply is returned unchecked; callers unwrap it through the MESSAGE,
                // SIMPLERSP and response accessors, which throw when the expected item is absent.
                return ret;
            }
            catch (WebException e) {
                // Network failures are rethrown as ConnectionException, keeping the WebException
                // as the inner exception.
                throw new ConnectionException(e.Message, e);
            }
            catch (Exception) {
                // A bare throw rethrows other exceptions with their original stack trace.
                throw;
            }
        }


        /// <summary>
        /// WBEMのメソッド呼出しを実行する。
        /// </summary>
        /// <param name="objectPath">ターゲット名。</param>
        /// <param name="method">メソッド名。</param>
        /// <param name="parameters">引数。</param>
        /// <returns>実行結果。</returns>
        public virtual CIM InvokeMethod(string objectPath, string method, PARAMVALUE[] parameters) {
            string messageId = this.getMessageId();
            // With nameSpace "root/cimv2" and objectPath "Foo" the path argument becomes
            // "root/cimv2:Foo".
            string path = this.nameSpace + ":" + objectPath;
            try {

                // CIMプロトコル設定。
                CIM cim = new CIM(DTDVERSION, CIMVERSION);
                MESSAGE message = new MESSAGE(messageId, PROTOCOLVERSION);
                cim.Item = message;
                SIMPLEREQ simpleReq = new SIMPLEREQ();
                message.Item = simpleReq;
                // Unlike ExecuteQuery, the method name comes from the caller, and parameters are
                // attached as given, null included.
                METHODCALL methodcall = new METHODCALL(method);
                simpleReq.Item = methodcall;

                // ターゲットを設定する。
                methodcall.Item = getLocalClassPath(objectPath);

                // 引数を設定する。
                methodcall.PARAMVALUE = parameters;

                // WBEMを呼び出し、結果取得。
                CIM ret = (CIM)base.Invoke("InvokeMethod", base.Url, new object[] { messageId, method, path, cim});
                return ret;
            }
            catch (WebException e) {
                throw new ConnectionException(e.Message, e);
            }
            catch (Exception) {
                throw;
            }
        }


        /// <summary>
        /// 名前空間をメッセージに付加するフォーマットに変換する。
        /// </summary>
        /// <returns>NAMESPACE配列。</returns>
        private NAMESPACE[] getNameSpace()
        {
          // ネームスペースをスラッシュで分割する。
          string[] nameSpaces = this.nameSpace.Split('/');
          // 分割したネームスペースからメッセージ用のネームスペースを作成する。
          return Array.ConvertAll(
              nameSpaces,
              (nameSpaceName) => { return new NAMESPACE(nameSpaceName); });
        }


        /// <summary>
        /// オブジェクトパスと名前空間からLOCALCLASSPATHを作成する。
        /// </summary>
        /// <returns>LOCALCLASSPATH。</returns>
        private LOCALCLASSPATH getLocalClassPath(string objectPath) {
            // Splits on '/', so "root/cimv2" yields two segments; an empty nameSpace yields one
            // empty segment.
            string[] nameSpaces = this.nameSpace.Split('/');
            LOCALCLASSPATH localClassPath = new LOCALCLASSPATH(
                new CLASSNAME(objectPath),
                nameSpaces);
            return localClassPath;
        }
    }
}
