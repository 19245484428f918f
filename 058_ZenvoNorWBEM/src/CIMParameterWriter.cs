/*
 * Turns a CIM request into an HTTP CIM method call. `InitializeRequest` sets the headers from the
 * string arguments, and `WriteRequest` writes the serialized `CIM` object as the request body. The
 * `values` array has a fixed layout. Indexes 0, 1 and 2 are the namespace, method name and object
 * for the headers, and index 3 is the `CIM` payload.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.Web.Services.Protocols;

namespace ZenvoNor.WBEM
{

	internal class CIMParameterWriter : UrlEncodedParameterWriter
	{
		/// <summary>
		/// One static serializer for `CIM` is shared by every writer instance, so it is built only
		/// once.
		/// </summary>
		static System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(CIM));

		public override object[] GetInitializers(LogicalMethodInfo[] methodInfos)
		{
			return base.GetInitializers(methodInfos);
		}
		public override void InitializeRequest(WebRequest request, object[] values)
		{
			// The casts throw if any of the first three values is not a string.
			string nameSpace = ((string)values[0]);
			string method = ((string)values[1]);
			string obj = ((string)values[2]);

			base.InitializeRequest(request, values);
			HttpWebRequest httpWebRequest = (HttpWebRequest)request;
			httpWebRequest.Accept = "text/xml,application/xml";
			httpWebRequest.ContentType = "text/xml;charset=\"utf-8\"";
			httpWebRequest.KeepAlive = false;
			httpWebRequest.Headers["Man"] = "http://www.dmtf.org/cim/mapping/http/v1.0;ns=" + nameSpace;
			httpWebRequest.Headers["CIMOperation"] = "MethodCall";
			httpWebRequest.Headers["CIMProtocolVersion"] = "1.0";
			httpWebRequest.Headers["CIMMethod"] = method;
			httpWebRequest.Headers["CIMObject"] = obj;
		}
		public override void WriteRequest(Stream requestStream, object[] values)
		{
			StringWriterUTF8 buf = new StringWriterUTF8();
			// The payload is serialized twice: once into a UTF-8 string for tracing (marked `$[`)
			// and once straight into the request stream.
			serializer.Serialize(buf, values[3]);
			Trace.Write(System.DateTime.Now.ToString("$[yyyy/MM/dd HH:mm:ss.fff]") + System.Environment.NewLine + buf + System.Environment.NewLine);
			WbemClientLog.TraceDetail(WbemUtility.GetMethodName(), buf.ToString());

			serializer.Serialize(requestStream, values[3]);
			requestStream.Flush();
		}
		/// <summary>
		/// Returning true makes the framework call `WriteRequest` to produce the body.
		/// </summary>
		public override bool UsesWriteRequest
		{
			get
			{
				return true;
			}
		}
	}
}
