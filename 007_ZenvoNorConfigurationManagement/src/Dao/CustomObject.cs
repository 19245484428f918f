/*
 * Stores and loads custom objects of two kinds, chosen by IsXMLCreate: XML-created objects carry
 * their own name and data, while device-backed objects mirror a disk array or network device found
 * by DeviceId. Every read path sends each row through one of two fill helpers, which append
 * policies and nodes taken from sibling DAOs that come from the same session. Device-backed reads
 * also overwrite the status fields with the device's values. Updates to a device-backed object
 * push its HardwareStatus back to the source device before the row is written. Deletes first
 * remove nodes, relations, tags and policy links, and only then the row itself.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using ZenvoNor.ConfigurationManagement.Adapter.CustomObjectTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class CustomObject : Element<ZenvoNor.Model.CustomObject>
    {
        /// <summary>
        /// The table adapter comes from the session passed in, which is also the session every
        /// later GetDao call in this class uses.
        /// </summary>
        internal CustomObject(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_CustomObjectTableAdapter>();
        }

        public override void Create(ZenvoNor.Model.CustomObject model)
        {

            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Only XML-created objects get the name-uniqueness check and a computed summary
            // status; device-backed objects go straight to the base insert.
            if (model.IsXMLCreate == true)
            {
                // The loop throws on the first match, so any existing row with this name stops
                // creation, and an empty result lets it continue.
                foreach (ZenvoNor.Model.CustomObject s in ((TBL_CustomObjectTableAdapter)TableAdapter).EnumerateByName(model.Name))
                {
                    throw new System.ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT_EXISTS);
                }

                this.SetSummaryStatus(model);
            }

            base.Create(model);
        }

        public override void Update(ZenvoNor.Model.CustomObject model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Branch order matters: if both SrcDiskArray and SrcNetworkDevice are set, only the
            // disk array receives the hardware status.
            if (model.IsXMLCreate == true)
            {
                this.SetSummaryStatus(model);
            }
            else if (model.SrcDiskArray != null)
            {
                DiskArray dao = this.Session.GetDao<DiskArray>();
                ZenvoNor.Model.DiskArray diskarray = dao.Read(model.DeviceId);
                // If no device row exists for DeviceId, nothing is propagated, but the custom
                // object row below is still updated.
                if (diskarray != null)
                {
                    diskarray.HardwareStatus = model.HardwareStatus;
                    dao.Update(diskarray);
                }
            }
            else if (model.SrcNetworkDevice != null)
            {
                NetworkDevice dao = this.Session.GetDao<NetworkDevice>();
                ZenvoNor.Model.NetworkDevice device = dao.Read(model.DeviceId);
                if (device != null)
                {
                    device.HardwareStatus = model.HardwareStatus;
                    dao.Update(device);
                }
            }

            // This runs in every branch, so the custom object row is written whether or not a
            // device was found.
            base.Update(model);
        }

        /// <summary>
        /// Writes the row as given, without recomputing summary status and without touching any
        /// disk array or network device.
        /// </summary>
        internal void BaseUpdate(ZenvoNor.Model.CustomObject model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            base.Update(model);
        }

        public override void Delete(ZenvoNor.Model.CustomObject model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Device-backed objects are rejected here. DeleteByDevice removes those without
            // checking IsXMLCreate.
            if (model.IsXMLCreate == false)
            {
                throw new System.ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
            }

            // Nodes, relations, tags and policy links are all removed before base.Delete, so the
            // custom object row is the last thing deleted.
            CustomObjectNode cnobject = this.Session.GetDao<CustomObjectNode>();
            cnobject.Delete(model.Identifier);

            CustomObjectRelation crel = this.Session.GetDao<CustomObjectRelation>();
            crel.DeleteRelated(model.Identifier);

            Tag tag = this.Session.GetDao<Tag>();
            tag.Delete(model.Identifier);

            Policy dao = this.Session.GetDao<Policy>();
            dao.Disconnect(model, model.Policies);

            base.Delete(model);
        }

        /// <summary>
        /// Relations and tags are cleared twice, once under the object's own identifier and once
        /// under its DeviceId. Policies are then disconnected from the custom object and from each
        /// source device that is attached.
        /// </summary>
        internal void DeleteByDevice(ZenvoNor.Model.CustomObject model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            CustomObjectRelation crel = this.Session.GetDao<CustomObjectRelation>();
            crel.DeleteRelated(model.Identifier);
            crel.DeleteRelated(model.DeviceId);

            Tag tag = this.Session.GetDao<Tag>();
            tag.Delete(model.Identifier);
            tag.Delete(model.DeviceId);

            Policy dao = this.Session.GetDao<Policy>();
            dao.Disconnect(model, model.Policies);

            if (model.SrcDiskArray != null)
            {
                dao.Disconnect(model.SrcDiskArray, model.Policies);
            }

            if (model.SrcNetworkDevice != null)
            {
                dao.Disconnect(model.SrcNetworkDevice, model.Policies);
            }

            base.Delete(model);
        }


        public override ZenvoNor.Model.CustomObject Read(Guid identifier)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), identifier, "identifier");

            ZenvoNor.Model.CustomObject model = base.Read(identifier);
            if (model == null)
            {
                return null;
            }

            // Same dispatch as Read(IPAddress) and Enumerate: the stored flag picks which helper
            // fills the model.
            if (model.IsXMLCreate == true)
            {
                return this.GetXMLCustomObjectData(model);
            }
            else
            {
                return this.GetDeviceCustomObjectData(model);
            }
        }

        /// <summary>
        /// Unlike the Guid and IP lookups, a row found by name is always filled as XML-created,
        /// whatever its IsXMLCreate value.
        /// </summary>
        public ZenvoNor.Model.CustomObject Read(string name)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), name, "name");

            ZenvoNor.Model.CustomObject model
                 = ((TBL_CustomObjectTableAdapter)TableAdapter).Read(name);

            if (model == null)
            {
                return null;
            }

            return this.GetXMLCustomObjectData(model);
        }

        public ZenvoNor.Model.CustomObject Read(IPAddress ipaddress)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), ipaddress, "ipaddress");

            ZenvoNor.Model.CustomObject model
                 = ((TBL_CustomObjectTableAdapter)TableAdapter).Read(ipaddress);

            if (model == null)
            {
                return null;
            }

            if (model.IsXMLCreate == true)
            {
                return this.GetXMLCustomObjectData(model);
            }
            else
            {
                return this.GetDeviceCustomObjectData(model);
            }
        }

        /// <summary>
        /// Appends the object's own policies and nodes to its existing collections, then clears
        /// DeviceId and both source devices so an XML-created result never carries device links.
        /// </summary>
        internal ZenvoNor.Model.CustomObject GetXMLCustomObjectData(ZenvoNor.Model.CustomObject model)
        {
            Policy pdao = this.Session.GetDao<Policy>();
            foreach (ZenvoNor.Model.Policy pitem in pdao.Enumerate(model))
            {
                model.Policies.Add(pitem);
            }

            CustomObjectNode cnodedao = this.Session.GetDao<CustomObjectNode>();
            foreach (ZenvoNor.Model.CustomObjectNode node in cnodedao.Enumerate(model))
            {
                model.Nodes.Add(node);
            }

            model.DeviceId = Guid.Empty;
            model.SrcDiskArray = null;
            model.SrcNetworkDevice = null;

            return model;
        }

        /// <summary>
        /// DiskArray goes to the disk-array helper. The three network types, and any type
        /// NetworkDevice.IsTopologyType accepts, go to the network helper. Any other type throws,
        /// so an unsupported row aborts the caller.
        /// </summary>
        internal ZenvoNor.Model.CustomObject GetDeviceCustomObjectData(ZenvoNor.Model.CustomObject model)
        {
            if (model.Type == IntegratedTopologyNodeType.DiskArray)
            {
                return this.GetDiskArrayCustomObjectData(model);
            }
            else if (model.Type == IntegratedTopologyNodeType.IOModuleNetworkDevice
                || model.Type == IntegratedTopologyNodeType.ManagementModuleNetworkDevice
                || model.Type == IntegratedTopologyNodeType.NetworkDevice
                || NetworkDevice.IsTopologyType(model.Type))
            {
                return this.GetNetworkDeviceCustomObjectData(model);
            }

            throw new System.ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
        }

        /// <summary>
        /// Reads the disk array named by DeviceId. It clears Version, Name and Description and
        /// copies the three statuses from the device.
        /// </summary>
        internal ZenvoNor.Model.CustomObject GetDiskArrayCustomObjectData(ZenvoNor.Model.CustomObject model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                DiskArray dao = this.Session.GetDao<DiskArray>();
                Policy pdao = this.Session.GetDao<Policy>();
                CustomObjectNode cnodedao = this.Session.GetDao<CustomObjectNode>();

                ZenvoNor.Model.DiskArray diskarray = dao.Read(model.DeviceId);

                model.Version = null;
                model.Name = null;
                model.Description = null;
                model.ManagedStatus = diskarray.ManagedStatus;
                model.SummaryStatus = diskarray.SummaryStatus;
                model.HardwareStatus = diskarray.HardwareStatus;
                model.SrcDiskArray = diskarray;

                // Policies are listed for the disk array, not for the custom object, while nodes
                // below are still listed for the custom object.
                foreach (ZenvoNor.Model.Policy pitem in pdao.Enumerate(diskarray))
                {
                    model.Policies.Add(pitem);
                }

                foreach (ZenvoNor.Model.CustomObjectNode node in cnodedao.Enumerate(model))
                {
                    model.Nodes.Add(node);
                }

                return model;
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, new object[] { ex.Number, ex.Message });
            }
        }

        /// <summary>
        /// Works like the disk-array helper, but it keeps the device's Description instead of
        /// clearing it, and policies come from the network device.
        /// </summary>
        internal ZenvoNor.Model.CustomObject GetNetworkDeviceCustomObjectData(ZenvoNor.Model.CustomObject model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                NetworkDevice dao = this.Session.GetDao<NetworkDevice>();
                Policy pdao = this.Session.GetDao<Policy>();
                CustomObjectNode cnodedao = this.Session.GetDao<CustomObjectNode>();

                ZenvoNor.Model.NetworkDevice networkdevice = dao.Read(model.DeviceId);

                model.Version = null;
                model.Name = null;
                model.Description = networkdevice.Description;
                model.ManagedStatus = networkdevice.ManagedStatus;
                model.SummaryStatus = networkdevice.SummaryStatus;
                model.HardwareStatus = networkdevice.HardwareStatus;
                model.SrcNetworkDevice = networkdevice;

                foreach (ZenvoNor.Model.Policy pitem in pdao.Enumerate(networkdevice))
                {
                    model.Policies.Add(pitem);
                }

                foreach (ZenvoNor.Model.CustomObjectNode node in cnodedao.Enumerate(model))
                {
                    model.Nodes.Add(node);
                }

                return model;
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, new object[] { ex.Number, ex.Message });
            }
        }

        /// <summary>
        /// The whole result is built into a list before returning, so every row's policies and
        /// nodes are loaded up front rather than lazily.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.CustomObject> EnumerateByXML()
        {
            List<ZenvoNor.Model.CustomObject> list = new List<ZenvoNor.Model.CustomObject>();

            foreach (ZenvoNor.Model.CustomObject model in ((TBL_CustomObjectTableAdapter)TableAdapter).EnumerateByXML())
            {
                ZenvoNor.Model.CustomObject data = this.GetXMLCustomObjectData(model);
                list.Add(data);
            }
            return list;
        }

        /// <summary>
        /// Every row is treated as device-backed. One row with an unsupported Type throws and ends
        /// the whole enumeration.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.CustomObject> EnumerateByDevice()
        {
            List<ZenvoNor.Model.CustomObject> list = new List<ZenvoNor.Model.CustomObject>();

            foreach (ZenvoNor.Model.CustomObject model in ((TBL_CustomObjectTableAdapter)TableAdapter).EnumerateByDevice())
            {
                ZenvoNor.Model.CustomObject data = GetDeviceCustomObjectData(model);
                if (data != null)
                {
                    list.Add(data);
                }
            }
            return list;
        }

        /// <summary>
        /// Mixes both kinds: each row is filled as XML-created or as device-backed according to its
        /// own flag.
        /// </summary>
        public override IEnumerable<ZenvoNor.Model.CustomObject> Enumerate()
        {
            List<ZenvoNor.Model.CustomObject> list = new List<ZenvoNor.Model.CustomObject>();

            foreach (ZenvoNor.Model.CustomObject model in ((TBL_CustomObjectTableAdapter)TableAdapter).Enumerate())
            {
                if (model.IsXMLCreate == true)
                {
                    list.Add(this.GetXMLCustomObjectData(model));
                }
                else
                {
                    ZenvoNor.Model.CustomObject data = GetDeviceCustomObjectData(model);
                    if (data != null)
                    {
                        list.Add(data);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Rows matching deviceid are all filled as device-backed, whatever their IsXMLCreate
        /// value.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.CustomObject> EnumerateByDeviceId(Guid deviceid)
        {
            List<ZenvoNor.Model.CustomObject> list = new List<ZenvoNor.Model.CustomObject>();

            foreach (ZenvoNor.Model.CustomObject model in ((TBL_CustomObjectTableAdapter)TableAdapter).EnumerateByDeviceId(deviceid))
            {
                ZenvoNor.Model.CustomObject data = this.GetDeviceCustomObjectData(model);
                if (data != null)
                {
                    list.Add(data);
                }
            }

            return list;
        }

        /// <summary>
        /// Stores the value that model.GetSummaryStatus computes into SummaryStatus, so it is saved
        /// with the row on create and update.
        /// </summary>
        private void SetSummaryStatus(ZenvoNor.Model.CustomObject model)
        {
            model.SummaryStatus = model.GetSummaryStatus();
        }
    }
}
