/*
 * Clears the startup-wait flag on every OS service setting recorded for a machine in the
 * configuration database, or deletes those settings instead when the delete flag is set. Invoke
 * reads the machine and the delete flag from the part parameters and enumerates the settings
 * inside one transaction. It registers each setting as a lock target, locks, applies the change,
 * commits and then unlocks. A null machine, or a machine with no settings, ends the part without
 * locking or writing.
 */
namespace ZenvoNor.ActionSequence.Parts
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Resource = ZenvoNor.ActionSequence.Resource;
  using Machine = ZenvoNor.Model.Machine;
  using OsServiceSetting = ZenvoNor.Model.OsServiceSetting;
  using Dao = ZenvoNor.ConfigurationManagement.Dao;
  using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
  using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
  using LockAction = ASLockManager.LockAction;

  /// <summary>
  /// OSのサービス情報をクリアするパーツです。
  /// </summary>
  public class ClearOsServiceSetting : PartBase
  {
    /// <summary>
    /// 物理サーバ情報
    /// Key of machine.
    /// </summary>
    public const string MACHINE = "machine";

    /// <summary>
    /// サービス情報を削除するかどうか
    /// Key of isDelete.
    /// </summary>
    public const string ISDELETE = "isdelete";

    private Machine Machine
    {
      get { return this.PartsParams[MACHINE] as Machine; }
    }

    private bool IsDelete
    {
      get { return (bool)this.PartsParams[ISDELETE]; }
    }

    /// <summary>
    /// コンストラクタです。
    /// </summary>
    public ClearOsServiceSetting()
    {
      this.PartsDescription = Resource.ClearOsServiceSetting_PartsDescription;

      this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISDELETE, typeof(bool)));

      this.PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.ClearOsServiceSetting_ParamDescription_Machine));
      this.PartsParamsDescription.Add(ISDELETE, new ParamsDescription(Resource.ClearOsServiceSetting_ParamDescription_IsDelete));
    }

    /// <summary>
    /// 作業を実行します。
    /// </summary>
    public override void Invoke()
    {
      if(Machine == null)
      {
        return;
      }

      using(Transaction trans = Cmdb.Default.GetTransaction())
      {
        Dao.OsServiceSetting dao = trans.GetDao <Dao.OsServiceSetting>();
        OsServiceSetting[] services = dao.EnumerateByMachineId(Machine.Identifier).ToArray();
        if(services.Length > 0)
        {
          // Updating keeps a Reserve lock, while deleting takes a Private lock and swaps the
          // per-item action to dao.Delete, so one loop below serves both modes.
          LockAction action = LockAction.Reserve;
          Action<OsServiceSetting> execute = dao.Update;
          if(IsDelete)
          {
            action = LockAction.Private;
            execute = dao.Delete;
          }

          foreach(var service in services)
          {
            this.LockTarget.AddLockTargetId(service.Identifier, action, true);
          }

          // Lock runs only after every setting identifier has been added, so each setting is among
          // the lock targets.
          this.Lock();
          try
          {
            foreach(var service in services)
            {
              // The flag is cleared even in delete mode, before the setting is passed to
              // dao.Delete.
              service.WaitForStartup = false;
              execute(service);
            }
            // Commit is reached only if every update or delete returned normally, and the finally
            // block calls Unlock whether or not it was reached.
            trans.Commit();
          }
          finally
          {
            this.Unlock();
          }
        }
      }
    }
  }
}
