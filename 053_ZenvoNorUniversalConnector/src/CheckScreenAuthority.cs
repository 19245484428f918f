/*
 * Answers whether the current session may view a machine's screen. It returns false for an empty
 * id or for a machine the configuration database does not hold, then asks RoleUtility to check the
 * "getconsolethumbnailimage" API against that machine. Only reaching the end without an exception
 * yields true.
 */
using System;
using System.Collections.Generic; 

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

using Machine = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.UniversalConnector
{
    class CheckScreenAuthority : OperationContract<bool>
    {
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        private Guid machineId = Guid.Empty;

        public CheckScreenAuthority(Guid machineId)
        {
            this.machineId = machineId;
        }

        protected override bool InvokeImpl()
        {
            try
            {
                if (machineId == Guid.Empty)
                {
                    return false;
                }

                Model.UserAccount user = UserManagement.GetLogOnUser();
                // The session covers only the existence check and is disposed before the authority
                // check runs.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Machine dao = session.GetDao<Machine>();
                    Model.Machine resource = dao.Read(machineId);
                    if (resource == null)
                    {
                        return false;
                    }
                }

                // A refusal here arrives as an exception; the catch below logs its message at
                // information level and turns it, like any other exception, into false.
                RoleUtility.CheckApiExecutionAuthority("getconsolethumbnailimage", new List<Guid> { machineId }, ElementType.Machine, UserAccountType.SystemAdministrator, true);
            }
            catch (Exception e)
            {
                Logger.DebugLogging(DLevel.INFORMATION, "No authority of screen  : " + e.Message);
                return false;
            }
            return true;
        }
    }
}
