/*
 * DAO for NIC teaming records, built on the generic Element base with TBL_NicTeamingTableAdapter
 * as its table adapter. Reads and enumerations wrap adapter queries in the base class's ReadModel
 * and EnumerateModel helpers. Delete extends the base delete by also removing the teaming's
 * relation entries and its Parts record.
 */
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.NicTeamingTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class NicTeaming : Element<ZenvoNor.Model.NicTeaming>
    {
        internal NicTeaming(Transaction session) : base(session)
        {
             this.TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.NicTeamingTableAdapters.TBL_NicTeamingTableAdapter>();
        }
        public override void Delete(ZenvoNor.Model.NicTeaming model)
        {
            // The base delete runs first, and the relation and Parts cleanup inside ModifyModel
            // follows for the same model.
            base.Delete(model);            
                      
            ModifyModel(delegate()
            {
                NicTeamingRelation relationNicTamingDao = this.Session.GetDao<NicTeamingRelation>();
                // Relations are removed by the teaming's Identifier; the Parts record is looked up
                // from the teaming model and deleted only when Read finds one.
                relationNicTamingDao.DeleteRelated(model.Identifier);


                Parts partsDao = this.Session.GetDao<Parts>();
                ZenvoNor.Model.Parts parts = partsDao.Read(model);
                if(parts != null)
                {
                    partsDao.Delete(parts);

                }
                
            });
        }

        public ZenvoNor.Model.NicTeaming Read(ZenvoNor.Model.Parts model)
        {
           
            return this.ReadModel<ZenvoNor.Model.NicTeaming>(delegate()
            {
                // The null check sits inside the delegate, so it runs when the base helper invokes
                // the delegate, not on entry to Read.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return (this.TableAdapter as TBL_NicTeamingTableAdapter).Read(model);
            });
        }
        public IEnumerable<ZenvoNor.Model.NicTeaming> Enumerate(ZenvoNor.Model.Machine model)
        {            
            return this.EnumerateModel<ZenvoNor.Model.NicTeaming>(delegate()
            {   
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return (this.TableAdapter as TBL_NicTeamingTableAdapter).Enumerate(model);
            });
        }

        public IEnumerable<ZenvoNor.Model.NicTeaming> Enumerate(ZenvoNor.Model.PartsGroup model)
        {
            return this.EnumerateModel<ZenvoNor.Model.NicTeaming>(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return (this.TableAdapter as TBL_NicTeamingTableAdapter).Enumerate(model);
            });
        }

    }
}
