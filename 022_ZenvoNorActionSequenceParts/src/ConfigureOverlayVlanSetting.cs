/*
 * Configures an overlay (VXLAN) network on routers through a provider operation. The caller passes
 * a virtual network scope and a profile request. GetParameter re-reads the scope from the
 * configuration database and takes the scope's first physical group as the datacenter. It then
 * picks an OverlayNetwork manager under that datacenter's first VirtualTenantNetwork manager. Lock
 * needs these results to add the datacenter and manager as lock targets, so it resolves the
 * parameters itself; Invoke resolves them again before it builds network profiles and runs
 * IConfigureNetwork. Provider progress events update the part's progress, and Cancel forwards to
 * the provider when the provider can cancel.
 */
namespace ZenvoNor.ActionSequence.Parts
{
  using System;
  using System.Collections.Generic;
  using Resource = ZenvoNor.ActionSequence.Resource;
  using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
  using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
  using Dao = ZenvoNor.ConfigurationManagement.Dao;
  using VirtualNetworkScope = ZenvoNor.Model.VirtualNetworkScope;
  using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
  using OverlayVlanSetting = ZenvoNor.Model.OverlayVlanSetting;
  using NetworkProfile = ZenvoNor.Model.NetworkProfile;
  using OperationFactory = ZenvoNor.Provider.OperationFactory;
  using IOperation = ZenvoNor.Provider.IOperation;
  using IConfigureNetwork = ZenvoNor.Provider.IConfigureNetwork;
  using LockAction = ASLockManager.LockAction;

  /// <summary>
  ///  ルータに対して、オーバーレイネットワークの設定を行います。
  /// </summary>
  [Accessible(true)]
  public class ConfigureOverlayVlanSetting : PartBase
  {

    // 定義ファイルの@keyで定義した値です。
    // Values defined by @key in definition file.
    private const string KEY_VXLANSCOPE = "vxlanscope";
    private const string KEY_REQUEST = "request";

    // 定義ファイルの@eventIdで定義した値です。
    // Values defined by @eventId in definition file.
    private const int EVENT_START = 3368;
    private const int EVENT_END = 3369;
    private const int EVENT_CANCEL = 3370;
    private const int EVENT_ERROR = 3371;

    /// <summary>
    ///  プロバイダ操作オブジェクト
    ///  Provider operation object
    /// </summary>
    private IConfigureNetwork configureNetwork;

    /// <summary>
    ///  仮想ネットワークスコープ
    ///  Virtual network scope
    /// </summary>
    private VirtualNetworkScope Scope;

    /// <summary>
    ///  サービスプロファイルのプロビジョニング要求
    ///  The provisioning request for the service profile
    /// </summary>
    private ProfileRequest Request;

    /// <summary>
    ///  VLAN設定リスト
    ///  VLAN setting list
    /// </summary>
    private List<OverlayVlanSetting> VxlanList;

    /// <summary>
    ///  物理DC
    ///  Physical datacenter
    /// </summary>
    private PhysicalGroup Datacenter;

    /// <summary>
    ///  システム制御管理
    ///  Manager
    /// </summary>
    private Model.Manager Manager;

    /// <summary>
    /// パーツ構成定義ファイルで定義した値を使用してインスタンスを初期化します。
    /// Initializes an instance using the values defined in the part definition file.
    /// </summary>
    public ConfigureOverlayVlanSetting()
    {
      SetDescription();
      AddParameterList();
      // These event identifiers are assigned to the base part's start, end, cancel and error
      // events.
      EventStart = EVENT_START;
      EventEnd = EVENT_END;
      EventCancel = EVENT_CANCEL;
      EventError = EVENT_ERROR;
    }

    private void SetDescription()
    {
      PartsDescription = Resource.ConfigureVxlan_PartsDescription;
      PartsParamsDescription.Add(KEY_VXLANSCOPE, new ParamsDescription(Resource.ConfigureVxlan_ParamDescription_VxlanScope));
      PartsParamsDescription.Add(KEY_REQUEST, new ParamsDescription(Resource.ConfigureVxlan_ParamDescription_Request));
    }

    private void AddParameterList()
    {
      ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_VXLANSCOPE, typeof(VirtualNetworkScope)));
      // The scope parameter is locked by key with a Public lock; the datacenter and manager are
      // added later in Lock, once they are known.
      LockTarget.AddLockTargetKey(KEY_VXLANSCOPE, LockAction.Public, false);

      ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_REQUEST, typeof(ProfileRequest)));
    }

    /// <summary>
    /// 対象オブジェクトをロックします。
    /// Locks the target object.
    /// </summary>
    public override void Lock()
    {
      // GetParameter must run first, because Datacenter and Manager stay null until it resolves
      // them and their identifiers are needed as lock targets.
      this.GetParameter();
      this.LockTarget.AddLockTargetId(Datacenter.Identifier, LockAction.Public, false);
      this.LockTarget.AddLockTargetId(Manager.Identifier, LockAction.Public, true);
      base.Lock();
    }

    private void GetParameter()
    {
      // This is a direct cast, so a missing request is stored as null rather than rejected here.
      Request = (ProfileRequest)PartsParams[KEY_REQUEST];

      VirtualNetworkScope scope = PartsParams[KEY_VXLANSCOPE] as VirtualNetworkScope;
      if(scope == null)
        ThrowArgumentNullException(KEY_VXLANSCOPE);

      // The VLAN list is copied from the caller's scope object, while Scope below is re-read by
      // identifier, so the other scope data comes from the stored record.
      VxlanList = new List<OverlayVlanSetting>(scope.VxlanList);
      using(Transaction trans = Cmdb.Default.GetTransaction())
      {
        Dao.VirtualNetworkScope dao = trans.GetDao<Dao.VirtualNetworkScope>();
        Scope = dao.Read(scope.Identifier);
      }

      if(Scope == null)
        ThrowArgumentNullException(KEY_VXLANSCOPE);

      GetDatacenter();
      GetManager();
    }

    private void GetDatacenter()
    {
      List<PhysicalGroup> pgList = null;
      using(Transaction trans = Cmdb.Default.GetTransaction())
      {
        Dao.PhysicalGroup dao = trans.GetDao<Dao.PhysicalGroup>();
		pgList = new List<PhysicalGroup>(dao.Enumerate(Scope));
      }

      if(pgList == null || pgList.Count == 0)
        ThrowArgumentNullException("datacenter");

      // Only the first physical group returned for the scope is used as the datacenter.
      Datacenter = pgList[0];
    }

    /// <summary>
    ///  操作対象のマネージャを取得します。
    ///  Get the manager of the operation target
    /// </summary>
    private void GetManager()
    {
      using (Transaction trans = Cmdb.Default.GetTransaction())
      {
        Dao.Manager dao = trans.GetDao<Dao.Manager>();
        var tmp = new List<Model.Manager>(dao.Enumerate(this.Datacenter, ManagerType.VirtualTenantNetwork));
        if (tmp == null || tmp.Count == 0)
        {
          ThrowArgumentNullException("Manager");
        }

        // Managers are enumerated for the first VirtualTenantNetwork manager, and the first of
        // them whose type is OverlayNetwork is chosen.
        tmp = new List<Model.Manager>(dao.Enumerate(tmp[0]));
        this.Manager = tmp.Find(manager => manager.Type == ManagerType.OverlayNetwork);
        if (this.Manager == null)
        {
          ThrowArgumentNullException("Manager");
        }
      }
    }

    /// <summary>
    /// 作業を実行します。
    /// Perform the work.
    /// </summary>
    public override void Invoke()
    {
      GetParameter();
      List<NetworkProfile> profileList = NetworkOperationUtl.GetNetworkProfile(VxlanList, Scope, Request);
      TryOperation(profileList);
    }

    /// <summary>
    /// VLANの設定をルータに行います。
    /// Vlan setting on the router.
    /// </summary>
    /// <param name="profileList">VLAN設定一覧/VLAN setting list</param>
    private void TryOperation(List<NetworkProfile> profileList)
    {
      // With no profiles there is nothing to configure, so no provider is created and Cancel later
      // finds configureNetwork null.
      if(profileList.Count < 1)
      {
        return;
      }

      configureNetwork = OperationFactory.ConfigureNetwork(Manager, null, null, Datacenter, profileList);
      if(configureNetwork == null)
      {
        ThrowNotSupportedException(Resource.ApplyVirtualTenantNetwork_Error_NotSupport);
      }
      // The handler is attached before the operation starts, so progress reports from the provider
      // reach this part; the cancel check comes after it and before the provider call.
      configureNetwork.ProgressChanged += new EventHandler(ProgressChanged);
      if (IsCanceled)
      {
        this.ThrowCancelException();
      }
      try
      {
        ProviderOperation op = new ProviderOperation(this, true, true);
        op.InvokeOperation(configureNetwork, this);
      }
      catch(Provider.ConnectionException ex)
      {
        throw ex;
      }
      catch(Exception ex)
      {
        throw new Provider.OperationException(ex.Message, ex);
      }
    }

    /// <summary>
    /// 作業を中止します。
    /// Abort the work.
    /// </summary>
    public override void Cancel()
    {
      base.Cancel();
      // base.Cancel runs first, and the provider is told to cancel only when it exists, supports
      // cancelling and is still busy.
      if(this.configureNetwork != null && this.configureNetwork.CancelSupported == true
         && this.configureNetwork.IsBusy == true)
      {
        this.configureNetwork.Cancel();
      }
    }

    private void ProgressChanged(object source, EventArgs args)
    {
      // Only an IConfigureNetwork source carries a percentage; any other source is logged at debug
      // level and ignored.
      IConfigureNetwork operation = source as IConfigureNetwork;
      if(operation == null)
      {
        PartsLog.Logger(DLevel.Debug, "Operation is not set");
        return;
      }
      base.Progress = operation.ProgressPercentage;
    }
  }
}
