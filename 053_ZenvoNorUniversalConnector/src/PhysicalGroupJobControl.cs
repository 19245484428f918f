/*
 * Applies the generic multi-target job control to physical groups. Ids are passed in directly or
 * taken from tree node items, and the base GetActionOrder reads each group through its DAO. Each
 * group's Name labels its action description, and a group that is not found fails the call with
 * the group-not-found message.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Collections.Generic;
using System;

namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    internal class PhysicalGroupJobControl : MultiActionJobControl<PhysicalGroup>
    {
        #region ConstructorsAndGetGuids

        internal PhysicalGroupJobControl(Guid[] actionKeyModelIds,
                                   UserAccountType authority, string asName, params object[] elseParams)
            :
            base(actionKeyModelIds, authority, asName, elseParams)
        {
        }


        /// <summary>
        /// Tree node items are reduced to their Guids before the base constructor runs, so only the
        /// ids are registered for validation.
        /// </summary>
        internal PhysicalGroupJobControl(TreeNodeItem[] treeNodeitemList,
                                   UserAccountType authority, string asName, params object[] elseParams)
            :
            base(GetGuidsFromTreeNodeItemArray(treeNodeitemList), authority, asName, elseParams)
        {
        }

        /// <summary>
        /// Must be static because it runs inside the base-constructor arguments, before the
        /// instance exists. A null array gives an empty id array, so no parameter sets are stored.
        /// </summary>
        protected static Guid[] GetGuidsFromTreeNodeItemArray(TreeNodeItem[] treeNodeitemList)
        {
            List<Guid> ids = new List<Guid>();
            if (treeNodeitemList != null)
            {
                foreach (TreeNodeItem id in treeNodeitemList)
                {
                    ids.Add(id.Guid);
                }
            }

            return ids.ToArray();
        }

        #endregion

        protected override PhysicalGroup GetModelFromActionKeyModelId(Transaction session, Guid identifier)
        {
            ConfigurationManagement.Dao.PhysicalGroup dao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            return dao.Read(identifier);
        }

        protected override string ArgumentExceptionMessageTargetNotFound { get { return Resource.ArgumentExceptionMessageGroupNotFound; } }

        protected override string GetActionKeyModelName(PhysicalGroup actionKeyModel)
        {
            return string.Format(Culture, "{0}", actionKeyModel.Name);
        }
    }
}
