using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using Resource = ZenvoNor.ActionSequence.Resource;
using LockAction = ZenvoNor.ActionSequence.ASLockManager.LockAction;

namespace ZenvoNor.ActionSequence.Parts
{
  /// <summary>
  ///  メンテナンス設定パーツをコールします。
  ///  Call the maintenance setting parts
  /// </summary>
  [Accessible(true)]
  public class SetMaintenanceStatusWrapper : PartBase
  {
    /// <summary>
    ///  物理サーバ情報
    ///  Key of machine.
    /// </summary>
    public const string MACHINE = "Machine";

    /// <summary>
    ///  オーナーの情報
    ///  The owner of the information.
    /// </summary>
    public const string MAINTENANCEOWNER = "MaintenanceOwner";

    /// <summary>
    ///  オーナーの情報(true:設定、false:解除)
    ///  Owner information(true:Set, false:Release)
    /// </summary>
    public const string MAINTENANCEOWNERSET = "MaintenanceOwnerSet";

    /// <summary>
    ///  退避情報
    ///  Evacuation information
    /// </summary>
    public const string DISKMOVEOPTION = "DiskMoveOption";

    /// <summary>
    /// パーツ構成定義ファイルで定義した値を使用してインスタンスを初期化します。
    /// Initializes an instance using the values defined in the part definition file.
    /// </summary>
    public SetMaintenanceStatusWrapper()
    {
      // Every parameter description passes true, unlike the other parts here.
      this.PartsDescription = Resource.SetMaintenanceStatus_PartsDescription;

      this.PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.SetMaintenanceStatus_ParamDescription_Machine, true));
      this.PartsParamsDescription.Add(MAINTENANCEOWNER, new ParamsDescription(Resource.SetMaintenanceStatus_ParamDescription_MaintenanceOnwer, true));
      this.PartsParamsDescription.Add(MAINTENANCEOWNERSET, new ParamsDescription(Resource.SetMaintenanceStatus_ParamDescription_MaintenanceOnwerSet, true));
      this.PartsParamsDescription.Add(DISKMOVEOPTION, new ParamsDescription(Resource.SetMaintenanceStatus_ParamDescription_DiskMoveOption, true));

      this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(MAINTENANCEOWNER, typeof(MaintenanceOwner)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(MAINTENANCEOWNERSET, typeof(bool)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(DISKMOVEOPTION, typeof(DiskMoveOption)));

      // The machine is reserved by parameter key, so the lock is taken before Invoke without
      // reading the machine.
      this.LockTarget.AddLockTargetKey(MACHINE, LockAction.Reserve, true);

      // Event IDs for start, end, cancel and error, in that order.
      this.EventStart = 3272;
      this.EventEnd = 3273;
      this.EventCancel = 3274;
      this.EventError = 3275;
    }
    
    /// <summary>
    ///  物理サーバの情報
    ///  Physical server information
    /// </summary>
    public Machine Machine
    {
      get { return (Machine)this.PartsParams[MACHINE]; }
    }

    /// <summary>
    ///  事後に設定するオーナーの情報
    ///  After setting up the owner of the information
    /// </summary>
    public MaintenanceOwner Owner
    {
      get { return (MaintenanceOwner)this.PartsParams[MAINTENANCEOWNER]; }
    }

    /// <summary>
    ///  オーナーの情報(true:設定、false:解除)
    ///  Owner information(true:Set, false:Release)
    /// </summary>
    public bool OwnerSet
    {
      get { return (bool)this.PartsParams[MAINTENANCEOWNERSET]; }
    }

    /// <summary>
    ///  退避情報
    ///  Evacuation information
    /// </summary>
    public DiskMoveOption MoveOption
    {
      get { return (DiskMoveOption)this.PartsParams[DISKMOVEOPTION]; }
    }

    /// <summary>
    ///  作業を実行します。
    ///  Perform the work.
    /// </summary>
    public override void Invoke()
    {
      Dictionary<string, object> callParam = new Dictionary<string, object>();
      callParam[DISKMOVEOPTION] = this.MoveOption;
      callParam[MACHINE] = this.Machine;
      // The mode is always DisableMaintenance; set or release of the owner is carried only by the
      // owner spec below.
      callParam["MachineStatusMode"] = MachineStatusMode.DisableMaintenance;
      // The called part takes an array of owner specs; this wrapper always passes exactly one,
      // built from the owner and the set flag.
      callParam[MAINTENANCEOWNER] = new MaintenanceOwnerSpec[1] { new MaintenanceOwnerSpec{ Owner = this.Owner, Set = this.OwnerSet}};
      // Parameter names here must match the keys SetMaintenanceStatus expects, including the
      // literal MachineStatusMode key.
      CallPart<SetMaintenanceStatus>(callParam, false);
    }
  }
}
