/*
 * Data access for logical device information: reading it by parent device, and deleting it
 * together with the ports and VLANs that belong to it. Delete takes the DevicePort and DeviceVlan
 * DAOs from the same session and deletes each child they enumerate for the model. Only then does
 * the base Delete remove the device record itself.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.LogicalDeviceInfoTableAdapters;
using ZenvoNor.Model;
using LogicalDeviceInfoModel = ZenvoNor.Model.LogicalDeviceInfo;
using DevicePortModel = ZenvoNor.Model.DevicePort;
using DeviceVlanModel = ZenvoNor.Model.DeviceVlan;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class LogicalDeviceInfo : Element<LogicalDeviceInfoModel>
    {
        internal LogicalDeviceInfo( Transaction session )
            : base( session )
        {
            TableAdapter = session.GetAdapter<TBL_LogicalDeviceInfoTableAdapter>();
        }

        public override void Delete( LogicalDeviceInfoModel model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

            ModifyModel( () =>
            {
                DevicePort Port = Session.GetDao<DevicePort>();
                // Ports are removed before VLANs, and both before the device itself, so no child
                // row is left pointing at a deleted device.
                foreach ( DevicePortModel e in Port.Enumerate( model ) )
                {
                    Port.Delete( e );
                }

                DeviceVlan Vlan = Session.GetDao<DeviceVlan>();
                foreach ( DeviceVlanModel e in Vlan.Enumerate( model ) )
                {
                    Vlan.Delete( e );
                }
            } );

            base.Delete( model );
        }

        /// <summary>
        /// Obtain a list of the specified logical device information 
        /// </summary>
        /// <param name="ParentId">The identifier of the parent device</param>
        /// <returns>List of logical device information</returns>
        public IEnumerable<LogicalDeviceInfoModel> EnumerateByParentId( Guid ParentId )
        {
            // Reads every logical device entry whose parent is ParentId. No null check is needed
            // because Guid is a value type.
            return EnumerateModel( () =>
            {
                return ( ( TBL_LogicalDeviceInfoTableAdapter )TableAdapter).EnumerateByParentId( ParentId );
            } );
        }
    }
}
