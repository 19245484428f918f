using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Collections.Generic;
using MachineProfileSetting = ZenvoNor.Model.MachineProfileSetting;

namespace ZenvoNor.UniversalConnector
{
    using MachineProfile = ZenvoNor.Model.MachineProfile;
    /// <summary>
    /// <para>Implements the behavior of Enumerating Named Machine Profiles.</para>
    /// </summary>
    class EnumerateNamedMachineProfile
        : OperationContract<IEnumerable<MachineProfile>>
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
        public EnumerateNamedMachineProfile()
        {

        }
        /// <summary>
        /// <para>Actual behavior of the operation contract.</para>
        /// </summary>
        protected override IEnumerable<MachineProfile> InvokeImpl()
        {

            // This returns the MachineProfile of every setting the data access object reports as
            // named, with no filtering and including null profiles.
            List<MachineProfile> list = new List<MachineProfile>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.MachineProfileSetting dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineProfileSetting>();
                foreach (MachineProfileSetting setting in dao.EnumerateNamedMachineProfile())
                {
                    // Only the profile is returned; the surrounding setting object is discarded.
                    list.Add(setting.MachineProfile);
                }
            }

            return list;
        }
    }
}
