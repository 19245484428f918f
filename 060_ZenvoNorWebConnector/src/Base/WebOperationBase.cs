/*
 * Base class for the web operations. The constructor gives each instance its own stopwatch,
 * logger, client factory, cache factory and logic factory, and reads the version range from the
 * subclass's attribute. Invoke authorizes the caller, logs the start, runs the subclass's
 * InvokeImpl and dumps the result. On failure it dumps the request at error level, lets the client
 * factory drop the failed client and rethrows; in every case it releases the client and logs the
 * elapsed time.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel.Web;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Http;
using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Utils;
using ZenvoNor.WebConnector.Cache;

namespace ZenvoNor.WebConnector.Base
{
    internal abstract partial class WebOperationBase<T> : IWebOperation<T>, IWebOperation
    {
        internal abstract T InvokeImpl();
        #region property
        internal ZenvoNor.WebConnector.Logics.ILogicFactory LogicFactory { get; set; }
        internal ZenvoNor.WebConnector.Cache.CmdbCacheFactory CmdbCache { get; set; }
        internal ZenvoNor.WebConnector.Logger.ILogger Logger { get; set; }
        /// <summary>
        /// Overriding this to return false silences the start and end lines and the trace dump of
        /// the request; the error dump in Invoke's catch still runs.
        /// </summary>
        protected virtual bool Logging
        {
            get
            {
                return true;
            }
        }
        internal Stopwatch Stopwatch { get; set; }
        internal UcClientFactory ClientFactory { get; set; }
        /// <summary>
        /// Each access goes to the client factory, which is the same factory that Invoke later
        /// releases or drops.
        /// </summary>
        internal global::UniversalConnectorServerClient Client
        {
            get
            {
                return ClientFactory.GetClient();
            }
        }
        /// <summary>
        /// This is null when the client factory has no credential; it appears in the start and end
        /// log lines.
        /// </summary>
        internal string UserName
        {
            get
            {
                if (ClientFactory.Credential == null)
                {
                    return null;
                }
                else
                {
                    return ClientFactory.Credential.UserName;
                }
            }
        }
        /// <summary>
        /// Reads the current WCF web operation context, so this property and HttpStatusCode work
        /// only while a request is being served.
        /// </summary>
        internal OutgoingWebResponseContext OutgoingResponse
        {
            get
            {
                return WebOperationContext.Current.OutgoingResponse;
            }
        }
        internal HttpStatusCode HttpStatusCode
        {
            get
            {
                return OutgoingResponse.StatusCode;
            }
            set
            {
                OutgoingResponse.StatusCode = value;
            }
        }
        /// <summary>
        /// Set once in the constructor; MinSupportedApiVersion and MaxSupportedApiVersion read its
        /// bounds.
        /// </summary>
        internal SupportedVersionAttribute SupportedApiVersion { get; set; }
        internal ApiVersion MinSupportedApiVersion
        {
            get
            {
                return SupportedApiVersion.MinApiVersion;
            }
        }
        internal ApiVersion MaxSupportedApiVersion
        {
            get
            {
                return SupportedApiVersion.MaxApiVersion;
            }
        }
        #endregion property

        #region public
        /// <summary>
        /// The stopwatch starts here, so the elapsed time in the end log includes building the
        /// factories. The logic factory shares the same logger, client factory and cache.
        /// </summary>
        internal WebOperationBase()
        {
            Stopwatch = Stopwatch.StartNew();
            Logger = LogManager.Default.Get();
            ClientFactory = new UcClientFactory(Logger);
            CmdbCache = new CmdbCacheFactory(Logger);
            LogicFactory = new LogicFactory(Logger, ClientFactory,CmdbCache);
            SupportedApiVersion = SupportedVersionAttribute.Get(this);
        }
        public T Invoke()
        {
            // This is called before the start log and outside the try block, so an exception from
            // it skips InvokeImpl, the error dump and the release in finally.
            Authorize();

            if (Logging)
            {
                Logger.Info("---- Start {0} by {1} (API Version: request='{2}', default='{3}', impl={4}-{5}) ----", new object[]{
                this.GetType().Name,
                this.UserName,
                WcfUtils.GetHttpHeader(Constants.TaltanorApiVersionHeader),
                Config.Default.DefaultApiVersion,
                MinSupportedApiVersion,
                MaxSupportedApiVersion
            });
                DumpRequest(DLevel.TRACE, "Request body:");
            }

            try
            {
                T ret = InvokeImpl();
                DumpResponse(ret);
                return ret;
            }
            catch (Exception e)
            {
                DumpRequest(DLevel.ERROR, "Request body:");
                // The failed client is dropped before the finally block releases it, and throw;
                // keeps the original stack.
                ClientFactory.DropFailedClient(e);
                throw;
            }
            finally
            {
                ClientFactory.ReleaseClient();

                if (Logging)
                {
                    TimeSpan elapsed = Stopwatch.Elapsed;
                    Logger.Info("---- End {0} by {1}, Elapsed={2}{3} ----", this.GetType().Name, this.UserName, elapsed, CreateSlowApiLog(elapsed.TotalSeconds));
                }
            }
        }
        #endregion public

        #region private
        private string CreateSlowApiLog(double totalSeconds)
        {
            if (totalSeconds < 1.0)
            {
                return "";
            }
            // Convert.ToInt32 rounds to the nearest whole number, with halves going to even, and
            // the count is capped at 20. For example, 2.6 s gives " (slow!!!)", 0.8 s gives
            // nothing, and 45 s gives 20 marks.
            int n = Math.Min(Convert.ToInt32(totalSeconds), 20);
            return string.Format(" (slow{0})", new string('!', n));
        }

        /// <summary>
        /// Dumps only at TRACE. Null results and dump errors are ignored, so a logging problem
        /// never replaces the operation's result.
        /// </summary>
        private void DumpResponse(object response, string message = "Response body:")
        {
            if (!Logger.Enabled(DLevel.TRACE))
            {
                return;
            }

            try
            {
                if (response == null)
                {
                    return;
                }

                Logger.DebugDump(response, message);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// TRACE dumps go through DebugDump and other levels go through Dump at that level; errors
        /// are swallowed so that, on the error path, the original exception remains the one thrown.
        /// </summary>
        private void DumpRequest(DLevel level, string message = "Request body:")
        {
            if (!Logger.Enabled(level))
            {
                return;
            }

            try
            {
                object request = GetRequest();
                if (request == null)
                {
                    return;
                }

                if (level == DLevel.TRACE)
                {
                    Logger.DebugDump(request, message);
                }
                else
                {
                    Logger.Dump(request, level, message);
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Finds a public instance property named Request by reflection. In operations that have no
        /// such property, InvokeMember throws, and DumpRequest's catch turns that into no dump.
        /// </summary>
        private object GetRequest()
        {
            return this.GetType().InvokeMember("Request", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, this, null);
        }
        #endregion private
    }
}
