/*
 * Finds the size of a virtual machine disk file by its path. When a datastore browser helper is
 * given, the helper answers the query. Otherwise the constructor builds a list once from the VM's
 * extended file layout, walking current disks first and then snapshot disks. For each disk chain
 * unit, the descriptor file is grouped with the layout files whose key equals the unit's fileKey
 * into a VmdkFile, whose total is the descriptor size plus its extent sizes. Each claimed file is
 * removed from a working list, and files left over become plain VmFile entries. Lookups match only
 * VmdkFile names and return -1 when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor;
using System.IO;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// LayoutExからファイルサイズの取得するためのユーティリティー
    /// </summary>
    internal class VmFileUtil
    {
        /// <summary>
        /// フォルダの情報取得などを行う
        /// </summary>
        private HostDatastoreBrowserUtils browserUtils = null;

        private VirtualMachineFileLayoutEx layoutEx = null;

        /// <summary>
        /// LayoutExから取得できるすべてのファイルリストを格納する
        /// </summary>
        private List<VmFile> VmFileList;

        /// <summary>
        /// LayourtExでファイルデータをファイルリストにファイル情報を格納させる。
        /// </summary>
        /// <param name="browserUtils"></param>
        /// <param name="layoutEx"></param>
        internal VmFileUtil(HostDatastoreBrowserUtils browserUtils, VirtualMachineFileLayoutEx layoutEx)
        {
            // Errors while building the list are logged at Trace1 and swallowed, and whatever was
            // added before the failure is kept. With a null layout the list stays null.
            this.browserUtils = browserUtils;
            this.layoutEx = layoutEx;
            if (this.layoutEx != null)
            {
                this.VmFileList = new List<VmFile>();
                try
                {
                    this.CreateLayoutExList();
                }
                catch (Exception e)
                {
                    VMwareLogger.Trace1.Log(e.Message);
                }
            }
        }

        /// <summary>
        /// ディスク情報をLayoutExを作成する
        /// </summary>
        /// <param name="DiskLayout"></param>
        /// <param name="LayoutExFileList"></param>
        private void CreateVmDiskLayoutList(VirtualMachineFileLayoutExDiskLayout DiskLayout, ref List<VirtualMachineFileLayoutExFileInfo> LayoutExFileList)
        {
            // A disk layout without a chain adds nothing.
            if (DiskLayout.chain == null || DiskLayout.chain.Length == 0)
            {
                return;
            }

            foreach (VirtualMachineFileLayoutExDiskUnit DiskUnit in DiskLayout.chain)
            {
                //使用しているディスクESxもしくはディスクからファイルIDのすべてのファイルを取得する。
                List<VirtualMachineFileLayoutExFileInfo> FileGroup = LayoutExFileList.FindAll(info => info.key.Equals(DiskUnit.fileKey));
                if (FileGroup != null && FileGroup.Count != 0)
                {
                    //ディスクディスクリプタを取得し
                    VirtualMachineFileLayoutExFileInfo disc = FileGroup.Find(info => VirtualMachineFileLayoutExFileType.diskDescriptor.Equals(VMwareEnum.ConvertToVirtualMachineFileLayoutExFileType(info.type)));
                    if (disc != null)
                    {
                        //ディスクデータを作成する
                        VmdkFile vmd = new VmdkFile(disc);
                        // The descriptor leaves the group first so it is not added as its own
                        // extent. Every other group member is removed from the shared list, even
                        // when Add ignores it for not being a diskExtent, so no later chain unit
                        // or snapshot can claim it again.
                        FileGroup.Remove(disc);
                        foreach (VirtualMachineFileLayoutExFileInfo extent in FileGroup)
                        {
                            vmd.Add(extent);
                            LayoutExFileList.Remove(extent);
                        }
                        this.VmFileList.Add(vmd);
                        LayoutExFileList.Remove(disc);
                    }
                }
            }
        }

        /// <summary>
        /// 仮想マシンのディスク情報
        /// </summary>
        /// <param name="LayoutExFileList">ディスクファイルを除外する用</param>
        private void CreateVmDiskLayoutList(ref List<VirtualMachineFileLayoutExFileInfo> LayoutExFileList)
        {
            // Called only after layoutEx.disk has been checked for null.
            VMwareLogger.Trace5.Log("Current used disk count : " + layoutEx.disk.Length);

            foreach (VirtualMachineFileLayoutExDiskLayout DiskLayout in layoutEx.disk)
            {
                this.CreateVmDiskLayoutList(DiskLayout, ref LayoutExFileList);
            }
        }

        /// <summary>
        /// 仮想マシンのスナップショット情報
        /// </summary>
        /// <param name="LayoutExFileList">ディスクファイルを除外する用</param>
        private void CreateSnapshotLayoutList(ref List<VirtualMachineFileLayoutExFileInfo> LayoutExFileList)
        {
            // Called only after layoutEx.snapshot has been checked for null; snapshots without
            // disks are skipped.
            foreach (VirtualMachineFileLayoutExSnapshotLayout snapshot in layoutEx.snapshot)
            {
                if (snapshot.disk != null && snapshot.disk.Length != 0)
                {
                    VMwareLogger.Trace5.Log("Snapshot(" + snapshot.key.Value + ") has disk count : " + snapshot.disk.Length);
                    foreach (VirtualMachineFileLayoutExDiskLayout DiskLayout in snapshot.disk)
                    {
                        CreateVmDiskLayoutList(DiskLayout, ref LayoutExFileList);
                    }
                }
            }
        }

        /// <summary>
        /// LayoutExのファイルをツリー構造で保持する。
        /// </summary>
        private void CreateLayoutExList()
        {
            if (layoutEx.file == null || layoutEx.file.Length == 0)
            {
                return;
            }
            // Works on a copy, so removing claimed files leaves layoutEx.file untouched.
            List<VirtualMachineFileLayoutExFileInfo> fileList = new List<VirtualMachineFileLayoutExFileInfo>(layoutEx.file);
            // Current disks run before snapshot disks, so a file listed under both is counted only
            // in the current disk's VmdkFile.
            if (layoutEx.disk != null)
            {
                this.CreateVmDiskLayoutList(ref fileList);
            }
            if (layoutEx.snapshot != null)
            {
                this.CreateSnapshotLayoutList(ref fileList);
            }
            // Any file that no descriptor claimed is kept as a plain VmFile, and GetVmFileSize
            // never returns these.
            foreach (VirtualMachineFileLayoutExFileInfo f in fileList)
            {
                VmFileList.Add(new VmFile(f));
            }
        }

        /// <summary>
        /// ファイルパスを指定して、ファイルサイズを取得する。
        /// </summary>
        /// <param name="path">ファイルのフルパス</param>
        /// <returns>ファイルサイズ : 以下はエラーとする。 
        /// -1 = ファイルが見つからなかった場合
        /// </returns>
        private long GetVmFileSize(string path)
        {
            VMwareLogger.Trace5.Log("Search File : " + path);
            if (this.VmFileList == null || this.VmFileList.Count == 0)
            {
                return -1;
            }

            List<VmFile> diskFileList = this.VmFileList.FindAll(file => file is VmdkFile);
            if (diskFileList == null || diskFileList.Count == 0)
            {
                return -1;
            }
            // The path must equal a descriptor name exactly; string.Compare here is case-sensitive
            // and culture-aware.
            VmFile hit = diskFileList.Find(file => string.Compare(file.Name, path) == 0);
            if (hit == null)
            {
                return -1;
            }
            // The result is TotalSize, which is the descriptor plus its extents, not the
            // descriptor's own size.
            long filesize = (hit as VmdkFile).TotalSize;
            VMwareLogger.Trace5.Log("Found File : " + filesize);

            return filesize;
        }

        /// <summary>
        /// When the datastore browser is present it answers, even if a layout was also given. The
        /// layout list is used only without the browser, and -1 is returned when neither is
        /// available.
        /// </summary>
        internal long GetVmDiskFileSize(string path)
        {
            if (this.browserUtils != null)
            {
                return this.browserUtils.GetVmDiskFileSize(path);
            }
            else if (this.VmFileList != null)
            {
                return this.GetVmFileSize(path);
            }

            return -1;
        }
    }

    /// <summary>
    /// VirtualMachineFileLayoutExFileInfoのラップクラス
    /// </summary>
    internal class VmFile
    {
        private int key = -1; 
        private string name;
        private long size = -1;
        private VirtualMachineFileLayoutExFileType type;

        internal int Key
        {
            get
            {
                return key;
            }
        }

        internal string Name
        {
            get
            {
                return name;
            }
        }

        internal long Size
        {
            get
            {
                return size;
            }
        }

        internal VirtualMachineFileLayoutExFileType Type
        {
            get
            {
                return type;
            }
        }

        internal VmFile(VirtualMachineFileLayoutExFileInfo info)
        {
            this.key = info.key;
            this.name = info.name;
            this.size = info.size;
            // The type text goes through VMwareEnum, so an unrecognised type becomes UnKnown and
            // is logged.
            this.type = VMwareEnum.ConvertToVirtualMachineFileLayoutExFileType(info.type);
        }
    }

    /// <summary>
    /// VmwareのVmdkファイルは複数ファイルに分割される構造を持つため、
    /// ディスクの情報とエクステント情報を保持する。
    /// 総ディスクサイズは、sizeMbに記載されているサイズは圧縮率を含むため
    /// 実際のサイズは各エクステントのファイルサイズの合計が実際のファイルサイズとなる
    /// </summary>
    internal class VmdkFile : VmFile
    {
        /// <summary>
        /// VmdkFileのディスクリプタに対応するエクステントファイル格納用
        /// </summary>
        private List<VmFile> extents = new List<VmFile>();

        /// <summary>
        /// ディスク総サイズ
        /// </summary>
        internal long totalSize = -1;

        internal VmdkFile(VirtualMachineFileLayoutExFileInfo discripter)
            : base(discripter)
        {
            // The total starts at the descriptor's own size and grows with each extent that Add
            // accepts.
            this.totalSize = Size;
        }

        internal VmFile[] Extents 
        {
            get 
            {
                // Returns a new array on each call, so changing it does not touch the stored
                // extents.
                return this.extents.ToArray();
            }
        }

        internal long TotalSize
        {
            get
            {
                return totalSize;
            }
        }

        /// <summary>
        /// VmdkFileのディスクリプタからファイル情報を作成した場合に、
        /// エクステントファイルの情報を追加する。
        /// また、総ディスクサイズも同時に計算する。
        /// </summary>
        /// <param name="extent">ディスクが続くファイルの情報</param>
        internal void Add(VirtualMachineFileLayoutExFileInfo extent)
        {
            // Files whose type is not diskExtent are ignored and add nothing to the total.
            if (!VirtualMachineFileLayoutExFileType.diskExtent.Equals(VMwareEnum.ConvertToVirtualMachineFileLayoutExFileType(extent.type)))
            {
                return;
            }

            VmFile file = new VmFile(extent);
            this.extents.Add(file);
            // Example: a descriptor of size 1024 with extents of 2000000 and 500000 gives a total
            // of 2501024.
            this.totalSize = this.totalSize + file.Size;
            VMwareLogger.Trace5.Log(string.Format("{0} : {1}", file.Name, file.Size));
        }
    }
}
