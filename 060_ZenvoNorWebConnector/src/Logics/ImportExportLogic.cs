/*
 * Chooses the virtual machine format for an import or export and prepares the uploaded files and
 * machine profile for it. Import and export both fetch the formats the Client reports and pass
 * them to SelectVirtualMachineFormat. For import, the formats come from the VM server when one is
 * given, otherwise from the server group and pool. A null choice becomes an HTTP exception that
 * lists the supported formats. FilterDirectoryContents then splits the directory's files by the
 * chosen format's extensions, and CreateMachineProfileFromWebModelAndOvfFile fills profile parts
 * that neither the request nor the group sets from an OVF file found in the directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using System.ServiceModel;
using System.IO;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Logics
{
 public class ImportExportLogic : LogicBase, IImportExportLogic
 {
	public VirtualMachineFormat GetVirtualMachineImportFormat(ServerGroup g, Machine vms, DirectoryContents files,
		string host, string type, Guid poolId)
	{
		VirtualMachineFormat[] supportedFormats;
		// Without a VM server the formats come from the group and pool, and an empty list fails
		// here with an exception that names no formats, since there are none to list.
		if (vms == null)
		{
			supportedFormats = Client.GetVirtualMachineFormatByGroup(g, poolId);
			if (supportedFormats.IsEmpty())
			{
				throw new HttpHostImportNotSupportedOrVMServerNotSpecifiedException(host, type);
			}
		}
		else
			supportedFormats = Client.GetVirtualMachineFormatByMachineId(vms.Identifier);

		// The files only steer the choice when type is blank.
		VirtualMachineFormat format = SelectVirtualMachineFormat(supportedFormats, files, type);
		if (format == null)
		{
			throw new HttpHostImportNotSupportedException(host, type, supportedFormats);
		}
		return format;
	}

	public VirtualMachineFormat GetVirtualMachineExportFormat(Machine vm, string host, string type)
	{
		var supportedFormats = Client.GetVirtualMachineFormatByMachineId(vm.Identifier);

		// Export has no incoming files, so with a blank type the first supported format is taken.
		VirtualMachineFormat format = SelectVirtualMachineFormat(supportedFormats, null, type);
		if (format == null)
		{
			throw new HttpHostExportNotSupportedException(host, type, supportedFormats);
		}
		return format;
	}

	/// <summary>
	/// Returns null when the list is empty or the named type is not supported. With a blank type
	/// and a non-empty list it always returns a format: the first supported format listing any of
	/// the files' extensions, else the first supported format. Example: files a.OVF, b.vmdk and
	/// README give exts [ovf, vmdk]; if the first format lists neither and the second lists ovf,
	/// the second is chosen.
	/// </summary>
	internal VirtualMachineFormat SelectVirtualMachineFormat(VirtualMachineFormat[] supportedFormats, DirectoryContents files, string type)
	{
		if (supportedFormats.IsEmpty())
		{
			return null;
		}

		if (type.IsBlank())
		{
			var format = supportedFormats.First();
			// ディレクトリ配下のパッケージファイルの拡張子からフォーマットを決定する
			if (files != null && files.RelativeFilePathList.IsNotEmpty())
			{
				// Extensions lose the leading dot and are lowercased; files without an extension
				// are dropped and duplicates removed.
				string[] exts = files.RelativeFilePathList
					.Select(e => Path.GetExtension(e))
					.Where(e => e.IsNotBlank())
					.Select(e => e.Substring(1).ToLower())
					.Distinct()
					.ToArray();
				// Keeps the supported order, so the earliest matching format wins.
				VirtualMachineFormat[] filteredFormats = supportedFormats
					.Where(e =>
						e.Extension.Any(ext => exts.Contains(ext)))
					.ToArray();
				if (filteredFormats.IsNotEmpty())
				{
					format = filteredFormats.First();
				}
				Logger.Trace("Import file extentions: [{0}]", exts.Join(", "));
				Logger.Trace("Original supported formats: [{0}]", supportedFormats.Select(e => e.Type).Join(", "));
				Logger.Trace("Filtered supported formats: [{0}]", filteredFormats.Select(e => e.Type).Join(", "));
			}
			Logger.Info("Use default virtual machine format: {0}", format.Type);
			return format;
		}

		// A non-blank type is parsed into FileExtensionType and must match a format's Type
		// exactly; the file list plays no part in this branch.
		var extType = type.ToEnum<FileExtensionType>("Type");
		{
			var format = supportedFormats.FirstOrDefault(e => e.Type == extType);
			if (format != null)
			{
				return format;
			}
			Logger.Warn("Specified Type not supported: type={0}", extType);
		}
		// Reached only when the named type is unsupported; every supported type is logged before
		// null is returned to the caller, which turns it into its not-supported exception.
		foreach (var f in supportedFormats)
		{
			Logger.Warn("  Supported type: {0}", f.Type);
		}
		return null;
	}

	/// <summary>
	/// Splits the files into those whose lowercased extension the format lists and the rest, which
	/// come back through ignoredFiles; both keep the original order, and the result keeps the base
	/// path. An Ovf format also accepts vmdk, the disk files an OVF package carries.
	/// </summary>
	public DirectoryContents FilterDirectoryContents(DirectoryContents files, VirtualMachineFormat format, out string[] ignoredFiles)
	{
		var filteredFiles = new List<string>();
		var ignoredFilesList = new List<string>();
		if (files.RelativeFilePathList.IsNotEmpty())
		{
			var exts = format.Extension.ToList();
			if (format.Type == FileExtensionType.Ovf)
			{
				exts.Add("vmdk");
			}
			foreach (var file in files.RelativeFilePathList)
			{
				var ext = Path.GetExtension(file);
				// A file with no extension, such as README, is always ignored; disk.VMDK under Ovf
				// is kept because the extension is lowercased before the lookup.
				if (ext.IsEmpty() || (! exts.Contains(ext.Substring(1).ToLower())))
				{
					ignoredFilesList.Add(file);
				}
				else
				{
					filteredFiles.Add(file);
				}
			}
		}
		ignoredFiles = ignoredFilesList.ToArray();
		return new DirectoryContents()
		{
			BaseFullPath = files.BaseFullPath,
			RelativeFilePathList = filteredFiles.ToArray(),
		};
	}

	/// <summary>
	/// OVF data is consulted only when some part is missing from both the request profile and the
	/// group profile, the format is convertible, an .ovf file exists and the Client parses it; any
	/// failed step returns the request profile unchanged.
	/// </summary>
	public MachineProfile CreateMachineProfileFromWebModelAndOvfFile(
		ServerGroup group,
		Models.Common.v20140410.MachineProfile machineProfile,
		Models.Common.v20131013.NetworkProfileRequests networkProfiles,
		string fileId,
		DirectoryContents files,
		VirtualMachineFormat format)
	{
		var svc = LogicFactory.Get<IProfileLogic>();
		var gsvc = LogicFactory.Get<IGroupLogic>();

		MachineProfile r = svc.CreateMachineProfileFromWebModel(group, machineProfile, networkProfiles);

		var groupProfile = gsvc.GetMachineProfile(group);

		// CPU か Memory 、Storage か Network のいずれかを指定していない場合は OVF 参照する
		if ((r.CpuProfile != null || groupProfile.CpuProfile != null) &&
			(r.MemoryProfile != null || groupProfile.MemoryProfile != null) &&
			(r.StorageProfiles.IsNotEmpty() || groupProfile.StorageProfiles.IsNotEmpty()) &&
			(r.NetworkProfiles.IsNotEmpty() || groupProfile.NetworkProfiles.IsNotEmpty()))
		{
			return r;
		}

		// 対象フォーマットが ovf ではないなら、 OVF 解析しない。
		if (!format.IsConvertable)
		{
			return r;
		}

		// May throw when the .ovf file is too large or cannot be found.
		var ovfFiles = FindOvfFiles(fileId, files);
		if (ovfFiles.IsEmpty())
		{
			return r;
		}
		var ovfProfile = Client.ConvertToMachineProfileFromFile(ovfFiles, format.Type);
		if (ovfProfile == null)
		{
			return r;
		}

		MergeOvfProfile(r, groupProfile, ovfProfile);

		return r;
	}

	/// <summary>
	/// Decides each of CPU, memory, storage and network separately: a part is taken from the OVF
	/// only when neither the request nor the group sets it, and what is taken is marked with Host
	/// as its source. A request that sets only CPU, with an empty group profile, still gets memory,
	/// storage and network from the OVF.
	/// </summary>
	private void MergeOvfProfile(MachineProfile r, 
		MachineProfile groupProfile, MachineProfile ovfProfile)
	{
		if (ovfProfile == null)
		{
			return;
		}
		// CPU 、Memory がいずれも未指定ならOVF を取り込む
		if (r.CpuProfile == null && groupProfile.CpuProfile == null &&
			ovfProfile.CpuProfile != null)
		{
			Logger.Info("Use OVF CPU profile.");
			r.CpuProfile = ovfProfile.CpuProfile;
			r.CpuProfile.Source = ProfileSource.Host;
		}
		if (r.MemoryProfile == null && groupProfile.MemoryProfile == null &&
			ovfProfile.MemoryProfile != null)
		{
			Logger.Info("Use OVF memory profile.");
			r.MemoryProfile = ovfProfile.MemoryProfile;
			r.MemoryProfile.Source = ProfileSource.Host;
		}

		// Storage(Network) 指定がない場合はOVF を取り込む
		if (r.StorageProfiles.IsEmpty() && groupProfile.StorageProfiles.IsEmpty() &&
			ovfProfile.StorageProfiles.IsNotEmpty())
		{
			Logger.Info("Use OVF storage profiles.");
			// The request's list was empty, so the loop below marks exactly the OVF storage
			// profiles just added.
			foreach (var p in ovfProfile.StorageProfiles) r.StorageProfiles.Add(p);
			foreach (StorageProfile sp in r.StorageProfiles)
			{
				sp.Source = ProfileSource.Host;
			}
		}
		if (r.NetworkProfiles.IsEmpty() && groupProfile.NetworkProfiles.IsEmpty() &&
			ovfProfile.NetworkProfiles.IsNotEmpty())
		{
			Logger.Info("use OVF network profiles.");
			foreach (var p in ovfProfile.NetworkProfiles) r.NetworkProfiles.Add(p);
			foreach (NetworkProfile np in r.NetworkProfiles)
			{
				np.Source = ProfileSource.Host;
			}
		}
	}

	/// <summary>
	/// Returns an empty array when no file has a .ovf extension in any letter case; otherwise it
	/// reads the first such file whole into a one-element array. An HTTP error is thrown when that
	/// file is larger than Config.Default.MaxOvfFileSize bytes or is not found.
	/// </summary>
	private FileContents[] FindOvfFiles(string fileId, DirectoryContents files)
	{
		if (files.RelativeFilePathList.IsEmpty())
		{
			return new FileContents[0];
		}
		var ovfFileRelativePath = files.RelativeFilePathList.FirstOrDefault(e =>
			Path.GetExtension(e).ToLower() == ".ovf");
		if (ovfFileRelativePath == null)
		{
			return new FileContents[0];
		}
		var ovfFileFullPath = Path.Combine(files.BaseFullPath, ovfFileRelativePath);
		try
		{
			FileInfo fi = new FileInfo(ovfFileFullPath);
			Logger.Trace("OVF file: {0} ({1:#,0} bytes)", ovfFileFullPath, fi.Length);
			// The size is checked before reading, so an oversized file is never loaded into
			// memory.
			if (fi.Length > Config.Default.MaxOvfFileSize)
			{
				throw new HttpOvfFileTooBigException(fileId, ovfFileRelativePath, fi.Length,
					Config.Default.MaxOvfFileSize);
			}
			FileContents fc = new FileContents()
			{
				FullPath = ovfFileFullPath,
				Contents = File.ReadAllText(ovfFileFullPath),
			};
			return new FileContents[] { fc };
		}
		catch (FileNotFoundException ex)
		{
			Logger.Exception(ex, "File not found: file={0}", ovfFileFullPath);
			throw new HttpFileNotFoundException(fileId, ovfFileRelativePath);
		}
	}

 }
}
