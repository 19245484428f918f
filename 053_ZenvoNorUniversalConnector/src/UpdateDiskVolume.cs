/*
 * Checks a storage profile for a disk volume update, then builds a one-step job that modifies the
 * volume and returns the job's id. ValidateParameter sets isSetIOPS, and GetActionOrder reads it,
 * so validation has to run before the order is built. GetActionOrder opens one transaction for the
 * IOPS capability check and a second one to build the action's description. While building that
 * description, getDiskVolumeLogString also writes the resolved volume and pool identifiers back
 * into the profile's ExtendedParameters. GetResult rethrows the first action's exception in
 * synchronous mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    internal class UpdateDiskVolume : JobOperation<string> {
        private const string storageProfileKey = "storageProfile";

        /// <summary>
        /// Keys in ExtendedParameters for the volume's current name and size in the same units as
        /// Size. ValidateParameter requires both to be present and non-empty.
        /// </summary>
        private const string OldName = "OldVolumeName";
        private const string OldSize = "OldVolumeSize";

        /// <summary>
        /// If the IOPS key is present, its value must be exactly "UPDATE". LimitReport is optional,
        /// but it may not be empty when given.
        /// </summary>
        private const string IOPS_PARAM = "IOPS";
        private const string IOPS_PARAM_LIMIT_REPORT = "LimitReport";

        private StorageProfile sourceStorageProfile;
        /// <summary>
        /// Set only by ValidateParameter. It decides whether GetActionOrder runs the disk array
        /// capability check.
        /// </summary>
        private bool isSetIOPS = false;

        protected override UserAccountType Authority {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// The same profile object is kept in both the field and ParameterList.
        /// </summary>
        public UpdateDiskVolume(StorageProfile storageProfile){
            ParameterList[storageProfileKey] = storageProfile;
            sourceStorageProfile = storageProfile;
        }

        protected override void ValidateParameter() {
            base.ValidateParameter();

            if (sourceStorageProfile.TargetGuid == Guid.Empty) {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "diskarray"));
            }

            if (!sourceStorageProfile.ExtendedParameters.ContainsKey(OldName) || string.IsNullOrEmpty(sourceStorageProfile.ExtendedParameters[OldName])) {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotPermitValue, OldName));
            }
            if (!sourceStorageProfile.ExtendedParameters.ContainsKey(OldSize) || string.IsNullOrEmpty(sourceStorageProfile.ExtendedParameters[OldSize])) {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotPermitValue, OldSize));
            }

            // int.Parse throws when OldSize is not a whole number. The volume may grow or stay the
            // same size but not shrink: with OldSize "100", a Size of 100 passes and a Size of 50
            // throws.
            if (sourceStorageProfile.Size < int.Parse(sourceStorageProfile.ExtendedParameters[OldSize])) {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyExceedLowerValue, "Size"));
            }

            if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM)) {
                isSetIOPS = true;
                if (sourceStorageProfile.ExtendedParameters[IOPS_PARAM] != "UPDATE") {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid
                        , IOPS_PARAM));
                }
                // Leaving out LimitReport is allowed. Only a key that is present with an empty
                // value is rejected.
                if (sourceStorageProfile.ExtendedParameters.ContainsKey(IOPS_PARAM_LIMIT_REPORT) && string.IsNullOrEmpty(sourceStorageProfile.ExtendedParameters[IOPS_PARAM_LIMIT_REPORT])) {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotValue);
                }
            }
        }

        protected override ActionOrder[] GetActionOrder() {
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                // The disk array check applies only to IOPS updates. The array must have the
                // CONTROL capability bit set, and its Manufacturer must parse to
                // ManufacturerId.CALTETIX.
                if (sourceStorageProfile.TargetGuid != Guid.Empty && isSetIOPS) {
                    DiskArray diskArray = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>().Read(sourceStorageProfile.TargetGuid);
                    if (diskArray == null) {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
                    }
                    ManufacturerId id;
                    // A manufacturer string that does not parse becomes Other, and Other then
                    // fails the CALTETIX check below.
                    if (!Enum.TryParse<ManufacturerId>(diskArray.Manufacturer, out id)) {
                        id = ManufacturerId.Other;
                    }
                    // The CONTROL bit is tested by masking, so other capability bits make no
                    // difference.
                    if ((((int)diskArray.UsesCapability & (int)StorageCapability.CONTROL) !=
                    (int)StorageCapability.CONTROL) || (id != ManufacturerId.CALTETIX)) {
                        throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
                    }
                }
            }

            List<ActionOrder> actionOrder = new List<ActionOrder>();
            int order = 0;
            ActionOrder a;

            // The job has exactly one action, at order 0 with Guid.Empty, and it starts in the
            // Standby condition.
            a = ActionOrder.ModifyDiskVolumeOrder(Guid.Empty, order, sourceStorageProfile);
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                a.Description += getDiskVolumeLogString(Culture, session);
            }
            a.Condition = PolicyActionCondition.Standby.ToString();
            actionOrder.Add(a);

            return actionOrder.ToArray();
        }

        /// <summary>
        /// A job with no action frames, or an asynchronous call, always returns the job id without
        /// checking for errors.
        /// </summary>
        protected override string GetResult(Job job){
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception happend = job.GetActionFrame()[0].HappenedException;
                if (happend != null) {
                    throw happend;
                }
            }
            return job.JobId;
        }

        /// <summary>
        /// Builds "[array/pool] name : size" for the action description. For example, array "A1",
        /// pool "P1", OldName "v1" renamed to "v2" at the same size gives "[A1/P1] v1 --&gt; v2". A
        /// missing array gives an empty array name, and a missing pool leaves out "/pool".
        /// </summary>
        private string getDiskVolumeLogString(CultureInfo Culture, Transaction session)
        {
            DiskArray diskArray = session.GetDao<Dao.DiskArray>().Read(sourceStorageProfile.TargetGuid);
            if (diskArray == null)
            {
                diskArray = new DiskArray() { Identifier = sourceStorageProfile.TargetGuid, Name = string.Empty };
            }
            // Looks up the volume by its old name, because the rename has not happened yet.
            DiskVolume diskVolume = session.GetDao<Dao.DiskVolume>().ReadByName(sourceStorageProfile.TargetGuid, sourceStorageProfile.ExtendedParameters[OldName], false);
			if (diskVolume == null)
			{
				diskVolume = new DiskVolume() { Identifier = Guid.Empty };
			}
            // When no volume matches, this stores the string form of Guid.Empty, and the pool
            // lookup below is made with that empty id.
            sourceStorageProfile.ExtendedParameters["DiskVolumeIdentifier"] = diskVolume.Identifier.ToString();
            string poolName = string.Empty;
            StoragePool pool = session.GetDao<Dao.StoragePool>().ReadByDiskVolumeId(diskVolume.Identifier);
            if (pool != null)
            {
                // Falls back to PoolId when the pool has no name.
                poolName = "/" + (!string.IsNullOrEmpty(pool.Name) ? pool.Name : pool.PoolId);
                sourceStorageProfile.ExtendedParameters["StoragePoolIdentifier"] = pool.Identifier.ToString();
            }

            string targetName = sourceStorageProfile.ExtendedParameters[OldName];
            if (sourceStorageProfile.ExtendedParameters[OldName] != sourceStorageProfile.Name)
            {
                targetName = targetName + " --> " + sourceStorageProfile.Name;
            }
            int oldSize = int.Parse( sourceStorageProfile.ExtendedParameters[OldSize] );
            string volumeSize = null;
            if ( oldSize != sourceStorageProfile.Size )
            {
                // The size part appears only when the size changes. Each size is converted with
                // ConvertVolumeSize and shown with two decimals and a "GB" suffix.
                volumeSize = " : " + StorageUtility.ConvertVolumeSize(oldSize).ToString("F2") + "GB"
                    + " --> " + StorageUtility.ConvertVolumeSize(sourceStorageProfile.Size).ToString("F2") + "GB";
            }

            return string.Format("[{0}{1}] {2}{3}", diskArray.Name, poolName, targetName, volumeSize);
        }
    }

}
