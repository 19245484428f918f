/*
 * Builds vSphere datastore paths and hands delete, make-directory and copy calls to a FileManager.
 * Paths are formed in two layers: "{folder}/{file}" for a file inside a VM folder, then
 * "[{datastore}] {path}" as the full datastore path. Delete and copy return the server Task
 * without waiting, so the caller must wait on it. The NVRAM copy resolves each VM's nvram file
 * name, finds both VMs' datastore, folder and datacenter, and then copies with overwrite.
 */
using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
  public class FileManagerUtils
  {
    private const string SRC_NVRAM = "nvram";

    private FileManager fm;

    // []xxx
    private string DatastorePathFormat = "[{0}] {1}";
    // xxx/xxxxx.vmx
    private string VMPathFormat = "{0}/{1}";

    public FileManagerUtils(FileManager fm)
    {
      this.fm = fm;
    }

    public Task DeleteFile(string Path, Datacenter DC)
    {
      VMwareLogger.Trace5.Log(string.Format("deleting file[{0}]", Path));
      return fm.DeleteDatastoreFile(Path, DC);
    }

    public Task DeleteFile(string DsName, string VmPath, Datacenter DC)
    {
      var path = string.Format(DatastorePathFormat, DsName, VmPath);
      return DeleteFile(path, DC);
    }

    public Task DeleteFile(string DsName, string VmPath, string VmName, Datacenter DC)
    {
      // VmPath is the folder and VmName the file inside it, so "vm1" and "vm1.vmx" on "ds1" become
      // "[ds1] vm1/vm1.vmx".
      var path = string.Format(VMPathFormat, VmPath, VmName);
      return DeleteFile(DsName, path, DC);
    }


    public void MakeDirectory(string Path, Datacenter dc, bool recursive)
    {
      VMwareLogger.Trace5.Log(string.Format("creating file[{0}]", Path));
      fm.MakeDirectory(Path, dc, recursive);
    }

    public void MakeDirectory(string DsName, string Path, Datacenter DC, bool recursive)
    {
      MakeDirectory(string.Format(DatastorePathFormat, DsName, Path), DC, recursive);
    }

    public Task CopyFile(string srcDS, string srcPath, Datacenter srcDC, string dstDS, string dstPath, Datacenter dstDC, bool force)
    {
      var srcFile = string.Format(DatastorePathFormat, srcDS, srcPath);
      var dstFile = string.Format(DatastorePathFormat, dstDS, dstPath);

      return fm.CopyDatastoreFile(srcFile, srcDC, dstFile, dstDC, force);
    }

    public Task CopyFile(string srcDS, string srcVM, string srcFile, Datacenter srcDC, string dstDS, string dstVM, string dstFile, Datacenter dstDC, bool force)
    {
      var srcPath = string.Format(VMPathFormat, srcVM, srcFile);
      var dstPath = string.Format(VMPathFormat, dstVM, dstFile);

      return CopyFile(srcDS, srcPath, srcDC, dstDS, dstPath, dstDC, force);
    }

    public Task CopyFile(string srcFile, VirtualMachine srcVM, string dstFile, VirtualMachine dstVM, bool force)
    {
      VMwareLogger.Trace5.Log(string.Format("original vm config path[{0}]", srcVM.ConfigFile));
      var srcPathName = srcVM.GetVmPathName();
      // GetVmPathName yields the datastore at index 0 and the VM folder at index 1, as the trace
      // below labels them.
      var srcDS = srcPathName[0];
      var srcVMName = srcPathName[1];
      VMwareLogger.Trace5.Log(string.Format("original : Datastore[{0}] VM[{1}]", srcDS, srcVMName));

      VMwareLogger.Trace5.Log(string.Format("creating vm config path[{0}]", dstVM.ConfigFile));
      var dstPathName = dstVM.GetVmPathName();
      var dstDS = dstPathName[0];
      var dstVMName = dstPathName[1];
      VMwareLogger.Trace5.Log(string.Format("creating : Datastore[{0}] VM[{1}]", dstDS, dstVMName));

      // Both datacenters must resolve. Otherwise an OperationException is thrown before any copy
      // starts.
      var srcDC = Datacenter.GetParentDatacenter(srcVM);
      if (srcDC == null)
      {
        throw new OperationException(string.Format(Resource.NotFoundDCManagedVM, srcVM.Name));
      }

      var dstDC = Datacenter.GetParentDatacenter(dstVM);
      if (dstDC == null)
      {
        throw new OperationException(string.Format(Resource.NotFoundDCManagedVM, dstVM.Name));
      }

      return CopyFile(srcDS, srcVMName, srcFile, srcDC, dstDS, dstVMName, dstFile, dstDC, force);
    }

    public Task CopyNVRAM(VirtualMachine src, VirtualMachine dst)
    {
      // original vm
      string srcFile = null;
      // An ExtraConfig "nvram" entry gives the file name when its value is a non-empty string.
      // Otherwise the name defaults to "<VM name>.nvram", so a VM named "web01" uses
      // "web01.nvram".
      var srcOV = Array.Find(src.ExtraConfig, findByKey(SRC_NVRAM));
      if (srcOV != null)
      {
        srcFile = srcOV.value as string;
      }
      if (string.IsNullOrEmpty(srcFile))
      {
        srcFile = src.Name + ".nvram";
      }
      VMwareLogger.Trace5.Log(srcFile);
      // target vm
      string dstFile = null;
      var dstOV = Array.Find(dst.ExtraConfig, findByKey(SRC_NVRAM));
      if (dstOV != null)
      {
        dstFile = dstOV.value as string;
      }
      if (string.IsNullOrEmpty(dstFile))
      {
        dstFile = dst.Name + ".nvram";
      }
      VMwareLogger.Trace5.Log(dstFile);

      // Force is true, so an NVRAM file that already exists on the target is overwritten.
      return CopyFile(srcFile, src, dstFile, dst, true);
    }

    private Predicate<OptionValue> findByKey(string key)
    {
      return ov => ov.key == key;
    }
  }
}
