/*
 * Lists custom objects from the configuration database inside one transaction, needing only
 * ReadOnly rights. A flag fixed at construction chooses between the full enumeration and the
 * XML-based one.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using CustomObjectDao = ZenvoNor.ConfigurationManagement.Dao.CustomObject;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    using CustomObject = ZenvoNor.Model.CustomObject;
    internal class EnumerateCustomObject : OperationContract<IEnumerable<CustomObject>>
    {
        private bool IsAll;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnly; }
        }

        public EnumerateCustomObject(bool isAll)
        {
            IsAll = isAll;
        }

        protected override IEnumerable<CustomObject> InvokeImpl()
        {
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                CustomObjectDao dao = tran.GetDao<CustomObjectDao>();
                // true selects dao.Enumerate() and false selects dao.EnumerateByXML(); the
                // sequence is returned from inside the using block, so the transaction is disposed
                // as the method exits.
                return IsAll ? dao.Enumerate() : dao.EnumerateByXML();
            }
        }
    }
}
