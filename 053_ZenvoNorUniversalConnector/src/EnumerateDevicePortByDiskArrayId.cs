/*
 * Lists the device ports of one disk array, sorted by name. InvokeImpl reads the disk array in a
 * CMDB transaction and throws ArgumentException when it does not exist. Otherwise it copies the
 * ports the DAO returns into a list and sorts that list after the transaction is closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {

    internal class EnumerateDevicePortByDiskArrayId : OperationContract<IEnumerable<DevicePort>> {
        private const string diskArrayIdParamKey = "diskArrayId";

        protected override UserAccountType Authority {
            get { return UserAccountType.ServerOperator; }
        }

        public EnumerateDevicePortByDiskArrayId(System.Guid diskArryId) {
            ParameterList[diskArrayIdParamKey] = diskArryId;
        }

        protected override IEnumerable<DevicePort> InvokeImpl() {
            Guid diskArrayId = (System.Guid)ParameterList[diskArrayIdParamKey];
            List<DevicePort> list = new List<DevicePort>();

            using(var session = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                var devicePortDao = session.GetDao<ConfigurationManagement.Dao.DevicePort>();
                var diskArrayDao = session.GetDao<ConfigurationManagement.Dao.DiskArray>();

                var diskArray = diskArrayDao.Read(diskArrayId);

                if(diskArray == null) {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound, "DiskArray"));
                }

                foreach(var devicePort in devicePortDao.Enumerate(diskArray)) {
                    list.Add(devicePort);
                }
            }

            //指定されたストレージに設定されているデバイスポートの一覧を取得する
            //デバイスポート名が数字の場合があるので、OrderByで並びかえる
            //その為のLambda
            Func<DevicePort, string> orderByKey = (x) => x.Name;

            // The key is the name as a string, so numeric names sort by character rather than by
            // value: "10" comes before "9". The ordering runs lazily over the list already copied.
            return list.OrderBy(orderByKey);
        }
    }
}
