/*
 * Reads and writes disk array records inside one transaction session and keeps their linked
 * records in step. Create and both Update methods first turn an Unknown hardware status into
 * Normal. They then derive the summary status from the array's own status and the worst status
 * among its volumes and pools, and write the array row. After that they create or overwrite the
 * custom objects tied to the array's identifier. Delete removes relations, volumes, controllers,
 * pools, ports and custom objects before the array row itself, and only then tries to remove the
 * HBA parts it gathered on the way. The read and enumerate methods pass through to the typed table
 * adapter, except one that runs hand-built SQL and one that groups arrays by pool tag.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using System;

    using System.Collections.Generic;
    using System.Text;
    using System.Net;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement.Adapter.DiskArrayTableAdapters;

    /// <summary>
    /// DiskArrayのデータアクセスオブジェクトです。
    /// </summary>
    public class DiskArray : Element<ZenvoNor.Model.DiskArray>
    {
        private int ColumnMaxSize = int.MaxValue;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">トランザクション</param>
        internal DiskArray(Transaction session)
            : base(session)
        {
            // Every Read and Enumerate overload casts TableAdapter to TBL_DiskArrayTableAdapter,
            // so they depend on this assignment.
            this.TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.DiskArrayTableAdapters.TBL_DiskArrayTableAdapter>();
            this.ExtendedParameterFlag = true;
        }

        /// <see cref="DaoBase&lt;T&gt;.Create" />
        public override void Create(ZenvoNor.Model.DiskArray model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // An Unknown status from the caller is replaced before SetSummaryStatus runs, so the
            // summary never sees an Unknown hardware status on this path.
            if (HardwareStatus.Unknown == model.HardwareStatus)
            {
                model.HardwareStatus = HardwareStatus.Normal;
            }

            // The summary is computed before base.Create, so the stored row already carries it.
            this.SetSummaryStatus(model);

            base.Create(model);
            // Runs after the array row is written. The custom object copies the array's name, IP
            // address and identifier into DeviceId, and both Update overloads later find it again
            // through that DeviceId.
            this.ModifyModel(() =>
            {
                var customObjectDao = Session.GetDao<CustomObject>();
                var customObject = new ZenvoNor.Model.CustomObject();
                customObject.ProductName = model.Name;
                customObject.Type = IntegratedTopologyNodeType.StorageDevice;
                customObject.IPAddress = model.IpAddress;
                customObject.DeviceId = model.Identifier;
                customObject.MaintenanceStatus = MaintenanceStatus.On;
                customObjectDao.Create(customObject);
            });
        }

        /// <see cref="DaoBase&lt;T&gt;.Update" />
        public override void Update(ZenvoNor.Model.DiskArray model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            if (HardwareStatus.Unknown == model.HardwareStatus)
            {
                model.HardwareStatus = HardwareStatus.Normal;
            }

            this.SetSummaryStatus(model);

            base.Update(model);

            this.ModifyModel(() =>
            {
                var customObjectDao = Session.GetDao<CustomObject>();
                // Every custom object with this device id is overwritten. Name, IP address and
                // type come from the array, while Version, Name, Description and the status fields
                // are reset to null, Unknown or None. Any values set on them elsewhere are
                // therefore lost on each update.
                foreach (var customObject in customObjectDao.EnumerateByDeviceId(model.Identifier))
                {
                    customObject.ProductName = model.Name;
                    customObject.Type = IntegratedTopologyNodeType.StorageDevice;
                    customObject.IPAddress = model.IpAddress;
                    customObject.DeviceId = model.Identifier;
                    customObject.MaintenanceStatus = MaintenanceStatus.On;

                    customObject.Version = null;
                    customObject.Name = null;
                    customObject.Description = null;
                    customObject.ManagedStatus = ManagedStatus.Unknown;
                    customObject.MaintenanceStatus = MaintenanceStatus.On;
                    customObject.SummaryStatus = SummaryStatus.None;
                    customObject.HardwareStatus = HardwareStatus.Unknown;
                    customObject.EventPolicyStatus = EventPolicyStatus.Unknown;
                    customObjectDao.BaseUpdate(customObject);
                }
            });
        }

        /// <summary>
        /// モデルを更新します。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="updatePassword">パスワードを更新するかどうか</param>
        public void Update(ZenvoNor.Model.DiskArray model, bool updatePassword)
        {
            // Same status preparation and custom object refresh as Update(model), but the array
            // row is written through UpdateAcceptPassword with the caller's flag instead of
            // base.Update.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            if (HardwareStatus.Unknown == model.HardwareStatus)
            {
                model.HardwareStatus = HardwareStatus.Normal;
            }

            this.SetSummaryStatus(model);
            // The summary status is set on the model before this call, so the written row includes
            // it.
            this.UpdateAcceptPassword(model, updatePassword);

            this.ModifyModel(() =>
            {
                var customObjectDao = Session.GetDao<CustomObject>();
                foreach (var customObject in customObjectDao.EnumerateByDeviceId(model.Identifier))
                {
                    customObject.ProductName = model.Name;
                    customObject.Type = IntegratedTopologyNodeType.StorageDevice;
                    customObject.IPAddress = model.IpAddress;
                    customObject.DeviceId = model.Identifier;
                    customObject.MaintenanceStatus = MaintenanceStatus.On;

                    customObject.Version = null;
                    customObject.Name = null;
                    customObject.Description = null;
                    customObject.ManagedStatus = ManagedStatus.Unknown;
                    customObject.MaintenanceStatus = MaintenanceStatus.On;
                    customObject.SummaryStatus = SummaryStatus.None;
                    customObject.HardwareStatus = HardwareStatus.Unknown;
                    customObject.EventPolicyStatus = EventPolicyStatus.Unknown;
                    customObjectDao.BaseUpdate(customObject);
                }
            });
        }

        /// <see cref="DaoBase&lt;T&gt;.Delete" />
        public override void Delete(ZenvoNor.Model.DiskArray model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Declared outside both delegates so the HBA parts gathered in the first step are
            // still available in the last step, after the array row is gone.
            List<ZenvoNor.Model.Parts> hbas = new List<ZenvoNor.Model.Parts>();
            this.ModifyModel(() =>
            {
                // Manager and physical group relations naming this array are removed first, before
                // any of the array's child records.
                var managerRelationDao = Session.GetDao<ManagerRelation>();
                managerRelationDao.DeleteRelated(model.Identifier);

                var physicalGroupRelationDao = Session.GetDao<PhysicalGroupRelation>();
                physicalGroupRelationDao.DeleteRelated(model.Identifier);

                var diskVolumeDao = Session.GetDao<DiskVolume>();
                foreach (var diskVolume in diskVolumeDao.Enumerate(model))
                {
                    diskVolumeDao.Delete(diskVolume);
                }

                var hbaDao = Session.GetDao<Parts>();
                var diskControllerDao = Session.GetDao<DiskController>();
                // HBA parts are looked up through each controller, so the lookup has to happen
                // before that controller is deleted. An HBA reached through two controllers is
                // added to the list twice.
                foreach (var diskController in diskControllerDao.Enumerate(model))
                {
                    foreach (var hba in hbaDao.Enumerate(diskController))
                    {
                        hbas.Add(hba);
                    }

                    diskControllerDao.Delete(diskController);
                }

                var poolDao = Session.GetDao<StoragePool>();
                foreach (var pool in poolDao.Enumerate(model))
                {
                    poolDao.Delete(pool);
                }

                var devicePortDao = Session.GetDao<DevicePort>();
                foreach (var devicePort in devicePortDao.Enumerate(model))
                {
                    devicePortDao.Delete(devicePort);
                }

                var customObject = Session.GetDao<CustomObject>();
                foreach (var customObj in customObject.EnumerateByDeviceId(model.Identifier))
                {
                    customObject.DeleteByDevice(customObj);
                }
            });

            // The array row itself is deleted only after all dependent rows above are gone.
            base.Delete(model);

            // HBA parts are handled last, once the array and its controllers no longer exist, so
            // any reference they held has already been removed.
            this.ModifyModel(() =>
            {
                var hbaDao = Session.GetDao<Parts>();
                foreach (var hba in hbas)
                {
                    // 他のリソースから参照されていない場合のみ削除
                    hbaDao.TryDeleteHBA(hba);
                }
            });
        }

        /// <summary>
        /// 指定したコントローラーのストレージアレイを返します。
        /// </summary>        
        /// <param name="model">コントローラー</param>
        /// <returns>ストレージアレイ</returns>
        public ZenvoNor.Model.DiskArray Read(ZenvoNor.Model.DiskController model)
        {
            // The null check sits inside the delegate, so it is raised wherever ReadModel runs the
            // delegate, and any wrapping ReadModel applies also covers it.
            return this.ReadModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Read(model);
            });
        }

        /// <summary>
        /// 指定したボリュームのストレージアレイを返します。
        /// </summary>        
        /// <param name="model">ボリューム</param>
        /// <returns>ストレージアレイ</returns>
        public ZenvoNor.Model.DiskArray Read(ZenvoNor.Model.DiskVolume model)
        {
            return this.ReadModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Read(model);
            });
        }

        /// <summary>
        /// 指定したストレージプールのストレージアレイを返します。
        /// </summary>        
        /// <param name="model">ストレージプール</param>
        /// <returns>ストレージアレイ</returns>
        public ZenvoNor.Model.DiskArray Read(ZenvoNor.Model.StoragePool model)
        {
            return this.ReadModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Unlike the controller and volume overloads, this one looks the array up by the
                // pool's stored DiskArrayId.
                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Read(model.DiskArrayId);
            });
        }

        /// <see cref="Element&lt;T&gt;.Enumerate(PhysicalGroup)" />
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ZenvoNor.Model.PhysicalGroup model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <see cref="Element&lt;T&gt;.Connect(PhysicalGroup, IEnumerable&lt;T&gt;)" />
        public void Connect(ZenvoNor.Model.PhysicalGroup model, IEnumerable<ZenvoNor.Model.DiskArray> list)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var dao = Session.GetDao<PhysicalGroupRelation>();
                // One relation per array in the list, pairing the group identifier with the array
                // identifier; an empty list writes nothing.
                foreach (var target in list)
                {
                    var relation = new ZenvoNor.Model.PhysicalGroupRelation(model.Identifier, target.Identifier);
                    dao.Create(relation);
                }
            });
        }

        /// <see cref="Element&lt;T&gt;.Disconnect(PhysicalGroup, IEnumerable&lt;T&gt;)" />
        public void Disconnect(ZenvoNor.Model.PhysicalGroup model, IEnumerable<ZenvoNor.Model.DiskArray> list)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var dao = Session.GetDao<PhysicalGroupRelation>();
                foreach (var target in list)
                {
                    // A relation with the same identifier pair is built only to identify the row
                    // to delete.
                    var relation = new ZenvoNor.Model.PhysicalGroupRelation(model.Identifier, target.Identifier);
                    dao.Delete(relation);
                }
            });
        }

        /// <summary>
        /// マネージャモデルに紐づくストレージアレイを返します。
        /// </summary>        
        /// <param name="model">マネージャ</param>
        /// <returns>ストレージアレイ</returns>
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ZenvoNor.Model.Manager model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 指定したストレージアレイがマネージャに管理されていることを通知します。
        /// </summary>        
        /// <param name="model">マネージャ</param>
        /// <param name="diskArrayModel">ストレージアレイ</param>
        /// <param name="managementKey">マネジメントキー</param>
        public void Connect(ZenvoNor.Model.Manager model, ZenvoNor.Model.DiskArray diskArrayModel, string managementKey)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), diskArrayModel, "diskArrayModel");
                Utility.ThrowNullException(Utility.GetMethodName(), managementKey, "managementKey");

                var dao = Session.GetDao<ManagerRelation>();
                // Unlike the list overload, this relation also carries the management key; a null
                // key is rejected above.
                var relation = new ZenvoNor.Model.ManagerRelation(model.Identifier, diskArrayModel.Identifier, managementKey);
                dao.Create(relation);
            });
        }

        /// <summary>
        /// 指定したストレージアレイがマネージャに管理されていることを通知します。
        /// </summary>        
        /// <param name="model">マネージャ</param>
        /// <param name="list">ストレージアレイ</param>
        public void Connect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.DiskArray> list)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var dao = Session.GetDao<ManagerRelation>();
                foreach (var target in list)
                {
                    // Uses the two-argument relation constructor, so no management key is stored
                    // for these arrays.
                    var relation = new ZenvoNor.Model.ManagerRelation(model.Identifier, target.Identifier);
                    dao.Create(relation);
                }
            });
        }

        /// <summary>
        /// 指定したストレージアレイがマネージャ管理対象でないことを通知します。
        /// </summary>        
        /// <param name="model">マネージャ</param>
        /// <param name="list">ストレージアレイ</param>
        public void Disconnect(ZenvoNor.Model.Manager model, IEnumerable<ZenvoNor.Model.DiskArray> list)
        {
            this.ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var dao = Session.GetDao<ManagerRelation>();
                foreach (var target in list)
                {
                    // The key argument is not used to select arrays here; the relation carries the
                    // manager and array identifiers of each target.
                    var relation = new ZenvoNor.Model.ManagerRelation(model.Identifier, target.Identifier, "");
                    dao.Delete(relation);
                }
            });
        }

        /// <summary>
        /// 指定したHBAに紐づくストレージアレイを返します。
        /// </summary>        
        /// <param name="hba">HBA</param>
        /// <returns>ストレージアレイ</returns>
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ZenvoNor.Model.Parts hba)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), hba, "hba");

                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Enumerate(hba);
            });
        }

        /// <summary>
        /// 指定したIPアドレスを持つストレージアレイを返します。
        /// </summary>        
        /// <param name="ipAddress">IPアドレス</param>
        /// <returns>ストレージアレイ</returns>        
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(IPAddress ipAddress)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), ipAddress, "IPAddress");

                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Enumerate(ipAddress);
            });
        }

        /// <summary>
        /// 指定したシリアルナンバーを持つストレージアレイを返します。
        /// </summary>        
        /// <param name="serialNumber">シリアルナンバー</param>
        /// <returns>ストレージアレイ</returns>        
        public IEnumerable<ZenvoNor.Model.DiskArray> EnumerateBySerialNumber(string serialNumber)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), serialNumber, "serial");

                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).EnumerateBySerialNumber(serialNumber);
            });
        }

        /// <summary>
        /// 指定したマネージャの種別を管理できるストレージアレイを返します。
        /// </summary>        
        /// <param name="managerType">マネージャの種別</param>
        /// <returns>ストレージアレイ</returns>        
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ManagerType managerType)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskArray>(() =>
            {
                // No null check is needed because ManagerType is a value type.
                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Enumerate(managerType);
            });
        }

        /// <summary>
        /// 指定したマネージャの種別および製造元を管理できるストレージアレイを返します。
        /// </summary>
        /// <param name="managerType">マネージャの種別</param>
        /// <param name="manufacturerId">製造元ID</param>
        /// <param name="managedStatus">管理状態</param>
        /// <returns>ストレージアレイ</returns>
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ManagerType? managerType, ManufacturerId? manufacturerId, ManagedStatus managedStatus)
        {
            // The enum's integer value becomes a decimal string, for example a manufacturer id
            // whose value is 5 becomes "5". That string is compared as text with the Manufacturer
            // column, and a missing id stays null so the next overload binds DBNull.
            string manufacturerInfo = string.Empty;
            if (manufacturerId.HasValue)
            {
                manufacturerInfo = ((int)(manufacturerId.Value)).ToString();
            }
            else
            {
                manufacturerInfo = null;
            }

            return Enumerate(managerType, manufacturerInfo, managedStatus);
        }

        /// <summary>
        /// 指定したマネージャの種別および製造元の情報を管理できるストレージアレイを返します。
        /// </summary>
        /// <param name="managerType">マネージャの種別</param>
        /// <param name="manufacturerInfo">製造元の情報</param>
        /// <param name="managedStatus">管理状態</param>
        /// <returns>ストレージアレイ</returns>
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ManagerType? managerType, string manufacturerInfo, ManagedStatus managedStatus)
        {
            // This is an iterator method, so no query is built or run until the result is
            // enumerated. The query and reader are disposed when enumeration ends or the
            // enumerator is disposed.
            using (var query = Utility.CreateQuery(this.Session))
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendFormat("SELECT TBL_DiskArray.* ");
                sb.AppendFormat("FROM TBL_ManagerRelation INNER JOIN TBL_Manager ON ");
                sb.AppendFormat("TBL_ManagerRelation.ManagerId = TBL_Manager.Identifier ");
                sb.AppendFormat("INNER JOIN TBL_DiskArray ON ");
                sb.AppendFormat("TBL_ManagerRelation.TargetId = TBL_DiskArray.Identifier WHERE ");
                // Because of the inner joins, only arrays with at least one manager relation can
                // be returned. An array related to several matching managers comes back once per
                // relation row. A row matches if its manager has the type or the array has the
                // manufacturer text, and its managed status must also match.
                sb.AppendFormat("(TBL_Manager.Type = @Type OR TBL_DiskArray.Manufacturer = @Manufacturer) AND (TBL_DiskArray.ManagedStatus = @ManagedStatus)");

                // Parameters are later addressed by index 0, 1 and 2, so the order of these Add
                // calls must not change.
                query.Parameters.Add("@Type", System.Data.SqlDbType.Int);
                if (managerType.HasValue)
                {
                    query.Parameters[0].Value = (int)(managerType.Value);
                }
                else
                {
                    // With DBNull, "TBL_Manager.Type = @Type" is never true under SQL NULL
                    // comparison, so only the manufacturer side can match. If both filters are
                    // null, no rows are returned.
                    query.Parameters[0].Value = DBNull.Value;
                }

                query.Parameters.Add("@Manufacturer", System.Data.SqlDbType.NVarChar, this.ColumnMaxSize, "Manufacturer");
                if (manufacturerInfo != null)
                {
                    query.Parameters[1].Value = manufacturerInfo;
                }
                else
                {
                    query.Parameters[1].Value = DBNull.Value;
                }

                query.Parameters.Add("@ManagedStatus", System.Data.SqlDbType.Int);
                query.Parameters[2].Value = (int)managedStatus;

                query.CommandText = sb.ToString();
                using (var reader = Utility.ExecuteReader(query))
                {
                    while (reader.Read())
                    {
                        // Each result row is mapped into a new model as it is read, one per yield.
                        yield return Utility.ReaderToModel<ZenvoNor.Model.DiskArray>(reader);
                    }
                }
            }
        }

        /// <summary>
        /// ストレージアレイと所属ストレージプールを返します。
        /// </summary>
        /// <returns>辞書型ストレージアレイ</returns>
        public Dictionary<string, List<ZenvoNor.Model.DiskArray>> EnumerateWithStoragePoolTag()
        {
            // Frame 1 is the calling method, so the exception below names the caller rather than
            // this method.
            var st = new System.Diagnostics.StackFrame(1);
            var method = st.GetMethod();
            string methodName = string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);

            try
            {
                // The session is checked before any adapter query is issued.
                Session.CheckValidity();

                var data = new Dictionary<string, List<ZenvoNor.Model.DiskArray>>();
                // Rows are grouped by TagName, and an array in several pools appears in several
                // lists. For example, rows (A,"p1"), (B,"p1") and (A,"p2") give {"p1":[A,B],
                // "p2":[A]}.
                foreach (DiskArrayWithTag row in ((TBL_DiskArrayTableAdapter)this.TableAdapter).EnumerateWithStoragePoolTag())
                {
                    ZenvoNor.Model.DiskArray diskArray = new ZenvoNor.Model.DiskArray();
                    // Each row is copied into a new DiskArray, so the lists hold DiskArray
                    // instances separate from the row objects.
                    diskArray.Copy((ZenvoNor.Model.DiskArray)row);

                    if (!data.ContainsKey(row.TagName))
                    {
                        data.Add(row.TagName, new List<ZenvoNor.Model.DiskArray>() { diskArray });
                    }
                    else
                    {
                        data[row.TagName].Add(diskArray);
                    }
                }

                return data;
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // Only SqlException is wrapped, keeping the SQL error number and message; other
                // exceptions pass through unchanged.
                throw new DataAccessException(methodName, Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// 指定したマネージャ管理状態に属する全てのデータを取得します。
        /// </summary>        
        /// <param name="managedStatus">マネージャ管理状態</param>
        /// <returns>ストレージアレイ</returns>        
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ManagedStatus managedStatus)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskArray>(() =>
            {
                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Enumerate(managedStatus);
            });
        }

        /// <summary>
        /// 指定したIdentifierリストに属する全てのデータを取得します
        /// </summary>        
        /// <param name="ids">IDリスト</param>
        /// <returns>ストレージアレイ</returns>
        public IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(IEnumerable<Guid> ids)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskArray>(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), ids, "ids");

                return ((TBL_DiskArrayTableAdapter)this.TableAdapter).Enumerate(ids);
            });
        }

        /// <summary>
        /// サマリー状況を決定する
        /// </summary>
        /// <param name="model">ディスクアレイモデル</param>
        private void SetSummaryStatus(ZenvoNor.Model.DiskArray model)
        {
            DaoBase<ZenvoNor.Model.DiskArray>.ModifyCommand volumeAction = null;

            {
                // Holds the worst status found among the array's volumes and pools, ranked Fatal
                // above NonFatal above Normal. The lambdas capture this local, so what they set
                // while ModifyModel runs them is read afterwards.
                HardwareStatus chdHardwareStatus = HardwareStatus.Normal;

                DaoBase<ZenvoNor.Model.DiskArray>.ModifyCommand getDiskVolumeAction = () =>
                {
                    var diskVolumeDao = Session.GetDao<DiskVolume>();
                    foreach (var diskVolume in diskVolumeDao.Enumerate(model))
                    {
                        // A Fatal volume ends the scan, because no later volume can raise the
                        // status further.
                        if (HardwareStatus.Fatal == diskVolume.HardwareStatus)
                        {
                            chdHardwareStatus = HardwareStatus.Fatal;
                            break;
                        }
                        else if (chdHardwareStatus == HardwareStatus.Normal
                                && HardwareStatus.NonFatal == diskVolume.HardwareStatus)
                        {
                            // Only moves Normal to NonFatal, so a NonFatal result is never lowered
                            // back.
                            chdHardwareStatus = HardwareStatus.NonFatal;
                            continue;
                        }
                    }
                };

                this.ModifyModel(getDiskVolumeAction);
                // Pools are scanned only when no volume was Fatal, for the same reason the loops
                // stop on Fatal.
                if (chdHardwareStatus != HardwareStatus.Fatal)
                {
                    if (volumeAction == null)
                    {
                        volumeAction = () =>
                        {
                            var storagePoolDao = Session.GetDao<StoragePool>();
                            foreach (var pool in storagePoolDao.Enumerate(model))
                            {
                                // Same ranking as the volume loop; a Fatal pool also stops the
                                // scan.
                                if (HardwareStatus.Fatal == pool.HardwareStatus)
                                {
                                    chdHardwareStatus = HardwareStatus.Fatal;
                                    break;
                                }
                                else if (chdHardwareStatus == HardwareStatus.Normal
                                        && HardwareStatus.NonFatal == pool.HardwareStatus)
                                {
                                    chdHardwareStatus = HardwareStatus.NonFatal;
                                    continue;
                                }
                            }
                        };
                    }

                    this.ModifyModel(volumeAction);
                }

                // The checks below are in priority order and the first match wins. A Suspended or
                // StrangeVersion sub-status gives Warning even when the hardware status is Fatal.
                if (0 < (model.ManagedSubStatus & (ManagedSubStatus.Suspended | ManagedSubStatus.StrangeVersion)))
                {
                    model.SummaryStatus = SummaryStatus.Warning;
                    return;
                }
                // An unmanaged array is Unmanaged whatever its hardware or child status.
                if (ManagedStatus.NotManaged == model.ManagedStatus)
                {
                    model.SummaryStatus = SummaryStatus.Unmanaged;
                    return;
                }
                // Only the array's own hardware or operational status can produce Critical.
                if (HardwareStatus.Fatal == model.HardwareStatus
                    || HardwareStatus.Fatal == model.OperationalStatus)
                {
                    model.SummaryStatus = SummaryStatus.Critical;
                    return;
                }
                // A Fatal volume or pool gives only Warning, not Critical. For example, hardware
                // Normal, operational Normal and one NonFatal volume with no Fatal pool give
                // chdHardwareStatus NonFatal, which leads to Warning.
                if (HardwareStatus.NonFatal == model.HardwareStatus
                    || HardwareStatus.NonFatal == model.OperationalStatus
                    || HardwareStatus.Fatal == chdHardwareStatus
                    || HardwareStatus.NonFatal == chdHardwareStatus
                    || 0 < (model.ManagedSubStatus & ManagedSubStatus.Inconsistent))
                {
                    model.SummaryStatus = SummaryStatus.Warning;
                    return;
                }
                // Normal requires all three statuses to be Normal, after the Inconsistent check
                // above has already failed.
                if (model.HardwareStatus == HardwareStatus.Normal
                    && model.OperationalStatus == HardwareStatus.Normal
                    && chdHardwareStatus == HardwareStatus.Normal)
                {
                    model.SummaryStatus = SummaryStatus.Normal;
                    return;
                }
            }

            // Reached when no rule matched, for example when OperationalStatus holds a value other
            // than Normal, NonFatal or Fatal.
            model.SummaryStatus = SummaryStatus.Unknown;
        }
    }
}
