/*
 * Creates a disk volume (LUN) on a disk array through the array's command-line tool and records it
 * in the configuration database. The constructor fixes the volume mode from the requested disk
 * type, and Worker does the rest in order inside one transaction: it checks the request, reads the
 * array, lists the pools, picks or accepts a LUN number and issues the create or bind command. It
 * then polls until the LUN shows up, refreshes the pool's usage, writes the DiskVolume row and its
 * tags, and commits. After the commit it releases the number reservation and, for a named
 * RAID-group volume, runs ModifyDiskVolume to set the name. Tool errors are turned into
 * connection-state updates and an OperationException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Clarix
{
  //############################################
  // BindDiskVolume
  //############################################

  public class BindDiskVolume : ClarixProviderBase, IBindDiskVolume, IOperation
  {

    //############################################
    // Fields
    //############################################

    private int poolId;
    /// <summary>
    /// LUN number that Worker chose or accepted; every later step (create, polling, the database
    /// lookup and the rename) uses this one value.
    /// </summary>
    private int lunNumber;
    /// <summary>
    /// Requested volume parameters: target array, pool, size, number, name and extended parameters.
    /// </summary>
    private ZenvoNor.Model.StorageProfile storageProfile;
    public ZenvoNor.Model.StorageProfile StorageProfile
    {
      get { return storageProfile; }
    }
    /// <summary>
    /// Set to the ElementId of the DiskVolume row that was created or updated, and only after every
    /// database write has been queued.
    /// </summary>
    public System.Guid CreatedId { get; set; }

    // Thin情報(　true：Thin、false：Non-Thin)
    private bool? isThin = null;

    //############################################
    // Constructor
    //############################################

    public BindDiskVolume(ZenvoNor.Model.Manager manager, ZenvoNor.Model.StorageProfile storageProfile)
      : base(manager, false)
    {
      // The mode is derived here but Worker can still switch it to thin when the request names a
      // thin storage pool.
      this.storageProfile = storageProfile;

      // ディスクタイプ判定
      if (((int)this.storageProfile.DiskType & (int)Model.DiskTypeStatus.Thin) == (int)Model.DiskTypeStatus.Thin)
      {
        // The Thin bit is checked first, so a DiskType with both bits set is treated as thin.
        isThin = true;
      }
      else if (((int)this.storageProfile.DiskType & (int)Model.DiskTypeStatus.NonThin) == (int)Model.DiskTypeStatus.NonThin)
      {
        // NonThin still leaves isThin non-null, so it goes through the storage-pool path with
        // "-type NonThin"; only a DiskType with neither bit leaves null, which selects a
        // RAID-group bind.
        isThin = false;
      }
    }

    //############################################
    // Worker
    //############################################

    protected override void Worker()
    {
      // Every exception, including the OperationExceptions raised below, leaves this method
      // through ParseException(Name, e).
      try
      {
        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceBindDiskVolume, Resources.Start));
        try
        {
          List<StorageProfile> luns = new List<StorageProfile>();
          ZenvoNor.Model.DiskVolume diskVolume = new Model.DiskVolume();
          // Commit is called only at the end of this block, after the array commands and all
          // database reads and writes have succeeded.
          using (ZenvoNor.ConfigurationManagement.Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
          {
            var diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
            var diskVolumeDao = transaction.GetDao<ConfigurationManagement.Dao.DiskVolume>();
            var diskPartitionDao = transaction.GetDao<ConfigurationManagement.Dao.DiskPartition>();

            // パラメータバリデーションチェック
            ValidateParamter();

            // ディスクアレイ情報取得
            var dArray = diskArrayDao.Read(storageProfile.TargetGuid);
            if (dArray == null)
            {
              ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, Resources.ErrorNotExistDiskArray);
              throw new OperationException(Resources.ErrorNotExistDiskArray);
            }

            // イメージ情報からThin情報取得
            if (storageProfile.ExtendedParameters.ContainsKey("StoragePoolTag"))
            {
              // With a StoragePoolTag present, the pool GUID is read from the
              // StoragePoolIdentifier entry; a ThinPool forces thin mode, but nothing here ever
              // sets isThin back to false or null.
              var dPool = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>().Read(new Guid(storageProfile.ExtendedParameters["StoragePoolIdentifier"]));
              if (dPool != null && dPool.Type == StoragePoolType.ThinPool)
              {
                isThin = true;
              }
            }

            string res = null;
            string navicliOptions = null;
            string proc = null;
            string ntvcliOptions = null;
            // CLARiX接続状態チェック
            if (IsNaviseccli(dArray))
            {
              // Both option strings carry the same user and scope. The first holds the decoded
              // password and the second holds the password as stored, and ExecuteCmd receives both
              // for each command.
              proc = "naviseccli.exe";
              navicliOptions = "-User " + dArray.UserId + " -Password " + ZenvoNor.Encoding.Decode(dArray.Password) + " -Scope " + dArray.Scope;
              ntvcliOptions = "-User " + dArray.UserId + " -Password " + dArray.Password + " -Scope " + dArray.Scope;
            }
            else
            {
              // This tool gets no credential options, so both option strings are empty and
              // commands start directly with " -h <address>".
              proc = "navicli.exe";
              navicliOptions = "";
              ntvcliOptions = "";
            }

            List<StorageProfile> pools = null;
            // Any non-null mode (Thin or NonThin) lists storage pools, while null lists RAID
            // groups; both parsers return StorageProfile entries that are searched the same way.
            if (isThin != null)
            { // Thin
              res = ExecuteCmd(proc, navicliOptions + " -h " + dArray.IpAddress + " storagepool -list", ntvcliOptions + " -h " + dArray.IpAddress + " storagepool -list");
              pools = GetStoragePoolData(res);
            }
            else
            { // Non-Thin
              res = ExecuteCmd(proc, navicliOptions + " -h " + dArray.IpAddress + " getall -rg", ntvcliOptions + " -h " + dArray.IpAddress + " getall -rg");
              pools = GetRGData(res);
            }

            // ディスクアレイの状態をCONNECTに設定する。
            ManagerStateUpdate(Manager, ConnectionStatus.Connect);

            // ストレージプール情報取得
            ZenvoNor.Model.StorageProfile storagePool = GetStoragePoolByPoolId(storageProfile, pools);
            // The requested PoolId was not found in the live listing from the array, so nothing is
            // created.
            if (storagePool == null)
            {
              ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, Resources.ErrorStoragePoolNotExist);
              throw new OperationException(Resources.ErrorStoragePoolNotExist);
            }

            if (isThin == null)
            {
              // This check and the renames below run only for RAID groups. An Unbound group has no
              // RAID type to pass to the bind command.
              if (storagePool.ExtendedParameters["RAIDTYPE"].Equals("Unbound"))
              { // RAID 未設定の場合　エラー
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorRaidTypeNotSetting, storageProfile.PoolId));
                throw new OperationException(string.Format(Resources.ErrorRaidTypeNotSetting, storageProfile.PoolId));
              }

              // RAIDTYPE is passed straight into the bind command, so the listed names hot_spare
              // and disk are shortened to hs and id; this changes only the parsed entry, not the
              // array.
              if (storagePool.ExtendedParameters["RAIDTYPE"].Equals("hot_spare"))
              {
                storagePool.ExtendedParameters["RAIDTYPE"] = "hs";
              }
              if (storagePool.ExtendedParameters["RAIDTYPE"].Equals("disk"))
              {
                storagePool.ExtendedParameters["RAIDTYPE"] = "id";
              }
            }

            // LUN割当
            if (storageProfile.Number == -1)
            {
              // LUN取得
              res = ExecuteCmd(proc, navicliOptions + " -h " + dArray.IpAddress + " getall -lun", ntvcliOptions + " -h " + dArray.IpAddress + " getall -lun");
              // Number -1 requests an automatic choice, which has to see every LUN already on the
              // array, both ordinary and thin.
              luns = GetLUNData(res);

              List<StorageProfile> thinLuns = null;
              // A failed thin-LUN listing is logged with the array name and rethrown, so no number
              // is picked from an incomplete list.
              try
              {
                // ThinLUN
                thinLuns = GetThinLUNList(dArray, proc, navicliOptions, ntvcliOptions, null);
              }
              catch
              {
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("ThinLUN collect failed [{0}].", dArray.Name));
                throw;
              }
              if (thinLuns != null)
              {
                luns.AddRange(thinLuns);
              }

              // Numbers are deduplicated because the same LUN number can appear in both listings.
              List<int> lunNumbers = new List<int>();
              foreach (StorageProfile volume in luns)
              {
                if (!lunNumbers.Contains(volume.Number))
                {
                  lunNumbers.Add(volume.Number);
                }
              }
              // The used-number list goes through GetReservedVolumeNumbers with the target array
              // GUID, and AutoSelectNumber picks from the list that comes back.
              lunNumbers = ReserveStoragePool.GetReservedVolumeNumbers(storageProfile.TargetGuid, lunNumbers);
              lunNumber = AutoSelectNumber(ref lunNumbers);

              // The chosen number is reserved under this profile and released by
              // ReserveStoragePool.Release after the commit.
              ReserveStoragePool.SetReservedVolumeNumber(storageProfile, lunNumber);

            }
            else
            {
              // An explicit number is used as given, with no reservation and no check against
              // existing LUNs.
              lunNumber = storageProfile.Number;
            }

            // LUN作成(GB)
            int lunSize = storageProfile.Size / 1024;
            // lunSize is Size divided by 1024 in integer division, so 10240 gives 10 and 1500
            // gives 1 (GB, per the -sq gb option below).
            if (isThin != null)
            {
              // Example: thin mode, pool 3, LUN 25 and Size 10240 give " lun -create -type Thin
              // -capacity 10 -sq gb -poolId 3 -l 25".
              string cmdparam = " lun -create -type " + (isThin.Value ? "Thin" : "NonThin") + " -capacity " + lunSize + " -sq gb -poolId " + storagePool.PoolId + " -l " + lunNumber;
              if (storageProfile.Name != null)
              {
                // Double quotes are removed from the name so it stays within the single quoted
                // argument; "-o" is then added as the last option.
                cmdparam += " -name \"" + storageProfile.Name.Replace("\"", "") + "\"";
              }
              cmdparam += " -o";

              res = ExecuteCmd(proc, navicliOptions + " -h " + dArray.IpAddress + cmdparam, ntvcliOptions + " -h " + dArray.IpAddress + cmdparam);
            }
            else
            {
              // RAID-group path: " bind <RAIDTYPE> <lunNumber> -rg <PoolId> -cap <lunSize>", sent
              // with no name; naming happens after the commit through ModifyDiskVolume.
              res = ExecuteCmd(proc, navicliOptions + " -h " + dArray.IpAddress + " bind " + storagePool.ExtendedParameters["RAIDTYPE"] + " " + lunNumber + " -rg " + storagePool.PoolId + " -cap " + lunSize, ntvcliOptions + " -h " + dArray.IpAddress + " bind " + storagePool.ExtendedParameters["RAIDTYPE"] + " " + lunNumber + " -rg " + storagePool.PoolId + " -cap " + lunSize);
            }

            // LUN情報を確認
            ZenvoNor.Model.StorageProfile lun = null;
            // The registry value counts retries, so a value of 3 gives 4 lookups. BindWaitTime is
            // slept after every miss, including the last one.
            int cnt = GetBindCntFromRegistry() + 1; //初回1回＋リトライ回数分
            for (int i = 0; i < cnt; i++)
            {
              if (isThin != null)
              {
                // Thin mode lists only thin LUNs, because the new LUN was created in a pool;
                // RAID-group mode reparses the full LUN listing.
                luns = GetThinLUNList(dArray, proc, navicliOptions, ntvcliOptions, null);
              }
              else
              {
                // LUN取得
                res = ExecuteCmd(proc, navicliOptions + " -h " + dArray.IpAddress + " getall -lun", ntvcliOptions + " -h " + dArray.IpAddress + " getall -lun");
                luns = GetLUNData(res);
              }

              // The LUN counts as created once an entry with the chosen number appears in the
              // listing.
              lun = GetDiskVolumeByNumber(lunNumber, luns);
              if (lun != null)
              {
                break;
              }
              ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceBoundDiskVolumeNotFound, lunNumber));
              Thread.Sleep(ZenvoNor.Provider.Properties.Settings.Default.BindWaitTime);
            }

            // The LUN never appeared in any attempt, so the operation fails before anything is
            // written to the database.
            if (lun == null)
            {
              ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, Resources.ErrorDiskVolumeCreateIsRetryOver));
              throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, Resources.ErrorDiskVolumeCreateIsRetryOver));
            }

            // LUN作成後の空き容量反映処理

            // ストレージプール検索
            Model.StoragePool pool = null;
            // Failures while refreshing pool usage are only logged as WARN and volume registration
            // goes on; pool keeps whatever value it had when the failure happened.
            try
            {
              ConfigurationManagement.Dao.StoragePool poolDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();
              // The first database pool for this array and PoolId whose type fits the mode is
              // taken: a ThinPool in thin or NonThin mode, any other type in RAID-group mode.
              foreach (Model.StoragePool data in poolDao.AppendTagToModelList(poolDao.Enumerate(dArray, storageProfile.PoolId)))
              {
                if (data.Type == StoragePoolType.ThinPool && isThin == null)
                {
                  continue;
                }
                if (data.Type != StoragePoolType.ThinPool && isThin != null)
                {
                  continue;
                }

                pool = data;
                break;
              }
              // Without a database pool, the volume gets no StoragePoolId and no tags below.
              if (pool == null)
              {
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, string.Format("StoragePool is not exist in CMDB [{0}][{1}].", dArray.Name, storageProfile.PoolId));
              }
              else
              {
                // プール情報を取得
                pools = null;
                if (isThin != null)
                {
                  res = ExecuteCmd(proc, navicliOptions + " -h " + dArray.IpAddress + " storagepool -list", ntvcliOptions + " -h " + dArray.IpAddress + " storagepool -list");
                  pools = GetStoragePoolData(res);
                }
                else
                {
                  res = ExecuteCmd(proc, navicliOptions + " -h " + dArray.IpAddress + " getall -rg", ntvcliOptions + " -h " + dArray.IpAddress + " getall -rg");
                  pools = GetRGData(res);
                }

                ZenvoNor.Model.StorageProfile sPool = null;
                // The pools are listed again because creating the LUN changed the pool's usage;
                // the entry is matched by PoolId string equality.
                foreach (StorageProfile data in pools)
                {
                  if (data.PoolId == storageProfile.PoolId)
                  {
                    sPool = data;
                    break;
                  }
                }
                if (sPool == null)
                {
                  ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, string.Format("StoragePool is not exist in CLARiX [{0}][{1}-{2}].", dArray.Name, storageProfile.PoolId, pool.Type));
                }
                else
                {
                  ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format("Update StoragePool [{0}][{1}-{4}] usage[{2} -> {3}].", dArray.Name, storageProfile.PoolId, pool.Usage, sPool.Usage, pool.Type));
                  // Copies the usage just read from the array into the database pool record.
                  UpdateStoragePool(poolDao, pool, sPool, dArray.Identifier);
                }
              }
            }
            catch (Exception e)
            {
              ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, string.Format("StoragePool read failed [{0}].", dArray.Name), e);
            }

            // 共有確認
            bool isShared = true;
            // An explicit flag, already checked to be "true" or "false" in any case, wins;
            // anything other than "false" leaves the volume shared.
            if (storageProfile.ExtendedParameters.ContainsKey(StorageUtility.DISK_VOLUME_SHARED_FLAG))
            {
              if (storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals("false"))
              {
                isShared = false;
              }
            }
            else
            {
              try
              {
                // With no explicit flag, the registry default applies. A value of 0 makes the
                // volume unshared, and a missing key, a missing value (default 1) or an unreadable
                // value leaves it shared.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\CALTETIX\\PVM\\Provider\\Storage\\Clarix"))
                {
                  if (key != null)
                  {
                    try
                    {
                      int val = Convert.ToInt32(key.GetValue(StorageUtility.KEY_DEFAULT_DISKVOLUME_SHARED_FLAG, 1));
                      if(val == 0)
                      {
                        isShared = false;
                      }
                    }
                    catch
                    {
                    }
                  }
                }
              }
              catch
              {
              }
              ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format("isShared={0}.", isShared));
            }

            // A database volume that already has this number on this array is updated in place;
            // otherwise a new row is created along with one empty partition.
            List<DiskVolume> diskVolumes = new List<DiskVolume>(diskVolumeDao.Enumerate(dArray));
            diskVolume = GetDiskVolumeByNumber(lunNumber, diskVolumes);
            if (diskVolume == null)
            {
              diskVolume = new ZenvoNor.Model.DiskVolume();
              // Name, number, size and unique id come from the LUN as the array reports it, not
              // from the request.
              diskVolume.Name = lun.Name;
              diskVolume.Number = lun.Number;
              diskVolume.DiskArrayId = dArray.Identifier;
              diskVolume.ManagedStatus = ZenvoNor.ManagedStatus.Normal;
              diskVolume.ManagedSubStatus = ZenvoNor.ManagedSubStatus.Ready;
              // CLARIXの場合はDynamicDisk
              diskVolume.Type = ZenvoNor.DiskVolumeType.Dynamic;

              diskVolume.Size = lun.Size;
              diskVolume.UniqueId = lun.UniqueId;

              diskVolume.SharedFlag = isShared;

              if (pool != null)
              {
                diskVolume.StoragePoolId = pool.Identifier;
              }

              diskVolumeDao.Create(diskVolume);

              // パーティションを作成
              Model.DiskPartition p = new ZenvoNor.Model.DiskPartition();
              p.DiskVolumeId = diskVolume.ElementId;
              // The partition is linked through the volume's ElementId, which is read after
              // Create.
              diskPartitionDao.Create(p);
            }
            else
            {
              diskVolume.Name = lun.Name;
              diskVolume.ManagedStatus = ZenvoNor.ManagedStatus.Normal;
              diskVolume.ManagedSubStatus = ZenvoNor.ManagedSubStatus.Ready;
              // CLARIXの場合はDynamicDisk
              diskVolume.Type = ZenvoNor.DiskVolumeType.Dynamic;
              diskVolume.Size = lun.Size;
              diskVolume.UniqueId = lun.UniqueId;

              diskVolume.SharedFlag = isShared;

              if (pool != null)
              {
                diskVolume.StoragePoolId = pool.Identifier;
              }

              // The update path keeps the existing Number and DiskArrayId and creates no
              // partition.
              diskVolumeDao.Update(diskVolume);
            }

            CreatedId = diskVolume.ElementId;

            // タグをCMDBに追加する。ストレージプールにタグを設定した場合はストレージプールにタグが設定されていると思われるが、
            // 設定されていない場合が考えられるので改めてStoragePoolの情報を取得してタグを設定する。
            ZenvoNor.ConfigurationManagement.Dao.Tag tagDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Tag>();
            // Existing tags are always deleted first, so the volume ends up with exactly the
            // pool's tag keywords, or with none when there is no pool or its Tag is empty.
            tagDao.Delete(diskVolume.Identifier);

            if (pool != null)
            {
              if (!string.IsNullOrEmpty(pool.Tag))
              {
                foreach (ZenvoNor.Model.Tag tag in ZenvoNor.Model.Tag.CreateFromKeywords(pool.Tag, diskVolume.Identifier, ElementType.DiskVolume))
                {
                  tagDao.Create(tag);
                }
              }
            }
            ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceDiskVolumeBound, diskVolume.Name, diskVolume.Number));
            // All database changes from this operation are committed together here.
            transaction.Commit();
          }
          // Runs after the transaction is disposed, and frees the number that was reserved during
          // automatic selection.
          ZenvoNor.ReserveStoragePool.Release(storageProfile);

          // LUNの名前を付ける必要がある際
          if (storageProfile.Name != null && isThin == null)
          {
            // Only RAID-group volumes reach this rename, because thin and NonThin LUNs got their
            // name in the create command.
            Model.StorageProfile arguments = new Model.StorageProfile();
            arguments.TargetGuid = storageProfile.TargetGuid;
            arguments.Number = lunNumber;
            arguments.Name = storageProfile.Name;

            ModifyDiskVolume diskVolumeModifier = new ModifyDiskVolume(Manager, arguments, true);
            // ModifyDiskVolume reports failure through its Exception property instead of throwing,
            // so that property is checked afterward.
            diskVolumeModifier.Invoke();

            if (diskVolumeModifier.Exception != null)
            {
              ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, string.Format(Resources.ErrorModifyDiskVolume, diskVolume.Name)));
              throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, string.Format(Resources.ErrorModifyDiskVolume, diskVolume.Name)));
            }
          }
          else if (storageProfile.Name == null)
          {
            // Progress and the bound notification are sent only for unnamed volumes; a named
            // volume in either mode gets neither here.
            this.ProgressPercentage = 99;
            NotifyMessage(EventHistoryLevel.Data, Resources.TraceDiskVolumeBound, diskVolume.Name, diskVolume.Number);
          }
        }
        catch (CliErrorException e)
        {
          string Mes;
          // ErrId 0 marks the array as not reachable and uses the exception message as is. Any
          // other id marks it not reachable only when its output shows the agent is not running,
          // and the message is built from the id.
          if (e.ErrId == 0)
          {
            ManagerStateUpdate(Manager, ConnectionStatus.NotReachable);
            Mes = e.Message;
          }
          else
          {
            if (e.Output != null)
            {
              bool NotRunning = CheckAgentNotRunnning(e.Output);
              if (NotRunning)
              {
                ManagerStateUpdate(Manager, ConnectionStatus.NotReachable);
              }
            }
            Mes = String.Format(Resources.ErrorID, e.ErrId);
          }
          ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, Mes));
          throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, Mes));
        }
        // デバッグログ
        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceBindDiskVolume, Resources.End));
      }
      catch (Exception e)
      {
        // ParseException turns whatever was thrown into the exception the caller sees.
        throw ParseException(Name, e);
      }
    }

    /// <summary>
    /// パラメータバリデーションチェック
    /// </summary>
    private void ValidateParamter()
    {
      // Size must be positive. The value is in the unit that Worker divides by 1024 to get GB.
      if (0 >= storageProfile.Size)
      {
        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorOutOfRangeParameter, "Capacity"));
        throw new OperationException(string.Format(Resources.ErrorOutOfRangeParameter, "Capacity"));
      }

      if (storageProfile.PoolId == null)
      {
        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, "PoolId"));
        throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "PoolId"));
      }
      // PoolId must parse as an integer, and the parsed value is kept in poolId; Worker still
      // passes PoolId to the array as the original string.
      if (!int.TryParse(storageProfile.PoolId, out poolId))
      {
        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, "PoolId"));
        throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "PoolId"));
      }
      if (storageProfile.ExtendedParameters.ContainsKey(StorageUtility.DISK_VOLUME_SHARED_FLAG))
      {
        // The shared flag, when given, must be "true" or "false" in any case; Worker relies on
        // this and checks only for "false".
        if (!storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals("true") &&
          !storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals("false"))
        {
          ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, StorageUtility.DISK_VOLUME_SHARED_FLAG));
          throw new OperationException(string.Format(Resources.ErrorIllegalParameter, StorageUtility.DISK_VOLUME_SHARED_FLAG));
        }
      }
    }
  }
}
