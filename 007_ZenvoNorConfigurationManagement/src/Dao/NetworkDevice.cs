/*
 * Stores network device records through the table adapter and keeps the records that hang off a
 * device in step with it. Create and both Update overloads first turn an unset hardware status
 * into Normal and derive SummaryStatus, then write the device row, then create or refresh
 * CustomObject entries whose DeviceId is the device's Identifier. Delete runs the other way round:
 * it removes group, VLAN, load balancer, ACL, port, private VLAN, firewall rule, routing and
 * CustomObject records, then the device row itself. The other members read devices by a related
 * entity or link devices to physical groups and managers. These extra writes run inside
 * ModifyModel lambdas and the queries inside ReadModel or EnumerateModel, with every other DAO
 * taken from the same Session.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.NetworkDeviceTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
  /// <summary>
  /// ネットワークデバイスを管理するクラスです。 
  /// </summary>
  public class NetworkDevice : Element<ZenvoNor.Model.NetworkDevice>
  {
    /// <summary>
    /// 指定されたトランザクションのもとにネットワークデバイス管理クラスを初期化します。 
    /// </summary>
    /// <param name="session">トランザクション</param>
    internal NetworkDevice(Transaction session)
        : base(session)
    {
      // Every query below casts this adapter back to TBL_NetworkDeviceTableAdapter, so it must be
      // of that type for those casts to succeed.
      TableAdapter = session.GetAdapter<TBL_NetworkDeviceTableAdapter>();
    }

    /// <summary>
    /// ネットワークデバイスを作成します。  
    /// </summary>
    /// <param name="model">ネットワークデバイスのモデル</param>
    public override void Create(ZenvoNor.Model.NetworkDevice model)
    {
      // 引数チェック
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

      // ハードウェアステータスが未設定の場合は「正常」をセットし、サマリステータスを計算する。
      if (model.HardwareStatus == HardwareStatus.NA)
        model.HardwareStatus = HardwareStatus.Normal;

      // Runs after the NA default, so a device with no reported hardware state is judged as
      // Normal; e.g. HardwareStatus NA, ManagedSubStatus 0 and a managed status other than
      // UnManaged becomes HardwareStatus Normal and so SummaryStatus Normal.
      SetSummaryStatus(model);

      // ネットワークデバイスを作成します。  
      base.Create(model);

      // Only switches and routers get a CustomObject here. The Update overloads and Delete later
      // find such objects by DeviceId, which is set below to the device's Identifier.
      if (model.Type == NetworkDeviceType.Switch || model.Type == NetworkDeviceType.Router)
      {
        // MO個体管理情報を登録する。 
        ModifyModel(() =>
        {
          // The CustomObject DAO is taken from the same Session as this DAO.
          CustomObject customDao = this.Session.GetDao<CustomObject>();
          ZenvoNor.Model.CustomObject customModel =
            new ZenvoNor.Model.CustomObject();

          customModel.ProductName = model.Name;

          // GetTopologyType maps the device type and function flags to Switch, Router or
          // RouterLnbt.
          customModel.Type = GetTopologyType(model);
          customModel.IPAddress = model.IpAddress;
          customModel.DeviceId = model.Identifier;
          customModel.Description = model.Description;
          // A new entry always starts out of maintenance.
          customModel.MaintenanceStatus = MaintenanceStatus.OutOfMaintenance;

          // MO個体管理情報を登録する。 
          customDao.Create(customModel);
        });
      }
    }

    /// <summary>
    /// ネットワークデバイスを更新します。  
    /// </summary>
    /// <param name="model">ネットワークデバイスのモデル</param>
    public override void Update(ZenvoNor.Model.NetworkDevice model)
    {
      // 引数チェック
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

      // ハードウェアステータスが未設定の場合は「正常」をセットし、サマリステータスを計算する。
      if (model.HardwareStatus == HardwareStatus.NA)
        model.HardwareStatus = HardwareStatus.Normal;

      // Same normalisation as in Create, so on every update the stored summary is recomputed from
      // the current sub status, managed status and hardware status.
      SetSummaryStatus(model);

      // ネットワークデバイスを更新します。  
      base.Update(model);

      // MO個体管理情報を更新する。 
      ModifyModel(() =>
      {
        // Each CustomObject whose DeviceId matches this device gets the device's name, type,
        // address and description, and its per-device status fields are reset; if the device has
        // none, the loop changes nothing.
        CustomObject customDao = this.Session.GetDao<CustomObject>();

        // MO個体管理情報のフルパスをすべて取得する。
        foreach (ZenvoNor.Model.CustomObject customModel in customDao.EnumerateByDeviceId(model.Identifier))
        {

          // The device name goes to ProductName, while the CustomObject's own Name is cleared a
          // few lines later.
          customModel.ProductName = model.Name;
          // Recomputed on each update, so a router whose LoadBalance or NATTraversal flag changes
          // moves between Router and RouterLnbt.
          customModel.Type = GetTopologyType(model);
          customModel.IPAddress = model.IpAddress;
          customModel.DeviceId = model.Identifier;
          customModel.Description = model.Description;
          customModel.MaintenanceStatus = MaintenanceStatus.OutOfMaintenance;

          // デバイスに直接関係するステータスをクリアする
          customModel.Version = null;
          customModel.Name = null;
          customModel.ManagedStatus = ManagedStatus.NA;
          customModel.MaintenanceStatus = MaintenanceStatus.OutOfMaintenance;
          customModel.SummaryStatus = SummaryStatus.NA;
          customModel.HardwareStatus = HardwareStatus.NA;
          customModel.EventPolicyStatus = EventPolicyStatus.NA;

          // デバイスに直接関係するステータスをクリアした場合にステータスの再計算が発生しないようにBaseUpdateを呼ぶ
          customDao.BaseUpdate(customModel);
        }
      });
    }

    /// <summary>
    /// ネットワークデバイスを更新します。  
    /// </summary>
    /// <param name="model">ネットワークデバイスのモデル</param>
    /// <param name="updatePassword">パスワードも更新するかどうか</param>
    public void Update(ZenvoNor.Model.NetworkDevice model, bool updatePassword)
    {
      // 引数チェック
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

      // ハードウェアステータスが未設定の場合は「正常」をセットし、サマリステータスを計算する。
      if (model.HardwareStatus == HardwareStatus.NA)
        model.HardwareStatus = HardwareStatus.Normal;

      // Same steps as Update(model), except that the device row is written through
      // UpdateAcceptPassword with updatePassword passed through, in place of base.Update.
      SetSummaryStatus(model);

      // ネットワークデバイスを更新します。  
      UpdateAcceptPassword(model, updatePassword);

      // MO個体管理情報を更新する。 
      ModifyModel(() =>
      {
        // This CustomObject refresh matches the one in Update(model) field for field, so a change
        // to one loop belongs in the other too.
        CustomObject customDao = this.Session.GetDao<CustomObject>();

        // MO個体管理情報のフルパスをすべて取得する。
        foreach (ZenvoNor.Model.CustomObject customModel in customDao.EnumerateByDeviceId(model.Identifier))
        {
          customModel.ProductName = model.Name;
          customModel.Type = GetTopologyType(model);
          customModel.IPAddress = model.IpAddress;
          customModel.DeviceId = model.Identifier;
          customModel.Description = model.Description;
          customModel.MaintenanceStatus = MaintenanceStatus.OutOfMaintenance;

          // デバイスに直接関係するステータスをクリアする
          customModel.Version = null;
          customModel.Name = null;
          customModel.ManagedStatus = ManagedStatus.NA;
          customModel.MaintenanceStatus = MaintenanceStatus.OutOfMaintenance;
          customModel.SummaryStatus = SummaryStatus.NA;
          customModel.HardwareStatus = HardwareStatus.NA;
          customModel.EventPolicyStatus = EventPolicyStatus.NA;

          // デバイスに直接関係するステータスをクリアした場合にステータスの再計算が発生しないようにBaseUpdateを呼ぶ
          customDao.BaseUpdate(customModel);
        }
      });
    }

    /// <summary>
    /// ネットワークデバイスを削除します。  
    /// </summary>
    /// <param name="model">ネットワークデバイスのモデル</param>
    public override void Delete(ZenvoNor.Model.NetworkDevice model)
    {
      //  引数チェック
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

      // DBから物理グループとの間のリレーションを削除
      ModifyModel(() =>
      {
        // All dependent records are removed inside this lambda, and base.Delete removes the device
        // row only after it returns. Physical group links go first, selected by the device's
        // Identifier alone.
        PhysicalGroupRelation physicalGroupRelationDao = this.Session.GetDao<PhysicalGroupRelation>();
        physicalGroupRelationDao.DeleteRelated(model.Identifier);

        // DBからVLANとの間のリレーション削除
        DeviceVlanRelation deviceVlanRelationDao = this.Session.GetDao<DeviceVlanRelation>();
        // Each VLAN the device belongs to is checked. If IsRelatedOthers reports other members,
        // only this device's VLAN relations are removed and the VLAN stays; otherwise the VLAN
        // itself is deleted.
        DeviceVlan deviceVlanDao = this.Session.GetDao<DeviceVlan>();

        // 対象機器が帰属するVLANを削除
        foreach (ZenvoNor.Model.DeviceVlan vlanModel in deviceVlanDao.Enumerate(model))
        {
          // 帰属機器が対象機器のみの場合は内部のVLANデータを削除する。
          if (deviceVlanDao.IsRelatedOthers(vlanModel, model))
          {
            // DeleteRelated takes only the device id, so it runs once per shared VLAN with the
            // same argument.
            deviceVlanRelationDao.DeleteRelated(model.Identifier);
          }
          else
          {
            deviceVlanDao.Delete(vlanModel);
          }
        }

        // DBからロードバランサグループとのリレーション削除
        LoadBalancerGroup loadBalancerGroupDao = this.Session.GetDao<LoadBalancerGroup>();
        // Every load balancer group enumerated for the device is deleted outright, not just
        // unlinked.
        foreach (ZenvoNor.Model.LoadBalancerGroup loadbalancerGroupModel in loadBalancerGroupDao.Enumerate(model))
        {
          loadBalancerGroupDao.Delete(loadbalancerGroupModel);
        }

        // DBからのアクセス制御規則対応削除
        AclRelation aclRelationDao = this.Session.GetDao<AclRelation>();
        // ACL relations are removed by the device's Identifier alone.
        aclRelationDao.DeleteRelated(model.Identifier);

        // DBからデバイスポートを削除
        DevicePort devicePortDao = this.Session.GetDao<DevicePort>();
        // Ports are enumerated for the device and deleted one at a time through the DevicePort
        // DAO.
        foreach (ZenvoNor.Model.DevicePort devicePortModel in devicePortDao.Enumerate(model))
        {
          devicePortDao.Delete(devicePortModel);
        }

        // DBからプライベートVLANを削除
        PrivateVlan privateVlanDao = this.Session.GetDao<PrivateVlan>();
        // Private VLANs enumerated for the device are deleted one at a time in the same way.
        IEnumerable<ZenvoNor.Model.PrivateVlan> privateVlanModels = privateVlanDao.Enumerate(model);
        foreach (ZenvoNor.Model.PrivateVlan privateVlanModel in privateVlanModels)
        {
          privateVlanDao.Delete(privateVlanModel);
        }

        // ネットワークデバイスタイプがファイアウォールの場合、後続データを削除。
        if (model.Type == NetworkDeviceType.Firewall)
        {
          // DBからファイアウォール規則チェーンを削除
          DeletePacketFilteringRule(model);

          // DBからアドレス変換規則チェーンを削除
          DeleteAddressTranslationRule(model);
        }

        // ルーティング情報を削除
        DeviceRouting deviceRoutingDao = this.Session.GetDao<DeviceRouting>();
        // Routing entries follow the same enumerate-then-delete pattern as ports.
        IEnumerable<ZenvoNor.Model.DeviceRouting> deviceRoutingModels = deviceRoutingDao.Enumerate(model);
        foreach (ZenvoNor.Model.DeviceRouting deviceRoutingModel in deviceRoutingModels)
        {
          deviceRoutingDao.Delete(deviceRoutingModel);
        }

        // MO個体管理情報を削除する。 
        CustomObject customDao = this.Session.GetDao<CustomObject>();

        // MO個体管理情報をすべて取得する。
        foreach (ZenvoNor.Model.CustomObject customModel in customDao.EnumerateByDeviceId(model.Identifier))
        {
          // Each CustomObject whose DeviceId is this device's Identifier is handed to
          // DeleteByDevice.
          customDao.DeleteByDevice(customModel);
        }

      });

      // ネットワークデバイス自身の削除
      base.Delete(model);
    }

    /// <summary>
    /// 指定したポートが持つネットワークデバイスを取得します。  
    /// </summary>
    /// <param name="model">デバイスポートのモデル</param>
    /// <returns>ネットワークデバイスモデル</returns>
    public ZenvoNor.Model.NetworkDevice Read(ZenvoNor.Model.DevicePort model)
    {
      // The null check runs inside the ReadModel lambda, and the device is read by the port's
      // ParentId, so a port's parent id is the Identifier of the device that owns it.
      return ReadModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークデバイスを取得する。
        return base.Read(model.ParentId);
      });
    }

    /// <summary>
    /// 指定したVLANに帰属する、ネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="model">ネットワークデバイスが含まれるVLANのモデル</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.DeviceVlan model)
    {
      // Each Enumerate overload validates its argument inside EnumerateModel and hands it to the
      // matching TBL_NetworkDeviceTableAdapter query through the adapter set in the constructor.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).Enumerate(model);
      });
    }

    /// <summary>
    /// 指定した物理グループに帰属する、ネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="model">ネットワークデバイスが帰属する物理グループのモデル</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.PhysicalGroup model)
    {
      // Membership in the physical group is resolved by the adapter, as the VLAN membership is
      // above.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).Enumerate(model);
      });
    }

    /// <summary>
    /// 指定したマシンに関連するネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="model">マシンのモデル</param>
    /// <param name="type">ネットワークデバイスタイプ</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.Machine model, NetworkDeviceType type)
    {
      // The device type narrows the devices related to the machine and is passed to the adapter
      // unchanged.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).Enumerate(model, type);
      });
    }

    /// <summary>
    /// 指定したロードバランサグループが持つネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="model">ロードバランサグループのモデル</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.LoadBalancerGroup model)
    {
      // Unlike the other overloads, only the group's Identifier is passed, through
      // EnumerateByTargetId.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).EnumerateByTargetId(model.Identifier);
      });
    }

    /// <summary>
    /// 指定した物理グループとネットワークデバイスの関連付けを行います。  
    /// </summary>
    /// <param name="model">ネットワークデバイスを帰属する物理グループのモデル</param>
    /// <param name="list">ネットワークデバイスのリスト</param>
    public void Connect(ZenvoNor.Model.PhysicalGroup model, IEnumerable<ZenvoNor.Model.NetworkDevice> list)
    {
      // One PhysicalGroupRelation is created per device in list, pairing the group's Identifier
      // with the device's; an empty list creates nothing. The null checks run inside the
      // ModifyModel lambda.
      ModifyModel(() =>
      {
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
        Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
        PhysicalGroupRelation dao = this.Session.GetDao<PhysicalGroupRelation>();
        foreach (ZenvoNor.Model.NetworkDevice item in list)
        {
          ZenvoNor.Model.PhysicalGroupRelation Relationmodel =
              new ZenvoNor.Model.PhysicalGroupRelation(model.Identifier, item.Identifier);
          dao.Create(Relationmodel);
        }
      });
    }

    /// <summary>
    /// 指定した物理グループおよびネットワークデバイスの関連付けを解除します。  
    /// </summary>
    /// <param name="model">解除されるネットワークデバイスと関連付けられる物理グループのモデル</param>
    /// <param name="list">解除されるネットワークデバイスのリスト</param>
    public void Disconnect(ZenvoNor.Model.PhysicalGroup model, IEnumerable<ZenvoNor.Model.NetworkDevice> list)
    {
      // Mirrors Connect: for each device a relation is built from the same two identifiers and
      // passed to Delete.
      ModifyModel(() =>
      {
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
        Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
        PhysicalGroupRelation dao = this.Session.GetDao<PhysicalGroupRelation>();
        foreach (ZenvoNor.Model.NetworkDevice item in list)
        {
          ZenvoNor.Model.PhysicalGroupRelation Relationmodel =
              new ZenvoNor.Model.PhysicalGroupRelation(model.Identifier, item.Identifier);
          dao.Delete(Relationmodel);
        }
      });
    }

    /// <summary>
    /// 指定した管理IPの関連付けを行います。 
    /// </summary>
    /// <param name="model">関連付ける管理IPのモデル</param>
    /// <param name="networkDeviceModel">ネットワークデバイスのモデル</param>
    /// <param name="managementKey">管理キー</param>
    public void Connect(ZenvoNor.Model.Manager model
                , ZenvoNor.Model.NetworkDevice networkDeviceModel, string managementKey)
    {
      // Links a single device to a manager and stores managementKey on the relation; a null model,
      // device or key is rejected before anything is written.
      ModifyModel(() =>
      {
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
        Utility.ThrowNullException(Utility.GetMethodName(), networkDeviceModel, "networkDeviceModel");
        Utility.ThrowNullException(Utility.GetMethodName(), managementKey, "managementKey");
        ManagerRelation Relationdao = this.Session.GetDao<ManagerRelation>();
        ZenvoNor.Model.ManagerRelation Relationmodel =
            new ZenvoNor.Model.ManagerRelation(model.Identifier, networkDeviceModel.Identifier, managementKey);
        Relationdao.Create(Relationmodel);
      });
    }

    /// <summary>
    /// 指定した管理IPの関連付けを行います。 
    /// </summary>
    /// <param name="model">関連付ける管理IPのモデル</param>
    /// <param name="list">ネットワークデバイスのリスト</param>
    public void Connect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.NetworkDevice> list)
    {
      // This list overload builds each ManagerRelation from the two identifiers only, without a
      // management key.
      ModifyModel(() =>
      {
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
        Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
        ManagerRelation manager = this.Session.GetDao<ManagerRelation>();
        foreach (ZenvoNor.Model.NetworkDevice item in list)
        {
          ZenvoNor.Model.ManagerRelation Relationmodel =
              new ZenvoNor.Model.ManagerRelation(model.Identifier, item.Identifier);
          manager.Create(Relationmodel);
        }
      });
    }

    /// <summary>
    /// 指定した管理IPの関連付けを解除します。  
    /// </summary>
    /// <param name="model">解除される管理IPのモデル</param>
    /// <param name="list">解除するネットワークデバイスのリスト</param>
    public void Disconnect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.NetworkDevice> list)
    {
      // Each relation passed to Delete is built from the manager and device identifiers, with an
      // empty key argument.
      ModifyModel(() =>
      {
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
        Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
        ManagerRelation manager = this.Session.GetDao<ManagerRelation>();
        foreach (ZenvoNor.Model.NetworkDevice item in list)
        {
          ZenvoNor.Model.ManagerRelation Relationmodel =
              new ZenvoNor.Model.ManagerRelation(model.Identifier, item.Identifier, "");
          manager.Delete(Relationmodel);
        }
      });
    }

    /// <summary>
    /// 指定した管理IPが持つネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="model">管理IPのモデル</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.Manager model)
    {
      // Without a type, every device the adapter links to the manager is returned; the overload
      // below narrows them by NetworkDeviceType.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).Enumerate(model);
      });
    }

    /// <summary>
    /// 指定した管理IPが持つネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="model">管理IPのモデル</param>
    /// <param name="type">ネットワークデバイスタイプ</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.Manager model, NetworkDeviceType type)
    {
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).Enumerate(model, type);
      });
    }

    /// <summary>
    /// 指定したネットワークデバイスタイプが持つネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="type">ネットワークデバイスタイプ</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(NetworkDeviceType type)
    {
      // Selects devices by NetworkDeviceType alone, without any related entity.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), type, "type");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).Enumerate(type);
      });
    }

    /// <summary>
    /// 指定した仮想テナントネットワークが持つネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="model">仮想テナントネットワークのモデル</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(ZenvoNor.Model.VirtualTenantNetwork model)
    {
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).Enumerate(model);
      });
    }

    /// <summary>
    /// 指定した親IDが持つネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="parentid">親のID</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> EnumerateByParentId(Guid parentid)
    {
      // Selects the devices whose parent is parentid.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), parentid, "parentid");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).EnumerateByParentId(parentid);
      });
    }

    /// <summary>
    /// 指定した識別子が持つネットワークデバイスを列挙します。  
    /// </summary>
    /// <param name="ids">識別子</param>
    /// <returns>ネットワークデバイスモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkDevice> Enumerate(IEnumerable<Guid> ids)
    {
      // The whole identifier sequence goes to a single adapter call.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), ids, "ids");

        // テーブルアダプタからネットワークデバイスを取得する。
        return ((TBL_NetworkDeviceTableAdapter)this.TableAdapter).Enumerate(ids);
      });
    }


    /// <summary>
    /// ファイアウォール規則を削除します。
    /// </summary>
    /// <param name="model">ネットワークデバイスのモデル</param>
    private void DeletePacketFilteringRule(ZenvoNor.Model.NetworkDevice model)
    {
      // Called from Delete only for firewalls and inside its ModifyModel lambda; each rule
      // enumerated for the device is deleted one at a time.
      PacketFilteringRule packetFilteringRuleDao = this.Session.GetDao<PacketFilteringRule>();
      foreach (ZenvoNor.Model.PacketFilteringRule packetFilteringRuleModel
          in packetFilteringRuleDao.Enumerate(model))
      {
        packetFilteringRuleDao.Delete(packetFilteringRuleModel);
      }
    }

    /// <summary>
    /// アドレス変換規則を削除します。
    /// </summary>
    /// <param name="model">ネットワークデバイスのモデル</param>
    private void DeleteAddressTranslationRule(ZenvoNor.Model.NetworkDevice model)
    {
      // Follows the same pattern as DeletePacketFilteringRule, for address translation rules, and
      // is likewise called from Delete only for firewalls.
      AddressTranslationRule addressTranslationRuleDao = this.Session.GetDao<AddressTranslationRule>();
      foreach (ZenvoNor.Model.AddressTranslationRule addressTranslationRuleModel
          in addressTranslationRuleDao.Enumerate(model))
      {
        addressTranslationRuleDao.Delete(addressTranslationRuleModel);
      }
    }

    // Whether a custom object's type is one GetTopologyType gives the objects made for switches and routers.
    internal static bool IsTopologyType(IntegratedTopologyNodeType type)
    {
      // The three values are exactly those GetTopologyType can return.
      return type == IntegratedTopologyNodeType.Switch || type == IntegratedTopologyNodeType.Router || type == IntegratedTopologyNodeType.RouterLnbt;
    }

    /// <summary>
    /// 機能毎のネットワークデバイスの種別を取得します。  
    /// </summary>
    /// <param name="model">ネットワークデバイスのモデル</param>
    /// <returns>機能毎のネットワークデバイスの種別</returns>
    private IntegratedTopologyNodeType GetTopologyType(ZenvoNor.Model.NetworkDevice model)
    {
      // Routers are split by their FunctionType flags; every other type, Firewall included, falls
      // through to Switch.
      switch (model.Type)
      {
        // Example: a Router whose FunctionType includes LoadBalance, NATTraversal or both gives
        // RouterLnbt; a Router with neither flag gives Router.
        case NetworkDeviceType.Router:
          // ロードバランサ、もしくはNATトラバーサルの場合
          if ((model.FunctionType & FunctionType.LoadBalance)
              == FunctionType.LoadBalance
              || (model.FunctionType & FunctionType.NATTraversal)
              == FunctionType.NATTraversal)
          {
            // ルータ（LBNT）として返す
            return IntegratedTopologyNodeType.RouterLnbt;
          }
          return IntegratedTopologyNodeType.Router;

        case NetworkDeviceType.Switch:
        default:
          return IntegratedTopologyNodeType.Switch;
      }
    }

    /// <summary>
    /// ネットワークデバイスのサマリステータスを集計する。  
    /// </summary>
    /// <param name="model">ネットワークデバイスのモデル</param>
    private void SetSummaryStatus(ZenvoNor.Model.NetworkDevice model)
    {
      // サマリステータスを集計
      if (((int)model.ManagedSubStatus & 12) > 0)
      {
        // The checks run in order and the first match wins. A ManagedSubStatus with bit 4 or 8 set
        // (mask 12) gives Warning even when the device is UnManaged or NotMounted; e.g. 4 & 12 = 4
        // > 0.
        model.SummaryStatus = SummaryStatus.Warning;
      }
      else if (model.ManagedStatus == ManagedStatus.UnManaged)
      {
        // Reached only when neither bit of mask 12 is set; UnManaged then outranks any hardware
        // state.
        model.SummaryStatus = SummaryStatus.UnManaged;
      }
      else if (model.HardwareStatus == HardwareStatus.NotMounted)
      {
        // NotMounted is the only hardware state that yields Error.
        model.SummaryStatus = SummaryStatus.Error;
      }
      else if (model.HardwareStatus == HardwareStatus.Mounted)
      {
        // Mounted gives Warning and is checked before the mask 32 sub status test.
        model.SummaryStatus = SummaryStatus.Warning;
      }
      else if (((int)model.ManagedSubStatus & 32) > 0)
      {
        // The 32 bit of ManagedSubStatus counts only when hardware is neither NotMounted nor
        // Mounted; e.g. value 32 with HardwareStatus Normal gives Warning, not Normal.
        model.SummaryStatus = SummaryStatus.Warning;
      }
      else if (model.HardwareStatus == HardwareStatus.Normal)
      {
        // Normal needs hardware Normal and no sub status bit in 12 or 32; Create and Update turn
        // NA into Normal before calling this method.
        model.SummaryStatus = SummaryStatus.Normal;
      }
      else
      {
        // Any other hardware status ends as Unknown; NA never gets here from Create or the
        // Updates, which replace it first.
        model.SummaryStatus = SummaryStatus.Unknown;
      }
    }
  }
}
