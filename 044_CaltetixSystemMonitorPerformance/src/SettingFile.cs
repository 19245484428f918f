/*
 * Saves and loads one object as XML at a fixed path. The XmlSerializer is built from the root type
 * and optional extra known types. A bare file name is resolved against the application's startup
 * directory. Both methods close the stream in finally and let exceptions reach the caller.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace Caltetix.SystemMonitor.Performance
{
	public class SettingFile
	{
		private string FileName;
		private System.Type[] ExtraType;
		private System.Type Type;
		public SettingFile(string fileName, System.Type type, System.Type[] extraType)
		{
			// パスが含まれていない場合はStartupPathのパスを付加
			string[] strNames = fileName.Split('\\');
			// Split never returns null, so this tests whether the name has no backslash. "a.xml"
			// becomes StartupPath\a.xml, while "conf\a.xml" is kept as given and resolved against
			// the current directory.
			if (strNames != null && strNames.Length == 1)
			{
				FileName = System.Windows.Forms.Application.StartupPath + "\\" + fileName;
			}
			else
			{
				FileName = fileName;
			}

			Type = type;
			ExtraType = extraType;
		}

		public void Save(object data)
		{
			Stream stream = null;
			try
			{
				XmlSerializer serializer = null;
				if (ExtraType == null)
				{
					serializer = new XmlSerializer(Type);
				}
				else
				{
					serializer = new XmlSerializer(Type, ExtraType);
				}

				// Create truncates an existing file, and FileShare.None blocks other openers while
				// writing.
				stream = new FileStream(FileName, System.IO.FileMode.Create, FileAccess.Write, System.IO.FileShare.None);
				serializer.Serialize(stream, data);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		public object Load()
		{
			Stream stream = null;
			try
			{
				XmlSerializer serializer = null;
				if (ExtraType == null)
				{
					serializer = new XmlSerializer(Type);
				}
				else
				{
					serializer = new XmlSerializer(Type, ExtraType);
				}

                stream = System.IO.File.Open(FileName, FileMode.Open, FileAccess.Read, System.IO.FileShare.Read);
				object obj = serializer.Deserialize(stream);
				return obj;
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}
	}
}
