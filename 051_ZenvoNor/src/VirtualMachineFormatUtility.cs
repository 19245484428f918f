/*
 * Looks up display and handling settings for VM file formats in VirtualMachineFormat.xml under the
 * configuration directory. Get and Enumerate each read the whole file into an XDocument. Convert
 * then picks the first Format element whose Type attribute names the requested FileExtensionType
 * and builds a new VirtualMachineFormat from its child elements. FileExtensionType.Other, no
 * matching element and a null document all fall back to the shared Default instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZenvoNor.Model;
using System.Xml.Linq;
using System.Runtime.Serialization.Json;

namespace ZenvoNor
{
	/// <summary>
	/// Static Utility for VirtualMachineFormat.
	/// </summary>
	public static class VirtualMachineFormatUtility
	{
		#region AbstractStaticField

		/// <summary>
		/// Default VM Format Model.
		/// </summary>
		public static VirtualMachineFormat Default { get; private set; }

		/// <summary>
		/// FullPath for VirtualMachineFormat.xml File.
		/// </summary>
		private static string confFilePath;

		//Funcs
		private static Func<string, string> ec;

		#endregion

	    #region StaticConstructor

		/// <summary>
		/// Initialize Static Field.
		/// </summary>
		static VirtualMachineFormatUtility()
		{
			// Default Value
			Default = new VirtualMachineFormat
			{
				DirectoryRecurcive = false,
				DisplayName = "Other",
				Extension = null,
				IsConfigurable = false,
				IsConvertable = false,
				Type = FileExtensionType.Other,
			};

			// Get Xml File Full Path. 
			string confDirPath = Utility.GetConfDirectoryPath();
			// The path is fixed when the type initializes, but the file is opened only when Get or
			// Enumerate runs, so a missing file throws there.
			confFilePath = Path.Combine(confDirPath, "VirtualMachineFormat.xml");
		}

		#endregion

		#region StaticMethod

        public static IEnumerable<VirtualMachineFormat> Enumerate(IEnumerable<FileExtensionType> extensions)
        {
            if (extensions == null) return Enumerable.Empty<VirtualMachineFormat>();

            using (var stream = File.OpenRead(confFilePath))
            {
                var conf = XDocument.Load(stream);
                // Select is deferred, but conf is already fully loaded, so closing the stream here
                // does not affect later enumeration; each enumeration calls Convert again.
                return extensions
                    .Select(t => Convert(t, conf))
                    ;
            }
        }

		/// <summary>
		/// 指定したファイルフォーマットを返します。
		/// </summary>
		/// <param name="extension"></param>
		/// <returns></returns>
		public static VirtualMachineFormat Get(FileExtensionType extension)
		{
		    if (extension == FileExtensionType.Other) return Default;

		    using (var stream = File.OpenRead(confFilePath))
		    {
		        var conf = XDocument.Load(stream);
		        return Convert(extension, conf);
		    }
		}

        private static VirtualMachineFormat Convert(FileExtensionType extension, XDocument confFileContents)
        {
            if (extension == FileExtensionType.Other || confFileContents == null) return Default;

            var node = confFileContents.Descendants(XName.Get("Format"))
                        .Where(n => IsMatchType(n, extension))
                        .FirstOrDefault();

            if (node == null) return Default;

            var format = new VirtualMachineFormat();
            // A missing child element or a value other than true or false throws here rather than
            // falling back to Default.
            format.DirectoryRecurcive = bool.Parse(node.Element(XName.Get("DirectoryRecurcive")).Value.Trim());
            format.DisplayName = node.Element(XName.Get("DisplayName")).Value.Trim();
            // This is a comma-separated list with each item trimmed: " a, b" gives ["a", "b"].
            var extentions = node.Element(XName.Get("Extension")).Value.Split(',');
            format.Extension = extentions.Select(e => e.Trim()).ToArray();
            format.IsConfigurable = bool.Parse(node.Element(XName.Get("IsConfigurable")).Value.Trim());
            format.IsConvertable = bool.Parse(node.Element(XName.Get("IsConvertable")).Value.Trim());
            format.Type = extension;

            return format;
        }

        private static bool IsMatchType(XElement node, FileExtensionType extension)
        {
            var answer = FileExtensionType.Other;
            // The parse ignores case, so Type="ova" or "OVA" matches Ova, and a numeric text such
            // as "2" also parses to Ova. A Format element without a Type attribute throws.
            return Enum.TryParse(node.Attribute(XName.Get("Type")).Value, true, out answer) && answer == extension;
        }

		#endregion
	}
}
