/*
 * Keeps installed software records in the configuration database in step with scanned data that
 * belongs to a machine. It has no lower structures to walk. A record is linked to its machine by
 * writing the machine identifier into its TargetId and saving the row. Updates copy only Name and
 * Version, and IsSameForUpdate pairs two records only when both are of Undefined type.
 */
using System;

using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    using InstalledSoftware = ZenvoNor.Model.InstalledSoftware;
    using Machine = ZenvoNor.Model.Machine;
    using ZenvoNor;
    internal sealed class InstalledSoftwareBuilder : StructureBuilderBase<InstalledSoftware, InstalledSoftwareStructure, Machine>
    {
        public InstalledSoftwareBuilder()
        {
        }

        protected sealed override void CreateEntity(InstalledSoftware model)
        {
            Cmdb.Dao.InstalledSoftware.Create(model);
        }

        protected sealed override void DeleteEntity(InstalledSoftware model)
        {
            Cmdb.Dao.InstalledSoftware.Delete(model);
        }

        /// <summary>
        /// Name and Version are copied only while the stored value still equals target's and the
        /// update value is non-empty, so concurrent database edits and blank scans leave values
        /// unchanged. Returns false when the row no longer exists, and writes once when anything
        /// changed.
        /// </summary>
        protected sealed override bool UpdateEntity(InstalledSoftware target, InstalledSoftware update)
        {
            var dbModel = Cmdb.Dao.InstalledSoftware.Read(target.Identifier);
            if (dbModel == null)
            {
                return false;
            }

            var change = false;
            if (IsSameExtendedParameters(dbModel, target))
            {
                change = RefreshExtendedParameters(dbModel, update);
            }
            if (dbModel.Name == target.Name && !IsEmpty(update.Name) && dbModel.Name != update.Name)
            {
                dbModel.Name = update.Name;
                change = true;
            }
            if (dbModel.Version == target.Version && !IsEmpty(update.Version) && dbModel.Version != update.Version)
            {
                dbModel.Version = update.Version;
                change = true;
            }

            if (change)
            {
                Cmdb.Dao.InstalledSoftware.Update(dbModel);
            }
            return change;
        }

        protected sealed override bool ExistsEntity(InstalledSoftware model)
        {
            return (Cmdb.Dao.InstalledSoftware.Read(model.Identifier) != null);
        }

        public sealed override InstalledSoftwareStructure ReadStructure(InstalledSoftware model)
        {
            if (model == null)
            {
                return null;
            }
            return new InstalledSoftwareStructure(model);
        }

        /// <summary>
        /// The machine link lives on the software row itself, so connecting is an update of that
        /// row rather than a separate relation record.
        /// </summary>
        protected sealed override void ConnectToUpper(InstalledSoftwareStructure target, Machine upper)
        {
            target.Model.TargetId = upper.Identifier;
            Cmdb.Dao.InstalledSoftware.Update(target.Model);
        }

        /// <summary>
        /// Returns true only when both types are Undefined; two records of the same defined type
        /// still give false, as does any type mismatch.
        /// </summary>
        public sealed override bool IsSameForUpdate(InstalledSoftwareStructure s1, InstalledSoftwareStructure s2)
        {
            if (s1 == null) throw new ArgumentNullException("s1");
            if (s2 == null) throw new ArgumentNullException("s2");

            if (s1.Model.Type == s2.Model.Type && s1.Model.Type == SoftwareType.Undefined)
            {
                return true;
            }
            return false;
        }
    }
}
