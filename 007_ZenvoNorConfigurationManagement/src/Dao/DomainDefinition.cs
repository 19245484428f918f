/*
 * Reads and updates domain or workgroup settings for servers and server groups. A server's
 * definition comes straight from its table row, looked up by target Identifier. A server group's
 * definition is assembled in memory from the OsCustomDefinition of the custom profile that the
 * CustomProfile DAO returns for it. Updates go through the base class's UpdateAcceptPassword.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// hC`[_~[HG^eB\bhgB
    /// </summary>
    public class DomainDefinition : Element<Model.DomainDefinition>
    {
        /// <summary>
        /// RXgN^
        /// </summary>
        /// <param name="session">TransactionIuWFNg</param>
        internal DomainDefinition(Transaction session) : base(session) 
        {
            TableAdapter = session.GetAdapter<Adapter.DomainDefinitionTableAdapters.TBL_DomainDefinitionTableAdapter>();
        }

        /// <summary>
        /// hC`[[XV
        /// </summary>
        public void Update(Model.DomainDefinition model, bool updatePassword)
        {
            // The model and the updatePassword flag are both passed on unchanged to
            // UpdateAcceptPassword.
            UpdateAcceptPassword(model, updatePassword);
        }

        /// <summary>
        /// eB̃hC`[ǂݎB
        /// </summary>
        /// <param name="model">eB</param>
        /// <returns>{}Vf[^j</returns>
        public Model.DomainDefinition Read(Model.ServerGroup model)
        {
            return ReadModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                Model.DomainDefinition result = null;
                CustomProfile profileDao = Session.GetDao<CustomProfile>();
                ZenvoNor.Model.CustomProfile profile = profileDao.GetCustomProfile(model);
                // Null is returned, not an empty model, when the group has no custom profile or
                // the profile has no OS custom definition.
                if (profile != null && profile.OsCustomDefinition != null)
                {
                    result = new ZenvoNor.Model.DomainDefinition();
                    // The built model carries the group's Identifier as ParentId, and the account,
                    // password and suffix are copied as they are.
                    result.ParentId = model.Identifier;
                    result.Account = profile.OsCustomDefinition.DomainAccount;
                    result.Password = profile.OsCustomDefinition.DomainPassword;
                    result.Suffix = profile.OsCustomDefinition.DomainSuffix;
                    // NetworkName lands in DomainName for DomainType.Domain and in WorkgroupName
                    // for DomainType.WorkGroup; for any other type it is copied to neither.
                    if (profile.OsCustomDefinition.DomainType == DomainType.Domain)
                    {
                        result.DomainName = profile.OsCustomDefinition.NetworkName;
                    }
                    else if (profile.OsCustomDefinition.DomainType == DomainType.WorkGroup)
                    {
                        result.WorkgroupName = profile.OsCustomDefinition.NetworkName;
                    }
                }
                return result;
            });
        }
        /// <summary>
        /// T[o̐ǂݎB
        /// </summary>
        /// <param name="model">T[o</param>
        /// <returns>{}Vf[^</returns>
        public Model.DomainDefinition Read(Model.ServerDefinition model)
        {
            return ReadModel(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Unlike the server group overload, this reads the stored row, looked up by the
                // server's Identifier.
                return ((Adapter.DomainDefinitionTableAdapters.TBL_DomainDefinitionTableAdapter)TableAdapter).
                    ReadByTargetId(model.Identifier);
            });
        }
    }
}
