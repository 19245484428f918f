/*
 * Serves as the factory through which switch management operations are obtained. A caller first
 * asks IsResponsible whether a manager is a switch, then calls one of the factory methods. Each of
 * those methods wraps its arguments in a new operation object and returns it through the matching
 * interface. The provider keeps no fields, so calls are independent and every call yields a fresh
 * object; the operation work itself happens in the returned objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ZenvoNor.Core;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// Registers the class as the module named SwitchBladeProvider and ties it to the SwitchBLADE
    /// option license.
    /// </summary>
    [global::ZenvoNor.Core.Module("SwitchBladeProvider", RequiredLicenses = OptionLicenses.SwitchBLADE)]
    public class SwitchBladeProvider : ProviderBase, IAddManagerFactory, IModifyManagerFactory, IRemoveManagerFactory, IConfigureNetworkFactory, ICreateVLANBindFactory, IDeleteVLANBindFactory,ICollectAllFactory,IRefreshAllFactory,ICollectSwitchFactory,IRefreshHardwareFactory,ICollectMachineRelationsFactory,ICollectManagerFactory,IOperationFactory
    {
        /// <summary>
        /// Decides whether this provider handles the given manager.
        /// </summary>
        public override bool IsResponsible(ZenvoNor.Model.Manager manager)
        {
            // A null manager yields false instead of throwing; otherwise only ManagerType.Switch
            // is accepted, so a manager of any other type returns false.
            return manager == null ? false : manager.Type == ManagerType.Switch;
        }

        /// <summary>
        /// <para>マネージャー登録オブジェクト生成</para>
        /// </summary>
        /// <param name="manager">対象マネージャー情報</param>
        /// <returns>マネージャー登録オブジェクト</returns>
        public IAddManager AddManager(Manager manager)
        {
            // No argument check here: the manager, null included, is passed straight to the new
            // object.
            return new AddManager(manager);
        }

        /// <summary>
        /// <para>マネージャー変更オブジェクト生成</para>
        /// </summary>
        /// <param name="manager">対象マネージャー情報</param>
        /// <param name="updatePassword">パスワード更新有無</param>
        /// <returns>マネージャー変更オブジェクト</returns>
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            // updatePassword is forwarded unchanged; what it does is decided by the ModifyManager
            // object.
            return new ModifyManager(manager, updatePassword);
        }

        /// <summary>
        /// <para>マネージャー削除オブジェクト生成</para>
        /// </summary>
        /// <param name="manager">対象マネージャー情報</param>
        /// <returns>マネージャー削除オブジェクト</returns>
        public IRemoveManager RemoveManager(Manager manager)
        {
            // Only the manager is forwarded; a new remove object is created on each call.
            return new RemoveManager(manager);
        }

        /// <summary>
        /// <para>ネットワーク構成変更オブジェクト生成</para>
        /// </summary>
        /// <param name="manager">対象マネージャー情報</param>
        /// <param name="machine">対象マシン情報</param>
        /// <param name="device">対象device情報</param>
        /// <param name="datacenter">対象data center情報</param>
        /// <param name="profiles">運用定義リスト</param>
        /// <returns>ネットワーク構成変更オブジェクト</returns>
        public IConfigureNetwork ConfigureNetwork(Manager manager, Machine machine, NetworkDevice device, PhysicalGroup datacenter, IList<NetworkProfile> profiles)
        {
            return new ConfigureNetwork(manager, null, null, null, profiles);
        }

        /// <summary>
        /// <para>VLAN-Portバインド作成オブジェクト生成</para>
        /// </summary>
        /// <param name="manager">対象マネージャー情報</param>
        /// <param name="device">対象device情報</param>
        /// <param name="vlan">対象VLAN情報</param>
        /// <param name="port">対象device port情報</param>
        /// <returns>VLAN-Portバインド作成オブジェクト</returns>
        public ICreateVLANBind CreateVLANBind(Manager manager, NetworkDevice device, DeviceVlan vlan, DevicePort port)
        {
            // All four arguments pass through in the same order as received.
            return new CreateVLANBind(manager, device, vlan, port);
        }

        /// <summary>
        /// <para>VLAN-Portバインド削除オブジェクト生成</para>
        /// </summary>
        /// <param name="manager">対象マネージャー情報</param>
        /// <param name="device">対象device情報</param>
        /// <param name="vlan">対象VLAN情報</param>
        /// <param name="port">対象device port情報</param>
        /// <returns>VLAN-Portバインド削除オブジェクト</returns>
        public IDeleteVLANBind DeleteVLANBind(Manager manager, NetworkDevice device, DeviceVlan vlan, DevicePort port)
        {
            // Mirrors CreateVLANBind and passes the same four arguments to the delete object.
            return new DeleteVLANBind(manager, device, vlan, port);
        }

        /// <summary>
        /// <para>情報収集（全件）オブジェクト取得</para>
        /// </summary>
        /// <returns>情報収集（全件）オブジェクト</returns>
        public ICollectAll CollectAll()
        {
            // Parameterless: the returned collector gets no manager or hardware from the provider.
            return new CollectAll();
        }

        /// <summary>
        /// <para>情報刷新（全件）オブジェクト取得</para>
        /// </summary>
        /// <returns>情報刷新（全件）オブジェクト</returns>
        public IRefreshAll RefreshAll()
        {
            // Like CollectAll, this returns a new parameterless object on each call.
            return new RefreshAll();
        }

        /// <summary>
        /// <para>情報収集（スイッチ）オブジェクト取得</para>
        /// </summary>
        /// <returns>情報収集（スイッチ）オブジェクト</returns>
        public ICollectSwitch CollectSwitch()
        {
            return new CollectSwitch();
        }


        /// <summary>
        /// <para>情報刷新（機器単位）オブジェクト取得</para>
        /// </summary>
        /// <param name="hardware">機器情報</param>
        /// <returns>情報刷新オブジェクト</returns>
        public IRefreshHardware RefreshHardware(ModelBase hardware)
        {
            // The hardware is typed as ModelBase, so any model object can be passed; the provider
            // does not narrow it.
            return new RefreshHardware(hardware);
        }

        /// <summary>
        /// <para>情報収集(Manager)オブジェクト取得</para>
        /// </summary>
        /// <param name="manager">対象マネージャー情報</param>
        /// <returns>情報収集(Manager)オブジェクト</returns>
        public ICollectManager CollectManager(Manager manager)
        {
            return new CollectManager(manager);
        }

        /// <summary>
        /// <para>情報収集(マシン)オブジェクト取得</para>
        /// </summary>
        /// <param name="machine">対象マシン情報</param>
        /// <returns>情報収集(マシン)オブジェクト</returns>
        public ICollectMachineRelations CollectMachineRelations(Machine machine)
        {
            // The machine is forwarded unchanged to a new collector.
            return new CollectMachineRelations(machine);
        }
    }
}
