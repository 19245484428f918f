namespace ZenvoNor.ConfigurationManagement.Dao
{
    #region Using Directives

    using ZenvoNor.ConfigurationManagement.Adapter.DiskVolumeTableAdapters;

    using ZenvoNor.Model;
    using System.Linq;
    using System;
    using System.Collections.Generic;

    #endregion


	/// <summary>
	///		Data access for disk volumes.
    /// </summary>
	/// <remarks>
    ///		Supports creating, reading, updating and deleting disk volumes.
	/// </remarks>
	public class DiskVolume : Element<ZenvoNor.Model.DiskVolume>
	{
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        /// <param name="session">
        /// The transaction the data access belongs to.
        /// </param>
        internal DiskVolume(Transaction session)
            : base(session)
        {
            // The table adapter is taken from the session, so all queries of this instance go
            // through that session's transaction.
            base.TableAdapter = session.GetAdapter<TBL_DiskVolumeTableAdapter>();
        }

        #region Override of Element<M>

        /// <summary>
        ///     Creates a disk volume.
        /// </summary>
        /// <param name="model">
        ///     The disk volume to create.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     model is null.
        /// </exception>
        public override void Create(ZenvoNor.Model.DiskVolume model)
        {
            ModifyCommand registerChanges = null;

            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Default is stored as Normal, so a volume is never persisted with the Default status
            // and the health checks below compare against Normal only.
            if (model.HardwareStatus == HardwareStatus.Default)
            {
                model.HardwareStatus = HardwareStatus.Normal;
            }

            // The volume row is created before the array check is passed on, so the array refresh
            // sees the volume that was just added.
            base.Create(model);

            // A volume created as Normal never triggers an array refresh; only a volume created in
            // any other status does.
            if (model.HardwareStatus != HardwareStatus.Normal)
            {
                if (registerChanges == null)
                {
                    // The refresh is wrapped in a delegate and handed to ModifyModel, so it goes
                    // through the same path as the other changes of this session.
                    registerChanges = delegate
                    {
                        var diskArrayDao = Session.GetDao<DiskArray>();
                        var diskArray = diskArrayDao.Read(model);

                        if (diskArray != null)
                        {
                            // The array is updated only while its summary is still Normal. An
                            // array that is already in another summary status is left as it is, so
                            // adding a second faulty volume causes no further array update.
                            if (diskArray.SummaryStatus == SummaryStatus.Normal)
                            {
                                diskArrayDao.Update(diskArray);
                            }
                        }
                    };
                }
                this.ModifyModel(registerChanges);
            }
        }

        /// <summary>
        ///     Updates a disk volume.
        /// </summary>
        /// <param name="model">
        ///     The disk volume to update.
        /// </param>
        public override void Update(ZenvoNor.Model.DiskVolume model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // Default is mapped to Normal here as well, so the comparisons below never see
            // Default.
            if (model.HardwareStatus == HardwareStatus.Default)
            {
                model.HardwareStatus = HardwareStatus.Normal;
            }

            UpdateWithExtendedParameterFlag(model);

            // The array check runs for every update but calls the array update only on a change of
            // health. For example, array Error and volume now Normal gives an update, and array
            // Normal and volume not Normal gives an update. The pairs Error/not Normal and
            // Normal/Normal give no update.
            this.ModifyModel(delegate
            {
                var diskArrayDao = Session.GetDao<DiskArray>();
                var diskArray = diskArrayDao.Read(model);

                if (diskArray != null)
                {
                    // The volume has recovered while the array still shows Error.
                    if (diskArray.SummaryStatus == SummaryStatus.Error
                        &&
                        model.HardwareStatus == HardwareStatus.Normal)
                    {
                        diskArrayDao.Update(diskArray);
                    }
                    else if (diskArray.SummaryStatus == SummaryStatus.Normal
                        &&
                        model.HardwareStatus != HardwareStatus.Normal)
                    {
                        diskArrayDao.Update(diskArray);
                    }
                }
            });
        }

        /// <summary>
        ///     Deletes a disk volume together with its relations and partitions.
        /// </summary>
        /// <param name="model">
        ///     The disk volume to delete.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     model is null.
        /// </exception>
        public override void Delete(ZenvoNor.Model.DiskVolume model)
        {
            ModifyCommand registerChanges = null;

            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // The controller relations, the partitions and the volume group relations of the
            // volume are handed to ModifyModel before the volume row itself is deleted, because
            // those rows refer to the volume's identifier.
            this.ModifyModel(delegate
            {
                var relation = Session.GetDao<DiskVolumeRelation>();
                relation.DeleteRelated(model.Identifier);

                var partition = Session.GetDao<DiskPartition>();
                // The partitions are listed before the loop and deleted one at a time through
                // their own data access, so each one goes through DiskPartition.Delete.
                var partitions = partition.Enumerate(model);
                foreach (var item in partitions)
                {
                    partition.Delete(item);
                }

                var vgRelation = Session.GetDao<VolumeGroupRelation>();
                vgRelation.DeleteRelated(model.Identifier);
            });

            // The in-memory model stays usable after this call; its HardwareStatus and identity
            // are still read below to find the array.
            base.Delete(model);

            // Removing a Normal volume never changes the array's health, so only a volume in any
            // other status leads to the array check.
            if (model.HardwareStatus != HardwareStatus.Normal)
            {
                if (registerChanges == null)
                {
                    registerChanges = delegate
                    {
                        var diskArrayDao = Session.GetDao<DiskArray>();
                        var diskArray = diskArrayDao.Read(model);

                        if (diskArray != null)
                        {
                            // The array is updated only if it is in Error, since removing an
                            // unhealthy volume can only lift an error summary.
                            if (diskArray.SummaryStatus == SummaryStatus.Error)
                            {
                                diskArrayDao.Update(diskArray);
                            }
                        }
                    };
                }
                this.ModifyModel(registerChanges);
            }
        }

        #endregion

        #region Single, Enumerate

        /// <summary>
        /// Reads the storage volume of a datastore.
        /// </summary>
        public ZenvoNor.Model.DiskVolume ReadOfStorageVolumeByDatastoreId(Guid datastoreId)
        {
            return this.ReadModel<ZenvoNor.Model.DiskVolume>(delegate { return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).ReadOfStorageVolumeByDatastoreId(datastoreId); });
        }

        /// <summary>
        /// Reads a storage volume by its unique id.
        /// </summary>
        public ZenvoNor.Model.DiskVolume ReadOfStorageVolumeByUniqueId(string uniqueId)
        {
            // The null check runs inside the delegate, so the exception is raised when ReadModel
            // runs the delegate.
            return this.ReadModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), uniqueId, "uniqueId");
                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).ReadOfStorageVolumeByUniqueId(uniqueId);
            });
        }

        /// <summary>
        /// Reads a storage volume by IP address and mount point.
        /// </summary>
        public ZenvoNor.Model.DiskVolume ReadOfStorageVolumeByIpAndMountPoint(string ipAddress, string mountPoint)
        {
            return this.ReadModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), ipAddress, "ipAddress");
                Utility.ThrowNullException(Utility.GetMethodName(), mountPoint, "mountPoint");
                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).ReadOfStorageVolumeByIpAndMountPoint(ipAddress, mountPoint);
            });
        }

        /// <summary>
        /// Reads a storage volume by machine, HBA number and LUN.
        /// </summary>
        public ZenvoNor.Model.DiskVolume ReadOfStorageVolumeByHbaNoAndLun(Guid machineId, string hbaNo, int lun)
        {
            return this.ReadModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), hbaNo, "hbaNo");
                // machineId and lun are value types and need no null check. Only hbaNo is checked.
                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).ReadOfStorageVolumeByHbaNoAndLun(machineId, hbaNo, lun);
            });
        }

        /// <summary>
        ///     Enumerates the disk volumes of a disk array.
        /// </summary>
        /// <param name="model">
        ///     The disk array.
        /// </param>
        public IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.DiskArray model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// Reads a disk volume by its number within a disk array.
        /// </summary>
        public ZenvoNor.Model.DiskVolume ReadByNumber(Guid arrayId, int number)
        {
            return this.ReadModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).ReadByNumber(arrayId, number);
            });
        }

        /// <summary>
        /// Reads a disk volume by its name within a disk array.
        /// </summary>
        public ZenvoNor.Model.DiskVolume ReadByName(Guid arrayId, string name, bool isIgnoreCase)
        {
            return this.ReadModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), name, "name");

                // When isIgnoreCase is true, the plain ReadByName query is used. When it is false,
                // the ReadByCollateName query is used for a case-sensitive match.
                if (isIgnoreCase)
                {
                    return ((TBL_DiskVolumeTableAdapter)TableAdapter).ReadByName(arrayId, name);
                }
                else
                {
                    return ((TBL_DiskVolumeTableAdapter)TableAdapter).ReadByCollateName(arrayId, name);
                }                
            });
        }

        /// <summary>
        /// Enumerates the disk volumes of a disk array with their tags.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateWithTag(ZenvoNor.Model.DiskArray model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // The volumes are read through this class's Enumerate(DiskArray) and then
                    // given their tags in a second step.
                    var outVolumeLists = AppendTagToModelList(this.Enumerate(model));
                    return outVolumeLists;
                });
        }

        /// <summary>
        /// Sets the tags of the given disk volumes.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> AppendTagToModelList(IEnumerable<ZenvoNor.Model.DiskVolume> volList)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), volList, "volList");

                    // Each volume's Tag property is assigned by the callback that
                    // Utility.AppendTagToModelList invokes for that volume.
                    return Utility.AppendTagToModelList(this.Session, volList,
                        (ZenvoNor.Model.DiskVolume model, string tag) => { model.Tag = tag; });
                });
        }

        /// <summary>
        /// Sets the tag of a single disk volume.
        /// </summary>
        public ZenvoNor.Model.DiskVolume AppendTagToModel(ZenvoNor.Model.DiskVolume vol)
        {
            // A null volume is returned as null without a lookup.
            if (vol != null)
            {
                List<ZenvoNor.Model.DiskVolume> lst = new List<ZenvoNor.Model.DiskVolume>();
                lst.Add(vol);
                // Only the first volume from the tagged list is returned. If the tagged list is
                // empty, the loop does not run and the original volume is returned as it was
                // passed in.
                foreach (ZenvoNor.Model.DiskVolume volTag in AppendTagToModelList(lst))
                {
                    return volTag;
                }
            }
            return vol;
        }

        /// <summary>
        /// Enumerates the disk volumes of a disk array with the given managed status.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.DiskArray array, ManagedStatus managedStatus)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(
                delegate
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), array, "array");

                    // The query is made by the array's identifier and the managed status, not by
                    // the array model.
                    return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).EnumerateByArrayId(array.Identifier, managedStatus);
                });
        }

        #endregion

        #region Any Related
        
        /// <summary>
        ///     Enumerates the disk volumes connected to a disk controller.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.DiskController model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskVolumeTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        ///     Connects a disk volume to a disk controller with a LUN.
        /// </summary>
        public void Connect(ZenvoNor.Model.DiskController controller, ZenvoNor.Model.DiskVolume volume, int lun)
        {
            this.ModifyModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), controller, "controller");
                Utility.ThrowNullException(Utility.GetMethodName(), volume, "volume");

                // The relation holds the volume, the controller and the LUN. Create is called once
                // per call, so connecting the same pair twice requests two relation rows.
                var relation = new ZenvoNor.Model.DiskVolumeRelation(volume.Identifier, controller.Identifier, lun);
                var relationDao = Session.GetDao<DiskVolumeRelation>();
                relationDao.Create(relation);
            });
        }

        /// <summary>
        ///     Connects a disk volume to a disk controller with I/O control settings.
        /// </summary>
        public void Connect(ZenvoNor.Model.DiskController controller, ZenvoNor.Model.DiskVolume volume, int weight, int limit, int reservation)
        {
            this.ModifyModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), controller, "controller");
                Utility.ThrowNullException(Utility.GetMethodName(), volume, "volume");

                // This overload carries no LUN, only the weight, limit and reservation values.
                var relation = new ZenvoNor.Model.DiskVolumeRelation(volume.Identifier, controller.Identifier, weight, limit, reservation);
                var relationDao = Session.GetDao<DiskVolumeRelation>();
                relationDao.Create(relation);
            });
        }

        /// <summary>
        ///     Connects a disk volume to a disk controller with a LUN and I/O control settings.
        /// </summary>
        public void Connect(ZenvoNor.Model.DiskController controller, ZenvoNor.Model.DiskVolume volume, int lun, int weight, int limit, int reservation)
        {
            this.ModifyModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), controller, "controller");
                Utility.ThrowNullException(Utility.GetMethodName(), volume, "volume");

                var relation = new ZenvoNor.Model.DiskVolumeRelation(volume.Identifier, controller.Identifier, lun, weight, limit, reservation);
                var relationDao = Session.GetDao<DiskVolumeRelation>();
                relationDao.Create(relation);
            });
        }

        /// <summary>
        ///     Disconnects disk volumes from a disk controller.
        /// </summary>
        public void Disconnect(ZenvoNor.Model.DiskController model, IEnumerable<ZenvoNor.Model.DiskVolume> list)
        {
            this.ModifyModel(delegate
            {
                // The null checks run when the delegate runs. The volumes in the list are not
                // checked, so a null element fails when its Identifier is read.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var relationDao = Session.GetDao<DiskVolumeRelation>();
                foreach (var volume in list)
                {
                    // The relation to delete is built from the two identifiers alone, so whatever
                    // LUN or I/O settings were used when it was connected play no part in choosing
                    // the row.
                    var relation = new ZenvoNor.Model.DiskVolumeRelation(volume.Identifier, model.Identifier);
                    relationDao.Delete(relation);
                }
            });
        }

        /// <summary>
        ///     Enumerates the disk volumes of a volume group.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.VolumeGroup model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        ///     Adds disk volumes to a volume group.
        /// </summary>
        public void Connect(ZenvoNor.Model.VolumeGroup model, IEnumerable<ZenvoNor.Model.DiskVolume> list)
        {
            this.ModifyModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var relationDao = Session.GetDao<VolumeGroupRelation>();
                foreach (var volume in list)
                {
                    // One relation is created per volume in the list. An empty list creates
                    // nothing.
                    var relation = new ZenvoNor.Model.VolumeGroupRelation(model.Identifier, volume.Identifier);
                    relationDao.Create(relation);
                }
            });
        }

        /// <summary>
        ///     Removes disk volumes from a volume group.
        /// </summary>
        public void Disconnect(ZenvoNor.Model.VolumeGroup model, IEnumerable<ZenvoNor.Model.DiskVolume> list)
        {
            this.ModifyModel(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                var relationDao = Session.GetDao<VolumeGroupRelation>();
                foreach (var volume in list)
                {
                    // The relation is matched by the group and volume identifiers.
                    var relation = new ZenvoNor.Model.VolumeGroupRelation(model.Identifier, volume.Identifier);
                    relationDao.Delete(relation);
                }
            });
        }

        /// <summary>
        ///     Enumerates the disk volumes of a server definition.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.ServerDefinition model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The query is made by the server definition's identifier only.
                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).Enumerate(model.Identifier);
            });
        }

        /// <summary>
        ///     Enumerates the disk volumes of a disk partition.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.DiskPartition model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        ///     Enumerates the disk volumes that belong to a disk controller.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateBelong(ZenvoNor.Model.DiskController model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // A controller with an empty identifier returns an empty sequence without querying
                // the table.
                if (model.Identifier == Guid.Empty)
                {
                    return Enumerable.Empty<ZenvoNor.Model.DiskVolume>();
                }
                else
                {
                    return ((TBL_DiskVolumeTableAdapter)TableAdapter).EnumerateBelong(model);
                }                    
            });
        }        

        /// <summary>
        ///     Enumerates the disk volumes of a machine.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.Machine model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).Enumerate(model);
            });
        }

        #endregion

        /// <summary>
        ///     Enumerates the disk volumes of a disk array that are in use.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateUsedRunning(ZenvoNor.Model.DiskArray model)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).EnumerateUsedRunning(model);
            });
        }

        /// <summary>
        ///     Enumerates the disk volumes of a parent.
        /// </summary>
        internal IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(Guid parentId)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate { return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).Enumerate(parentId); });
        }

        /// <summary>
        ///     Enumerates the disk volumes with the given identifiers.
        /// </summary>
        internal IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(IEnumerable<Guid> ids)
        {
            // The ids are copied to strings first because the adapter's Enumerate takes a list of
            // strings. This also enumerates the input only once.
            var idLists = new List<string>();            
            foreach (var id in ids)
            {
                idLists.Add(id.ToString());
            }
            // An empty id list returns an empty list without calling the adapter.
            if (idLists.Count == 0)
            {
                return new List<ZenvoNor.Model.DiskVolume>();
            }
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate { return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).Enumerate(idLists); });
        }

        /// <summary>
        /// Enumerates the disk volumes with the given identifiers.
        /// </summary>
        /// <param name="ids">
        /// The identifiers of the disk volumes.
        /// </param>
        public IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateMultiData(IEnumerable<Guid> ids)
        {
            return this.EnumerateModel<ZenvoNor.Model.DiskVolume>(delegate
            {
                // Unlike Enumerate(IEnumerable<Guid>), this passes the Guids straight to the
                // adapter's EnumerateMultiData with no conversion and no special case for an empty
                // list.
                Utility.ThrowNullException(Utility.GetMethodName(), ids, "ids");

                return ((TBL_DiskVolumeTableAdapter)this.TableAdapter).EnumerateMultiData(ids);
            });
        }

    }
}
