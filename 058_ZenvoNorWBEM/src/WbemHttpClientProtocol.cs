/*
 * Builds CIM-XML request documents and posts them over HTTP through HttpPostClientProtocol.Invoke,
 * returning the parsed CIM response. Each public operation hands simpleOperation a builder for its
 * IMETHODCALL (intrinsic operations) or METHODCALL (extrinsic methods). simpleOperation wraps that
 * call in CIM, MESSAGE and SIMPLEREQ with a fresh message id, sends it with optional retries, and
 * throws WBEMException when the response carries an ERROR. Every builder reads the namespace set
 * through CIMNameSpace at call time and splits it on '/'. The message counter is static and shared
 * by all instances.
 */
using System;
using System.Net;
using System.Web.Services.Protocols;
using System.Reflection;
using System.Globalization;
using ZenvoNor.WBEM;
using System.Threading;

namespace ZenvoNor.WBEM
{
    public class WbemHttpClientProtocol : HttpPostClientProtocol
    {
        #region 定数 --------------------------------------------------------------------------------
        /// <summary>
        /// CIMVERSION and DTDVERSION are written on the CIM root element of every request, and
        /// PROTOCOLVERSION on its MESSAGE.
        /// </summary>
        protected const string DTDVERSION = "2.0";
        protected const string PROTOCOLVERSION = "1.0";
        protected const string CIMVERSION = "2.0";
        #endregion

        #region フィールド -------------------------------------------------------------------------
        /// <summary>
        /// Read by every request builder when a request is made, so a change through CIMNameSpace
        /// affects later calls only.
        /// </summary>
        protected string nameSpace = "";

        /// <summary>
        /// When true, a failed send is retried up to EnvironmentData.RequestRetry more times; when
        /// false, it is attempted once.
        /// </summary>
        public bool IsRequestRetry = true;
        #endregion

        #region プロパティ -------------------------------------------------------------------------
        public string CIMNameSpace
        {
            get { return nameSpace; }
            set { nameSpace = value; }
        }
        #endregion

        #region コンストラクタ ---------------------------------------------------------------------
        /// <summary>
        /// The custom designators make the t specifier in getMessageId write 0 before noon and 1
        /// after.
        /// </summary>
        static WbemHttpClientProtocol()
        {
            format = new DateTimeFormatInfo();
            format.AMDesignator = "0";
            format.PMDesignator = "1";
        }
        #endregion

        private static DateTimeFormatInfo format;
        /// <summary>
        /// Static, so ids keep increasing across all client instances in the process.
        /// </summary>
        private static int uniqueId = 0;
        private string getMessageId()
        {
            // format is static, so locking it serializes the counter update across threads and
            // instances. After int.MaxValue the counter restarts at 0 instead of overflowing.
            lock (format)
            {
                if (uniqueId < int.MaxValue)
                {
                    uniqueId++;
                }
                else
                {
                    uniqueId = 0;
                }
            }

            // The id joins local date and time, with a 12-hour hour, and the counter, all
            // separated by colons. For 3:05:09 PM the time part reads 1:3:5:9 (t, h, m, s), and
            // the counter follows.
            return string.Format(format, "{0:yyyy:M:d:t:h:m:s}:{1}", DateTime.Now, uniqueId);
        }

        #region WebMethod --------------------------------------------------------------------------
        [Obsolete("NetvisorProClientProtocol互換のためのメソッドです。")]
        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM ExecuteQuery(string wql)
        {
            // Sends ExecQuery with WQL as the query language; WbemClient offers no wrapper for it.
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "ExecQuery", nameSpace, () =>
            {
                return new IMETHODCALL("ExecQuery")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = new IPARAMVALUE[] {
                    new IPARAMVALUE("QueryLanguage", "WQL")
                    , new IPARAMVALUE("Query", wql)
                }
                };
            });
        }

        [Obsolete("NetvisorProClientProtocol互換のためのメソッドです。")]
        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM InvokeMethod(string objectPath, string method, PARAMVALUE[] parameters)
        {
            // A string path is always wrapped as a CLASSNAME, so the call goes to a class path.
            return InvokeMethod(new CLASSNAME(objectPath), method, parameters);
        }

        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM GetClass(IPARAMVALUE[] parameters)
        {
            // Passes this method's name for Invoke and the logs, plus the CIM operation name for
            // the request. The caller's parameters go into the call unchanged, and each intrinsic
            // operation below follows the same pattern.
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "GetClass", nameSpace, () =>
            {
                return new IMETHODCALL("GetClass")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = parameters
                };
            });
        }

        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM GetInstance(IPARAMVALUE[] parameters)
        {
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "GetInstance", nameSpace, () =>
            {
                return new IMETHODCALL("GetInstance")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = parameters
                };
            });
        }

        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM EnumerateInstances(IPARAMVALUE[] parameters)
        {
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "EnumerateInstances", nameSpace, () =>
            {
                return new IMETHODCALL("EnumerateInstances")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = parameters
                };
            });
        }

        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM Associators(IPARAMVALUE[] parameters)
        {
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "Associators", nameSpace, () =>
            {
                return new IMETHODCALL("Associators")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = parameters
                };
            });
        }

        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM References(IPARAMVALUE[] parameters)
        {
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "References", nameSpace, () =>
            {
                return new IMETHODCALL("References")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = parameters
                };
            });
        }

        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM SetProperty(IPARAMVALUE[] parameters)
        {
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "SetProperty", nameSpace, () =>
            {
                return new IMETHODCALL("SetProperty")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = parameters
                };
            });
        }

        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM CreateInstance(IPARAMVALUE[] parameters)
        {
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "CreateInstance", nameSpace, () =>
            {
                return new IMETHODCALL("CreateInstance")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = parameters
                };
            });
        }

        [HttpMethod(typeof(CIMReturnReader), typeof(CIMParameterWriter))]
        public virtual CIM DeleteInstance(IPARAMVALUE[] parameters)
        {
            return simpleOperation(MethodBase.GetCurrentMethod().Name, "DeleteInstance", nameSpace, () =>
            {
                return new IMETHODCALL("DeleteInstance")
                {
                    LOCALNAMESPACEPATH = getNameSpace(),
                    IPARAMVALUE = parameters
                };
            });
        }

        public virtual CIM InvokeMethod(CLASSNAME objectPath, string method, PARAMVALUE[] parameters)
        {
            // The logged path joins namespace and object path with a colon. The call target is a
            // LOCALCLASSPATH built from the same namespace.
            return simpleOperation(MethodBase.GetCurrentMethod().Name, method, nameSpace + ":" + objectPath, () =>
            {
                return new METHODCALL(method)
                {
                    Item = getLocalClassPath(objectPath),
                    PARAMVALUE = parameters
                };
            });
        }

        public virtual CIM InvokeMethod(INSTANCENAME objectPath, string method, PARAMVALUE[] parameters)
        {
            // Same as the class overload, but the call is addressed through a LOCALINSTANCEPATH.
            return simpleOperation(MethodBase.GetCurrentMethod().Name, method, nameSpace + ":" + objectPath, () =>
            {
                return new METHODCALL(method)
                {
                    Item = getLocalInstancePath(objectPath),
                    PARAMVALUE = parameters
                };
            });
        }

        #region private methods --------------------------------------------------------------------
        /// <summary>
        /// func runs inside the try, so a failure while building the call is logged and rethrown
        /// like a failed send.
        /// </summary>
        private CIM simpleOperation<T>(string method, string cimMethod, string path, Func<T> func)
        {
            try
            {
                var messageId = getMessageId();

                WbemClientLog.TraceInfo(method, string.Format("CIM Object: {0}", path));
                WbemClientLog.TraceInfo(method, string.Format("Message Id: {0}", messageId));
                WbemClientLog.TraceMethod(method, WbemUtility.GetMethodName(), "====>", string.Format("Call:[{0}]", cimMethod));

                // CIM要求電文作成
                var cim = new CIM(CIMVERSION, DTDVERSION);

                // Header無し
                var message = new MESSAGE(messageId, PROTOCOLVERSION);
                cim.Item = message;

                // Header無し
                var simpleReq = new SIMPLEREQ();
                message.Item = simpleReq;

                // CIMやプロパティの編集の編集
                simpleReq.Item = func();


                // WBEMのメソッド呼出
                CIM result = null;
                // The loop runs requestRetry + 1 times. With RequestRetry 3, a send is tried up to
                // four times; with IsRequestRetry false, exactly once.
                int requestRetry = IsRequestRetry ? EnvironmentData.RequestRetry : 0;
                if (IsRequestRetry)
                {
                    WbemClientLog.TraceMethod(method, cimMethod, "<----", string.Format("Retry[{0}]; Interval[{1}]", requestRetry, EnvironmentData.RequestRetryInterval));
                }

                for (int i = 0; i <= requestRetry; i++)
                {
                    try
                    {
                        // Posts the request to Url with the method name and four arguments; the
                        // first successful reply leaves the loop.
                        result = (CIM)Invoke(method, Url, new object[] { messageId, cimMethod, path, cim });

                        break;
                    }
                    catch (WebException ex)
                    {
                        // On the last attempt a WebException goes to the caller unchanged, but a
                        // protocol error still goes through the 401 check below.
                        if (i == requestRetry && ex.Status != WebExceptionStatus.ProtocolError)
                        {
                            throw;
                        }
                        // Only connection-level failures (connect, send, cancel, closed
                        // connection) wait RequestRetryInterval and try again. The break leaves
                        // the switch, not the loop, so the attempt is traced and the next one
                        // follows.
                        switch (ex.Status)
                        {
                            case WebExceptionStatus.ConnectFailure:
                            case WebExceptionStatus.SendFailure:
                            case WebExceptionStatus.RequestCanceled:
                            case WebExceptionStatus.ConnectionClosed:
                                System.Threading.Thread.Sleep(EnvironmentData.RequestRetryInterval);
                                break;

                            case WebExceptionStatus.ProtocolError:
                                // An HTTP error status is never retried: 401 becomes
                                // WBEMCertificationException, and any other status is rethrown.
                                if (((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    throw new WBEMCertificationException(ex);
                                }
                                throw;

                            // Any other status, such as a timeout, is rethrown at once.
                            default:
                                throw;
                        }
                        // Reuses the TraceError format, putting a retry marker in the path slot
                        // and the attempt index as an extra argument.
                        WbemClientLog.Trace(method, string.Format(Resources.TraceError, Url, cimMethod, "<<<< request retry ... ", i), ex);
                    }
                }

                // 戻り値のチェック
                if (result != null)
                {
                    // An ERROR in an extrinsic METHODRESPONSE or an intrinsic IMETHODRESPONSE
                    // becomes WBEMException, so callers get either an error-free response or an
                    // exception. result stays null only if Invoke returned null.
                    if (result._Message._SimpleRsp._MethodResponse != null
                        && result._Message._SimpleRsp._MethodResponse._Error != null)
                    {
                        throw new WBEMException(result._Message._SimpleRsp._MethodResponse._Error);
                    }

                    if (result._Message._SimpleRsp._IMethodResponse != null
                        && result._Message._SimpleRsp._IMethodResponse._Error != null)
                    {
                        throw new WBEMException(result._Message._SimpleRsp._IMethodResponse._Error);
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Every failure, including those thrown above, is logged here and rethrown
                // unchanged; WbemClient.execute then logs it again.
                WbemClientLog.Trace(method, string.Format(Resources.TraceError, Url, cimMethod, path, ""), e);
                throw;
            }
        }

        private NAMESPACE[] getNameSpace()
        {
            // A namespace of root/cimv2 yields two NAMESPACE elements, root and cimv2, in that
            // order.
            var ns = nameSpace.Split('/');
            return Array.ConvertAll(ns, nameSpaceName => new NAMESPACE(nameSpaceName));
        }

        private LOCALCLASSPATH getLocalClassPath(CLASSNAME objectPath)
        {
            // Class and instance paths get the same '/' segments, passed as strings to their path
            // constructors.
            var ns = nameSpace.Split('/');
            return new LOCALCLASSPATH(objectPath, ns);
        }

        protected LOCALINSTANCEPATH getLocalInstancePath(INSTANCENAME objectPath)
        {
            var ns = nameSpace.Split('/');
            return new LOCALINSTANCEPATH(objectPath, ns);
        }
        #endregion
        #endregion
    }

}
