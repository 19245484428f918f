/*
 * Lists the disk controllers of one disk array in the order the DAO returns them. InvokeImpl reads
 * the disk array inside a CMDB transaction and throws ArgumentException naming DiskArray when no
 * record exists. Otherwise it copies each controller into a list before the transaction is
 * disposed, so the returned list no longer depends on the session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {

    internal class EnumerateDiskControllerByDiskArrayId : OperationContract<IEnumerable<DiskController>> {
        private const string diskArrayIdParamKey = "diskArrayId";
        protected override UserAccountType Authority {
            get { return UserAccountType.ServerOperator; }
        }

        public EnumerateDiskControllerByDiskArrayId(System.Guid diskArryId) {
            ParameterList[diskArrayIdParamKey] = diskArryId;
        }

        protected override IEnumerable<DiskController> InvokeImpl() {
            Guid diskArrayId = (System.Guid)ParameterList[diskArrayIdParamKey];
            List<DiskController> list = new List<DiskController>();

            using(var session = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                var diskContDao = session.GetDao<ConfigurationManagement.Dao.DiskController>();
                var diskArrayDao = session.GetDao<ConfigurationManagement.Dao.DiskArray>();

                var diskArray = diskArrayDao.Read(diskArrayId);

                if(diskArray == null) {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
                }

                // No sorting is applied here, unlike the device port listing. An array with no
                // controllers yields an empty list rather than an error.
                foreach(var diskCont in diskContDao.Enumerate(diskArray)) {
                    list.Add(diskCont);
                }
            }

            return list;
        }
    }
}
