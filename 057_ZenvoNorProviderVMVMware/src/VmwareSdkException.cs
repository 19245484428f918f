/*
 * Converts SDK transport and SOAP failures into the provider's exception types. Every entry point
 * ends in a throw, except the typed overload when no case matches, which returns. For a
 * SoapException, the code scans the detail's child elements, reads each xsi:type and deserializes
 * the matching VimApi fault. It then throws the specific exception for the first type that has a
 * case, and otherwise falls back to OperationException.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class VmwareSdkException
	{
		public static void ThrowException(string message, SoapException exception)
		{
			if (exception.Detail == null || exception.Detail.HasChildNodes == false)
			{
				VMwareLogger.Trace1.Log("Not Set Detail Properties.");
				throw new OperationException(message, exception);
			}

			var detail = exception.Detail;
			foreach (var childNode in detail.ChildNodes)
			{
				MethodFault fault = null;
				var type = AnalyzeSoapProperty(childNode as XmlNode, out fault);

				// A type that parses as FaultType but has no case only logs and returns, so the
				// loop goes on to the next child node.
				if (type != FaultType.UnKnown)
				{
					ThrowException(message, type, fault, exception);
				}
			}

			throw new OperationException(message, exception);
		}

		public static void ThrowException(string message, System.Net.WebException exception)
		{

			// A null exception does not count as a timeout and becomes a VMwareWebException.
			if (exception != null && exception.Status == WebExceptionStatus.Timeout)
			{
				throw new VMwareDotNetTimeoutException(message, exception);
			}
			else
			{
				throw new VMwareWebException(message, exception);
			}

		}

		public static void ThrowException(string message, FaultType type, MethodFault fault, SoapException inner)
		{
			switch (type)
			{
				case FaultType.CannotCreateFile:
					throw new VMwareCannotCreateFileException(message, inner);

				case FaultType.FileAlreadyExists:
					throw new VMwareFileAlreadyExistsException(message, inner);

				case FaultType.FileNotFound:
					throw new VMwareFileNotFoundException(message, inner);

				case FaultType.InvalidLogin:
					throw new VMwareInvalidLoginException(message, inner);

				case FaultType.ToolsUnavailable:
					throw new VMwareToolsUnavailableException(message, inner);

				case FaultType.InvalidGuestLogin:
					throw new VMwareInvalidGuestLoginException(message, inner);

				case FaultType.InvalidPowerState:
					throw new VMwareInvalidPowerStateException(message, inner, fault as InvalidPowerState);

				case FaultType.InvalidState:
					throw new VMwareInvalidStateException(message, inner);

				default:
					VMwareLogger.Trace1.Log("Not Match Fault Type.");
					break;

			}
		}

		private static FaultType AnalyzeSoapProperty(XmlNode node, out MethodFault fault)
		{
			fault = null;
			var unknown = FaultType.UnKnown;
			try
			{
				if (node.NodeType != XmlNodeType.Element)
				{
					return unknown;
				}

				var attr = node.Attributes["xsi:type"];
				if (attr == null)
				{
					return unknown;
				}

				var typeName = attr.Value;
				VMwareLogger.Trace1.Log("Find Type Name : " + typeName);

				fault = AnalyzeFault(typeName, node);
				// Enum.Parse is case-sensitive and throws for a name that is not in FaultType. The
				// catch turns that into UnKnown, although fault may already hold the deserialized
				// object.
				return (FaultType)Enum.Parse(typeof(FaultType), typeName);
			}
			catch (Exception e)
			{
				VMwareLogger.Trace1.Log(e.Message);
			}
			return unknown;
		}

		private static MethodFault AnalyzeFault(string typeName, XmlNode node)
		{
			try
			{
				// If no VimApi class has this name, GetType returns null, the serializer
				// constructor throws, and the method returns null.
				var type = SdkUtils.VimApiAssembly.GetType(string.Format("VimApi.{0}", typeName));

				var ser = new XmlSerializer(type, SdkUtils.VimApiNamesapce);
				var xmldoc = new XmlDocument();
				// A null XmlResolver stops LoadXml from resolving external entities or DTDs.
				xmldoc.XmlResolver = null;
				// The element is renamed to its xsi:type name so the root matches what
				// XmlSerializer expects for that type: an element named X typed InvalidPowerState
				// is read as InvalidPowerState. Replace rewrites every occurrence of the local
				// name in the string.
				xmldoc.LoadXml(node.OuterXml.Replace(node.LocalName, typeName));
				using (var reader = new XmlNodeReader(xmldoc.DocumentElement))
				{
					var ret = ser.Deserialize(reader) as MethodFault;
					return ret;
				}
			}
			catch (Exception e)
			{
				VMwareLogger.Trace1.Log(e.Message);
			}
			return null;
		}
	}
}
