/*
 * Two operation contracts list disk volume details through StorageUtility, one by storage pool and
 * one by disk array, each with a ManagedStatus filter. Each constructor stores the id in
 * ParameterList and keeps the status in a field. InvokeImpl opens a CMDB transaction, reads the id
 * back and passes the session, id and status to StorageUtility. Both contracts require the
 * ServerOperator account type.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {
    internal class EnumerateDiskVolumeDetailByStoragePoolId : OperationContract<IEnumerable<DiskVolumeDetail>> {

        private const string KEY_STORAGEPOOL_ID = "storagePoolId";

        private ManagedStatus ManagedStatus;

        protected override UserAccountType Authority {
            get { return UserAccountType.ServerOperator; }
        }

        public EnumerateDiskVolumeDetailByStoragePoolId(System.Guid storagePoolId, ManagedStatus status) {
            ParameterList[KEY_STORAGEPOOL_ID] = storagePoolId;
            this.ManagedStatus = status;
        }

        protected override IEnumerable<DiskVolumeDetail> InvokeImpl() {
            //StorageUtilityクラスで実装
            using(var session = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                // The id is unboxed as a non-nullable Guid here, unlike the disk array variant,
                // which passes a Guid? to its helper.
                return StorageUtility.EnumerateDiskVolumeDetailWithTagByStoragePoolId(session, (System.Guid)ParameterList[KEY_STORAGEPOOL_ID], ManagedStatus);
            }
        }
    }

    internal class EnumerateDiskVolumeDetailByDiskArrayId : OperationContract<IEnumerable<DiskVolumeDetail>> {

        private const string diskArrayIdParamKey = "diskArrayId";

        private ManagedStatus managedStatus;

        protected override UserAccountType Authority {
            get { return UserAccountType.ServerOperator; }
        }

        public EnumerateDiskVolumeDetailByDiskArrayId(Guid diskArryId, ManagedStatus status) {
            ParameterList[diskArrayIdParamKey] = diskArryId;
            this.managedStatus = status;
        }

        protected override IEnumerable<DiskVolumeDetail> InvokeImpl() {

            using(var session = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                // The boxed Guid is cast to Guid?, so the helper receives a nullable id holding
                // the value the constructor stored.
                return StorageUtility.EnumerateDiskVolumeDetailWithTag(session, (Guid?)ParameterList[diskArrayIdParamKey], managedStatus);
            }
        }
    }
}
