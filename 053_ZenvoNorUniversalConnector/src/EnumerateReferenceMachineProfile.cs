using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    using MachineProfileSetting = ZenvoNor.Model.MachineProfileSetting;
    /// <summary>
    /// <para>Implements the behavior of Enumerating Reference Machine Profiles.</para>
    /// </summary>
    class EnumerateReferenceMachineProfile
        : OperationContract<IEnumerable<MachineProfileSetting>>
    {

        /// <summary>
        /// <para>Get the authority to perform this operation contract.</para>
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ApplicationManager; }
        }
        /// <summary>
        ///  Constructor.
        /// </summary>
        public EnumerateReferenceMachineProfile()
        {

        }
        /// <summary>
        /// <para>Actual behavior of the operation contract.</para>
        /// </summary>
        protected override IEnumerable<MachineProfileSetting> InvokeImpl()
        {

            // This returns whole settings, not just profiles, for both named and VM model
            // profiles.
            List<MachineProfileSetting> list = new List<MachineProfileSetting>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.MachineProfileSetting dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineProfileSetting>();
                foreach (MachineProfileSetting setting in dao.EnumerateNamedAndVmModelProfile())
                {
                    // Every setting returned by EnumerateNamedAndVmModelProfile is kept, with no
                    // filtering.
                    list.Add(setting);
                }
            }

            return list;
        }
    }
}
