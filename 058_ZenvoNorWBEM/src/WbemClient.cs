/*
 * Wraps the CIM-XML operations of WbemHttpClientProtocol in typed calls that return CLASS,
 * INSTANCE, INSTANCENAME or lists of them, instead of raw CIM response documents. Each public
 * operation runs its work inside execute, which traces the start, the host and the model path, and
 * logs and rethrows any failure. Inside, the work turns the caller's settings into an IPARAMVALUE
 * array, calls the matching private wrapper over the base protocol method, and unpacks the
 * IMETHODRESPONSE return value. Unpacking links each returned instance to its name or path, so a
 * result can be passed back as a target without a separate name object.
 */
using System;
using System.Net;
using System.Collections.Generic;
using ZenvoNor.WBEM;
using System.Threading;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// ExecuteQueryには対応しません！
    /// </summary>
    public class WbemClient: WbemHttpClientProtocol
    {
        #region コンストラクタ ---------------------------------------------------------------------
        /// <summary>
        /// Sets no connection fields, so Hostname stays null, Port 0 and IsSecure false, since only
        /// the full constructor fills them.
        /// </summary>
        public WbemClient()
        {
        }

        /// <summary>
        /// Wraps the user name and password in a NetworkCredential, which UserName and Password
        /// later read back through a cast.
        /// </summary>
        public WbemClient(Uri url, string username, string password, string defaultNamespace)
            : this(url, new NetworkCredential(username, password), defaultNamespace)
        {
        }

        public WbemClient(Uri url, NetworkCredential credentials, string defaultNamespace)
        {
            // Host and scheme are taken from the URL as given, while the port is read only after
            // the rewrite below has filled in a default.
            _hostname = url.Host;
            _isSecure = url.Scheme == "https";

            // Uri.Authority leaves out the port when it is absent or is the scheme's default, so
            // this test is true both with no port and with https on 443. Such URLs are rebuilt
            // with port 5989 for https and 5988 otherwise, keeping only scheme, host and port.
            if (url.Host == url.Authority)
            {
                // IsSecure is read here, so _isSecure must already be set above.
                url = new Uri(string.Format("{0}://{1}:{2}", url.Scheme, url.Host, IsSecure ? 5989 : 5988));
            }
            _port = url.Port;

            Url = url.AbsoluteUri + "cimom";

            Credentials = credentials;
            
            // The timeout comes from EnvironmentData, not from the caller. The namespace is stored
            // as CIMNameSpace, which the base class reads when it builds each request, and also as
            // DefaultNameSpace, which no method of this class reads.
            Timeout = EnvironmentData.WbemTimeout;
            CIMNameSpace = defaultNamespace;
            DefaultNameSpace = defaultNamespace;
        }
        #endregion
        
        #region プロパティ -------------------------------------------------------------------------
        private string _hostname;
        public string Hostname
        {
            get { return _hostname; }
        }

        private int _port;
        /// <summary>
        /// This is the port after defaulting, that is 5988 or 5989 when the URL gave none.
        /// </summary>
        public int Port
        {
            get { return _port; }
        }

        private bool _isSecure;
        public bool IsSecure
        {
            get { return _isSecure; }
        }

        public string UserName
        {
            // Throws InvalidCastException if Credentials holds another ICredentials type. After
            // the default constructor, Credentials is null and reading this throws
            // NullReferenceException.
            get { return ((NetworkCredential)Credentials).UserName; }
        }

        public string Password
        {
            get { return ((NetworkCredential)Credentials).Password; }
        }

        public string DefaultNameSpace { get; set; }
        #endregion

        #region メソッド ---------------------------------------------------------------------------
        /// <summary>
        /// ※ライブラリ開発者用のAPIです。
        /// 指定したCIMクラスのメタ情報(CLASS)を返します。
        /// </summary>
        /// <param name="className">CIMクラス名</param>
        public CLASS GetClass(string className)
        {
            // Builds default ParamSettingsForGet around a CLASSNAME made from the name.
            return GetClass(new ParamSettingsForGet(new CLASSNAME(className)));
        }

        /// <summary>
        /// ※ライブラリ開発者用のAPIです。
        /// 指定したCIMクラスのメタ情報(CLASS)を返します。
        /// </summary>
        public CLASS GetClass(ParamSettingsForGet parameters)
        {
            // The object name is turned into a string only for execute's trace lines.
            return execute(WbemUtility.GetMethodName(), parameters.ObjectName.ToString(), () =>
                {
                    WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));
                    var cim = _GetClass((IPARAMVALUE[])parameters);
                    // A response without IMETHODRESPONSE, IRETURNVALUE or items gives null rather
                    // than an exception. Server errors have already been thrown as WBEMException
                    // inside the base call.
                    if (cim._Message._SimpleRsp._IMethodResponse == null
                        || cim._Message._SimpleRsp._IMethodResponse._IReturnValue == null
                        || cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items == null)
                    {
                        return null;
                    }

                    // Only the first return item is used, cast to CLASS.
                    return (CLASS)cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items[0];
                });
        }
        
        /// <summary>
        /// ※ライブラリ開発者用のAPIです。
        /// 指定したインスタンスの情報(INSTANCE)を返します。
        /// </summary>
        public INSTANCE GetInstance(INSTANCENAME instanceName)
        {
            return GetInstance(new ParamSettingsForGet(instanceName));
        }
        
        /// <summary>
        /// ※ライブラリ開発者用のAPIです。
        /// 指定したインスタンスの情報(INSTANCE)を返します。
        /// </summary>
        public INSTANCE GetInstance(ParamSettingsForGet parameters)
        {
            return execute(WbemUtility.GetMethodName(), parameters.ObjectName.ToString(), () =>
                {
                    WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));
                    var cim = _GetInstance((IPARAMVALUE[])parameters);
                    if (cim._Message._SimpleRsp._IMethodResponse == null
                        || cim._Message._SimpleRsp._IMethodResponse._IReturnValue == null
                        || cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items == null)
                    {
                        return null;
                    }

                    var result = (INSTANCE)cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items[0];
                    // The returned instance is given the requested InstanceName, so the caller can
                    // use the result as a target for later calls.
                    result._InstanceName = parameters.InstanceName;

                    return result;
                });
        }

        public List<INSTANCE> EnumerateInstances(string className)
        {
            return EnumerateInstances(new ParamSettingsForEnum(className));
        }

        public List<INSTANCE> EnumerateInstances(ParamSettingsForEnum parameters)
        {
            return execute(WbemUtility.GetMethodName(), parameters.ClassName.ToString(), () =>
            {
                WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));
                var cim = _EnumerateInstances((IPARAMVALUE[])parameters);
                var result = new List<INSTANCE>();

                // Unlike the single-object getters, a response without items yields an empty list,
                // never null.
                if (cim._Message._SimpleRsp._IMethodResponse == null
                    || cim._Message._SimpleRsp._IMethodResponse._IReturnValue == null
                    || cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items == null)
                {
                    return result;
                }

                // Each item is cast to VALUENAMEDINSTANCE, and its instance receives the name
                // paired with it, so every returned INSTANCE carries its own name.
                foreach (VALUENAMEDINSTANCE item in cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items)
                {
                    item.INSTANCE._InstanceName = item.INSTANCENAME;
                    result.Add(item.INSTANCE);
                }

                return result;
            });
        }

        public List<INSTANCEPATH> Associators(INSTANCENAME instanceName)
        {
            return Associators(new ParamSettingsForAssoc(instanceName));
        }
        
        public List<INSTANCEPATH> Associators(ParamSettingsForAssoc parameters)
        {
            return execute(WbemUtility.GetMethodName(), parameters.InstanceName.ToString(), () =>
            {
                WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));
                var cim = _Associators((IPARAMVALUE[])parameters);
                var result = new List<INSTANCEPATH>();

                if (cim._Message._SimpleRsp._IMethodResponse == null
                    || cim._Message._SimpleRsp._IMethodResponse._IReturnValue == null
                    || cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items == null)
                {
                    return result;
                }

                // Each VALUEOBJECTWITHPATH is linked both ways: the instance gets the name from
                // its path, and the path gets the instance. Callers therefore receive paths from
                // which the full instance is reachable.
                foreach (VALUEOBJECTWITHPATH item
                    in cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items)
                {
                    item._Instance._InstanceName = item._InstancePath.INSTANCENAME;
                    item._InstancePath._Instance = item._Instance;

                    result.Add(item._InstancePath);
                }

                return result;
            });
        }

        public List<INSTANCEPATH> References(INSTANCENAME instanceName)
        {
            return References(new ParamSettingsForRef(instanceName));
        }
        
        public List<INSTANCEPATH> References(ParamSettingsForRef parameters)
        {
            return execute(WbemUtility.GetMethodName(), parameters.InstanceName.ToString(), () =>
            {
                WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));
                var cim = _References((IPARAMVALUE[])parameters);
                var result = new List<INSTANCEPATH>();

                if (cim._Message._SimpleRsp._IMethodResponse == null
                    || cim._Message._SimpleRsp._IMethodResponse._IReturnValue == null
                    || cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items == null)
                {
                    return result;
                }

                foreach (VALUEOBJECTWITHPATH item
                    in cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items)
                {
                    // Links instances and paths both ways, as in Associators; the list holds the
                    // paths.
                    item._Instance._InstanceName = item._InstancePath.INSTANCENAME;
                    item._InstancePath._Instance = item._Instance;

                    result.Add(item._InstancePath);
                }
                
                return result;
            });
        }

        public void SetProperty(INSTANCENAME instanceName, List<IPARAMVALUE> parameters)
        {
            // instanceName serves only as the logged model path. The target and the new value must
            // already be inside parameters.
            execute(WbemUtility.GetMethodName(), instanceName.ToString(), () =>
            {
                WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));
                var cim = _SetProperty(parameters.ToArray());

                // The response is returned only to fit execute's generic result. Errors arrive as
                // exceptions, so nothing is inspected here.
                return cim;
            });
        }

        public INSTANCENAME CreateInstance(INSTANCE instance)
        {
            // The instance's CLASSNAME is the logged model path, since the new instance has no
            // name yet.
            return execute(WbemUtility.GetMethodName(), instance.CLASSNAME, () =>
            {
                var parameters = new List<IPARAMVALUE>();
                // The whole instance is sent as the single NewInstance parameter.
                parameters.Add(new IPARAMVALUE("NewInstance", instance));

                WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));
                var cim = _CreateInstance(parameters.ToArray());

                INSTANCENAME result = null;
                if (cim._Message._SimpleRsp._IMethodResponse == null
                    || cim._Message._SimpleRsp._IMethodResponse._IReturnValue == null
                    || cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items == null)
                {
                    return result;
                }

                // Only the first item is taken and cast to INSTANCENAME. If the response has no
                // items, the result is null.
                foreach (INSTANCENAME item
                    in cim._Message._SimpleRsp._IMethodResponse._IReturnValue.Items)
                {
                    result = item;
                    break;
                }

                return result;
            });
        }

        public void DeleteInstance(INSTANCENAME instanceName)
        {
            execute(WbemUtility.GetMethodName(), instanceName.ToString(), () =>
            {
                var parameters = new List<IPARAMVALUE>();
                // The name is sent as the single InstanceName parameter. The response is returned
                // only to fit execute; failures come back as exceptions.
                parameters.Add(new IPARAMVALUE("InstanceName", instanceName));

                WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));
                var cim = _DeleteInstance(parameters.ToArray());
                return cim;
            });
        }

        public CIM InvokeMethod(IModelPath modelPath, string method, List<PARAMVALUE> parameters)
        {
            return execute(WbemUtility.GetMethodName(), modelPath.ToString(), () =>
            {
                WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), WbemUtility.ObjectToString(parameters));

                // The runtime type of modelPath picks the base overload, which addresses the call
                // either to the class path or to the instance path.
                if (modelPath is CLASSNAME)
                {
                    return _InvokeMethod((CLASSNAME)modelPath, method, parameters.ToArray());
                }
                else if (modelPath is INSTANCENAME)
                {
                    return _InvokeMethod((INSTANCENAME)modelPath, method, parameters.ToArray());
                }

                // Any other IModelPath is rejected; execute logs this ArgumentException and
                // rethrows it.
                throw new ArgumentException(string.Format("Not support type. ({0})", modelPath.GetType().Name));
            });
        }

        /// <summary>
        /// Both catch blocks log and then rethrow with throw;, so the caller sees the original
        /// exception and stack trace. For a WBEMException the log line adds the error's code fields
        /// and description from its ERROR.
        /// </summary>
        private T execute<T>(string method, string modelPath, Func<T> func)
        {
            try
            {
                WbemClientLog.Trace(method, Resources.TraceStart);
                WbemClientLog.TraceInfo(method, string.Format("Host: {0}", Url));
                WbemClientLog.TraceInfo(method, string.Format("ModelPath: {0}", modelPath));
                WbemClientLog.TraceMethod(method, WbemUtility.GetMethodName());

                var result = func();

                WbemClientLog.Trace(method, Resources.TraceEnd);
                return result;
            }
            catch (WBEMException ex)
            {
                WbemClientLog.TraceError(method,
                    string.Format(Resources.TraceError, Url, method, modelPath, string.Format("ERROR[{0}:{1}] MSG: {2}",
                        ex.ERROR._ErrorCode, ex.ERROR.CODE, ex.ERROR.DESCRIPTION)), ex);
                throw;
            }
            catch (Exception ex)
            {
                WbemClientLog.TraceError(method, string.Format(Resources.TraceError, Url, method, modelPath, ""), ex);
                throw;
            }
        }

        /// <summary>
        /// Each wrapper calls WbemHttpClientProtocol's implementation through base, a non-virtual
        /// call, so an override of that virtual method in a derived class is bypassed here.
        /// </summary>
        private CIM _GetClass(IPARAMVALUE[] parameter)
        {
            return base.GetClass(parameter);
        }
        private CIM _GetInstance(IPARAMVALUE[] parameter)
        {
            return base.GetInstance(parameter);
        }
        private CIM _EnumerateInstances(IPARAMVALUE[] parameter)
        {
            return base.EnumerateInstances(parameter);
        }
        private CIM _Associators(IPARAMVALUE[] parameter)
        {
            return base.Associators(parameter);
        }
        private CIM _References(IPARAMVALUE[] parameter)
        {
            return base.References(parameter);
        }
        private CIM _SetProperty(IPARAMVALUE[] parameter)
        {
            return base.SetProperty(parameter);
        }
        private CIM _CreateInstance(IPARAMVALUE[] parameter)
        {
            return base.CreateInstance(parameter);
        }
        private CIM _DeleteInstance(IPARAMVALUE[] parameter)
        {
            return base.DeleteInstance(parameter);
        }
        private CIM _InvokeMethod(CLASSNAME objectPath, string method, PARAMVALUE[] parameters)
        {
            return base.InvokeMethod(objectPath, method, parameters);
        }
        private CIM _InvokeMethod(INSTANCENAME objectPath, string method, PARAMVALUE[] parameters)
        {
            return base.InvokeMethod(objectPath, method, parameters);
        }
        #endregion
    }
}
