/*
 * Passes a machine, a UUID-or-serial flag, an old key value and a new key value to a provider
 * update operation. Invoke reads the four parameters and checks that the machine and the old value
 * are set. It continues only when a PhysicalServer manager is recorded for the machine, then gets
 * an IUpdateMachine operation from OperationFactory and runs it through ProviderOperation. Event
 * log entries 3408 and 3409 bracket a successful run, a 3410 entry is written on failure, and
 * Progress steps from 20 to 80.
 */
namespace ZenvoNor.ActionSequence.Parts
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;

  using Resource = ZenvoNor.ActionSequence.Resource;
  using ConfigurationManagementCmdb = ZenvoNor.ConfigurationManagement;
  using ConfigurationManagementDao = ZenvoNor.ConfigurationManagement.Dao;

  using Machine = ZenvoNor.Model.Machine;


  /// <summary>
  /// UpdateMachineはMachineのIndexesテーブルを更新するパーツです。
  /// </summary>
  [Accessible(true)]
  public class UpdateMachine : PartBase
  {
    /// <summary>
    /// 対象のMachine情報
    /// </summary>
    private const string MACHINE = "Machine";

    /// <summary>
    /// UUIDフラグ　true：ファイル名がUUID false：ファイル名がシリアル番号
    /// </summary>
    private const string ISUUID = "isUuid";

    /// <summary>
    /// 変更前　キー情報
    /// </summary>
    private const string KEYVALUE = "oldvalue";

    /// <summary>
    /// 変更後　キー情報
    /// </summary>
    private const string NEWVALUE = "newValue";
    
    /// <summary>
    /// 更新対象のマシン
    /// </summary>
    private Machine targetMachine;

    /// <summary>
    /// 更新するKey情報
    /// </summary>
    private string newValue;

    /// <summary>
    /// 旧Key情報
    /// </summary>
    private string keyValue;

    /// <summary>
    /// UUID or ServialNumber
    /// </summary>
    private bool isUuid = true;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public UpdateMachine()
    {
        this.PartsDescription = Resource.UpdateMachine_PartsDescription;
        
        this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
        this.ParamKeyList.Add(new KeyValuePair<string, Type>(ISUUID, typeof(bool)));
        this.ParamKeyList.Add(new KeyValuePair<string, Type>(KEYVALUE, typeof(string)));
        this.ParamKeyList.Add(new KeyValuePair<string, Type>(NEWVALUE, typeof(string)));
    } // コンストラクタの終了

    /// <summary>
    /// UpdateMachineを呼び出します
    /// </summary>
    public override void Invoke()
    {
      Progress = 20;

      try
      {
        targetMachine = (Machine)PartsParams[MACHINE];
        isUuid = (bool)PartsParams[ISUUID];
        keyValue = (string)PartsParams[KEYVALUE];
        newValue = (string)PartsParams[NEWVALUE];

        // The 3410 entry is written with an empty name and message, because no machine is
        // available to name.
        if ( targetMachine == null )
        {   
            PartsLog.PutEventLog(
                string.Format(Resource.EventLog_3410_Error_UpdateMachine, string.Empty, string.Empty),
                EventLogEntryType.Error, 
                3410);
            ThrowArgumentNullException(MACHINE);
        } // 更新対象マシンが未設定時のチェックを行います。
        // Only the old value is required here; newValue may be null or empty and is passed to the
        // provider as given.
        if ( string.IsNullOrEmpty(keyValue) )
        {
            PartsLog.PutEventLog(
                string.Format(Resource.EventLog_3410_Error_UpdateMachine, string.Empty, string.Empty),
                EventLogEntryType.Error,
                3410);
            ThrowArgumentNullException(KEYVALUE);
        } // 更新対象値が未設定時のチェックを行います。
        
        // UpdateMachineは、リソースプロビジョニングのみ実施可能
        using (ConfigurationManagementCmdb.Transaction trans = ConfigurationManagementCmdb.Cmdb.Default.GetTransaction())
        {
            bool isResource = false;
            var managerDao = trans.GetDao<ConfigurationManagementDao.Manager>();
            // Any one PhysicalServer manager for the machine is enough, so the loop breaks on the
            // first item.
            foreach ( var provider in managerDao.Enumerate(targetMachine, ManagerType.PhysicalServer)) 
            {
                isResource = true;
                break;
            }
            if ( !isResource ) 
            {
                // This return skips the operation and the 3409 completion entry, and it leaves
                // Progress at 20.
                return; // リソースプロビジョニング以外は、無視
            } // リソースプロビジョニングサービス以外を試みた場合は処理を終了します。
        }

        PartsLog.PutEventLog(
            string.Format(Resource.EventLog_3408_Info_UpdateMachine, targetMachine.Name), 
            EventLogEntryType.Information, 
            3408
        );

        Progress = 40;

        base.Operation = Provider.OperationFactory.UpdateMachine(
                                    targetMachine, 
                                    isUuid, 
                                    keyValue, 
                                    newValue);
        // A null result means the factory returned no operation for this machine.
        if ( base.Operation == null )
        {
          ThrowNotSupportedException(Resource.UpdateMachine_PartsDescription);
        } // UpdateMachine操作オブジェクトの取得に失敗した際に、例外を投げます。

        ProviderOperation op = new ProviderOperation(this, true, true);

        Progress = 60;

        // The cast requires the factory's result to implement IUpdateMachine, and any exception
        // raised here goes to the catch blocks below.
        op.InvokeOperation((Provider.IUpdateMachine)base.Operation);

        Progress = 80;
      }
      catch (NotSupportedException)
      {
        // A NotSupportedException is logged without any message text and then rethrown unchanged.
        PartsLog.PutEventLog(
            string.Format(Resource.EventLog_3410_Error_UpdateMachine, targetMachine == null ? string.Empty : targetMachine.Name, string.Empty),
            EventLogEntryType.Error, 
            3410
        );
        throw;
      }
      catch (Exception ex)
      {
        // Any other exception is logged with the machine name, when there is one, and the
        // exception message, then rethrown.
        PartsLog.PutEventLog(
            string.Format(Resource.EventLog_3410_Error_UpdateMachine, targetMachine == null ? string.Empty : targetMachine.Name, ex.Message),
            EventLogEntryType.Error, 
            3410
        );
        throw;
      }

      // This is reached only when the operation returned without an exception, and not after the
      // early return from the manager check.
      PartsLog.PutEventLog(
          string.Format(Resource.EventLog_3409_Info_UpdateMachine, targetMachine.Name),
          EventLogEntryType.Information, 
          3409
      );
    } // UpdateMachine処理

    /// <summary>
    /// 作業を中止します。
    /// </summary>
    public override void Cancel()
    {
      // Cancelling is left entirely to PartBase.Cancel; there is no provider-specific cancel step.
      base.Cancel();
    } // Operation終了
  }
}
