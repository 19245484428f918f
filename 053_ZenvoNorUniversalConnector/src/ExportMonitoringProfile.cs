/*
 * Writes every profile without a TargetId to the given file as XML. It runs
 * EnumerateReferenceMonitoringProfile and serializes the resulting list. It then strips every
 * identifier, TenantId and ExtendedParameters element, writes the remaining text, and returns
 * true.
 */
using System;
using System.Collections.Generic;
using ObjectModel = System.Collections.ObjectModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.IO;
using System.Xml;

namespace ZenvoNor.UniversalConnector
{
	
	/// <summary>
	/// Operation for export monitoring profile.
	/// </summary>
	internal class ExportMonitoringProfile : OperationContract<bool>
	{
		private string FileName;
		protected override UserAccountType Authority
		{ get { return UserAccountType.Operators; } }
		
		public ExportMonitoringProfile(string fileName)
		{
			this.FileName = fileName;
		}
		
		protected override bool InvokeImpl()
		{
			EnumerateReferenceMonitoringProfile operation = new EnumerateReferenceMonitoringProfile();
			List<IModelSerializable> modelList = new List<IModelSerializable>(operation.Invoke());
			var serializer = new XmlSerialization();
			string serializeString;
			// A failed serialization rethrows the serializer's exception, so no file is written.
			if (!serializer.TrySerialize(modelList, out serializeString))
			{
				throw serializer.Exception;
			}
			XmlDocument serializeXml = new XmlDocument();
			serializeXml.LoadXml(serializeString);
			
			try
			{
				// GetElementsByTagName matches at any depth below the root, so nested elements
				// such as each setting's Identifier are removed as well.
				var RemoveChildList = new List<XmlNodeList> { 
					serializeXml.DocumentElement.GetElementsByTagName("ElementId"),
					serializeXml.DocumentElement.GetElementsByTagName("Identifier"),
					serializeXml.DocumentElement.GetElementsByTagName("TargetId"),
					serializeXml.DocumentElement.GetElementsByTagName("MonitoringProfileId"),
					serializeXml.DocumentElement.GetElementsByTagName("TenantId"),
					serializeXml.DocumentElement.GetElementsByTagName("MonitoringSettingId"),
					serializeXml.DocumentElement.GetElementsByTagName("ExtendedParameters")
				};
				foreach (XmlNodeList nodelist in RemoveChildList)
				{
					if (nodelist != null && nodelist.Count != 0)
					{
						// The loop walks backwards because these node lists are live: removing a
						// node shifts the later entries down and would skip nodes in a forward
						// loop.
						for (int i = nodelist.Count - 1; i>=0; i--)
						{
							nodelist[i].ParentNode.RemoveChild(nodelist[i]);
						}
					}
				}
			}
			catch
			{
				// A failure during removal is only logged, and the document is still written in
				// whatever partly stripped state it has reached.
				Logger.DebugLogging(DLevel.ERROR, " Failed XML remove child.");
			}
			
			string msgStr = XmlStringConverter.ToStringXml(serializeXml);
			// StreamWriter creates or overwrites the file, and the using block closes it even if
			// Write throws.
			using (StreamWriter sw = new StreamWriter(FileName))
			{
				sw.Write(msgStr);
				sw.Close();
			}
			return true;
		}
	}
}
