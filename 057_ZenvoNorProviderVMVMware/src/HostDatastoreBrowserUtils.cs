/*
 * Searches vSphere datastores with a HostDatastoreBrowser. The Collect methods run a recursive
 * virtual-disk search and keep the merged results in one field. GetVmDiskFileSize then looks up
 * sizes from that field, so a Collect call must come first. SearchDatastore builds wider queries
 * across many file kinds and returns the unwaited server Task for the caller to wait on and read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
  public partial class HostDatastoreBrowserUtils
  {
    private HostDatastoreBrowser browser;

    /// <summary>
    /// 抽出された情報を格納します。
    /// </summary>
    private HostDatastoreBrowserSearchResults[] results;

    internal HostDatastoreBrowserSearchResults[] Results
    {
      get { return this.results; }
    }

    public HostDatastoreBrowserUtils(HostDatastoreBrowser browser)
    {
      this.browser = browser;
      results = null;
    }

    public HostDatastoreBrowserUtils(HostDatastoreBrowser browser, HostDatastoreBrowserSearchResults[] results)
    {
      this.browser = browser;
      this.results = results;
    }

    /// <summary>
    /// Clearing first means an empty or null input, or a failed single search, leaves null instead
    /// of stale results.
    /// </summary>
    internal void CollectVmdkFileInfo(Datastore[] datastores)
    {
      results = null;

      if (datastores == null
          || datastores.Length == 0)
      {
        return;
      }

      var resultList = new List<HostDatastoreBrowserSearchResults>();
      foreach (var ds in datastores)
      {
        // A datastore whose search fails is skipped. If all of them fail, results becomes an empty
        // array rather than null.
        var r = GetVmdkFileInfo(ds);
        if (r != null)
        {
          resultList.AddRange(r);
        }
      }
      results = resultList.ToArray();
    }

    internal void CollectVmdkFileInfo(Datastore datastore)
    {
      results = null;
      results = GetVmdkFileInfo(datastore);
    }

    internal void CollectVmdkFileInfo(string path)
    {
      results = null;
      results = GetVmdkFileInfo(path);
    }

    internal long GetVmDiskFileSize(string path)
    {
      VMwareLogger.Trace5.Log("Search File : " + path);
      var vmdkFileInfo = GetFileInfo<VmDiskFileInfo>();
      if (vmdkFileInfo == null)
      {
        // Returns -1 both when nothing has been collected and when the path is not among the
        // collected disks.
        return -1;
      }
      if (!vmdkFileInfo.ContainsKey(path))
      {
        return -1;
      }
      var vmdkFile = vmdkFileInfo[path];
      VMwareLogger.Trace5.Log("Found File : " + vmdkFile.fileSize);
      return vmdkFile.fileSize;

    }

    /// <summary>
    /// The collected files of type T keyed by their full datastore path ("[ds] folder/file"), as
    /// the callers name them; null when nothing was collected.
    /// </summary>
    private Dictionary<string, T> GetFileInfo<T>() where T : FileInfo
    {
      if (results == null)
      {
        return null;
      }
      var files = new Dictionary<string, T>();
      foreach (var r in results)
      {
        if (r == null || r.file == null)
        {
          continue;
        }
        string folder = r.folderPath ?? string.Empty;
        foreach (var f in r.file.OfType<T>())
        {
          // Folder "[ds1]" with file "a.vmdk" gives "[ds1] a.vmdk"; "[ds1] vm1/" and "[ds1] vm1"
          // both give "[ds1] vm1/a.vmdk".
          string path = folder.EndsWith("]") ? folder + " " + f.path
                      : folder.EndsWith("/") ? folder + f.path
                      : folder + "/" + f.path;
          // A later result with the same path overwrites the earlier one.
          files[path] = f;
        }
      }
      return files;
    }

    private HostDatastoreBrowserSearchResults[] GetVmdkFileInfo(Datastore datastore)
    {
      if (datastore == null
          || datastore.DatastoreInfo == null)
      {
        return null;
      }
      if (string.IsNullOrEmpty(datastore.DatastoreInfo.name))
      {
        return null;
      }
      // Searching from the root "[name]" with the recursive search covers every folder of the
      // datastore.
      var path = "[" + datastore.DatastoreInfo.name + "]";

      return GetVmdkFileInfo(path);
    }

    private HostDatastoreBrowserSearchResults[] GetVmdkFileInfo(string path)
    {

      var spec = new HostDatastoreBrowserSearchSpec();

      //仕様の作成
      var fileQueryList = new List<FileQuery>();
      // The disk query asks for capacity, controller type and disk type, but not extents or
      // hardware version.
      fileQueryList.Add(
          CreateVmDiskFileQuery(
              CreateVmDiskFileQueryFlags(true, true, false, true, false),
              null)
        );
      spec.details = CreateFileQureyFlags(false, true, true, true);
      //配列にして指示するようにしてたので
      spec.query = fileQueryList.ToArray();

      try
      {
        VMwareLogger.Trace5.Log("Search Folder : " + path);
        // The search is recursive. An unsuccessful task and any exception both end in null, and
        // the exception message is only traced.
        var searchTask = browser.SearchDatastoreSubFolders(path, spec);
        searchTask.WaitForComplete(60);
        if (!searchTask.IsSuccess)
        {
          return null;
        }
        var results = searchTask.GetDataObjectResults<HostDatastoreBrowserSearchResults[]>();
        return results;
      }
      catch (System.Exception ex)
      {
        VMwareLogger.Trace5.Log(ex.Message);
      }
      return null;
    }

    internal FileQueryFlags CreateFileQureyFlags(bool owner, bool size, bool type, bool modification)
    {
      // The owner flag is always marked as specified, so false is sent explicitly. The other flags
      // carry no specified marker.
      var flags = new FileQueryFlags
      {
        fileOwner = owner,
        fileOwnerSpecified = true,
        fileSize = size,
        fileType = type,
        modification = modification
      };
      return flags;
    }

    internal VmDiskFileQueryFlags CreateVmDiskFileQueryFlags(bool capacityKb, bool controllerType, bool diskExtents, bool diskType, bool hardwareVersion)
    {
      // Controller type and extents are marked as specified only when true, so a false value is
      // left out of the request rather than sent.
      var vmddi = new VmDiskFileQueryFlags()
      {
        capacityKb = capacityKb,
        controllerType = controllerType,
        controllerTypeSpecified = controllerType,
        diskExtents = diskExtents,
        diskExtentsSpecified = diskExtents,
        diskType = diskType,
        hardwareVersion = hardwareVersion
      };
      return vmddi;
    }

    internal Task SearchDatastore(string path)
    {
      var fileQuerys = new List<FileQuery>();

      // 追加する分の「VmDiskFileQuery」
      fileQuerys.Add(CreateVmDiskFileQuery(CreateVmDiskFileQueryFlags(true, true, false, true, false), null));

      // 追加する分の「TemplateConfigFileQuery」
      fileQuerys.Add(CreateTemplateConfigFileQuery(CreateVmConfigFileQueryFlags(true), null));

      // 追加する分の「VmConfigFileQuery」
      fileQuerys.Add(CreateVmConfigFileQuery(CreateVmConfigFileQueryFlags(true), null));

      // 追加する分の「FloppyImageFileQuery」
      fileQuerys.Add(CreateFileQuery<FloppyImageFileQuery>());

      // 追加する分「FolderFileQuery」
      fileQuerys.Add(CreateFileQuery<FolderFileQuery>());

      // 追加する分「IsoImageFileQuery」
      fileQuerys.Add(CreateFileQuery<IsoImageFileQuery>());

      // 追加する分「VmLogFileQuery」
      fileQuerys.Add(CreateFileQuery<VmLogFileQuery>());

      // 追加する分「VmNvramFileQuery」
      fileQuerys.Add(CreateFileQuery<VmNvramFileQuery>());

      // 追加する分「VmSnapshotFileQuery」
      fileQuerys.Add(CreateFileQuery<VmSnapshotFileQuery>());

      // The final base FileQuery adds no file-type restriction beyond the typed queries above.
      fileQuerys.Add(CreateFileQuery<FileQuery>());

      // The search is not recursive. The returned Task has not been waited on.
      return SearchDatastore(path, fileQuerys.ToArray());
    }

    internal Task SearchDatastore(string path, FileQuery[] fileQuerys)
    {
      return SearchDatastore(path, fileQuerys, false);
    }

    internal Task SearchDatastore(string path, FileQuery[] fileQuerys, bool recursive)
    {
      var spec = new HostDatastoreBrowserSearchSpec();
      spec.details = CreateFileQureyFlags(false, true, true, true);
      spec.query = fileQuerys;
      VMwareLogger.Trace5.Log("Search Folder : " + path);
      // True searches all subfolders of the path. False searches only the path itself.
      if (recursive)
      {
        return browser.SearchDatastoreSubFolders(path, spec);
      }
      else
      {
        return browser.SearchDatastore(path, spec);
      }
    }

    #region"CreateFlags"

    /// <summary>
    /// 仮想マシン設定ファイル情報フラグのデータオブジェクトを生成します。
    /// </summary>
    /// <param name="configVersion">仮想マシン設定ファイルのバージョン番号</param>
    /// <returns>仮想マシン設定ファイル情報フラグのデータオブジェクト</returns>
    internal VmConfigFileQueryFlags CreateVmConfigFileQueryFlags(bool configVersion)
    {
      var vmddi = new VmConfigFileQueryFlags()
      {
        configVersion = configVersion
      };
      return vmddi;
    }

    #endregion "CreateFlags"

    #region"CreateFileQuery"

    /// <summary>
    /// 仮想ディスク情報クエリのデータオブジェクトを生成します。
    /// </summary>
    /// <param name="flags">仮想ディスク情報フラグのデータオブジェクト</param>
    /// <param name="filter">仮想ディスク情報クエリの検索条件フィルター</param>
    /// <returns>仮想ディスク情報クエリのデータオブジェクト</returns>
    internal FileQuery CreateVmDiskFileQuery(VmDiskFileQueryFlags flags, VmDiskFileQueryFilter filter = null)
    {
      var query = CreateFileQuery<VmDiskFileQuery>();
      query.details = flags;
      query.filter = filter;
      return query;
    }

    /// <summary>
    /// テンプレート用仮想マシン設定ファイル情報クエリのデータオブジェクトを生成します。
    /// </summary>
    /// <param name="flags">仮想マシン設定ファイル情報フラグのデータオブジェクト</param>
    /// <param name="filter">仮想マシン設定ファイル情報クエリの検索条件フィルター</param>
    /// <returns>テンプレート用仮想マシン設定ファイル情報クエリのデータオブジェクト</returns>
    internal FileQuery CreateTemplateConfigFileQuery(VmConfigFileQueryFlags flags, VmConfigFileQueryFilter filter = null)
    {
      var query = CreateFileQuery<TemplateConfigFileQuery>();
      query.details = flags;
      query.filter = filter;
      return query;
    }

    /// <summary>
    /// 仮想マシン設定ファイル情報クエリのデータオブジェクトを生成します。
    /// </summary>
    /// <param name="flags">仮想マシン設定ファイル情報フラグのデータオブジェクト</param>
    /// <param name="filter">仮想マシン設定ファイル情報クエリの検索条件フィルター</param>
    /// <returns>仮想マシン設定ファイル情報クエリのデータオブジェクト</returns>
    internal FileQuery CreateVmConfigFileQuery(VmConfigFileQueryFlags flags, VmConfigFileQueryFilter filter = null)
    {
      var query = CreateFileQuery<VmConfigFileQuery>();
      query.details = flags;
      query.filter = filter;
      return query;
    }

    /// <summary>
    /// ファイル情報クエリのデータオブジェクトを生成します。
    /// </summary>
    /// <typeparam name="T">ファイル情報クエリのデータオブジェクトの型</typeparam>
    /// <returns>ファイル情報クエリのデータオブジェクト</returns>
    internal T CreateFileQuery<T>() where T : FileQuery, new()
    {
      var query = new T();
      return query;
    }

    #endregion "CreateFileQuery"
  }
}
