/*
 * Stores and loads custom object nodes, which form a tree: each node row points to its parent by
 * id and carries its own parameter rows. Every read rebuilds the whole subtree under a node by
 * calling Enumerate(Guid) recursively and attaching parameters from the CustomObjectParam DAO.
 * Create, Update and Delete accept only nodes flagged IsXMLCreate. Create and Update derive a
 * backslash-joined path from the parent, which may be a custom object or another node. Delete
 * removes the node's params, child nodes, tags, policy links and relations before the row itself.
 * The Create*Node and Create*Param methods build node trees in memory from disk arrays, network
 * devices, ports and volumes, and save nothing; Enumerate(CustomObject) chooses between a stored
 * tree and one of these built trees.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.CustomObjectNodeTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// カスタムオブジェクトノードDao。
	/// 
	/// </summary>
	/// <seealso cref="ZenvoNor.ConfigurationManagement.Adapter.CustomObjectNodeTableAdapters.TBL_CustomObjectNodeTableAdapter"/>
	public class CustomObjectNode : Element<ZenvoNor.Model.CustomObjectNode>
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="session">セッション</param>
        internal CustomObjectNode(Transaction session)
            : base(session)
        {
            // Enumerate(Guid) and Enumerate(CustomObject) cast TableAdapter back to
            // TBL_CustomObjectNodeTableAdapter to call EnumerateByParentId, so it must stay this
            // adapter type.
            this.TableAdapter = session.GetAdapter<TBL_CustomObjectNodeTableAdapter>();
        }

        /// <summary>
        /// 作成。
        /// (識別子未設定の場合生成して返す)
        /// </summary>
        /// <param name="model">モデル</param>
        /// <exception cref="System.ArgumentException"></exception>
        public override void Create(Model.CustomObjectNode model)
        {
            // The null check must come first, because the next line reads IsXMLCreate.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // Only nodes flagged IsXMLCreate may be stored; nodes built from device models by the
            // Create*Node methods do not pass this check and are rejected.
            if (!model.IsXMLCreate)
            {
                throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
            }

            // Sibling names must be unique under one parent, and the comparison ignores case, so
            // "Port1" and "port1" collide. Each sibling is loaded with its whole subtree and
            // params only to compare names.
            foreach (Model.CustomObjectNode ds in this.Enumerate(model.ParentId))
            {
                if (string.Compare(model.Name, ds.Name, true) == 0)
                {
                    throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT_EXISTS);
                }
            }

            CustomObject coDao = Session.GetDao<CustomObject>();
            CustomObjectNode conoDao = Session.GetDao<CustomObjectNode>();
            // ParentId may point either to a custom object or to another node. The custom object
            // is tried first, and the node table is used only when no custom object has that id.
            Model.CustomObject coModel = coDao.Read(model.ParentId);
            Model.CustomObjectNode conoModel = null;
            if (coModel == null)
            {
                // When the id matches neither a custom object nor a node, the node has no valid
                // parent and is rejected before anything is written.
                conoModel = conoDao.Read(model.ParentId);
                if (conoModel == null)
                {
                    throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
                }
                // A nested node extends its parent's stored path: parent path Rack\Shelf plus name
                // Port1 gives Rack\Shelf\Port1.
                model.path = conoModel.path + "\\" + model.Name;
            }
            else
            {
                // A node directly under a custom object starts from the object's name: object Rack
                // plus node Shelf gives Rack\Shelf.
                model.path = coModel.Name + "\\" + model.Name;
            }
            // The path must be set before base.Create, so that it is stored with the row.
            base.Create(model);
        }

        /// <summary>
        /// 更新。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <exception cref="System.ArgumentException"></exception>
        public override void Update(Model.CustomObjectNode model)
        {
            // Update applies the same IsXMLCreate rule and the same parent lookup as Create.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            if (!model.IsXMLCreate)
            {
                throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
            }

            CustomObject coDao = Session.GetDao<CustomObject>();
            CustomObjectNode conoDao = Session.GetDao<CustomObjectNode>();
            Model.CustomObject coModel = coDao.Read(model.ParentId);
            Model.CustomObjectNode conoModel = null;
            if (coModel == null)
            {
                conoModel = conoDao.Read(model.ParentId);
                if (conoModel == null)
                {
                    throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
                }
                // The path is rebuilt from the parent's current path each time, so a renamed node
                // gets a new path here. Child nodes and params keep the paths they were stored
                // with.
                model.path = conoModel.path + "\\" + model.Name;
            }
            else
            {
                // Under a custom object, Update uses the object name plus the node name, as Create
                // does, so both give the same path for the same node.
                model.path = coModel.Name + "\\" + model.Name;
            }
            base.Update(model);
        }

        /// <summary>
        /// 削除。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <exception cref="System.ArgumentException"></exception>
        public override void Delete(Model.CustomObjectNode model)
        {
            // The cascade below runs in a fixed order: params, then child nodes, then tags, policy
            // links and relations, and the node's own row last.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            if (!model.IsXMLCreate)
            {
                throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
            }

            // Only the params and child nodes already loaded on the model are removed. Read and
            // the Enumerate overloads fill these lists, so a model built by hand with empty lists
            // removes neither.
            CustomObjectParam coparamDao = Session.GetDao<CustomObjectParam>();
            foreach (Model.CustomObjectParam coparamModel in model.Params)
            {
                // Null entries in the list are skipped.
                if (coparamModel != null)
                {
                    coparamDao.Delete(coparamModel);
                }
            }

            foreach (Model.CustomObjectNode conodeModel in model.Nodes)
            {
                if (conodeModel != null)
                {
                    // The recursion is depth-first, so each child's params and descendants go
                    // before the child's row, and every child goes before this node's row.
                    this.Delete(conodeModel);
                }
            }

            Tag tagDao = Session.GetDao<Tag>();
            // Tags are removed by the node's identifier.
            tagDao.Delete(model.Identifier);

            Policy policyDao = Session.GetDao<Policy>();
            // The policies linked to this node are enumerated first and then disconnected from it
            // in one call.
            policyDao.Disconnect(model, policyDao.Enumerate(model));

            CustomObjectRelation correldao = Session.GetDao<CustomObjectRelation>();
            // Relations that reference this identifier are removed before the node row, which
            // base.Delete removes last.
            correldao.DeleteRelated(model.Identifier);
            base.Delete(model);
        }

        /// <summary>
        /// 削除。
        /// </summary>
        /// <param name="parentid">親ID</param>
        public void Delete(Guid parentid)
        {
            // Deletes every direct child of the given parent, and through Delete(model) each
            // child's subtree. The parent row itself is left in place.
            Utility.ThrowNullException(Utility.GetMethodName(),parentid, "parentid");
            //子ノードを削除
            foreach (Model.CustomObjectNode model in Enumerate(parentid))
            {
                // Enumerate(Guid) has already filled Nodes and Params on each child, so the
                // cascade in Delete(model) reaches the whole subtree.
                Delete(model);
            }
        }

        /// <summary>
        /// 取得。
        /// </summary>
        /// <param name="identifier">識別子</param>
        /// <returns>カスタムオブジェクトノードモデル(存在しない場合はnull)</returns>
        public override Model.CustomObjectNode Read(Guid identifier)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), identifier, "identifier");
            // When base.Read finds no row, null is returned at once and no children or params are
            // loaded.
            Model.CustomObjectNode model = base.Read(identifier);
            if (model == null)
            {
                return null;
            }

            //子ノードを取得
            foreach (Model.CustomObjectNode node in this.Enumerate(model.Identifier))
            {
                model.Nodes.Add(node);
            }
            //パラメータを取得
            CustomObjectParam dao = Session.GetDao<CustomObjectParam>();
            foreach (Model.CustomObjectParam param in dao.Enumerate(model.Identifier))
            {
                model.Params.Add(param);
            }

            return model;
        }

        /// <summary>
        /// 列挙。
        /// </summary>
        /// <returns><see cref="ZenvoNor.Model.CustomObjectNode"/>列挙</returns>
        public override IEnumerable<Model.CustomObjectNode> Enumerate()
        {
            List<Model.CustomObjectNode> result = new List<Model.CustomObjectNode>();

            // Each row returned by base.Enumerate gets its subtree and params attached in the same
            // way as Read.
            foreach (Model.CustomObjectNode model in base.Enumerate())
            {
                //子ノードを取得
                foreach (Model.CustomObjectNode node in this.Enumerate(model.Identifier))
                {
                    model.Nodes.Add(node);
                }
                //パラメータを取得
                CustomObjectParam dao = Session.GetDao<CustomObjectParam>();
                foreach (Model.CustomObjectParam param in dao.Enumerate(model.Identifier))
                {
                    model.Params.Add(param);
                }
                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// 列挙。
        /// </summary>
        /// <param name="parentid">親ID</param>
        /// <returns><see cref="ZenvoNor.Model.CustomObjectNode"/>列挙</returns>
        public IEnumerable<Model.CustomObjectNode> Enumerate(Guid parentid)
        {
            // The recursion stops at a node whose id has no children in the table, and such a
            // parent yields an empty list. Each node costs one child query and one param query.
            Utility.ThrowNullException(Utility.GetMethodName(), parentid, "parentid");
            List<Model.CustomObjectNode> result = new List<Model.CustomObjectNode>();

            foreach (Model.CustomObjectNode model in ((TBL_CustomObjectNodeTableAdapter)this.TableAdapter).EnumerateByParentId(parentid))
            {
                //子ノードを取得
                foreach (Model.CustomObjectNode node in this.Enumerate(model.Identifier))
                {
                    model.Nodes.Add(node);
                }
                //パラメータを取得
                CustomObjectParam dao = Session.GetDao<CustomObjectParam>();
                foreach (Model.CustomObjectParam param in dao.Enumerate(model.Identifier))
                {
                    model.Params.Add(param);
                }
                result.Add(model);
            }
            return result;
        }

        /// <summary>
        /// 作成ツリーモデルから違うモデルに変換して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>カスタムオブジェクトノードモデル</returns>
        public IEnumerable<Model.CustomObjectNode> Enumerate(Model.CustomObject model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            List<Model.CustomObjectNode> result = new List<Model.CustomObjectNode>();

            // A stored custom object yields its top-level nodes from the table, each with its full
            // subtree and params, in the same way as Enumerate(Guid).
            if (model.IsXMLCreate)
            {
                foreach (Model.CustomObjectNode node in ((TBL_CustomObjectNodeTableAdapter)this.TableAdapter).EnumerateByParentId(model.Identifier))
                {
                    //子ノードを取得
                    foreach (Model.CustomObjectNode child in this.Enumerate(node.Identifier))
                    {
                        node.Nodes.Add(child);
                    }
                    //パラメータを取得
                    CustomObjectParam dao = Session.GetDao<CustomObjectParam>();
                    foreach (Model.CustomObjectParam param in dao.Enumerate(node.Identifier))
                    {
                        node.Params.Add(param);
                    }
                    result.Add(node);
                }
                return result;
            }

            // A disk array yields exactly one root node, built in memory from SrcDiskArray.
            // Nothing is read from the node table.
            if (model.Type == IntegratedTopologyNodeType.DiskArray)
            {
                result.Add(this.CreateDiskArrayNode(model.SrcDiskArray));
                return result;
            }

            // Servers, network devices, other devices and any type accepted by
            // NetworkDevice.IsTopologyType all use SrcNetworkDevice to build a single root node.
            if (model.Type == IntegratedTopologyNodeType.Server ||
                model.Type == IntegratedTopologyNodeType.NetworkDevice ||
                model.Type == IntegratedTopologyNodeType.OtherDevice ||
                NetworkDevice.IsTopologyType(model.Type))
            {
                result.Add(this.CreateNetworkDeviceNode(model.SrcNetworkDevice));
                return result;
            }

            // Any other non-XML type is rejected.
            throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
        }

        /// <summary>
        /// ディスクアレイドモデルから違うモデルに変換して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>カスタムオブジェクトノードモデル</returns>
        internal Model.CustomObjectNode CreateDiskArrayNode(Model.DiskArray model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            //自分
            Model.CustomObjectNode result = new Model.CustomObjectNode();
            // The node reuses the device's identifier, and DeviceId points back to the same
            // device.
            result.Identifier = model.Identifier;
            // An empty ParentId marks the node as a root that exists only in memory.
            result.ParentId = Guid.Empty;
            result.Name = model.Name;
            // The root path is just the device name, and descendants extend it; for example, array
            // Array1 with volume Vol0 gives Array1\Vol0.
            result.path = model.Name;
            result.HardwareStatus = model.HardwareStatus;
            result.DeviceId = model.Identifier;
            foreach (Model.CustomObjectParam param in this.CreateDiskArrayParam(model))
            {
                result.Params.Add(param);
            }
            //自分の子ディスクボリューム
            DiskVolume dvDao = Session.GetDao<DiskVolume>();
            // Volumes are added before ports, so Nodes lists every volume node ahead of every port
            // node.
            foreach (Model.DiskVolume dv in dvDao.Enumerate(model))
            {
                result.Nodes.Add(this.CreateDiskVolumeNode(dv, result.path));
            }
            //自分の子デバイスポート
            DevicePort dpDao = Session.GetDao<DevicePort>();
            foreach (Model.DevicePort port in dpDao.Enumerate(model))
            {
                result.Nodes.Add(this.CreateDevicePortNode(port, result.path));
            }
            return result;
        }

        /// <summary>
        /// カスタムオブジェクトノードパラメータモデルを生成して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>カスタムオブジェクトノードパラメータモデル</returns>
        internal List<Model.CustomObjectParam> CreateDiskArrayParam(Model.DiskArray model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            List<Model.CustomObjectParam> result = new List<Model.CustomObjectParam>();
            Model.CustomObjectParam param;

            // Public properties are read by reflection, and only the names in the case list become
            // params; any other property is skipped. Params come out in the order GetProperties
            // returns.
            System.Reflection.PropertyInfo[] pinfo = model.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in pinfo)
            {
                switch (pi.Name)
                {
                    case "Identifier":
                    case "Name":
                    case "Type":
                    case "Number":
                    case "Description":
                    case "ManagedStatus":
                    case "IpAddress":
                    case "UserId":
                    case "Password":
                    case "Scope":
                    case "HardwareStatus":
                    case "SerialNumber":
                    case "ManagedSubStatus":
                    case "UsesCapability":
                    case "Manufacturer":
                    case "SummaryStatus":
                    case "OperationalStatus":
                        param = new Model.CustomObjectParam();
                        // A null property value stays null rather than becoming an empty string.
                        // Other values are stored through ToString.
                        if (pi.GetValue(model, null) == null)
                            param.ParameterValue = null;
                        else
                            param.ParameterValue = pi.GetValue(model, null).ToString();
                        param.ParameterKey = pi.Name;
                        // ParameterStruct records the property's type name, for example
                        // System.String, so the text value can be read together with its type.
                        param.ParameterStruct = pi.PropertyType.ToString();
                        // The param path uses the array's name, for example Array1\SerialNumber,
                        // which matches the root node path set in CreateDiskArrayNode.
                        param.path = model.Name + "\\" + pi.Name;
                        result.Add(param);
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// ネットワークデバイスドモデルから違うモデルに変換して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>カスタムオブジェクトノードモデル</returns>
        internal Model.CustomObjectNode CreateNetworkDeviceNode(Model.NetworkDevice model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            //自分
            Model.CustomObjectNode result = new Model.CustomObjectNode();
            result.Identifier = model.Identifier;
            result.ParentId = Guid.Empty;
            result.Name = model.Name;
            // As with disk arrays, the root path is the device name. Only ports are attached below
            // it.
            result.path = model.Name;
            result.HardwareStatus = model.HardwareStatus;
            result.DeviceId = model.Identifier;
            foreach (Model.CustomObjectParam param in this.CreateNetworkDeviceParam(model))
            {
                result.Params.Add(param);
            }
            //自分の子デバイスポート
            DevicePort dpDao = Session.GetDao<DevicePort>();
            // Each port node path becomes Name\PortName, and its params extend that path further.
            foreach (Model.DevicePort port in dpDao.Enumerate(model))
            {
                result.Nodes.Add(this.CreateDevicePortNode(port, result.path));
            }
            return result;
        }

        /// <summary>
        /// カスタムオブジェクトノードパラメータモデルを生成して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>カスタムオブジェクトノードパラメータモデル</returns>
        internal List<Model.CustomObjectParam> CreateNetworkDeviceParam(Model.NetworkDevice model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            List<Model.CustomObjectParam> result = new List<Model.CustomObjectParam>();
            Model.CustomObjectParam param;

            // Uses the same reflection allow-list pattern as CreateDiskArrayParam, with a
            // network-device set of property names.
            System.Reflection.PropertyInfo[] pinfo = model.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in pinfo)
            {
                switch (pi.Name)
                {
                    case "Identifier":
                    case "Uuid":
                    case "Type":
                    case "FunctionType":
                    case "Name":
                    case "IpAddress":
                    case "MacAddress":
                    case "ModelName":
                    case "OsVersion":
                    case "Account":
                    case "LogOnPassword":
                    case "EnablePassword":
                    case "Number":
                    case "ManagedStatus":
                    case "Description":
                    case "ManagedSubStatus":
                    case "ConnectedAddress":
                    case "ParentId":
                    case "Netmask":
                    case "SummaryStatus":
                    case "HardwareStatus":
                        param = new Model.CustomObjectParam();
                        if (pi.GetValue(model, null) == null)
                            param.ParameterValue = null;
                        else
                            param.ParameterValue = pi.GetValue(model, null).ToString();
                        param.ParameterKey = pi.Name;
                        param.ParameterStruct = pi.PropertyType.ToString();
                        // Params hang directly under the device name, for example
                        // Switch1\IpAddress, which matches the root path built in
                        // CreateNetworkDeviceNode.
                        param.path = model.Name + "\\" + pi.Name;
                        result.Add(param);
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// デバイスポートモデルから違うモデルに変換して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="parentpath">パス</param>
        /// <returns>カスタムオブジェクトノードモデル</returns>
        internal Model.CustomObjectNode CreateDevicePortNode(Model.DevicePort model, string parentpath)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            //自分
            Model.CustomObjectNode result = new Model.CustomObjectNode();
            result.Identifier = model.Identifier;
            result.ParentId = Guid.Empty;
            result.Name = model.Name;
            // The port path extends the caller's path: Switch1 plus Port3 gives Switch1\Port3.
            result.path = parentpath + "\\" + model.Name;
            result.DeviceId = model.Identifier;
            result.HardwareStatus = model.HardwareStatus;
            // The source port model is kept on the node, so callers can reach the original object.
            result.SrcDevicePort = model;
            // Params are built under this node's full path, for example Switch1\Port3\BitRate.
            foreach (Model.CustomObjectParam param in this.CreateDevicePortParam(model, result.path))
            {
                result.Params.Add(param);
            }
            return result;
        }

        /// <summary>
        /// カスタムオブジェクトノードパラメータモデルを生成して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="parentpath">パス</param>
        /// <returns>カスタムオブジェクトノードパラメータモデル</returns>
        internal List<Model.CustomObjectParam> CreateDevicePortParam(Model.DevicePort model, string parentpath)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            List<Model.CustomObjectParam> result = new List<Model.CustomObjectParam>();
            Model.CustomObjectParam param;

            // Uses the same reflection allow-list pattern, with port property names.
            System.Reflection.PropertyInfo[] pinfo = model.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in pinfo)
            {
                switch (pi.Name)
                {
                    case "Identifier":
                    case "ParentId":
                    case "Name":
                    case "Type":
                    case "BitRate":
                    case "ConnectionStatus":
                    case "IpAddress":
                    case "MacAddress":
                    case "TagType":
                    case "Description":
                    case "ProtectFlag":
                    case "ManagedStatus":
                    case "ManagedSubStatus":
                    case "Netmask":
                    case "PermanentAddress":
                    case "HardwareStatus":
                        param = new Model.CustomObjectParam();
                        if (pi.GetValue(model, null) == null)
                            param.ParameterValue = null;
                        else
                            param.ParameterValue = pi.GetValue(model, null).ToString();
                        param.ParameterKey = pi.Name;
                        param.ParameterStruct = pi.PropertyType.ToString();
                        // Unlike the device-level param builders, this path comes from the caller
                        // rather than from the model's name.
                        param.path = parentpath + "\\" + pi.Name;
                        result.Add(param);
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// ディスクボリュームモデルから違うモデルに変換して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="parentpath">パス</param>
        /// <returns>カスタムオブジェクトノードモデル</returns>
        internal Model.CustomObjectNode CreateDiskVolumeNode(Model.DiskVolume model, string parentpath)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            //自分
            Model.CustomObjectNode result = new Model.CustomObjectNode();
            result.Identifier = model.Identifier;
            result.ParentId = Guid.Empty;
            result.Name = model.Name;
            // The volume path extends the disk array path, for example Array1\Vol0.
            result.path = parentpath + "\\" + model.Name;
            result.DeviceId = model.Identifier;
            result.HardwareStatus = model.HardwareStatus;
            // The source volume model is kept on the node, in the same way as SrcDevicePort for
            // ports.
            result.SrcDiskVolume = model;
            foreach (Model.CustomObjectParam param in this.CreateDiskVolumeParam(model, result.path))
            {
                result.Params.Add(param);
            }
            return result;
        }

        /// <summary>
        /// カスタムオブジェクトノードパラメータモデルを生成して返す。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="parentpath">パス</param>
        /// <returns>カスタムオブジェクトノードパラメータモデル</returns>
        internal List<Model.CustomObjectParam> CreateDiskVolumeParam(Model.DiskVolume model, string parentpath)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            List<Model.CustomObjectParam> result = new List<Model.CustomObjectParam>();
            Model.CustomObjectParam param;

            // Uses the same reflection allow-list pattern, with volume property names; params are
            // placed under the volume node's path.
            System.Reflection.PropertyInfo[] pinfo = model.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in pinfo)
            {
                switch (pi.Name)
                {
                    case "Identifier":
                    case "Name":
                    case "Type":
                    case "SharedFlag":
                    case "Size":
                    case "Usage":
                    case "Number":
                    case "DiskArrayId":
                    case "Description":
                    case "DiskControllerId":
                    case "ManagedStatus":
                    case "ManagedSubStatus":
                    case "UniqueId":
                    case "StoragePoolId":
                    case "ConsumedSize":
                    case "ExtendedUniqueId":
                    case "Limit":
                    case "Reservation":
                    case "LimitReport":
                    case "HardwareStatus":
                        param = new Model.CustomObjectParam();
                        if (pi.GetValue(model, null) == null)
                            param.ParameterValue = null;
                        else
                            param.ParameterValue = pi.GetValue(model, null).ToString();
                        param.ParameterKey = pi.Name;
                        param.ParameterStruct = pi.PropertyType.ToString();
                        param.path = parentpath + "\\" + pi.Name;
                        result.Add(param);
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// カスタムオブジェクトノード(子)の列挙。
        /// </summary>
        /// <param name="model">カスタムオブジェクトノード</param>
        /// <returns><see cref="ZenvoNor.Model.CustomObjectNode"/>列挙</returns>
        public IEnumerable<Model.CustomObjectNode> Enumerate(Model.CustomObjectNode model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            List<Model.CustomObjectNode> result = new List<Model.CustomObjectNode>();

            // XMLで作成されたカスタムオブジェクトの場合。
            if (model.IsXMLCreate)
            {
                CustomObjectNode dao = Session.GetDao<CustomObjectNode>();
                foreach (Model.CustomObjectNode child in dao.Enumerate(model.Identifier))
                {
                    result.Add(child);
                }
                return result;
            }

            // For an in-memory node, the model's own Nodes collection is returned, not a copy, so
            // changes made through it affect the model.
            return model.Nodes;
        }

        /// <summary>
        /// ノード名指定のノードを検索。
        /// </summary>
        /// <param name="model">カスタムオブジェクトノード</param>
        /// <param name="nodename">ノード名</param>
        /// <returns><see cref="ZenvoNor.Model.CustomObjectNode"/>列挙</returns>
        public IEnumerable<Model.CustomObjectNode> FindNode(Model.CustomObjectNode model, string nodename)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            List<Model.CustomObjectNode> result = new List<Model.CustomObjectNode>();

            // The search works only on the loaded tree in memory: this node's SearchNodeName
            // matches come first, then the matches from each child's subtree, depth-first. No
            // query is made.
            foreach (Model.CustomObjectNode search in model.SearchNodeName(nodename))
            {
                result.Add(search);
            }

            // Only children already present in Nodes are searched, so a stored node must be loaded
            // through Read or Enumerate first.
            foreach (Model.CustomObjectNode child in model.Nodes)
            {
                foreach (Model.CustomObjectNode search in this.FindNode(child, nodename))
                {
                    result.Add(search);
                }
            }

            return result;
        }

        /// <summary>
        /// パラメータ名指定での検索。
        /// </summary>
        /// <param name="model">カスタムオブジェクトノード</param>
        /// <param name="paramname">パラメータ名</param>
        /// <returns><see cref="ZenvoNor.Model.CustomObjectParam"/>列挙</returns>
        public IEnumerable<Model.CustomObjectParam> FindParam(Model.CustomObjectNode model, string paramname)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            List<Model.CustomObjectParam> result = new List<Model.CustomObjectParam>();

            // Mirrors FindNode: this node's SearchParamName matches come first, then those of each
            // loaded child's subtree, depth-first.
            foreach (Model.CustomObjectParam search in model.SearchParamName(paramname))
            {
                result.Add(search);
            }

            foreach (Model.CustomObjectNode child in model.Nodes)
            {
                foreach (Model.CustomObjectParam search in this.FindParam(child, paramname))
                {
                    result.Add(search);
                }
            }

            return result;
        }
    }
}
