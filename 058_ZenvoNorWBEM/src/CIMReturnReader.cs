/*
 * Turns an HTTP response into a `CIM` object. `GetInitializer` builds a serializer for the
 * method's return type, and `Initialize` stores it. `Read` logs the status, reads the whole body
 * as UTF-8 and traces it with a `#[` marker, then deserializes it.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Net;
using System.Web.Services.Protocols;

namespace ZenvoNor.WBEM
{
	internal class CIMReturnReader : MimeReturnReader
	{
		/// <summary>
		/// This stays null until `Initialize` runs, so `Read` depends on that order.
		/// </summary>
		XmlSerializer serializer;
		public override object GetInitializer(LogicalMethodInfo methodInfo)
		{
			return new XmlSerializer(methodInfo.ReturnType);
		}

		public override void Initialize(object initializer)
		{
			serializer = (XmlSerializer)initializer;
		}

		public override object Read(WebResponse response, Stream responseStream)
		{
			WbemClientLog.TraceInfo(WbemUtility.GetMethodName(), string.Format("Response[{0}] MSG: {1}", ((HttpWebResponse)response).StatusCode, ((HttpWebResponse)response).StatusDescription));

			// The body is buffered into one string so the same text can be both logged and
			// deserialized.
			StreamReader sr = new StreamReader(responseStream, System.Text.Encoding.UTF8);
			string resString = sr.ReadToEnd();
			Trace.Write(System.DateTime.Now.ToString("#[yyyy/MM/dd HH:mm:ss.fff]") + System.Environment.NewLine + resString);
			sr.Close();
			WbemClientLog.TraceDetail(WbemUtility.GetMethodName(), resString);
			// The `as` cast yields null if the deserialized object is not a `CIM`.
			CIM ret = serializer.Deserialize(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(resString))) as CIM;
			return ret;
		}
	}
}
