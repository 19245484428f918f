namespace ZenvoNor.UniversalConnector
{
    #region "using"

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;

    #endregion

    /// <summary>
    /// GetVmSummaryクラス
    /// </summary>
    internal class GetVMSummary : OperationContract<VMSummary>
    {
        #region "Property"
        /// <summary>
        /// 操作権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        #endregion

        #region "Field"

        private Guid machineId = Guid.Empty;

        #endregion

        #region "Constructor"

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="machineId">IdentifierOfObject</param>
        public GetVMSummary(Guid machineId)
        {
            this.machineId = machineId;
        }
        #endregion

        #region "method"

        /// <summary>
        /// 持っている情報から、検索します。
        /// </summary>
        /// <returns>戻り値として受け取ったIdentifierOfObjectに対応したサーバオブジェクトを返します。</returns>
        /// <exception cref="System.ArgumentException">検索対象がいない時にthrowされます。</exception>
        protected override VMSummary InvokeImpl()
        {
            // Starts empty so that a machine without a server definition yields a summary with no
            // detail, host or profile.
            VMSummary vmSummary = new VMSummary();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = session.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                ConfigurationManagement.Dao.ServiceProfile serviceProfileDao = session.GetDao<ConfigurationManagement.Dao.ServiceProfile>();

                // Set before the read so the returned machine carries its access history with it.
                machineDao.AccessHistoryFlag = true;
                Machine machine = machineDao.Read(this.machineId);

                if (machine == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }

                // The list copy means a null result from the collector would fail here rather than
                // at the null check below.
                List<MachineDetail> machineDetailList = new List<MachineDetail>(MachineUtility.CollectMachineDetail(
                    session, new List<Machine>() { machine }));
                if (machineDetailList == null || machineDetailList.Count <= 0)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }
                // Puts the machine read above into the detail, so the summary holds the same
                // object that was checked for null.
                machineDetailList[0].Machine = machine;
                vmSummary.VMDetail = machineDetailList[0];

                ServerDefinition serverdefinition = serverDefinitionDao.Read(machine);
                if (serverdefinition == null)
                {
                    // A machine with no server definition returns a fresh empty summary, dropping
                    // the detail already collected.
                    return new VMSummary();
                }
                else
                {
                    vmSummary.Host = serverdefinition;
                }

                ServiceProfile serviceProfile = serviceProfileDao.Read(serverdefinition);
                // A missing service profile is not an error; the summary keeps its host and leaves
                // ServiceProfile null.
                if (serviceProfile != null)
                {
                    vmSummary.ServiceProfile = serviceProfile;
                }
            }

            return vmSummary;
        }
        #endregion
    }

#if DUPLICATE_VMSummary // duplicate of 001_ZenvoNor/src/UniversalConnector/VMSummary.cs
    /// <summary>
    /// Serialized result of GetVMSummary; any of its three members may be null.
    /// </summary>
    [DataContract]
    public class VMSummary
    {
        #region "Property"

        [DataMember]
        public MachineDetail VMDetail { get; set; }

        [DataMember]
        public ServiceProfile ServiceProfile { get; set; }

        [DataMember]
        public ServerDefinition Host { get; set; }

        #endregion
    }
#endif
}
