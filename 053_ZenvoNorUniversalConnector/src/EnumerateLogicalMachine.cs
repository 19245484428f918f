using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Returns a list of logical machine.
    /// </summary>
    internal class EnumerateLogicalMachine : OperationContract<IEnumerable<Machine>>
    {
        /// <summary>
        /// API authority level.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Read-only listing, so Monitor authority is enough.
            get { return UserAccountType.Monitor; }
        }

        /// <summary>
        /// Constructs a new instance of the EnumerateLogicalMachine class.
        /// </summary>
        public EnumerateLogicalMachine()
        {
        }

        /// <summary>
        /// The internal processing.
        /// </summary>
        protected override IEnumerable<Machine> InvokeImpl()
        {

            // The list is filled before the return leaves the using block, so no lazy enumeration
            // outlives the transaction.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                // Instantiate Machine DAO
                ConfigurationManagement.Dao.Machine machineDao = trans.GetDao<ConfigurationManagement.Dao.Machine>();

                // Only the Logical Machine and deleted objects are acquired.
                return new List<Machine>(
                    machineDao.Enumerate(MachineSubType.Logical, true));

            }
        }
    } }
