/*
 * Builds a MachineProfile from uploaded files according to the file format's flags. A format that
 * is configurable but not convertable gets the default profile loaded from an XML file in the
 * configuration directory. A convertable format is converted from the contents of the first file
 * only, and any other format returns null.
 */
using System;
using System.IO;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	internal class ConvertToMachineProfileFromFile : OperationContract<MachineProfile>
	{
		#region Parameter

		internal FileContents[] FileContents
		{
			get { return ParameterList["fileContents"] as FileContents[]; }
		}

		internal FileExtensionType Type
		{
			get { return (FileExtensionType)ParameterList["type"]; }
		}

		#endregion

		protected override UserAccountType Authority
		{
			get { return UserAccountType.Administrators; }
		}

		internal ConvertToMachineProfileFromFile(FileContents[] fileContents, FileExtensionType type)
		{
			ParameterList["fileContents"] = fileContents;
			ParameterList["type"] = type;
		}


		protected override MachineProfile InvokeImpl()
		{
			VirtualMachineFormat format = VirtualMachineFormatUtility.Get(Type);
			if (format.IsConvertable == false && format.IsConfigurable == true)
			{
				// ガイダンスファイルの場合、デフォルトメモリ等を返す。
				return GetDefaultMachineProfile();
			}

			if (format.IsConvertable == false)
			{
				// 曖昧さなくす
				return null;
			}

			// The loop returns on its first pass, so only the first file is converted. An empty
			// array falls through and returns null.
			foreach (FileContents file in FileContents)
			{
				Ovf.ToMachineProfile convert = new Ovf.ToMachineProfile(file.Contents);
				MachineProfile profile = convert.Convert();
				return profile;
			}

			return null;
		}

		/// <summary>
		/// ImportableVMS.controller.tsでガイダンスファイルのインポート時に読取失敗エラを出さないために、
		/// VMPropertyといったガイダンスファイルから読み取るデフォルト設定値を返す
		/// </summary>
		/// <returns>デフォルト設定値</returns>
		private MachineProfile GetDefaultMachineProfile()
		{
			string filepath = Path.Combine(Utility.GetConfDirectoryPath(), "DefaultMachineProfileForImport.xml");
			// A missing defaults file yields null instead of throwing.
			if (File.Exists(filepath) == false) { return null; }

			using (FileStream fs = File.OpenRead(filepath))
			{
				var convert = new ZenvoNor.Ovf.XmlToMachineProfile();
				return convert.Convert(fs);
			}
		}
	}
}
