using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Retrieve restriction group by VM-Relationship type
    /// </summary>
    internal class SelectRestrictionGroupWithVMRelation
        : OperationContract<Dictionary<Guid, RestrictionType>>
    {
        private const string groupIdParamKey = "groupId";
        private const string restGroupsParamKey = "restGroups";

        /// <summary>Authority</summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="groupId">Server group identifier</param>
        /// <param name="restrictionGroups">Restriction Group to check. Server group which it may belong to</param>
        public SelectRestrictionGroupWithVMRelation(Guid groupId, RestrictionGroup[] restrictionGroups)
        {
            this.ParameterList[groupIdParamKey] = groupId;
            this.ParameterList[restGroupsParamKey] = restrictionGroups;
        }

        /// <summary>Executes action</summary>
        /// <returns>Restriction group due to be classified as VM relation</returns>
        protected override Dictionary<Guid, RestrictionType> InvokeImpl()
        {
            Guid groupId = (Guid)this.ParameterList[groupIdParamKey];
            // A wrong type or missing array becomes null here and is passed on as null.
            RestrictionGroup[] restGroups = this.ParameterList[restGroupsParamKey] as RestrictionGroup[];

            //DEBUG(To trace argument extent)
            Logger.DebugLogging(DLevel.DEBUG, "Group Identifier       : " + groupId);
            if (restGroups != null)
            {
                // Logs every identifier in debug builds and runs only when the array is non-null.
                Array.ForEach(restGroups, grp => { Logger.DebugLogging(DLevel.DEBUG, "RestGroup Identifier   : " + grp.Identifier); });
            }

            //To call to get check and the restriction group
            { OptimalPlacement.RestrictionUtil dummy = OptimalPlacement.RestrictionUtil.Instance; } // <- Do not delete initialization step when singleton is invoked early

            return OptimalPlacement.RestrictionUtil.Instance.FindGroupsWithVMRelation(groupId, restGroups);
        }
    }
}
