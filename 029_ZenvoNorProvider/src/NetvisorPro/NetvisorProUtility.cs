/*
 * Sends CIM method calls over HTTP with the XML web service client framework and turns CIM errors
 * in the replies into exceptions. The framework passes one values array to CIMParameterWriter.
 * That writer puts the namespace, the CIM method and the CIM object from that array into the CIM
 * HTTP headers, then serializes its fourth element as the XML request body. CIMReturnReader gets
 * an XmlSerializer for the method's return type through GetInitializer and Initialize, then uses
 * it in Read to deserialize the reply.
 */
namespace ZenvoNor.Provider.NetvisorPro
{
    using System.IO;
    using System.Net;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// CIMメッセージボディを送信するクラス.
    /// </summary>  
    public class CIMParameterWriter : UrlEncodedParameterWriter
    {
        /// <summary>
        /// CIMメッセージボディ生成処理.
        /// </summary>  
        private static XmlSerializer serializer = new XmlSerializer(typeof(CIM));

        /// <summary>
        /// CIMメッセージボディのパラメータを取得します.
        /// </summary>
        /// <param name="methodInfos">メソッド情報.</param>
        /// <returns>CIMメッセージボディのパラメータ.</returns>
        public override object[] GetInitializers(LogicalMethodInfo[] methodInfos)
        {
            // Adds no initializers of its own; the base result is passed through unchanged.
            return base.GetInitializers(methodInfos);
        }

        /// <summary>
        /// HTTPヘッダ情報を設定.
        /// </summary>
        /// <param name="request">HTTPリクエスト.</param>
        /// <param name="values">CIMメッセージボディ.</param>
        public override void InitializeRequest(WebRequest request, object[] values)
        {           
            // The values array has a fixed layout: index 0 is the CIM namespace, 1 the method, 2
            // the object and 3 the body that WriteRequest serializes, so callers must keep this
            // order.
            string nameSpace = (string)values[0];
            string cimMethod = (string)values[1];
            string cimObject = (string)values[2];

            // The base call runs before the headers are set, so any content type it sets is
            // replaced by the XML one assigned below.
            base.InitializeRequest(request, values);            
            
            // HTTPヘッダを設定
            HttpWebRequest httpRequest = (HttpWebRequest)request;

            // The cast above throws InvalidCastException if the request is not HTTP, since these
            // headers only exist on HttpWebRequest.
            httpRequest.Accept = "text/xml,application/xml";
            httpRequest.ContentType = "text/xml;charset=\"utf-8\"";
            // With keep-alive off, each call closes its connection after the response.
            httpRequest.KeepAlive = false;
            // The namespace from values[0] is appended to the Man header as its ns parameter.
            httpRequest.Headers["Man"] = "http://www.dmtf.org/cim/mapping/http/v1.0;ns=" + nameSpace;
            httpRequest.Headers["CIMOperation"] = "MethodCall";
            httpRequest.Headers["CIMProtocolVersion"] = "1.0";
            httpRequest.Headers["CIMMethod"] = cimMethod;
            httpRequest.Headers["CIMObject"] = cimObject;            
        }

        /// <summary>
        /// リクエストを送信のメッセージボディのシリアライズ化.
        /// </summary>
        /// <param name="requestStream">リクエストストリーム.</param>
        /// <param name="values">CIMメッセージボディ.</param>
        public override void WriteRequest(Stream requestStream, object[] values)
        {
            // One serializer built for type CIM is shared by every writer instance, so values[3]
            // must be a CIM object.
            serializer.Serialize(requestStream, values[3]);
            requestStream.Flush();
        }

        /// <summary>
        /// リクエストボディを書き込むかどうか.
        /// </summary>
        /// <returns>書き込む場合はTrue, それ以外はFalse.</returns>
        public override bool UsesWriteRequest
        {
            get
            {
                // Returning true makes the framework call WriteRequest to send a body; with false,
                // the CIM XML would never be written.
                return true;
            }
        }
    }

    /// <summary>
    /// CIM応答を受信するクラス.
    /// </summary>
    public class CIMReturnReader : MimeReturnReader
    {
        /// <summary>
        /// XMLシリアライズクラス.
        /// </summary>
        private XmlSerializer serializer;

        /// <summary>
        /// XMLシリアライザを取得します.
        /// </summary>
        /// <param name="methodInfo">メソッド情報.</param>
        /// <returns>XMLシリアライザ.</returns>
        public override object GetInitializer(LogicalMethodInfo methodInfo)
        {
            // A new serializer is built for each method's return type, and the framework hands it
            // back through Initialize.
            return new XmlSerializer(methodInfo.ReturnType);
        }

        /// <summary>
        /// XMLシリアルライザを設定します.
        /// </summary>
        /// <param name="initializer">XMLシリアルライザ.</param>
        public override void Initialize(object initializer)
        {
            this.serializer = (XmlSerializer)initializer;
        }

        /// <summary>
        /// CIM応答をデシリアライズ化します.
        /// </summary>
        /// <param name="response">リクエスト応答.</param>
        /// <param name="responseStream">リクエスト応答ストリーム.</param>
        /// <returns>CIMクラスのメモリオブジェクト.</returns>
        public override object Read(WebResponse response, Stream responseStream)
        {
            // The as-cast gives null when the reply is not a CIM object; in that case no error
            // check is made and null is returned.
            CIM cim = this.serializer.Deserialize(responseStream) as CIM;

            if (cim != null)
            {
                // A method response may hold several items. The first ERROR among them throws, and
                // later items are not looked at.
                if (cim.MESSAGE.SIMPLERSP.Item is METHODRESPONSE)
                {
                    object[] items = cim.MESSAGE.SIMPLERSP.METHODRESPONSE.Items;

                    if (items != null && items.Length > 0)
                    {
                        foreach (object item in items)
                        {
                            ERROR error = item as ERROR;

                            if (error != null)
                            {
                                throw new WBEMException((ERROR)item);
                            }
                        }
                    }
                }
                else if (cim.MESSAGE.SIMPLERSP.Item is IMETHODRESPONSE)
                {
                    // An intrinsic method response has a single Item, which is thrown as a
                    // WBEMException when it is an ERROR.
                    ERROR error = cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.Item as ERROR;

                    if (error != null)
                    {
                        throw new WBEMException((ERROR)cim.MESSAGE.SIMPLERSP.IMETHODRESPONSE.Item);
                    }
                }
            }

            // Replies that hold neither response kind, or hold no ERROR, come back as the
            // deserialized CIM object.
            return cim;
        }
    }
}
