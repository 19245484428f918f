/*
 * Lists the work areas at or below a group path, together with their condition trees and display
 * parent paths. ValidateParameter resolves the path into groupDetail and throws when no group ID
 * was found. InvokeImpl then queries, in one transaction, either the single work area or all work
 * areas matched by the recursive parent condition. Each group found in the path map becomes a
 * SmartGroupDetail, and the result is sorted by parent path and then by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using SmartGroupCondition = ZenvoNor.Model.SmartGroupCondition;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Represents a contract of EnumerateSmartGroup.
    /// </summary>
    class EnumerateSmartGroup : OperationContract<IEnumerable<SmartGroupDetail>>
    {
        /// <summary>
        /// Key for the raw path in ParameterList. The raw value, not the split path, is what the
        /// not-found message shows.
        /// </summary>
        private const string groupPathParamKey = "groupPath";
        //Smart group information
        private SmartGroupdExtendedDetail groupDetail;

        /// <summary>
        /// Gets authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Reference; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="groupPath">Acquisition subject smart group path.</param>
        public EnumerateSmartGroup(string groupPath)
        {
            // Only stores the path; the path is resolved and validated in ValidateParameter.
            this.ParameterList[EnumerateSmartGroup.groupPathParamKey] = groupPath;
        }

        /// <summary>
        /// Validate the parameters.
        /// <br />
        /// It confirmed whether the group pointed to existed.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            ConditionUtility.TargetView viewType = ConditionUtility.TargetView.Detail;
            string keepGroupPathString = "";

            // Splits the raw path into a view type and the path that SmartGroupdExtendedDetail
            // resolves.
            SmartGroupUtility.SplitGroupPath((string)this.ParameterList[EnumerateSmartGroup.groupPathParamKey], out viewType, out keepGroupPathString);

            //Acquisition smart group
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Existence is judged here by GroupId being Guid.Empty, unlike the GroupType check
                // that the delete and export contracts use.
                this.groupDetail = new SmartGroupdExtendedDetail(transaction, viewType, keepGroupPathString);

                //It throw it when whether the specified group was not getting from DB.
                if (this.groupDetail.GroupId == Guid.Empty)
                {
                    //Message : "Not found the group. :{0}"
                    throw new ArgumentException(
                            string.Format(
                                    CultureInfo.InvariantCulture,
                                    Resource.ArgumentExceptionMessageGroupNotFound,
                                    (string)this.ParameterList[EnumerateSmartGroup.groupPathParamKey]));
                }
            }
        }

        /// <summary>
        /// The interface of the method that is called when a request is received, tests execution or actual execution
        /// </summary>
        /// <returns>Runs result.</returns>
        protected override IEnumerable<SmartGroupDetail> InvokeImpl()
        {
            //Write the smart group enumeration to the return list.
            List<SmartGroupDetail> resultSmartGroupList = new List<SmartGroupDetail>();

            //Set an element type.
            ElementType elementtype = ElementType.PhysicalGroup;

            //Get the smart group from ＤＢ.
            //Note : Work area doesn't possess the subordinated smart group.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                //Get a group.
                ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup physicalGroupDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();

                //Get a subordinate condition of conditional information (group of condition).
                ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition smartGroupConditionDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition>();

                //Get a descendant smart group from ＤＢ. 
                List<ZenvoNor.Model.PhysicalGroup> physicalGroupList = null;

                //It was confirmed whether the specified group was a work area.
                if ((int)this.groupDetail.GroupType == (int)GroupTypeForSmartGroup.WorkArea)
                {
                    // A work area path yields a one-item list that holds just that group.
                    physicalGroupList = new List<ZenvoNor.Model.PhysicalGroup>();
                    physicalGroupList.Add(physicalGroupDAO.Read(this.groupDetail.GroupId));
                }
                else
                {
                    //Recursive parent condition acquisition
                    ConditionUtility.TargetCondition parentCondition = this.groupDetail.GetRecursiveParentGroupIdCondition(elementtype);

                    // A null recursive condition is replaced by an empty Or condition, so the
                    // query then filters on the work-area type alone.
                    if (parentCondition == null)
                    {
                        parentCondition = new ConditionUtility.TargetCondition(ConditionJoinType.Or);
                    }

                    parentCondition.AddNumeric(ConditionTargetType.PhysicalGroupType, ConditionFormulaType.Equal, PhysicalGroupType.WorkArea);
                    physicalGroupList = new List<ZenvoNor.Model.PhysicalGroup>(physicalGroupDAO.GetGroups(ConditionUtility.GetCondition(elementtype, parentCondition)));
                }

                //Possessing smart group path that is Key
                Dictionary<Guid, string> parentPathList = this.groupDetail.GetSmartGroupPath(transaction);

                // The view prefix is computed once and placed in front of every parent path.
                string viewString = SmartGroupUtility.GetViewString(this.groupDetail.ViewType);

                // Loops over every group found by either branch, and reads each group's condition
                // rows inside the same transaction.
                foreach (ZenvoNor.Model.PhysicalGroup physicalGroup in physicalGroupList)
                {
                    SmartGroupDetail smartGroupDetail = new SmartGroupDetail();
                    string parentPath = "";
                    // Groups with no entry in the path map are skipped and do not appear in the
                    // result.
                    bool exist = parentPathList.TryGetValue(physicalGroup.Identifier, out parentPath);

                    if (exist)
                    {
                        //The deletion group name drops it from a parent path.
                        if (parentPath.Length > 0 && parentPath.IndexOf("/") >= 0)
                        {
                            // Drops the last segment, which is the group's own name. For example,
                            // "Root/Sub/WA1" becomes "Root/Sub", while a path without "/" is kept
                            // whole.
                            parentPath = parentPath.Substring(0, parentPath.LastIndexOf("/"));
                        }

                        // The stored value is the view string, then ":", then the formatted path.
                        // For example, with view string V and path "Root/Sub" it is V + ":" +
                        // FormatGroupPath("Root/Sub").
                        parentPath = viewString + ":" + SmartGroupUtility.FormatGroupPath(parentPath);

                        // Rebuilds the group's enumerated condition rows into one
                        // SmartGroupCondition through MakeHierarchyWithConvertValue.
                        ZenvoNor.Model.SmartGroupCondition physicalGroupConditionList =
                            ConditionUtility.MakeHierarchyWithConvertValue(
                                        smartGroupConditionDAO.Enumerate(physicalGroup.Identifier));

                        smartGroupDetail.Group = physicalGroup;
                        smartGroupDetail.Condition = physicalGroupConditionList;
                        smartGroupDetail.ParentPath = parentPath;

                        resultSmartGroupList.Add(smartGroupDetail);
                    }
                }

                //Decide it in "position directory name" order with one that smart group fair.
                resultSmartGroupList = resultSmartGroupList.OrderBy(o => o.ParentPath + "/   " + o.Group.Name).ToList();
            }

            // Before this return the list was sorted by parent path, then "/", three spaces and
            // the group name, for example "V:Root/   WA1". The sort uses the default string
            // comparer, so the order is culture-sensitive.
            return resultSmartGroupList;
        }
    }
}
