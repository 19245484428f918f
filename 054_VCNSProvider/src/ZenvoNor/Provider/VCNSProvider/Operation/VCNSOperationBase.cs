namespace ZenvoNor.Provider.VCNSProvider.Operation
{
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider.VCNSProvider.Adapter;
    using ZenvoNor.Provider.VCNSProvider.Reader;
    using ZenvoNor.ConfigurationManagement;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Net;

    /// <summary>
    /// Base for every operation against the network manager; Worker fixes the order of logging,
    /// validation, the main step, status update and progress.
    /// </summary>
    public abstract class VCNSOperationBase : OperationBase
    {
        protected const string OWNER = "VCNSProvider";
        private const string URI_POST_VXLAN_FORMAT = "https://{0}:{1}/api/{2}/vdn/scopes/{3}/virtualwires";
        private const string URI_DELETE_VXLAN_FORMAT = "https://{0}:{1}/api/{2}/vdn/virtualwires/{3}";
        private const string URI_GET_VERSION_FORMAT = "https://{0}:{1}/api/versions";
        private const string URI_GET_CONNECTINFO_FORMAT = "https://{0}:{1}/api/{2}/global/config";
        private const string URI_GET_SCOPE_FORMAT = "https://{0}:{1}/api/{2}/vdn/scopes";
        /// <summary>
        /// This template has a double slash before "api", unlike the others.
        /// </summary>
        private const string URI_GET_VXLAN_FORMAT = "https://{0}:{1}//api/{2}/vdn/scopes/{3}/virtualwires";

        /// <summary>
        /// Stopwatch
        /// </summary>
        protected Stopwatch Stopwatch;

        /// <summary>
        /// VCNS Adapter
        /// </summary>
        private VCNSAdapter Adapter = new VCNSAdapter();

        /// <summary>
        /// Operation object of lock
        /// </summary>
        private static object OperationLockObject = new object();

        /// <summary>
        /// Lock operation is to be performed
        /// </summary>
        private bool IsLockOperation = false;

        /// <summary>
        /// The name of the operation
        /// </summary>
        protected string OperationName;

        /// <summary>
        /// Define the specified product name to be displayed in the operation history
        /// </summary>
        protected string ProductName = "VMware vCloud Network and Security";

        /// <summary>
        /// Define the specified product version to be displayed in the operation history
        /// </summary>
        protected string ProductVersion = "2.0";

        /// <summary>
        /// Initializes a new instance of the <see cref="VCNSOperationBase"/> class.
        /// </summary>
        /// <param name="manager">Manager to which the operation is set</param>
        /// <param name="lockOperation">Whether to perform lock operation</param>
        /// <param name="operationName">Operation name to be displayed in the operation history</param>
        /// <param name="cancelSupported">Whether to support the cancelled</param>
        public VCNSOperationBase(Manager manager, bool lockOperation, string operationName, bool cancelSupported = false)
            : base(manager, cancelSupported)
        {
            Stopwatch = new Stopwatch();
            this.IsLockOperation = lockOperation;
            this.OperationName = operationName;
        }

        /// <summary>
        /// Execute the operation
        /// </summary>
        protected override void Worker()
        {
            LoggingStart(); //Utility method output at the start of the log
            ValidateParameter(); //Check that the input parameters
            // Progress reaches 25 only after validation, so a missing manager fails before any
            // progress is reported.
            SetProgressPercentage(ProviderUtility.GetMethodName(), 25);//Output the progress

            try
            {
                //Control the lock operation
                if (IsLockOperation)
                {
                    // The lock object is static, so lock operations are serialized across all
                    // instances in the process, not just per manager.
                    lock (OperationLockObject)
                    {
                        MainOperation();
                    }
                }
                else
                {
                    MainOperation();
                }

                // Runs only when MainOperation finished without throwing, so a successful call
                // restores a status that an earlier failure set to Error.
                ChangeConnectionStatus(ConnectionStatus.Normal);
            }
            catch (WebApiException ex)
            {
                //Exception handling processed (value of Result will be Failure)
                ThrowOperationException(ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, OperationName, XmlTextReader.ReadWebApiErrorMessage(ex.ErrorCode)));
            }
            catch (ConnectionException ce)
            {
                // Only connection failures mark the manager as Error; API errors and other
                // exceptions leave its status unchanged.
                ChangeConnectionStatus(ConnectionStatus.Error);//Set a connection status

                //Exception handling processed (value of Result will be Failure)
                ThrowConnectionException(ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorConnectionSubsystem, Manager.HostName), ce);
            }
            catch (Exception ex)
            {
                //Exception handling processed (value of Result will be Failure)
                ThrowOperationException(ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, OperationName, ex.Message), ex);
            }

            // Reached only on success, because every catch branch ends by throwing.
            LoggingEnd(); //Utility method output at the end of its log
            SetProgressPercentage(ProviderUtility.GetMethodName(), 100);//Output the progress
        }

        /// <summary>
        /// Operation.
        /// </summary>
        protected abstract void MainOperation();

        /// <summary>
        /// Check utility method output at the start of the log
        /// </summary>
        protected virtual void LoggingStart()
        {
            Stopwatch.Start();
        }

        /// <summary>
        /// Utility method output at the end of the log
        /// </summary>
        protected virtual void LoggingEnd()
        {
            Stopwatch.Stop();
        }

        /// <summary>
        /// Input parameter validation
        /// </summary>
        protected virtual void ValidateParameter()
        {
            // Parameter not found
            if (Manager == null)
            {
                ThrowArgumentException(ProviderUtility.GetMethodName(),
                    string.Format(Resources.ErrorArgumentException, "Manager"));
            }
        }

        /// <summary>
        /// In order to transmission and reception of the request, calling the corresponding exit of VCNSAdapter
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="type">MethodType of request</param>
        /// <param name="uri">SendUri of request</param>
        /// <param name="body">Body Message of request</param>
        private void Send(Manager manager, MethodType type, string uri, string body)
        {
            //Building RequestData
            RequestData data = CreateRequestData(manager, type, uri, body);

            //Check RequestData
            ValidateRequest(data);

            // The response is kept in the adapter, so GetResponse must be called straight after
            // Send and before the next request replaces it.
            Adapter.SendRestRequest(data);
        }

        /// <summary>
        /// Acquires the Response Body message from VCNSAdapter used to save the response of the message
        /// </summary>
        /// <returns>Response Body 文字列</returns>
        private string GetResponse()
        {
            return Adapter.ResponseMessage;
        }

        /// <summary>
        /// Create a request data
        /// </summary>
        /// <param name="manager">manager</param>
        /// <param name="type">Method type</param>
        /// <param name="uri">SendUri</param>
        /// <param name="body">BodyMessage</param>
        /// <returns>Data holding a request</returns>
        private RequestData CreateRequestData(Manager manager, MethodType type, string uri, string body)
        {
            //Check the format of uri
            Uri sendUri;
            // A URI built from an empty host or port fails here with a FormatException before
            // anything is sent.
            if (!Uri.TryCreate(uri, UriKind.Absolute, out sendUri))
            {
                throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorIllegalUri, uri));
            }
            //Building RequestData
            RequestData data = new RequestData(manager.UserId, manager.Password, type, sendUri) { BodyMessage = body };

            return data;
        }

        /// <summary>
        /// The values ​​that were set before the check request
        /// </summary>
        /// <param name="request">data holding a request</param>
        private void ValidateRequest(RequestData request)
        {
            if (request.SendUri == null || string.IsNullOrEmpty(request.SendUri.ToString()))
            {
                throw new ArgumentException(string.Format(Resources.ErrorArgumentException, Resources.SendURI));
            }

            // A POST must carry a body; GET and DELETE may have an empty one.
            if (request.MethodType == MethodType.POST && string.IsNullOrEmpty(request.BodyMessage))
            {
                throw new ArgumentException(string.Format(Resources.ErrorArgumentException, Resources.RequestBody));
            }
        }

        /// <summary>
        /// Create a vxlan
        /// </summary>
        /// <param name="vxlan">Model OverlayVlanSetting</param>
        /// <param name="scope">Model VirtualNetworkScope</param>
        protected void CreateVxlan(OverlayVlanSetting vxlan, VirtualNetworkScope scope)
        {
            Send(Manager, MethodType.POST, string.Format(
                URI_POST_VXLAN_FORMAT, Manager.IpAddress, Manager.PortNo, Manager.Version, scope.ExternalId),
                    XmlTextCreater.ConvertToCreateVxlan(vxlan).ToString());
        }

        /// <summary>
        /// Delete a Vxlan
        /// </summary>
        /// <param name="vxlan">Model OverlayVlanSetting</param>
        protected void DeleteVxlan(OverlayVlanSetting vxlan)
        {
            // The network is addressed by its ExternalId on the manager, not by its ElementId in
            // the database.
            Send(Manager, MethodType.DELETE, string.Format(URI_DELETE_VXLAN_FORMAT,
                Manager.IpAddress, Manager.PortNo, Manager.Version, vxlan.ExternalId), string.Empty);
        }

        /// <summary>
        /// Acquisition of api to the version
        /// </summary>
        /// <returns>api version string</returns>
        protected string GetVersion()
        {
            // The versions call needs no version in its path, so it can run before Manager.Version
            // is known.
            Send(Manager, MethodType.GET,
                string.Format(URI_GET_VERSION_FORMAT, Manager.IpAddress, Manager.PortNo), string.Empty);

            return XmlTextReader.ConvertToApiVersion(GetResponse());
        }

        /// <summary>
        /// Gets the connection information by using an API of VMware vCenter Server. 
        /// </summary>
        /// <returns>Virutal Center Connection info.</returns>
        protected string GetVirtualCenterConnectInfo()
        {
            Send(Manager, MethodType.GET,
                string.Format(URI_GET_CONNECTINFO_FORMAT, Manager.IpAddress, Manager.PortNo, Manager.Version),
                string.Empty);

            return XmlTextReader.ConvertToConnectInfo(GetResponse());
        }

        /// <summary>
        /// Gets the the virtual network scope list add overlay vlan setting list.
        /// </summary>
        /// <returns>the virtual network scope list add overlay vlan setting list.</returns>
        protected List<VirtualNetworkScope> GetVirtualNetworkScopeList()
        {
            // Get virtual network scope list
            List<VirtualNetworkScope> list = GetVirtualNetworkScope();

            // Get virtual network scope list and overlay vlan setting list.
            list.ForEach(scope => GetOverlayVlanSetting(scope).ForEach(vxlan => scope.VxlanList.Add(vxlan)));

            return list;
        }

        /// <summary>
        /// Acquisition of virtual network scope
        /// </summary>
        /// <returns>the virtual network scope list.</returns>
        private List<VirtualNetworkScope> GetVirtualNetworkScope()
        {
            Send(Manager, MethodType.GET,
                string.Format(URI_GET_SCOPE_FORMAT, Manager.IpAddress, Manager.PortNo, Manager.Version),
                string.Empty);

            return XmlTextReader.ConvertToVirtualNetworkScope(GetResponse());
        }

        /// <summary>
        /// Acquisition of overlay vlan setting
        /// </summary>
        /// <param name="scope">the virtual network scope</param>
        /// <returns>the overlay vlan setting list</returns>
        private List<OverlayVlanSetting> GetOverlayVlanSetting(VirtualNetworkScope scope)
        {
            Send(Manager, MethodType.GET, string.Format(URI_GET_VXLAN_FORMAT,
                Manager.IpAddress, Manager.PortNo, Manager.Version, scope.ExternalId),string.Empty);

            return XmlTextReader.ConvertToOverlayVlanSetting(GetResponse());
        }

        /// <summary>
        /// Attempts to reserve model.
        /// </summary>
        /// <param name="modelList">Model List</param>
        /// <returns>Reserve model list</returns>
        protected List<Guid> GetReserveData(List<ModelBase> modelList)
        {
            //Reserve Model List
            List<Guid> reserveModelList = new List<Guid>();

            // Models that could not be reserved are left out, so the result may be shorter than
            // the input; callers must unreserve only the returned IDs.
            foreach (ModelBase model in modelList)
            {
                //Attempts to reserve
                if (ReserveModel(model.ElementId, ModelStringBuilder.GetModelName(model)))
                {
                    reserveModelList.Add(model.ElementId);
                }
            }

            return reserveModelList;
        }

        /// <summary>
        /// Attempts to reserve model.
        /// </summary>
        /// <param name="targetId">Target id</param>
        /// <param name="targetName">Target name</param>
        /// <return>True-success; False-failed</return>
        private bool ReserveModel(Guid targetId, string targetName)
        {
            // An empty ID is treated as a failed reservation without contacting the database.
            if (targetId == Guid.Empty)
            {
                return false;
            }

            //Attempts to reserve model
            if (CmdbUtility.ReserveModel(targetId, OWNER))
            {
                //Output of the reservation success
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO,
                    string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveSuccess, targetName, targetId));

                return true;
            }

            //Output of the reservation failed
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARNING,
                string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveFailed, targetName, targetId));
            //Notification of error messages
            NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveFailed, targetName, targetId));

            return false;
        }

        /// <summary>
        /// Unreserves the model.
        /// </summary>
        /// <param name="targetId">Model id.</param>
        protected void UnreserveModel(Guid targetId)
        {
            // Unlike ReserveModel, an empty ID here throws instead of returning.
            if (targetId == Guid.Empty)
            {
                throw new ArgumentException(Resources.ErrorNotFoundParameter);
            }

            //Attempts to unreserve
            CmdbUtility.UnreserveModel(targetId, OWNER);

            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO,
                string.Format(CultureInfo.CurrentCulture, Resources.TraceUnreserve, targetId));
        }

        /// <summary>
        /// Sets the progress status.
        /// </summary>
        /// <param name="method">Method name</param>
        /// <param name="percentage">Progress precentage</param>
        protected void SetProgressPercentage(string method, int percentage)
        {
            Logger.DebugLog(method, DLevel.DEBUG,
                string.Format(CultureInfo.CurrentCulture, Resources.ProgressRate, percentage));

            //Progress ratio
            ProgressPercentage = percentage;
        }

        /// <summary>
        /// Send a warning
        /// </summary>
        /// <param name="message">Message content</param>
        protected void NotifyMessage(string message)
        {
            //Symbol excluded
            base.NotifyMessage(message.Replace("{", "").Replace("}", ""));
        }

        /// <summary>
        /// Send a notification
        /// </summary>
        /// <param name="level">Notification Level</param>
        /// <param name="message">Message content</param>
        protected void NotifyMessage(EventHistoryLevel level, string message)
        {
            //Symbol excluded
            base.NotifyMessage(level, message.Replace("{", "").Replace("}", ""));
        }

        /// <summary>
        /// To output the log, and then do the exception throwing argument
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="msg">Message Body</param>
        protected void ThrowArgumentException(string methodName, string msg)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);

            //Send a notification
            NotifyMessage(EventHistoryLevel.Failure, msg);

            throw new ArgumentException(msg);
        }

        /// <summary>
        /// To output the log, and then do the exception throwing argument
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="msg">Message Body</param>
        /// <param name="ex">Exception</param>
        protected void ThrowArgumentException(string methodName, string msg, Exception ex)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            Logger.ExceptionLog(methodName, DLevel.ERROR, ex);

            //Send a notification
            NotifyMessage(EventHistoryLevel.Failure, msg);

            throw new ArgumentException(msg, ex);
        }

        /// <summary>
        /// To output the log, and then do the exception throwing operation
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="msg">Message Body</param>
        protected void ThrowOperationException(string methodName, string msg)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);

            //Send a notification
            NotifyMessage(EventHistoryLevel.Failure, msg);

            throw new OperationException(msg);
        }

        /// <summary>
        /// To output the log, and then do the exception throwing Operation
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="msg">Message Body</param>
        /// <param name="ex">Exception</param>
        protected void ThrowOperationException(string methodName, string msg, Exception ex)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            Logger.ExceptionLog(methodName, DLevel.ERROR, ex);

            //Send a notification
            NotifyMessage(EventHistoryLevel.Failure, msg);

            throw new OperationException(msg, ex);
        }

        /// <summary>
        /// To output the log, and then do the exception throwing NotSupportedException
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="msg">Message Body</param>
        protected void ThrowNotSupportedException(string methodName, string msg)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);

            //Send a notification
            NotifyMessage(EventHistoryLevel.Failure, msg);

            throw new NotSupportedException(msg);
        }

        /// <summary>
        /// To output the log, and then an exception to the connection throws
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="msg">Message Body</param>
        /// <param name="ex">Exception</param>
        protected void ThrowConnectionException(string methodName, string msg, Exception ex)
        {
            Logger.DebugLog(methodName, DLevel.ERROR, msg);
            Logger.ExceptionLog(methodName, DLevel.ERROR, ex);

            //Send a notification
            NotifyMessage(EventHistoryLevel.Failure, msg);

            throw new ConnectionException(msg, ex);
        }

        /// <summary>
        /// Change the connection status
        /// </summary>
        /// <param name="status">ConnectionStatus</param>
        protected void ChangeConnectionStatus(ConnectionStatus status)
        {
            // Skips the database write when there is no manager, the manager has no stored ID, or
            // the status is already the requested one.
            if (Manager == null || Manager.Identifier == Guid.Empty || Manager.ConnectionStatus == status)
            {
                return;
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The manager is read again inside the transaction and only its status is changed,
                // so other fields are not overwritten from the in-memory copy.
                Manager tempManager = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>().Read(Manager.Identifier);
                if (tempManager == null)
                {
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.WARNING,
                        string.Format(CultureInfo.CurrentCulture, Resources.WarningNotFoundModelFromDatabase, "Manager"));
                    return;
                }

                //Update a status of the connection destination subsystem
                tempManager.ConnectionStatus = status;

                //and to be registered
                CmdbUtility.UpdateManager(transaction, tempManager, false);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Get virtual Center Server From Cmdb or By Hostname.
        /// </summary>
        /// <param name="info">IP address or host name</param>
        /// <returns>Virtual Center Server information</returns>
        public Manager GetVirtualCenterServer(string info)
        {
            IPAddress IP = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // An IP address is looked up by address first; if nothing matches, it is resolved
                // to a host name and looked up again by that name.
                if (IPAddress.TryParse(info, out IP))
                {
                    // Get Virtual Center Server form cmdb by ip
                    Manager vCenter = CmdbUtility.GetVirtualCenterServer(transaction, IP);
                    if (vCenter != null)
                    {
                        return vCenter;
                    }

                    // Get Host Name
                    info = ProviderUtility.GetHostName(IP);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.NOTICE, "Get host name = " + info);
                }

                // Get Virtual Center Server form cmdb by hostname
                return CmdbUtility.GetVirtualCenterServer(transaction, info);
            }
        }

        /// <summary>
        /// Compare the connected virutal center info
        /// </summary>
        /// <param name="vCenter">The virtual center</param>
        /// <param name="connectedVCenter">The Connected virutal center</param>
        /// <returns>True - Succeed;False - Failed</returns>
        public bool CompareVirtualCenterInfo(Manager vCenter, Manager connectedVCenter)
        {
            if (connectedVCenter == null)
            {
                return false;
            }

            // The servers count as the same if either the host name or the IP address matches; the
            // port must match as well.
            if (!string.Equals(connectedVCenter.HostName, vCenter.HostName) &&
                !object.Equals(connectedVCenter.IpAddress, vCenter.IpAddress))
            {
                return false;
            }

            if (!connectedVCenter.PortNo.Equals(vCenter.PortNo))
            {
                return false;
            }

            return true;
        }
    }
}
