/*
 * Persists MachineConfiguration structures under a Machine through the shared Cmdb data access,
 * supplying the entity create, read, update and delete steps and the link to the upper machine.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// MachineConfiguration構造体のビルダです。
    /// </summary>
    internal sealed class MachineConfigurationBuilder : StructureBuilderBase<MachineConfiguration, MachineConfigurationStructure, Machine>
    {
        protected sealed override void CreateEntity(MachineConfiguration model)
        {
            Cmdb.Dao.MachineConfiguration.Create(model);
        }

        protected sealed override void DeleteEntity(MachineConfiguration model)
        {
            Cmdb.Dao.MachineConfiguration.Delete(model);
        }

        protected sealed override bool UpdateEntity(MachineConfiguration target, MachineConfiguration update)
        {
            // Works on the stored record rather than on target, so the update applies to the
            // current state; a missing record reports no change.
            MachineConfiguration entity = Cmdb.Dao.MachineConfiguration.Read(target.Identifier);
            if (entity == null)
            {
                return false;
            }

            bool result = false;
            if (IsSameExtendedParameters(entity, target))
            {
                result = RefreshExtendedParameters(entity, update);
            }
            // Data is replaced only if the stored value still equals target's, the update is not
            // empty and it differs. A record changed elsewhere since target was read is left as it
            // is.
            if (entity.Data == target.Data && !IsEmpty(update.Data) && entity.Data != update.Data)
            {
                entity.Data = update.Data;
                result = true;
            }

            // Written back only when a field changed, and the return value reports whether it did.
            if (result)
            {
                Cmdb.Dao.MachineConfiguration.Update(entity);
            }

            return result;
        }

        protected sealed override bool ExistsEntity(MachineConfiguration model)
        {
            return (Cmdb.Dao.MachineConfiguration.Read(model.Identifier) != null);
        }

        public sealed override MachineConfigurationStructure ReadStructure(MachineConfiguration model)
        {
            if (model == null)
            {
                return null;
            }
            return new MachineConfigurationStructure(model);
        }

        protected sealed override void ConnectToUpper(
            MachineConfigurationStructure target,
            Machine upper)
        {
            // Links the configuration to the machine by its identifier and saves at once.
            target.Model.MachineId = upper.Identifier;
            Cmdb.Dao.MachineConfiguration.Update(target.Model);
        }

        public sealed override bool IsSameForUpdate(MachineConfigurationStructure s1, MachineConfigurationStructure s2)
        {
            if (s1 == null)
            {
                throw new ArgumentNullException("s1");
            }
            if (s2 == null)
            {
                throw new ArgumentNullException("s2");
            }

            // Configurations are paired for update by type and name together.
            return (s1.Model.Type == s2.Model.Type && s1.Model.Name == s2.Model.Name);
        }
    }
}
