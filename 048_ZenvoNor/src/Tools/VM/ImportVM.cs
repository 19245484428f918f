/*
 * Implements the "vm import" command. It checks five positional arguments and an optional -import
 * type, then asks the service proxy to import a virtual machine from an OVF, OVA or VHD/VHDX file
 * onto a named virtualization server and datastore. ParseParams must run first because it fills
 * the private fields that Invoke reads later. Invoke resolves the server, confirms the datastore
 * exists on it, builds a DirectoryContents listing the files to send, obtains or builds a
 * MachineProfile, checks that the server accepts the file format, and returns the job ID from the
 * import call. The file type comes from the -import value when one is given and otherwise from the
 * file extension, and OVF files larger than 4 MB are refused before they are read.
 */
using ZenvoNor.Model;													// Proxy変数利用の為
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// ImportVmクラス
    /// </summary>
	[Command( "vm import", Alias = "import vm" )]
	[CommandConstants(
        MinParamNumber = 5, 												//パラメータ数の最小値。
        MaxParamNumber = 7,													//パラメータ数の最大値。
        PollingInterval = 3000,												//状態取得の待機時間。初期値：3秒(3000ミリ秒)
        Options = new string[] { "-import" }								//-オプション名。文字列の配列
    )]
	[Command( "import vm", Help = "COMMANDImportVM", Description = "TargetImportVM" )]
    internal class ImportVM : CommandBase
    {
        /// <summary>
        /// ファイルタイプ
        /// </summary>
        protected string fileType = string.Empty;

        /// <summary>
        /// ファイルパス
        /// </summary>
        protected string filePath = string.Empty;

        /// <summary>
        /// 利用料金
        /// </summary>
        private int cost = -1;

        /// <summary>
        /// 仮想サーバ名
        /// </summary>
        private string vmName = string.Empty;

        /// <summary>
        /// VMS名前
        /// </summary>
        private string vmServerName = string.Empty;

        /// <summary>
        /// データストア名
        /// </summary>
        private string dataStoreName = string.Empty;

        /// <summary>
        /// カルチャー情報
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// インポートファイルの最大値　初期値はimport 4M
        /// </summary>
        private long checkFileSize = 4194304;

        /// <summary>
        /// パラメータのチェックを行う
        /// </summary>
        /// <param name="args">パラメータ配列</param>
        /// <returns>正常・・・true　異常・・・false</returns>
        protected override bool ParseParams( string[] args )
        {
            // パラメータ数のチェック
            if( CommandParams.Length != 5 )
            {
                // Exactly five positional values are accepted: file path, VM name, cost, VMS name
                // and datastore name, in that order. The -import value is read from
                // OptionParamTable below rather than from CommandParams.
                ParameterCheckErrorString = string.Format( culture, Resource.ParameterNumberError );
                return false;
            }

            #region 必須パラメータのチェック

            // 配置ファイルの検査
            if( string.IsNullOrEmpty( CommandParams[0] ) )
            {
                ParameterCheckErrorString = string.Format( culture, Resource.NotOmissible, "FilePath" );
                return false;
            }
            // GetFullPath resolves a relative path against the current working directory, so the
            // directory taken from it later is absolute. Whether the file exists is checked only
            // in Invoke, not here.
            filePath = Path.GetFullPath( CommandParams[0] );

            // 仮想マシン名の検査
            if( string.IsNullOrEmpty( CommandParams[1] ) )
            {
                ParameterCheckErrorString = string.Format( culture, Resource.NotOmissible, "VmName" );
                return false;
            }
            vmName = CommandParams[1];

            // 利用料金の検査
            if( !int.TryParse( CommandParams[2], out cost ) || cost < 0 || cost > 1000 )
            {
                // Cost must parse as an integer from 0 to 1000 inclusive, so "1000" passes while
                // "1001", "-1" and "abc" fail. The cost field may already hold the parsed or
                // zeroed value, but returning false stops the command.
                ParameterCheckErrorString = string.Format( CultureInfo.CurrentCulture, Resource.IllegalValueError, "Cost", CommandParams[2] );
                return false;
            }

            // 仮想サーバ名の検査
            if( string.IsNullOrEmpty( CommandParams[3] ) )
            {
                ParameterCheckErrorString = string.Format( culture, Resource.NotOmissible, "VmsName" );
                return false;
            }
            // Only the text is kept here; it is resolved to a server ID in Invoke, so an unknown
            // name is not rejected at this stage.
            vmServerName = CommandParams[3];

            if( string.IsNullOrEmpty( CommandParams[4] ) )
            {
                // The datastore name is compared against the server's partitions only in Invoke.
                ParameterCheckErrorString = string.Format( culture, Resource.NotOmissible, "DatastoreName" );
                return false;
            }
            dataStoreName = CommandParams[4];

            #endregion

            #region 任意パラメータのチェック

            if( OptionParamTable.ContainsKey( "-import" ) )
            {
                // -import must carry exactly one value. Its text is not checked here, so an
                // unknown type such as "iso" passes and is rejected later by GetFileType.
                if( OptionParamTable["-import"].Length == 1 )
                {
                    fileType = OptionParamTable["-import"][0];
                }
                else
                {
                    ParameterCheckErrorString = string.Format( culture, Resource.NotOmissible, "-import" );
                    return false;
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// コマンドの実行を行う 仮想化基盤にインポートする
        /// </summary>
        /// <returns>実行結果（ジョブID）</returns>
        protected override string Invoke()
        {
            // Only the name is set on the machine; all other settings travel in the profile and
            // directory built below.
            Model.Machine machine = new Model.Machine();
            machine.Name = vmName;
            int cnt = 0;
            Guid vmServerId = ZenvoNor.Tools.Util.Utility.GetVMServerIdByVmsName( vmServerName, out cnt );
            // If more than one server has the same name, the resolved ID would be ambiguous, so
            // the command stops.
            if( cnt > 1 )
            {
                throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "VmsName", vmServerName ) );
            }
            // Datastore部分のチェック
            bool dataExist = false;
            // A partition counts only if it has the DataStore flag and a non-null name, and the
            // name must match exactly, including case ("ds1" does not match "DS1"). If nothing
            // matches, the command throws before any file is opened.
            foreach( DiskPartition partition in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId( vmServerId ) )
            {
                // デフォルトパーティションのみ
                if( ( partition.Type & DiskType.DataStore ) > 0 && partition.Name != null )
                {
                    if( partition.Name == dataStoreName )
                    {
                        dataExist = true;
                        break;
                    }
                }
            }
            if( !dataExist )
            {
                throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.NotFound, "Datastore ", dataStoreName ) );
            }
            #region DirectoryContents取得処理

            FileExtensionType fType = FileExtensionType.Other;
            // This call also throws for a missing file or an unknown type. It fixes fType, which
            // the profile branches and CheckImportableType depend on.
            Model.DirectoryContents directory = ChangeFilePathToDirectoryContents( filePath, out fType );

            #endregion

            #region MachineProfile取得処理

            Model.MachineProfile mProfile = new Model.MachineProfile();
            // For OVF and VHD the service builds the profile from the file. For VHD only the path
            // is sent, because GetFileContents does not read its body.
            if( fType == FileExtensionType.Ovf || fType == FileExtensionType.Vhd )
            {
                List<FileContents> contents = new List<FileContents>();
                contents.Add( GetFileContents( filePath, fType ) );
                mProfile = Context.Instance.Proxy.ConvertToMachineProfileFromFile( contents.ToArray(), fType );
                // If the service returns null or a profile without ComputerSystemProfile, cost and
                // disk location are not applied and the result is passed on as returned.
                if( mProfile != null && mProfile.ComputerSystemProfile != null )
                {
                    //OVFから作成した場合、取得できないのでここで保存しておく
                    mProfile.ComputerSystemProfile.Cost = cost;
                    //OVFから作成した場合、ディスクの場所を取得できないので上書き
                    bool sysDataFlag = false;
                    // Every system disk entry is pointed at the chosen datastore, not only the
                    // first one.
                    foreach( StorageProfile storageProfile in mProfile.StorageProfiles )
                    {
                        if( storageProfile.Type == StorageType.SystemDisk )
                        {
                            storageProfile.Location = dataStoreName;
                            sysDataFlag = true;
                        }
                    }
                    //OVFにシステムディスクの記載が無い場合は、システムディスクを追加しておく
                    if( !sysDataFlag )
                    {
                        //追加処理の開始
                        MachineProfile tmpProfile = new MachineProfile();
                        // These lines grow the storage list by one. The existing items are copied
                        // into a temporary profile, a null slot is appended, the items are copied
                        // back, and the last slot is replaced with a new disk. For example, two
                        // data disks give a count of three, and index 2 becomes the system disk
                        // placed on the datastore.
                        tmpProfile.StorageProfiles.SetItems(mProfile.StorageProfiles);
                        tmpProfile.StorageProfiles.Add(null);
                        mProfile.StorageProfiles.SetItems(tmpProfile.StorageProfiles);
                        mProfile.StorageProfiles[mProfile.StorageProfiles.Count - 1] = new StorageProfile();
                        mProfile.StorageProfiles[mProfile.StorageProfiles.Count - 1].Type = StorageType.SystemDisk;
                        mProfile.StorageProfiles[mProfile.StorageProfiles.Count - 1].DiskType |= DiskType.SystemDisk;
                        mProfile.StorageProfiles[mProfile.StorageProfiles.Count - 1].Location = dataStoreName;

                    }
                }
            }
            else if( fType == FileExtensionType.Ova )
            {
                // OVA files are not sent for conversion. The profile is built locally and holds
                // only the cost and a single system disk on the datastore.
                mProfile.ComputerSystemProfile = new ComputerSystemProfile();
                mProfile.ComputerSystemProfile.Cost = cost;
                mProfile.StorageProfiles.SetItems(new StorageProfile[1]);
                mProfile.StorageProfiles[0] = new StorageProfile();
                mProfile.StorageProfiles[0].Type = StorageType.SystemDisk;
                mProfile.StorageProfiles[0].DiskType |= DiskType.SystemDisk;
                mProfile.StorageProfiles[0].Location = dataStoreName;
            }

            #endregion

            // importはVM系ならではの操作なので、ide以外に対しての操作はできないよう制御する。
            CheckImportableType( null, vmServerId, fType );

            // The import request carries the server ID, the file list, the type and the profile.
            // The returned job ID becomes the command result without waiting for the job to
            // finish.
            string jobId = Context.Instance.Proxy.ImportVirtualMachine( machine, vmServerId, directory, null, fType, mProfile, null );
            return jobId;
        }

        /// <summary>
        /// DirectoryContents、Ovfのファイルパスリストを取得する。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>DirectoryContents情報</returns>
        protected Model.DirectoryContents ChangeFilePathToDirectoryContents( string filePath, out FileExtensionType fType )
        {
            // 指定されたファイルが存在するか検査
            if( !File.Exists( filePath ) )
            {
                // 配置イメージファイルが存在しない場合は、クエリの解析を終了する
                throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.IllegalValueError, "-filePath", filePath ) );
            }

            // ディレクトリパスの取得
            string directoryPath = Path.GetDirectoryName( filePath );

            Model.DirectoryContents directory = new Model.DirectoryContents();
            List<string> filePathList = new List<string>();

            // A user-given -import value takes priority over the extension, so a file named x.img
            // can still be imported with "-import ova".
            if( string.IsNullOrEmpty( fileType ) )
            {
                // ユーザー指定が無い場合はファイル名から推測する
                fType = GetFileTypeByFileName( filePath );
            }
            else
            {
                // ユーザー指定があればそれに従う
                fType = GetFileType( fileType );
            }

            if( fType == FileExtensionType.Ovf )
            {
                // For OVF the list holds the descriptor followed by the disk files beside it;
                // every other type sends the single file.
                filePathList = GetRelativeFilePathList( filePath );
            }
            else
            {
                filePathList.Add( filePath );
            }

            // ベースディレクトリの絶対パスを取得する
            directory.BaseFullPath = directoryPath;
            // The entries are the paths built above, which are absolute because filePath came from
            // Path.GetFullPath. BaseFullPath holds their folder.
            directory.RelativeFilePathList = filePathList.ToArray();

            return directory;
        }

        /// <summary>
        /// ファイル名からファイルタイプを推測する
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        protected FileExtensionType GetFileTypeByFileName( string fileName )
        {
            // GetExtension keeps the leading dot, as in ".ovf". A file with no extension gives an
            // empty string, which GetFileType rejects.
            string type = Path.GetExtension( fileName );
            return GetFileType( type ); ;
        }

        /// <summary>
        /// ファイルタイプから相当するEnumの値を返す。
        /// </summary>
        /// <param name="filetype"></param>
        /// <returns></returns>
        protected FileExtensionType GetFileType( string filetype )
        {
            FileExtensionType fType = FileExtensionType.Other;
            // .で指定された場合に除去する
            filetype = filetype.TrimStart( '.' );
            switch( filetype.ToUpper() )
            {
                case "OVA":
                    fType = FileExtensionType.Ova;
                    break;
                case "OVF":
                    fType = FileExtensionType.Ovf;
                    break;
                case "VHD":
                // Both VHD and VHDX map to the same value. For example, "disk.VHDX" gives ".VHDX",
                // then "VHDX", then Vhd.
                case "VHDX":
                    fType = FileExtensionType.Vhd;
                    break;
                default:
                    // Any other text throws, so callers only ever receive Ova, Ovf or Vhd and
                    // never Other.
                    throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.IllegalValueError, "Type", filetype ) );
            }
            return fType;
        }

        /// <summary>
        /// 拡張子が .vmdk のファイルパスを相対パスで返す。
        /// かつ、フルパスファイルの、1番目に戻す（レスポンスのファイルリストの1番目が、DirectoryContentsのRelativeFilePathListの0で、
        /// SCVMCがコピー対象とするため）
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        protected List<string> GetRelativeFilePathList( string filePath )
        {
            List<string> files = new List<string>();
            string directoryPath = Path.GetDirectoryName( filePath );
            DirectoryInfo di = new DirectoryInfo( directoryPath );

            // The OVF path goes first. It is followed by each file in the same folder whose
            // extension is .vmdk in any case, searching the top level only and in directory
            // enumeration order. No filtering by what the OVF references is done, so every .vmdk
            // in that folder is included.
            files.Add( filePath );
            foreach( FileSystemInfo fs in di.GetFileSystemInfos() )
            {
                if( fs is FileInfo )
                {
                    string type = Path.GetExtension( fs.FullName );
                    if( type.ToUpper() == ".VMDK" )
                    {
                        files.Add( fs.FullName );
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// FileStreamクラスを利用して、ファイル名からファイル内容に取得する
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>取得結果</returns>
        private FileContents GetFileContents( string filePath, FileExtensionType type )
        {
            FileStream fs = null;
            StreamReader reader = null;
            try
            {
                FileContents fileContents = new FileContents();
                fileContents.FullPath = filePath;

                #region ファイルストリームの取得

                // ファイルストリーム取得
                fs = new FileStream( filePath, FileMode.Open, FileAccess.Read );
                // ファイルの最大値を超えてないかどうか。
                CheckImportFileSize( fs, type );

                #endregion

                #region ファイル(ストリーム)の読み込み

                // The size check has already passed at this point. For OVF the whole descriptor is
                // read as text with StreamReader's default encoding detection. For VHD only
                // FullPath is set and Contents is left as constructed.
                reader = new StreamReader( fs );
                string contents = null;
                if( type != FileExtensionType.Vhd )
                {
                    // ファイルの内容を取得
                    contents = reader.ReadToEnd();
                    fileContents.Contents = contents;
                }

                // The streams are closed here and again in finally. Closing a stream twice is
                // harmless, and finally also covers the paths that throw.
                if( reader != null ) reader.Close();
                //ファイルを閉じていない場合、遅らせて閉じる処理が呼ばれる。
                if( fs != null ) fs.Close();

                #endregion
                // The returned object always carries the absolute path; its contents are filled
                // only for non-VHD types.
                return fileContents;
            }
            catch( FaultException )
            {
                //最大値を超えている場合
                throw new FaultException<ArgumentException>( new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.InvalidImportFileSize, 4 ) ) );
            }
            catch
            {
                // The FaultException catch above rebuilds the size error with the same message.
                // Every other exception, such as an IO error from opening the file, is rethrown
                // unchanged.
                throw;
            }
            finally
            {
                // The streams are released whether reading succeeded or threw.
                if( reader != null ) reader.Close();
                //ファイルを閉じていない場合、遅らせて閉じる処理が呼ばれる。
                if( fs != null ) fs.Close();
            }
        }

        #region チェック処理

        /// <summary>
        /// 仮想サーバ(またはグループ)がインポート可能なファイルタイプかどうかを検査する
        /// </summary>
        /// <param name="group">グループ</param>
        /// <param name="vmsMachine">仮想サーバID</param>
        /// <param name="type">ファイルタイプ</param>
        protected void CheckImportableType( ServerGroup group, Guid vmsMachine, FileExtensionType type )
        {
            VirtualMachineFormat[] patterns;
            // The server ID takes priority over the group. If both are empty, the format list is
            // empty and the check below always throws.
            if( vmsMachine != Guid.Empty )
            {
                patterns = Context.Instance.Proxy.GetVirtualMachineFormatByMachineId( vmsMachine );
            }
            else if( group != null && group.Identifier != Guid.Empty )
            {
                patterns = Context.Instance.Proxy.GetVirtualMachineFormatByGroup( group, Guid.Empty );
            }
            else
            {
                patterns = new VirtualMachineFormat[0];
            }

            // The check passes when any format reported for the target has the same type as the
            // file.
            if( Array.Exists( patterns, v => v.Type == type ) )
            {
                return;
            }
            throw new ArgumentException( string.Format( culture, Resource.InvalidValueError, "Type", type ) );
        }

        /// <summary>
        /// 拡張子 OVFの場合はインポートファイルのサイズを4Mまでに制限する
        /// </summary>
        /// <param name="file">ファイルストリーム</param>
        /// <param name="type">ファイルタイプ</param>
        protected void CheckImportFileSize( FileStream file, FileExtensionType type )
        {
            // Only OVF is limited, and the limit is checkFileSize, 4194304 bytes (4 × 1024 ×
            // 1024). A file of exactly that size passes, while one more byte throws
            // FaultException<ArgumentException> with 4 as the message argument.
            if( type != FileExtensionType.Ovf )
                return;
            //容量OK
            if( file.Length <= checkFileSize ) { return; }
            //容量オーバー
            throw new FaultException<ArgumentException>( new System.ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.InvalidImportFileSize, 4 ) ) );
        }

        /// <summary>
        /// 拡張子 OVFの場合はインポートファイルのサイズを4Mまでに制限する
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="type">ファイルタイプ</param>
        protected void CheckImportFileSize( string filePath, FileExtensionType type )
        {
            // The check happens before opening, so non-OVF files are never opened by this
            // overload.
            if( type != FileExtensionType.Ovf )
                return;
            using( FileStream file = File.OpenRead( filePath ) )
            {
                // The using block disposes the stream both after a passing check and when the size
                // check throws.
                CheckImportFileSize( file, type );
            }
        }

        #endregion

    }
}
