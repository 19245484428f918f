/*
 * Reads, lists and deletes virtual network scopes, and fills each scope it reads with its linked
 * physical groups and, on request, its overlay VLAN settings. Read and Enumerate both fetch scope
 * rows through the adapter. They then ask the session's OverlayVlanSetting and PhysicalGroup DAOs
 * for the child lists, so each scope costs one or two extra queries. The OverlayVlanSettingFlag
 * set on this instance decides whether the overlay query runs. Delete clears the overlay settings
 * and physical group links before removing the scope row.
 */
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class VirtualNetworkScope : Element<Model.VirtualNetworkScope>
    {
        /// <summary>
        /// Off by default, so VxlanList stays as the adapter returned it unless a caller sets
        /// OverlayVlanSettingFlag first.
        /// </summary>
        private bool m_OverlayVlanSettingFlag = false;

        internal VirtualNetworkScope(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<Adapter.VirtualNetworkScopeTableAdapters.TBL_VirtualNetworkScopeTableAdapter>();
        }

        /// <summary>
        /// オーバーレイ設定情報の取得有無
        /// </summary>
        public bool OverlayVlanSettingFlag
        {
            get { return m_OverlayVlanSettingFlag; }
            set { m_OverlayVlanSettingFlag = value; }
        }

        /// <summary>
        /// Dependent rows go first: overlay settings, then physical group relations keyed by the
        /// scope identifier, and only then the scope row through the base Delete.
        /// </summary>
        public override void Delete(Model.VirtualNetworkScope model_vns)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model_vns, "model_vns");

            // オーバーレイ設定情報を削除する
            OverlayVlanSetting daoOverlayVlanSetting = Session.GetDao<OverlayVlanSetting>();
            daoOverlayVlanSetting.Delete(model_vns);

            PhysicalGroupRelation daoPgr = Session.GetDao<PhysicalGroupRelation>();
            daoPgr.DeleteRelated(model_vns.Identifier);

            base.Delete(model_vns);
        }

        public override Model.VirtualNetworkScope Read(Guid identifier)
        {
            return ReadModel(() =>
            {
                Model.VirtualNetworkScope model = ((Adapter.VirtualNetworkScopeTableAdapters.TBL_VirtualNetworkScopeTableAdapter)TableAdapter).Read(identifier);
                // An unknown identifier yields null here, and no child query runs.
                if (model == null)
                {
                    return null;
                }
                            
                OverlayVlanSetting overlayVlanSetting = Session.GetDao<OverlayVlanSetting>();
                PhysicalGroup physicalGroup = Session.GetDao<PhysicalGroup>();
                // オーバーレイ設定情報を取得する
                if (OverlayVlanSettingFlag)
                {
                    // DeviceVlanFlag is set on the OverlayVlanSetting DAO before its Enumerate
                    // call, whose results are appended to the scope's VxlanList.
                    overlayVlanSetting.DeviceVlanFlag = true;
                    foreach (Model.OverlayVlanSetting vlanSetting in overlayVlanSetting.Enumerate(model))
                    {
                        model.VxlanList.Add(vlanSetting);
                    }
                }

                // Physical groups are loaded whatever the flag says.
                foreach (Model.PhysicalGroup group in physicalGroup.Enumerate(model))
                {
                    model.DatacenterList.Add(group);
                }

                return model;
            });
        }

        public IEnumerable<Model.VirtualNetworkScope> Enumerate(Model.PhysicalGroup model)
        {
            // Unlike Read, the null check runs before EnumerateModel is called, so a null group
            // throws at once.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            return EnumerateModel(() =>
            {
                List<Model.VirtualNetworkScope> result = new List<Model.VirtualNetworkScope>();
                OverlayVlanSetting overlayVlanSetting = Session.GetDao<OverlayVlanSetting>();
                PhysicalGroup physicalGroup = Session.GetDao<PhysicalGroup>();
               
                foreach (Model.VirtualNetworkScope scope in ((Adapter.VirtualNetworkScopeTableAdapters.TBL_VirtualNetworkScopeTableAdapter)TableAdapter).Enumerate(model))
                {
                    // オーバーレイ設定情報を取得する
                    if (OverlayVlanSettingFlag)
                    {
                        overlayVlanSetting.DeviceVlanFlag = true;
                        foreach (Model.OverlayVlanSetting vlanSetting in overlayVlanSetting.Enumerate(scope))
                        {
                            scope.VxlanList.Add(vlanSetting);
                        }
                    }

                    // スコープに紐づく物理グループのリストを設定
                    foreach (Model.PhysicalGroup group in physicalGroup.Enumerate(scope))
                    {
                        scope.DatacenterList.Add(group);
                    }

                    result.Add(scope);
                }

                return result;
            });
        }

        /// <summary>
        /// 指定した物理グループ以外にスコープが紐づいているかを確認
        /// </summary>
        /// <param name="scope">仮想ネットワークスコープ</param>
        /// <param name="dc">物理グループ</param>
        /// <returns>結果</returns>
        public bool IsRelatedOthers(Model.VirtualNetworkScope scope, Model.PhysicalGroup dc)
        {
            // Returns true as soon as one linked physical group has an identifier other than dc's,
            // else false; a scope with no links also gives false. For example, links {A} with dc A
            // give false, and links {A, B} give true.
            return GetType(() =>
            {
                PhysicalGroup daoPhysicalGroup = Session.GetDao<PhysicalGroup>();
                IEnumerable<Model.PhysicalGroup> list= daoPhysicalGroup.Enumerate(scope);
                foreach (Model.PhysicalGroup group in list)
                {
                    if (group.Identifier != dc.Identifier)
                    {
                        return true;
                    }
                }
                return false;
            });
        }
    }
 }
