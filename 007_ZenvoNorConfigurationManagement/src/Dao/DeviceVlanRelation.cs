/*
 * Removes a device VLAN's relation rows through the relation table adapter, which the constructor
 * takes from the transaction and each call casts back.
 */
using ZenvoNor.ConfigurationManagement.Adapter.DeviceVlanRelationTableAdapters;
using ZenvoNor.Model;
using System;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// デバイスVLANの関連を管理します。
    /// </summary>
    public class DeviceVlanRelation : Relation<ZenvoNor.Model.DeviceVlanRelation>
    {
        internal DeviceVlanRelation(Transaction session)
            : base(session)
        {
            this.TableAdapter = session.GetAdapter<TBL_DeviceVlanRelationTableAdapter>();
        }
        /// <summary>
        /// データベース上にある、デバイスVLANに関連したデータを削除します。
        /// </summary>
        /// <param name="elementId">デバイスVLANのIDです。</param>
        public void DeleteRelated(Guid elementId)
        {
            // Both deletes run in one ModifyModel delegate: first rows where the id is the device
            // VLAN, then rows where it is the target.
            this.ModifyModel(() =>
            {
                ((TBL_DeviceVlanRelationTableAdapter)this.TableAdapter).DeleteByDeviceVlanId(elementId);
                ((TBL_DeviceVlanRelationTableAdapter)this.TableAdapter).DeleteByTargetId(elementId);
            });
        }


    }
}
