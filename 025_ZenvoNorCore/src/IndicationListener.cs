/*
 * Receives CIM-XML ExportIndication requests over HTTP, turns each one into an IndicationData and
 * passes it to the handler given at construction, then answers with a CIM method response. Start
 * opens an HttpListener for every host name at the chosen port and queues one asynchronous accept.
 * Listen handles that request and queues the next, so requests are processed one at a time. Stop
 * ends and clears the listener. Start and IsSamePort share one port rule: a URI whose port is the
 * scheme default is treated as using DefaultPort.
 */
using ZenvoNor.WBEM;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Indication受信リスナー
    /// </summary>
    internal class IndicationListener
    {
        /// <summary>
        /// デフォルトポート
        /// </summary>
        public static int DefaultPort = 26110;

        /// <summary>
        /// インジケーション受信ハンドラ
        /// </summary>
        private IndicationHandler indicationHandler;
        /// <summary>
        /// リッスンアドレス
        /// </summary>
        private Uri baseAddress;
        /// <summary>
        /// Http受信リスナー
        /// </summary>
        private HttpListener listener = null;
        #region 公開メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="baseUri">リッスンアドレス</param>
        /// <param name="handler">インジケーション受信ハンドラ</param>
        public IndicationListener(Uri baseUri, IndicationHandler handler)
        {
            // The address is kept as given; port normalization happens in Start.
            this.baseAddress = baseUri;
            this.indicationHandler = handler;
        }

        /// <summary>
        /// 受信処理を開始します。
        /// </summary>
        /// <exception cref="Exception">HttpListener.Startが失敗したとき</exception>
        public void Start()
        {
            IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): called.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()));
            try
            {
                if (baseAddress.Host == baseAddress.Authority)
                {
                    this.baseAddress = new Uri(string.Format("{0}://{1}:{2}", baseAddress.Scheme, baseAddress.Host, DefaultPort));
                }
                listener = new HttpListener();
                // The wildcard host accepts requests for any host name at that port, and the base
                // address's path is not part of the prefix.
                listener.Prefixes.Add(string.Format("{0}://*:{1}/", baseAddress.Scheme, baseAddress.Port));
                listener.Start();
                // The listener itself is passed as the async state, which Listen reads back to end
                // this call and to queue the next one.
                listener.BeginGetContext(Listen, listener);
                IndicationManager.Instance.NotifyMessage(EventHistoryLevel.Info, Resource.StartIndicationListener);
            }
            catch (Exception ex)
            {
                // Stop releases a partly started listener before the exception is logged and
                // rethrown to the caller.
                this.Stop();
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", "HttpListener.Start(): failed.", ex);
                throw;
            }
        }

        /// <summary>
        /// 受信を停止します。
        /// </summary>
        public void Stop()
        {
            IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): called.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()));
            try
            {
                if (listener != null)
                {
                    if (listener.IsListening)
                    {
                        listener.Stop();
                    }
                    else
                    {
                        listener.Close();
                    }
                    IndicationManager.Instance.NotifyMessage(EventHistoryLevel.Info, Resource.StopIndicationListener);
                }
            }
            catch (Exception ex)
            {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", "HttpListener.Stop(): failed.", ex);
            }
            finally
            {
                // Clearing the field even after a failure lets the next Start create a fresh
                // listener.
                listener = null;
            }
        }
        /// <summary>
        /// 指定のURIのポートが受信ポートと同じかを判定します。
        /// </summary>
        /// <param name="uri">引数と同じポートが指定されているかを判定するURI</param>
        /// <returns>指定のURI(uri)のポートが受信ポートと同じときtrue</returns>
        public bool IsSamePort(Uri uri)
        {
            if (uri.Host == uri.Authority)
            {
                uri = new Uri(string.Format("{0}://{1}:{2}", uri.Scheme, uri.Host, DefaultPort));
            }
            //判定
            return this.baseAddress.Port == uri.Port;
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// 要求受信イベントハンドラ
        /// </summary>
        /// <param name="result">BeginGetContextに渡した非同期操作を参照する、IAsyncResult</param>
        private void Listen(IAsyncResult result)
        {
            HttpListenerRequest request = null;
            HttpListenerResponse response = null;
            HttpListener listener = null;
            try
            {
                listener = (HttpListener)result.AsyncState;
                HttpListenerContext listenerContext = null;
                try
                {
                    // If ending the accept fails, the method returns without a reply; the finally
                    // block still runs and queues another accept only if the listener is still
                    // listening.
                    listenerContext = listener.EndGetContext(result);
                }
                catch (Exception ex)
                {
                    IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", "HttpListener.EndGetContext()", ex);
                    return;
                }
                request = listenerContext.Request;
                response = listenerContext.Response;
                IndicationReceiverLog.TraceDetail(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "<----", request.ToString() + Environment.NewLine + IndicationUtility.ObjectToString(request));
                // The body is buffered so it can be read twice: once for deserialization and once
                // as raw text.
                MemoryStream memStream = new MemoryStream();
                request.InputStream.CopyTo(memStream);
                memStream.Position = 0;

                XmlSerializer xs = new XmlSerializer(typeof(CIM));
                CIM cim = xs.Deserialize(memStream) as CIM;
                if (cim == null)
                {
                    IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", "XmlSerializer.Deserialize(): failed.", null);
                    // Returning here leaves the response without a body; the finally block closes
                    // it with its default status.
                    return;
                }
                memStream.Position = 0;
                string rawData = "";
                // The raw text is always decoded as UTF-8, whatever the request's charset, and
                // disposing the reader also closes the buffer.
                using (StreamReader reader = new StreamReader(memStream, System.Text.Encoding.UTF8))
                {
                    rawData = reader.ReadToEnd();
                }
                // Only the first parameter of the export method call is read, and the message must
                // be a simple export request; any other shape raises an exception that the outer
                // catch logs.
                var inst = (INSTANCE)((SIMPLEEXPREQ)cim._Message.Item).EXPMETHODCALL.EXPPARAMVALUE[0].Item;
                if (inst == null)
                {
                    return;
                }
                var idata = new IndicationData(inst, request.RawUrl, request.RemoteEndPoint.Address.ToString(), rawData);
                IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "<----", string.Format("Indication(Url={0}, RemoteEndPoint={1}, IndicationTime={2}, ClassName={3})", request.Url, request.RemoteEndPoint, inst._Properties.Contains("IndicationTime") ? inst._Properties["IndicationTime"]._Value : "", inst.CLASSNAME));
                // The handler runs synchronously before the reply is written, so its run time
                // delays both the response and the next accept; if it throws, no CIM response body
                // is sent.
                indicationHandler(idata);

                response = listenerContext.Response;
                response.ContentType = request.ContentType;
                response.ContentEncoding = request.ContentEncoding;
                // The request's message ID is echoed as the Man header's namespace token and again
                // in the MESSAGE element, and the CIM, DTD and protocol versions are copied from
                // the request.
                response.Headers["Man"] = "http://www.dmtf.org/cim/mapping/http/v1.0" + ";ns=" + cim._Message.ID;
                response.Headers["CIMProtocolVersion"] = "1.0";
                response.Headers["CIMExport"] = "MethodResponse";
                CIM cimv = new CIM();
                cimv.CIMVERSION = cim.CIMVERSION;
                cimv.DTDVERSION = cim.DTDVERSION;
                var mess = new MESSAGE();
                mess.PROTOCOLVERSION = cim._Message.PROTOCOLVERSION;
                mess.ID = cim._Message.ID;
                cimv.Item = mess;
                var rsp = new SIMPLEEXPRSP();
                mess.Item = rsp;
                var method = new EXPMETHODRESPONSE();
                method.NAME = "ExportIndication";
                rsp.EXPMETHODRESPONSE = method;
                // The ExportIndication response carries an empty IRETURNVALUE and no error
                // element.
                var eval = new IRETURNVALUE();
                method.Item = eval;
                response.StatusCode = (int)HttpStatusCode.OK;
                response.KeepAlive = false;
                IndicationReceiverLog.TraceDetail(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "<----", response.ToString() + Environment.NewLine + IndicationUtility.ObjectToString(response));
                using (response.OutputStream)
                {
                    // The XmlSerializer for CIM that read the request is reused to write the
                    // reply.
                    xs.Serialize(response.OutputStream, cimv);
                    response.OutputStream.Flush();
                }
            }
            catch (Exception ex)
            {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), ex);
            }
            finally
            {
                try
                {
                    if (response != null)
                    {
                        // Errors on close are ignored so that the accept below is still queued.
                        response.Close();
                    }
                }
                catch {}
                try
                {
                    // Queuing only while the listener is listening is what ends the accept chain
                    // after Stop.
                    if(listener.IsListening)
                    {
                        listener.BeginGetContext(Listen, listener);
                    }
                }
                catch (Exception ex)
                {
                    IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", "HttpListener.BeginGetContext()", ex);
                }
            }
        }
        #endregion
    }
}
