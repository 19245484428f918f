/*
 * Performs file, directory, disk, network, cluster and virtual machine operations on one Hyper-V
 * host, mostly through WMI queries and method calls. Paths that begin with a double backslash are
 * handled from this process, with System.IO or a host command. Other paths are looked up as WMI
 * file and directory objects in Win32Scope. Disk lookups chain disk drive, partition and logical
 * disk instances through their associations, while migration settings and planned-VM calls use the
 * Hyper-V v2 scope. CreateSettingDatastore fills the shared createSettingVolumeInfo field and
 * DeleteSettingDatastore removes an entry from volumeList; ImportVirtualMachine yields the
 * planned-VM path that the later planned-VM methods take.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.IO;
using System.Net;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 各スコープのMachineクラス
    /// </summary>
    partial class HyperVScope : HyperVWMIBase, IHyperVMachine
    {
        #region ファイル操作

        /// <summary>
        /// ディレクト構造チェック
        /// </summary>
        /// <param name="fullpath"></param>
        /// <returns></returns>
        internal bool IsExistDirectory(string fullpath)
        {
            // A path starting with a double backslash is treated as a UNC share and tested from
            // this process with DirectoryInfo, skipping WMI. Null or empty paths fall through to
            // the WMI lookup.
            if (!string.IsNullOrEmpty(fullpath) && fullpath.StartsWith(@"\\"))
            {
                DirectoryInfo info = new DirectoryInfo(fullpath);
                return info.Exists;
            }
            TraceAll.Log($@"Check: {fullpath}");
            // Any other path is resolved on the host through Win32Scope; a null object from
            // HyperVWMI.GetDirectory means not found, so a missing folder such as D:\VMs gives
            // false.
            using (ManagementObject directory = HyperVWMI.GetDirectory(Win32Scope, fullpath))
            {
                return (directory != null);
            }
        }

        /// <summary>
        /// ファイルの存在チェック
        /// </summary>
        /// <param name="fullpath"></param>
        /// <returns></returns>
        internal bool IsExistFile(string fullpath)
        {
            // Same split as IsExistDirectory: UNC paths are checked locally with FileInfo, all
            // others by a WMI file query on the host.
            if (!string.IsNullOrEmpty(fullpath) && fullpath.StartsWith(@"\\"))
            {
                FileInfo info = new FileInfo(fullpath);
                return info.Exists;
            }
            using (ManagementObjectCollection Collection = HyperVWMI.GetFile(Win32Scope, fullpath))
            {
                // A file exists when at least one WMI file object matched the path.
                bool result = (Collection.Count > 0);
                Trace.Log(@"{0}: Check: {1}", result, fullpath);
                return result;
            }
        }

        /// <summary>
        /// ファイルのサイズを取得する
        /// </summary>
        /// <param name="fullpath">ファイルのフルパス</param>
        /// <returns>取得できない場合0</returns>
        internal ulong GetFileSize(string fullpath)
        {
            // Null or empty input returns 0, the same value used for a missing or unreadable file,
            // so a 0 result cannot tell an absent file from an empty one.
            if (string.IsNullOrEmpty(fullpath))
            {
                return 0;
            }
            if (fullpath.StartsWith(@"\\"))
            {
                FileInfo info = new FileInfo(fullpath);
                if (info.Exists)
                {
                    return (ulong)info.Length;
                }
                return 0;
            }
            using (ManagementObjectCollection file = HyperVWMI.GetFile(Win32Scope, fullpath))
            {
                // Only the first matched object is read, because the method returns inside the
                // loop; an empty collection reaches the final return 0.
                foreach (ManagementObject each in file)
                {
                    if (each == null)
                    {
                        return 0;
                    }
                    using (each)
                    {
                        // The size property is read as ulong through GetValue, and the object is
                        // disposed by the using as the value is returned.
                        return GetValue<ulong>(each, PROPERTY_FILE_SIZE);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// ファイルのコピー
        /// </summary>
        /// <param name="ToFile">コピー先</param>
        /// <param name="FromFile">コピー元</param>
        /// <returns>戻り値</returns>
        internal ManagementBaseObject CopyFile(string ToFile, string FromFile)
        {
            // The source is looked up on the host and WMI's Copy method is invoked on it, so the
            // copy runs on the host rather than in this process.
            ManagementObjectCollection Collection = HyperVWMI.GetFile(Win32Scope, FromFile);
            try
            {
                // Returns the out-parameters of Copy for the first match, and the caller owns that
                // object; the finally block disposes the collection even on this early return.
                foreach (ManagementObject file in Collection)
                {
                    using (file)
                    {
                        return InvokeMethod(file, "Copy", delegate (ManagementBaseObject inParams)
                        {
                            inParams[PROPERTY_FILE_NAME] = ToFile;
                        });
                    }
                }
            }
            finally
            {
                if (Collection != null)
                {
                    Collection.Dispose();
                }
            }

            // Reached only when the query matched nothing, so the not-found error carries the
            // source path.
            Error.Log("File not found: {0}", FromFile);
            throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_FILE, FromFile));
        }

        /// <summary>
        /// ファイルのコピー(To-Provider)
        /// </summary>
        /// <param name="resourceFileName">コピー元ファイル名</param>
        /// <param name="destFileName">コピー先ファイル名</param>
        /// <param name="overwrite">上書きの有効性を指定する</param>
        internal void CopyFile(string resourceFileName, string destFileName, bool overwrite)
        {
            // This overload works on this process's own file system with System.IO and no WMI.
            // Checks run in order: a missing source, then an existing destination when overwrite
            // is false, each raising OperationException.
            if (!File.Exists(resourceFileName))
            {
                Error.Log("File not found: {0}", resourceFileName);
                throw new OperationException(string.Format(Resources.MSG_COPY_RESOURCE_FILE_NOT_EXIST, resourceFileName));
            }

            if (!overwrite && File.Exists(destFileName))
            {
                Error.Log("Destination file exists: {0}", destFileName);
                throw new OperationException(string.Format(Resources.MSG_COPY_DESTINATION_FILE_ALREADY_EXISTS, destFileName));
            }

            // The destination folder is created first because FileInfo.CopyTo fails when the
            // target directory is absent; CreateDirectory also builds any missing parent folders.
            string DestinationPath = Path.GetDirectoryName(destFileName);
            if (!Directory.Exists(DestinationPath))
            {
                Directory.CreateDirectory(DestinationPath);
            }

            FileInfo TaregtFile = new FileInfo(resourceFileName);
            // overwrite is passed through, so true replaces an existing destination.
            TaregtFile.CopyTo(destFileName, overwrite);
        }

        /// <summary>
        /// ファイルの削除を行います。
        /// </summary>
        /// <param name="fullpath"></param>
        internal void DeleteFile(string fullpath)
        {
            // Failures never reach the caller: WMI errors, nonzero return codes and a missing file
            // are only logged. ThreadAbortException is the exception, rethrown below so thread
            // aborts keep propagating.
            try
            {
                // UNC paths are deleted with a host command instead of the WMI Delete method.
                if (fullpath.StartsWith(@"\\"))
                {
                    DeleteFileByCMD(fullpath);
                    return;
                }
                using (ManagementObjectCollection Collection = HyperVWMI.GetFile(Win32Scope, fullpath))
                {
                    foreach (ManagementObject each in Collection)
                    {
                        using (each)
                        {
                            // Only the first matched file is deleted before the method returns; a
                            // Delete return value of 0 means success, and any other value is
                            // logged with the code.
                            ManagementBaseObject result = each.InvokeMethod(METHOD_DELETE, null, null);
                            using (result)
                            {
                                uint intResult = Convert.ToUInt32(result[ARGUMENT_RETURN_VALUE]);
                                if (intResult == 0)
                                {
                                    Debug.Log("File Deleted: {0}", fullpath);
                                }
                                else
                                {
                                    Debug.Log("Failed to delete File: {0}, Result: {1}", fullpath, intResult);
                                }
                                return;
                            }
                        }
                    }
                }
                // Reached when the query returned no file.
                Debug.Log("File not found: {0}", fullpath);

            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception error)
            {
                Debug.Log("Exception occurred. Failed to delete File({0}), Error: {1}", fullpath, error.Message);
            }
        }

        /// <summary>
        /// ファイルの削除を行います(H-V2012以降)。
        /// </summary>
        /// <param name="fullpath"></param>
        internal void DeleteFileByCMD(string fullpath)
        {
            //ユーザ権限ではファイルの削除が難しいため、CMDコマンド実行
            if (fullpath != null && fullpath.IndexOf('"') >= 0)
            {
                Debug.Log("Failed to delete File: {0}", fullpath);
                return;
            }
            // The path is wrapped in double quotes for DEL, which is why a path containing a quote
            // is refused above and only logged. ExecuteCommands runs the line through Win32Scope,
            // and its boolean result picks the log line; nothing is thrown.
            if (ExecuteCommands(Win32Scope, "cmd.exe /c DEL \"" + fullpath + "\""))
            {
                Debug.Log("File Deleted: {0}", fullpath);
            }
            else
            {
                Debug.Log("Failed to delete File: {0}", fullpath);
            }
        }

        /// <summary>
        /// ファイルのリネーム
        /// </summary>
        /// <param name="sourceFileName"></param>
        /// <param name="destinationFileName"></param>
        internal void ModifyFileName(string sourceFileName, string destinationFileName)
        {
            try
            {
                // Renames the first file that matches sourceFileName with the WMI Rename method,
                // passing the new full name in PROPERTY_FILE_NAME.
                using (ManagementObjectCollection Collection = HyperVWMI.GetFile(Win32Scope, sourceFileName))
                {
                    foreach (ManagementObject file in Collection)
                    {
                        using (file)
                        using (var result = InvokeMethod(file, METHOD_RENAME, delegate (ManagementBaseObject inParams)
                         {
                             inParams[PROPERTY_FILE_NAME] = destinationFileName;
                         }))
                        {
                            // A nonzero Rename code becomes an OperationException carrying the
                            // code. The return after the first file leaves any later matches
                            // untouched.
                            uint intResult = Convert.ToUInt32(result[ARGUMENT_RETURN_VALUE]);
                            if (intResult == 0)
                            {
                                Debug.Log("File name modified from {0} to {1}", sourceFileName, destinationFileName);
                            }
                            else
                            {
                                throw new OperationException(string.Format(Resources.MSG_FILE_MODIFYNAME_ERROR, sourceFileName, destinationFileName, intResult));
                            }
                            return;
                        }
                    }
                }
                // This not-found OperationException is itself caught by the general handler below
                // and wrapped again, so the caller receives a rename error whose detail is the
                // not-found message.
                throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_FILE, sourceFileName));
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Every failure is reported as a rename error naming both paths; WMI exceptions
                // get the WMI prefix so their cause can be told apart from other errors.
                if (ex is ManagementException)
                {
                    throw new OperationException(string.Format(Resources.MSG_FILE_MODIFYNAME_ERROR, sourceFileName, destinationFileName, string.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, ex.Message)));
                }
                else
                {
                    throw new OperationException(string.Format(Resources.MSG_FILE_MODIFYNAME_ERROR, sourceFileName, destinationFileName, ex.Message));
                }
            }
        }

        /// <summary>
        /// ディレクトリのリネーム
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destinationPath"></param>
        internal void ModifyDirectoryName(string sourcePath, string destinationPath)
        {
            try
            {
                // Same flow as ModifyFileName, but for the single directory object returned by
                // HyperVWMI.GetDirectory, with no loop over matches.
                using (ManagementObject directory = HyperVWMI.GetDirectory(Win32Scope, sourcePath))
                {
                    using (var result = InvokeMethod(directory, METHOD_RENAME, delegate (ManagementBaseObject inParams)
                    {
                        inParams[PROPERTY_FILE_NAME] = destinationPath;
                    }))
                    {
                        // The OperationException thrown for a nonzero code is also caught below,
                        // so its message becomes the detail of a second directory rename error.
                        uint intResult = Convert.ToUInt32(result[ARGUMENT_RETURN_VALUE]);
                        if (intResult == 0)
                        {
                            Debug.Log("Directory name modified from {0} to {1}", sourcePath, destinationPath);
                        }
                        else
                        {
                            throw new OperationException(string.Format(Resources.MSG_DIRECTORY_MODIFYNAME_ERROR, sourcePath, destinationPath, intResult));
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                if (ex is ManagementException)
                {
                    throw new OperationException(string.Format(Resources.MSG_DIRECTORY_MODIFYNAME_ERROR, sourcePath, destinationPath, string.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, ex.Message)));
                }
                else
                {
                    throw new OperationException(string.Format(Resources.MSG_DIRECTORY_MODIFYNAME_ERROR, sourcePath, destinationPath, ex.Message));
                }
            }
        }

        /// <summary>
        /// ファイルのセキュリティ設定を取得
        /// </summary>
        /// <param name="filePath">対象ファイルのフルパス</param>
        internal ManagementBaseObject GetFileSecurityDescriptor(string filePath)
        {
            // Selects the logical file security setting instance whose Path equals filePath and
            // calls its get-descriptor method with no inputs. The caller owns the returned
            // out-parameters object.
            string targetfile = Condition(PROPERTY_PATH, filePath);
            SelectQuery query = new SelectQuery(CLASS_WIN32_LOGICALFILESECURITYSETTING, targetfile);
            using (ManagementObject instance = HyperVWMI.GetInstance(win32scope, query))
            {
                return instance.InvokeMethod(METHOD_GET_SECURITY_DESCRIPTOR, null, null);
            }
        }

        /// <summary>
        /// ファイルのセキュリティ設定の変更
        /// </summary>
        /// <param name="filePath">対象ファイルのフルパス</param>
        /// <param name="setParams">セキュリティ記述子</param>
        internal ManagementBaseObject SetFileSecurity(string filePath, ManagementBaseObject setParams)
        {
            string targetfile = Condition(PROPERTY_PATH, filePath);
            SelectQuery query = new SelectQuery(CLASS_WIN32_LOGICALFILESECURITYSETTING, targetfile);
            using (ManagementObject instance = HyperVWMI.GetInstance(win32scope, query))
            {
                // setParams must carry a descriptor object under PROPERTY_DESCRIPTOR, as the
                // result of GetFileSecurityDescriptor does, so a descriptor can be read, changed
                // and written back. The descriptor is disposed once the set call returns.
                using (ManagementBaseObject descriptor = (ManagementBaseObject)setParams.Properties[PROPERTY_DESCRIPTOR].Value)
                {
                    return InvokeMethod(instance, METHOD_SET_SECURITY_DESCRIPTOR, delegate (ManagementBaseObject inParams)
                    {
                        inParams[PROPERTY_DESCRIPTOR] = descriptor;
                    });
                }
            }
        }

        /// <summary>
        /// 直下ファイルを取得
        /// </summary>
        /// <param name="directoryFullPath">対象ディレクトリのフルパス</param>
        /// <param name="fileExtensions">フィルタする拡張子の配列(ドット付の拡張子にすること)</param>
        /// <param name="IsIncludeHidden">リストに隠しファイルも表示するか否か</param>
        internal List<ZenvoNor.Model.DatastoreFile> GetDirectFiles(string directoryFullPath, string[] fileExtensions, bool IsIncludeHidden)
        {
            // Returns null when the directory is missing, but an empty list when it exists with
            // nothing to list, so callers can tell the two cases apart.
            List<ZenvoNor.Model.DatastoreFile> FileList = new List<ZenvoNor.Model.DatastoreFile>();
            if (!IsExistDirectory(directoryFullPath))
            {
                return null;
            }
            // fileExtensions goes into the WMI query as the filter, and its entries must include
            // the leading dot.
            using (ManagementObjectCollection Collection = HyperVWMI.GetFiles(Win32Scope, directoryFullPath, fileExtensions))
            {
                if (Collection != null)
                {
                    foreach (ManagementObject result in Collection)
                    {
                        // Hidden files are skipped unless IsIncludeHidden is true.
                        if (IsIncludeHidden || !GetValue<bool>(result, PROPERTY_HIDDEN))//Hiddenファイルを除く
                        {
                            // The extension WMI reports has no dot, so one is prefixed before the
                            // Hyper-V extension test. A file is listed when its extension is not a
                            // Hyper-V one, or when it is one and its name is a GUID; a
                            // Hyper-V-extension file with a non-GUID name is left out.
                            if (!HyperVUtility.IsHyperVFileExtension(string.Format(@".{0}", GetString(result, PROPERTY_EXTENSION))) || HyperVUtility.IsGuidFileName(GetString(result, PROPERTY_NAME)))//VMのファイルのみに対して処理を行う
                            {
                                FileList.Add(Converter.ToDatastoreFile(result, false));
                            }
                        }
                    }
                }
            }
            return FileList;
        }

        /// <summary>
        /// 直下ディレクトを取得
        /// </summary>
        /// <param name="directoryFullPath">対象ディレクトリのフルパス</param>
        /// <param name="IsIncludeHidden">リストに隠しディレクトリを表示するか否か</param>
        /// <returns>対象ディレクトリが存在する場合は対象ディレクトリの直下ディレクトリのリスト、それ以外はnull</returns>
        internal List<ZenvoNor.Model.DatastoreFile> GetDirectDirectories(string directoryFullPath, bool IsIncludeHidden)
        {
            // Unlike GetDirectFiles, existence is judged by the WMI directory lookup itself: a
            // null directory object yields null, and otherwise its subdirectories are listed.
            List<ZenvoNor.Model.DatastoreFile> list = new List<ZenvoNor.Model.DatastoreFile>();
            using (ManagementObject win32Directory = HyperVWMI.GetDirectory(Win32Scope, directoryFullPath))
            {
                if (win32Directory == null)
                {
                    return null;
                }
                using (ManagementObjectCollection subDirCollection = HyperVWMI.GetSubDirectory(Win32Scope, win32Directory))
                {
                    if (subDirCollection != null)
                    {
                        foreach (ManagementObject subDir in subDirCollection)
                        {
                            if (IsIncludeHidden || !GetValue<bool>(subDir, PROPERTY_HIDDEN))//Hidden Directory exclude
                            {
                                // The true argument marks the entry as a directory for the
                                // converter, where GetDirectFiles passes false.
                                list.Add(Converter.ToDatastoreFile(subDir, true));
                            }
                        }
                    }
                }
            }
            return list;
        }


        #endregion

        #region ハードウェア関連
        /// <summary>
        /// アタッチされているIPアドレスを取得
        /// </summary>
        /// <returns></returns>
        internal IPAddress[] GetIpAddresses()
        {
            // Reads the IP address array of every network adapter configuration on the host
            // through the Win32 scope, and selects only that property.
            List<IPAddress> addresses = new List<IPAddress>();
            SelectQuery query = new SelectQuery(CLASS_WIN32_NETWORK_ADAPTER_CONFIGURATION, null, new string[] { PROPERTY_IP_ADDRESS });
            using (ManagementObjectCollection collection = HyperVWMI.GetInstances(win32scope, query))
            {
                foreach (ManagementObject target in collection)
                {
                    using (target)
                    {
                        string[] ips = target[PROPERTY_IP_ADDRESS] as string[];
                        if (ips != null)
                        {
                            foreach (string ip in ips)
                            {
                                // Each string is handed to Converter.ParseIP together with the
                                // shared list, and the returned array holds whatever that list
                                // contains once every adapter is processed. Adapters with no
                                // address array are skipped.
                                Converter.ParseIP(addresses, ip);
                            }
                        }
                    }
                }
            }
            return addresses.ToArray();
        }

        /// <summary>
        /// Collects the MAC address of each NIC of each VM on the host as a UInt64 converted from
        /// its hexadecimal address string. Any exception while reading one VM skips the rest of
        /// that VM, and the loop goes on with the next. Duplicate addresses are kept.
        /// </summary>
        internal List<UInt64> GetMacAddressList()
        {
            List<UInt64> addresses = new List<UInt64>();

            foreach (HyperVVM vm in GetVMList(RequiredVMInfo.NIC).Values)
            {
                try
                {
                    List<ManagementObject> list = vm.GetEthernetList();
                    foreach (ManagementObject target in list)
                    {
                        using (target)
                        {
                            UInt64 value = Converter.HexNumberToUInt64((string)target[PROPERTY_ADDRESS]);
                            addresses.Add(value);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return addresses;
        }

        #endregion

        #region クラスタ
        /// <summary>
        /// Hv配下のクラスタを参照し、クラスタの有無を返す。
        /// </summary>
        /// <returns>true: クラスターある場合, false: クラスターがない場合</returns>
        internal bool IsClusterNode()
        {
            try
            {
                // Opens a separate connection to the root\MSCluster namespace of manager.HostName.
                // It uses the user ID from GetUserID and the decoded manager password, and
                // requests impersonation and packet-privacy authentication.
                ConnectionOptions options = new ConnectionOptions();
                //ハイパーバイザのドメイン対応は管理者権限で動作させるために必要
                options.Username = GetUserID(manager);
                options.Password = Encoding.Decode(manager.Password);
                options.Impersonation = ImpersonationLevel.Impersonate;
                options.Authentication = AuthenticationLevel.PacketPrivacy;
                ManagementScope clusterScope = new ManagementScope(@"\\" + manager.HostName + @"\root\MSCluster", options);
                clusterScope.Connect();
                // Returns true when a cluster instance is found and false when none is. Any
                // exception, such as a failed connection or an absent cluster namespace, is logged
                // and also yields false.
                using (ManagementObject sm = HyperVWMI.GetSelectedInstance(clusterScope, CLASS_CLUSTER_CLUSTER, null))
                {
                    if (sm == null)
                        return false;
                    return true;
                }
            }
            catch (Exception clusterException)
            {
                TraceAll.Log("Cluster Check: false: {0}", clusterException.Message);
                return false;
            }
        }
        #endregion

        #region ボリューム管理

        /// <summary>
        /// ディスク情報を構成する識別子の戻り
        /// </summary>
        /// <param name="RegClass">レジストリ</param>
        /// <param name="DiskDrive">DiskDrive情報</param>
        /// <returns>DiskDriveIDの戻り</returns>
        internal DiskIdentifier GetDiskDriveIdentifier(ManagementClass RegClass, ManagementObject DiskDrive)
        {
            // The disk drive's four SCSI address parts (port, bus, target ID, logical unit) form
            // the key that HyperVWMI.GetDiskIdentifier looks up through the registry class.
            ushort scsiPort = GetValue<ushort>(DiskDrive, PROPERTY_SCSI_PORT);
            uint scsiBus = GetValue<uint>(DiskDrive, PROPERTY_SCSI_BUS);
            ushort scsiTargetId = GetValue<ushort>(DiskDrive, PROPERTY_SCSI_TARGET_ID);
            ushort scsiLogicalUnit = GetValue<ushort>(DiskDrive, PROPERTY_SCSI_LOGICAL_UNIT);

            byte[] identifier = HyperVWMI.GetDiskIdentifier(RegClass, scsiPort, scsiBus, scsiTargetId, scsiLogicalUnit);
            // A null identifier yields a default DiskIdentifier instead of null, so callers always
            // get an object.
            if (identifier == null)
            {
                return new DiskIdentifier();
            }

            DiskIdentifier driveIdentifier = new DiskIdentifier(identifier);
            return driveIdentifier;
        }

        /// <summary>
        /// ディスク情報を構成する識別子の戻り
        /// </summary>
        /// <param name="RegClass">レジストリ</param>
        /// <param name="Port"></param>
        /// <param name="Bus"></param>
        /// <param name="Target"></param>
        /// <param name="Lun"></param>
        /// <returns>DiskDriveIDの戻り</returns>
        internal DiskIdentifier GetDiskDriveIdentifier(ManagementClass RegClass, ushort Port, uint Bus, ushort Target, ushort Lun)
        {
            // Same lookup as the overload above, with the SCSI address passed in directly instead
            // of read from a disk drive object.
            byte[] identifier = HyperVWMI.GetDiskIdentifier(RegClass, Port, Bus, Target, Lun);
            if (identifier == null)
            {
                return new DiskIdentifier();
            }

            DiskIdentifier driveIdentifier = new DiskIdentifier(identifier);
            return driveIdentifier;
        }

        /// <summary>
        /// NetMacAddressの採番用
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        internal void GetMacBoundary(out UInt64 min, out UInt64 max)
        {
            // Uses Scope rather than Win32Scope; the callee sets both bounds.
            HyperVWMI.GetMacBoundary(out min, out max, Scope);
        }

        /// <summary>
        /// Signature指定のディスク番号取得
        /// </summary>
        /// <param name="Signature"></param>
        /// <returns></returns>
        internal uint GetDiskNumberBySignature(uint Signature)
        {
            // Finds the disk drive whose signature equals Signature and returns its index. When
            // none matches, the using block ends and an OperationException naming the signature is
            // thrown.
            string condition = Condition(PROPERTY_SIGNATURE, Signature);
            using (ManagementObject DiskDrive = HyperVWMI.GetSelectedInstance(Win32Scope, CLASS_WIN32_DISKDRIVE, condition))
            {
                if (DiskDrive != null)
                {
                    return GetValue<uint>(DiskDrive, PROPERTY_INDEX);
                }
            }
            Debug.Log("Can not find the disk by specified signature.");
            throw new OperationException(string.Format(Resources.MSG_DISK_SEARCH_ERROR, "Signature:" + Signature));
        }

        /// <summary>
        /// Signature指定のディスク内にある全ての論理ドライブ名称取得
        /// </summary>
        /// <param name="Signature"></param>
        /// <returns></returns>
        internal List<string> GetLogicalDiskNamesInDiskBySignature(uint Signature)
        {
            List<string> LogicalDisks = new List<string>();
            string condition = Condition(PROPERTY_SIGNATURE, Signature);
            //Get Disk from the Signature
            using (ManagementObject DiskDrive = HyperVWMI.GetSelectedInstance(Win32Scope, CLASS_WIN32_DISKDRIVE, condition))
            {
                if (DiskDrive != null)
                {
                    // Partitions are selected by the drive's disk index. Each partition is then
                    // mapped to its logical disk through the logical-disk-to-partition
                    // association, and that logical disk's device ID is collected.
                    condition = Condition(PROPERTY_DISK_INDEX, GetValue<uint>(DiskDrive, PROPERTY_INDEX));
                    using (ManagementObjectCollection Partitions = HyperVWMI.GetSelectedInstances(Win32Scope, CLASS_WIN32_DISK_PARTITION, condition))
                    {
                        foreach (ManagementObject Partition in Partitions)
                        {
                            using (Partition)
                            {
                                // Get Partition from the Disk
                                using (ManagementObject LogicalDisk = HyperVWMI.GetRelatedInstance(Win32Scope, Partition, CLASS_WIN32_LOGICAL_DISK, CLASS_WIN32_LOGICAL_DISK_TO_PARTITION))
                                {
                                    // A partition with no related logical disk is logged and
                                    // skipped, and a disk with no partitions gives an empty list.
                                    if (LogicalDisk != null)
                                    {
                                        // Get LogicalDisk-Name from the Partition
                                        LogicalDisks.Add(GetString(LogicalDisk, PROPERTY_DEVICEID));
                                    }
                                    else
                                    {
                                        Debug.Log("Can not find the logical disk by specified partition.");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("Can not find the disk by specified signature.");
                    throw new OperationException(string.Format(Resources.MSG_DISK_SEARCH_ERROR, "Signature:" + Signature));
                }
            }
            return LogicalDisks;
        }

        /// <summary>
        /// 論理ドライブパティション指定から該当ディスク取得
        /// </summary>
        /// <param name="PartitionName"></param>
        /// <returns></returns>
        internal uint GetSignatureByPartitionName(string PartitionName)
        {
            // Walks the reverse of GetLogicalDiskNamesInDiskBySignature: the logical disk by name,
            // then its partition, then the partition's disk drive, whose signature is returned. A
            // missing link at any step falls through to the throw below.
            using (ManagementObject LogicalDisk = HyperVWMI.GetSelectedInstanceByName(Win32Scope, CLASS_WIN32_LOGICAL_DISK, PartitionName))
            {
                if (LogicalDisk != null)
                {
                    using (ManagementObject Partition = HyperVWMI.GetRelatedInstance(Win32Scope, LogicalDisk, CLASS_WIN32_DISK_PARTITION, CLASS_WIN32_LOGICAL_DISK_TO_PARTITION))
                    {
                        if (Partition != null)
                        {
                            using (ManagementObject DiskDrive = HyperVWMI.GetRelatedInstance(Win32Scope, Partition, CLASS_WIN32_DISKDRIVE, CLASS_WIN32_DISK_DRIVE_TO_PARTITION))
                            {
                                if (DiskDrive != null)
                                {
                                    return GetValue<uint>(DiskDrive, PROPERTY_SIGNATURE);
                                }
                            }
                        }
                    }
                }
            }
            Debug.Log("Can not find the disk in this vm server by specified datastore name.");
            throw new OperationException(string.Format(Resources.MSG_DISK_SEARCH_ERROR, "Partition Name:" + PartitionName));
        }
        #endregion

        #region サーバ間移動検査

        /// <summary>
        /// クラスおよび、ライブラリおよび、サーバ間の移動の可否判定
        /// </summary>
        /// <param name="checkKerberos">Kerberos認証の妥当性検査行うか</param>
        /// <returns></returns>
        internal bool IsSupportMigrationNoCluster(bool checkKerberos)
        {
            // Reads the migration service setting data from the Hyper-V v2 scope; without that
            // instance the host is reported as not supporting migration.
            using (var config = HyperVWMI.GetSelectedInstance(ScopeV2, CLASS_MSVM_VIRTUAL_SYSTEM_MIGRATION_SERVICE_SETTING_DATA))
            {
                if (config != null)
                {
                    if (checkKerberos)
                    {
                        // With checkKerberos set, any other authentication type throws a plain
                        // Exception naming the host instead of returning false.
                        uint authenticationType = GetValue<uint>(config, PROPERTY_AUTHENTICATION_TYPE);
                        if (authenticationType != 1) // Kerberos
                        {
                            throw new Exception(string.Format(Resources.MSG_VMS_MIGRATION_AUTHENTICATION_INVALID, Hostname));
                        }
                    }
                    else
                    {
                        Debug.Log("Kerberos certification can not is neccessary, because vm is moved in same server.Server Name:{0}", Hostname);
                    }
                    // Once the checks pass, the result is the host's enable-migration flag.
                    return GetValue<bool>(config, PROPERTY_ENABLE_VIRTUAL_SYSTEM_MIGRATION);
                }
            }
            return false;

        }
        #endregion

        #region IHyperVMachine メンバー

        /// <summary>
        /// データストアを作成する予定である際に情報を確保しておきます。
        /// </summary>
        /// <param name="storageProfile"></param>
        internal void CreateSettingDatastore(ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Converts the storage profile into the shared createSettingVolumeInfo field and marks
            // it to skip datastore file collection before refreshing it by reference.
            createSettingVolumeInfo = Converter.ToVolumeInfo(storageProfile);
            createSettingVolumeInfo.SkipDatastoreFile = true;
            try
            {
                HyperVWinAPI.UpdateVolumeInfo(ref createSettingVolumeInfo);
            }
            catch (Exception ex)
            {
                // A refresh failure is logged but not rethrown, so the field keeps the converted
                // but unrefreshed info.
                Logger.Error.Log(string.Format(Resources.MSG_NOT_FOUND_DIRECTORY, createSettingVolumeInfo.Name));
                Logger.Error.Log("Error message:", ex);
            }
        }

        /// <summary>
        /// データストアを削除する予定である際に情報を削除しておきます。
        /// </summary>
        /// <param name="datastore"></param>
        internal void DeleteSettingDatastore(ZenvoNor.Model.DiskPartition datastore)
        {
            // Removes the first volumeList entry whose name equals the datastore name mapped
            // through Converter.GetReallyPath, and no match leaves the list unchanged. The break
            // right after Remove is needed, because continuing a foreach over a List after
            // changing it throws InvalidOperationException.
            foreach (VolumeInfo each in volumeList)
            {
                if (each.Name.Equals(Converter.GetReallyPath(datastore.Name)))
                {
                    volumeList.Remove(each);
                    break;
                }
            }
        }

        /// <summary>
        /// 指定のファイルパスの拡張子から仮想ディスクのファイル形式を取得する
        /// </summary>
        internal VirtualHardDiskFormat GetVirtualHardDiskFormat(string path)
        {
            // A null or empty path, or one without an extension, takes the host default: vhdx when
            // IsLaterWS2012, otherwise vhd. For example, D:\VMs\disk has an empty extension and
            // gets that default.
            if (string.IsNullOrEmpty(path))
            {
                if (IsLaterWS2012)
                {
                    return VirtualHardDiskFormat.vhdx;
                }
                else
                {
                    return VirtualHardDiskFormat.vhd;
                }
            }
            // The extension is lowercased, so the letter case of the file name does not affect the
            // match.
            string extension = System.IO.Path.GetExtension(path).ToLower();
            if (string.IsNullOrEmpty(extension))
            {
                if (IsLaterWS2012)
                {
                    return VirtualHardDiskFormat.vhdx;
                }
                else
                {
                    return VirtualHardDiskFormat.vhd;
                }
            }
            switch (extension)
            {
                case (VIRTUAL_DISK_FILE_SUFFIX_VHD):
                    {
                        return VirtualHardDiskFormat.vhd;
                    }
                // This snapshot suffix follows the host default, like a missing extension does.
                case (SNAPSHOT_DISK_FILE_SUFFIX_AVHD):
                    {
                        if (IsLaterWS2012)
                        {
                            return VirtualHardDiskFormat.vhdx;
                        }
                        else
                        {
                            return VirtualHardDiskFormat.vhd;
                        }
                    }
                case (VIRTUAL_DISK_FILE_SUFFIX_VHDX):
                case (SNAPSHOT_DISK_FILE_SUFFIX_AVHDX):
                    {
                        return VirtualHardDiskFormat.vhdx;
                    }
                // Any other extension is rejected with an error that names the whole path.
                default:
                    {
                        throw new OperationException(string.Format(Resources.MSG_INVALID_VIRTUAL_DISK_SUFFIX, path));
                    }
            }
        }

        #endregion

        #region Hyper-V Ver2固有
        /// <summary>
        /// サーバーのクラスタサービスの状態をチェック
        /// </summary>
        internal void CheckClusterServiceStatus()
        {
            if (GetPowerStatus() == (PowerStatus.On)) //Online = 2
            {
                // Waits for the cluster service only when the host is powered on; any other power
                // state, including unknown, throws a connection error naming the host.
                HyperVWMI.WaitClusterServiceStartup(this);
            }
            else
            {
                //satus is offline or unknown
                throw new OperationException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, Hostname));
            }
        }

        /// <summary>
        /// OS インスタンスが格納されている Windows ディレクトリを取得します。
        /// </summary>
        /// <returns></returns>
        internal string GetWindowsDirectory()
        {
            // Reads the Windows directory from the host's operating system instance through the
            // Win32 scope.
            SelectQuery query = new SelectQuery(CLASS_WIN32_OPERATING_SYSTEM);
            using (ManagementObject os = HyperVWMI.GetInstance(win32scope, query))
            {
                return GetString(os, PROPERTY_WINDOWSDIRECTORY);
            }
        }

        /// <summary>
        /// 起動後にオペレーティング システムのディレクトリがある論理ディスク ドライブの
        /// ドライブ文字を取得
        /// </summary>
        /// <returns></returns>
        internal string GetSystemDrive()
        {
            // Reads the system drive from the same operating system instance.
            SelectQuery query = new SelectQuery(CLASS_WIN32_OPERATING_SYSTEM);
            using (ManagementObject os = HyperVWMI.GetInstance(win32scope, query))
            {
                return GetString(os, PROPERTY_SYSTEM_DRIVE);
            }
        }

        /// <summary>
        /// 物理サーバから統合サービスのディスクパスを取得する
        /// </summary>
        /// <returns></returns>
        internal string GetIntegrationServiceSetupDiskName()
        {
            SelectQuery query = new SelectQuery(CLASS_WIN32_OPERATING_SYSTEM);
            using (ManagementObject os = HyperVWMI.GetInstance(win32scope, query))
            {
                // Builds the setup disk path inside the host's system directory, adding a
                // separator only when missing: C:\Windows\system32 becomes C:\Windows\system32\
                // followed by INTEGRATION_SERVICE_SETUP_DISK_NAME. Null is returned when
                // IsExistFile finds no such file.
                string path = GetString(os, PROPERTY_SYSTEM_DIRECTORY);
                if (!path.EndsWith(@"\"))
                {
                    path += @"\";
                }
                path += INTEGRATION_SERVICE_SETUP_DISK_NAME;
                if (IsExistFile(path))
                {
                    return path;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// configファイルのパスへImportし、待ち受け状態のVMを作る
        /// </summary>
        /// <param name="ConfigFilePath">configファイルまでのフルパス</param>
        /// <param name="SnapshotFolder">作られるスナップショットの親フォルダパス</param>
        /// <param name="job">Hyper-Vへの参照になる振る舞い結果</param>
        /// <param name="PlannedVirtualMachine">作られたPlannedVMのパス</param>
        /// <returns>戻り値</returns>
        internal uint ImportVirtualMachine(string ConfigFilePath, string SnapshotFolder, out HyperVJob job, out ManagementPath PlannedVirtualMachine)
        {
            // The management service object is disposed once the import call returns, and the
            // callee sets the job and the planned-VM path that ModifySystemSettings,
            // RealizeVirtualMachine and GetPlannedComputerSystem take.
            using (ManagementObject service = HyperVWMIV2.GetManagementService(this))
            {
                return HyperVWMIV2.ImportVirtualMachine(ScopeV2, service, ConfigFilePath, SnapshotFolder, out job, out PlannedVirtualMachine);
            }
        }

        /// <summary>
        /// Importされた予定のVMを作る
        /// </summary>
        /// <param name="PlannedVirtualMachine">Realizeを行うMV2VMのパス</param>
        /// <param name="job">Hyper-Vへの参照になる振る舞い結果</param>
        /// <remarks>
        /// Realizeしたらmodify_system_settingを投げて
        /// ローカルパス等に再設定する
        /// </remarks>
        internal uint RealizeVirtualMachine(ManagementPath PlannedVirtualMachine, out HyperVJob job)
        {
            // Realizes the planned VM at the given path through a fresh management service object,
            // which is disposed after the call.
            using (ManagementObject service = HyperVWMIV2.GetManagementService(this))
            {
                return HyperVWMIV2.RealizeVirtualMachine(ScopeV2, service, PlannedVirtualMachine, out job);
            }
        }

        /// <summary>
        /// Ws2012でRealizeVMから生成されたPlannedVMはファイルパスはデフォルトで参照されないので
        /// ModifySystemSettingsを呼んで、データパスを修正
        /// </summary>
        /// <param name="PlannedVirtualMachine">PlannedVMのメソッドパス</param>
        /// <param name="configurationRoot">写像すべきパス</param>
        /// <param name="job">Hyper-Vへの参照になる振る舞い結果</param>
        /// <returns>戻り値</returns>
        internal uint ModifySystemSettings(ManagementPath PlannedVirtualMachine, string configurationRoot, out HyperVJob job)
        {
            string newSystemSet;

            // The GUID is cut out of the planned VM's WMI path; new Guid throws FormatException if
            // that text is not a GUID.
            Guid planGuid = new Guid(GetGuidFromWMIPath(PlannedVirtualMachine.Path));
            Debug.Log("Get planned virtual machine' guid name : '{0}'", planGuid.ToString());
            using (ManagementObject systemSet = HyperVWMIV2.GetVirtualSystemSettingData(planGuid, ScopeV2))
            {
                // The configuration, snapshot and swap file roots are all pointed at the same
                // configurationRoot.
                systemSet[PROPERTY_CONFIGURATION_DATA_ROOT] = configurationRoot;
                systemSet[PROPERTY_SNAPSHOT_DATA_ROOT] = configurationRoot;
                systemSet[PROPERTY_SWAP_FILE_DATA_ROOT] = configurationRoot;
                // The changed settings are serialized to WMI DTD 2.0 text while the object is
                // still alive, because the modify call receives this text, not the object.
                newSystemSet = systemSet.GetText(TextFormat.WmiDtd20);
            }

            using (ManagementObject service = HyperVWMIV2.GetManagementService(this))
            {
                return HyperVWMIV2.ModifySystemSettings(ScopeV2, service, newSystemSet, out job);
            }
        }

        /// <summary>
        /// Ws2012のH-V2で、仮想マシンが何らかの理由でPlanned状態になったときに
        /// ComputerSystem同様の管理オブジェクトを取得する
        /// </summary>
        /// <param name="PlannedVirtualMachine">PlannedVM参照</param>
        /// <returns>PlannedVMのComputerSystemオブジェクト</returns>
        internal ManagementObject GetPlannedComputerSystem(ManagementPath PlannedVirtualMachine)
        {
            string planId = GetGuidFromWMIPath(PlannedVirtualMachine.Path);
            Info.Log("Get planned virtual machine by id. Planned VM id:{0} ", planId);

            // The returned object is not disposed here; the caller owns it.
            return HyperVWMIV2.GetPlannedComputerSystem(ScopeV2, planId);
        }

        /// <summary>
        /// ComputerSystemを廃棄
        /// </summary>
        /// <param name="cspath">Hyper-Vの参照</param>
        /// <param name="job">振る舞いオブジェクト</param>
        /// <returns>振る舞い結果</returns>
        internal uint DestroySystem(ManagementPath cspath, out HyperVJob job)
        {
            // Passes this scope object and the target path to HyperVWMIV2.DestroySystem, and the
            // return code and job come from that call.
            return HyperVWMIV2.DestroySystem(this, cspath, out job);
        }
    }
}
