/*
 * Wraps a lease object, such as the one ResourcePool.ImportVApp returns, and drives it through its
 * lifecycle. WaitForReady polls until the lease info carries an entity and device URLs, or until
 * the lease reports an error. HttpNfcLeaseProgress sends a percentage clamped to 0 to 100, and
 * HttpNfcLeaseComplete or HttpNfcLeaseAbort ends the lease. Each server call lets thread aborts
 * through and rethrows every other failure as an OperationException built from
 * Resource.VimApiExecutionError. The error, info and initializeProgress properties are registered
 * in CreatePropertyTable and read through typed getters.
 */
using System;
using System.Threading;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// ---------------------------------------------------------------------------
    /// <summary>
    /// Non Instantiable:
    ///  HttpNfcLease
    /// </summary>
    /// ---------------------------------------------------------------------------
    public class HttpNfcLease : ManagedObject
    {
        /// <summary>
        /// Ends the lease as failed and passes fault to the server unchanged, null included. Unlike
        /// HostStorageSystem, there is no separate WebException path here: every non-abort failure
        /// becomes an OperationException.
        /// </summary>
        internal void HttpNfcLeaseAbort(LocalizedMethodFault fault)
        {
            ManagedClass.Info.Log("called");

            try
            {
                Conn.VimService.HttpNfcLeaseAbort(this.Self, fault);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware HttpNfcLeaseAbort API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Ends the lease as successful, with the same error handling as HttpNfcLeaseAbort.
        /// </summary>
        internal void HttpNfcLeaseComplete()
        {
            ManagedClass.Info.Log("called");

            try
            {
                Conn.VimService.HttpNfcLeaseComplete(this.Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware HttpNfcLeaseComplete API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        internal void HttpNfcLeaseProgress(int percent)
        {
            try
            {
                // Clamps the value before sending: -5 becomes 0 and 150 becomes 100, so callers
                // may pass a computed ratio without checking it first.
                if (percent < 0)
                {
                    percent = 0;
                }
                if (100 < percent)
                {
                    percent = 100;
                }

                Conn.VimService.HttpNfcLeaseProgress(this.Self, percent);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware HttpNfcLeaseProgress API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// Refreshes once up front, then again every 3000 ms until IsOK holds. The error check runs
        /// only after a sleep and refresh, so a lease that is ready on the first refresh returns
        /// without reading error, and a failed lease is noticed about 3 seconds in at the earliest.
        /// The loop has no time limit and ends only through readiness or the error throw.
        /// </summary>
        internal void WaitForReady()
        {
            RefreshAll();
            while (!IsOK())
            {
                Thread.Sleep(3000);
                RefreshAll();
                if (NfcError != null)
                {
                    // The server's localized message becomes the exception message, with no inner
                    // exception attached.
                    throw new OperationException(NfcError.localizedMessage);
                }
            }
        }

        private bool IsOK()
        {
            // Ready means info, info.entity and info.deviceUrl are all non-null. An empty
            // deviceUrl array still counts as ready.
            return ((NfcInfo != null)
                        && (NfcInfo.entity != null)
                        && (NfcInfo.deviceUrl != null));
        }

        public static new string CLASS
        {
            get
            {
                return "HttpNfcLease";
            }
        }

        // -----------------------------------------------------------------------
        public HttpNfcLease(
                Connection conn,
                ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public HttpNfcLease(
                Connection conn,
                ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        // オーバーライド
        protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
        {
            System.Collections.Generic.Dictionary<string, Type> h = base.CreatePropertyTable();
            // Registers these three names so that GetProperty, Refresh and Touch accept them on
            // this type.
            h.Add("error", typeof(LocalizedMethodFault));
            h.Add("info", typeof(HttpNfcLeaseInfo));
            h.Add("initializeProgress", typeof(int));
            return h;
        }

        // static 関数
        public static HttpNfcLease[] CreateArray(
                    Connection conn,
                    ManagedObjectReference[] mors)
        {
            return Array.ConvertAll(mors, new Converter<ManagedObjectReference, HttpNfcLease>(conn.CreateHttpNfcLease));
        }

        public static HttpNfcLease[] CreateArray(
                    Connection conn,
                    ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, new Converter<ObjectContent, HttpNfcLease>(conn.CreateHttpNfcLease));
        }

        // error
        public static string PROP_NfcError { get { return "error"; } }
        public LocalizedMethodFault NfcError
        {
            get
            {
                object obj = GetProperty("error");
                return (LocalizedMethodFault)obj;
            }
        }

        public LocalizedMethodFault RefreshNfcError()
        {
            object obj = Refresh("error");
            return (LocalizedMethodFault)obj;
        }

        public void TouchNfcError()
        {
            Touch("error");
        }

        // info
        public static string PROP_NfcInfo { get { return "info"; } }
        public HttpNfcLeaseInfo NfcInfo
        {
            get
            {
                object obj = GetProperty("info");
                return (HttpNfcLeaseInfo)obj;
            }
        }

        public HttpNfcLeaseInfo RefreshNfcInfo()
        {
            object obj = Refresh("info");
            return (HttpNfcLeaseInfo)obj;
        }

        public void TouchNfcInfo()
        {
            Touch("info");
        }

        // initializeProgress
        public static string PROP_InitializeProgress { get { return "initializeProgress"; } }
        /// <summary>
        /// initializeProgress is a value type, so a null read returns 0 instead of failing the
        /// unboxing. As a result, a stored 0 cannot be told apart from an absent value.
        /// </summary>
        public int InitializeProgress
        {
            get
            {
                object obj = GetProperty("initializeProgress");
                if (obj != null)
                {
                    return (int)obj;
                }
                return 0;
            }
        }

        /// <summary>
        /// Applies the same null-to-0 rule to the Refresh result.
        /// </summary>
        public int RefreshInitializeProgress()
        {
            object obj = Refresh("initializeProgress");
            if (obj != null)
            {
                return (int)obj;
            }
            return 0;
        }

        public void TouchInitializeProgress()
        {
            Touch("initializeProgress");
        }
    }
}
