/*
 * Contract for importing and exporting virtual machines: choosing the file format for a host and
 * type, filtering directory contents to that format and returning the ignored file names through
 * an out parameter, and building a machine profile from the web model and an OVF file.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using m = ZenvoNor.WebConnector.Models;
using mr = ZenvoNor.WebConnector.Models.Responses;

namespace ZenvoNor.WebConnector.Logics
{
	public interface IImportExportLogic : ILogic
	{
		VirtualMachineFormat GetVirtualMachineImportFormat(ServerGroup g, Machine vms, DirectoryContents files, string host, string type, Guid poolId);
		VirtualMachineFormat GetVirtualMachineExportFormat(Machine vm, string host, string type);
		DirectoryContents FilterDirectoryContents(DirectoryContents files, VirtualMachineFormat format, out string[] ignoredFiles);
		MachineProfile CreateMachineProfileFromWebModelAndOvfFile(ServerGroup group, m.Common.v20140410.MachineProfile machineProfile, m.Common.v20131013.NetworkProfileRequests networkProfiles, string fileId, DirectoryContents files, VirtualMachineFormat format);
	}
}
