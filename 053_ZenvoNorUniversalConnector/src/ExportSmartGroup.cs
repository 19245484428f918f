/*
 * Writes the work areas at or below a group path, with their conditions, to an XML file.
 * ValidateParameter resolves the path into groupDetail and rejects paths with no group. InvokeImpl
 * reads the target groups and their condition trees in one transaction into a SmartGroupListXml
 * and throws when no group was found. It then makes sure the file's directory exists, serializes
 * the list to the file and logs the export. It returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using SmartGroupCondition = ZenvoNor.Model.SmartGroupCondition;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Represents a contract of ExportSmartGroup.
    /// </summary>
    class ExportSmartGroup : OperationContract<object>
    {
        /// <summary>
        /// Keys for the two constructor arguments in ParameterList; both values are read back as
        /// strings.
        /// </summary>
        private const string fileNameParamKey = "fileName";
        private const string groupPathParamKey = "groupPath";
        //Smart group information
        private SmartGroupdExtendedDetail groupDetail;
        
        /// <summary>
        /// Gets authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Export declares Editor authority even though it only reads from the database.
            get { return UserAccountType.Editor; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event history job is registered.
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">File name that performs output.</param>
        /// <param name="groupPath">Subject smart group path.</param>
        public ExportSmartGroup(string fileName, string groupPath)
        {
            this.ParameterList[ExportSmartGroup.fileNameParamKey] = fileName;
            this.ParameterList[ExportSmartGroup.groupPathParamKey] = groupPath;
        }

        /// <summary>
        /// Validate the parameters.
        /// <br />
        /// It gets information and confirmed whether there was a work area and the specified group in the specified group.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // This transaction covers only the lookup that fills groupDetail, which InvokeImpl
            // reads afterwards.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConditionUtility.TargetView viewType = ConditionUtility.TargetView.Detail;
                string keepGroupPathString = "";

                SmartGroupUtility.SplitGroupPath((string)this.ParameterList[ExportSmartGroup.groupPathParamKey], out viewType, out keepGroupPathString);

                //Acquisition smart group
                this.groupDetail = new SmartGroupdExtendedDetail(transaction, viewType, keepGroupPathString);

                // Only GroupType NotFound is rejected here. A path that matches no work area is
                // caught later, in InvokeImpl.
                if (this.groupDetail.GroupType == GroupTypeForSmartGroup.NotFound)
                {
                    //Throw an Argument Exception if there is nothing in the specified group.
                    //Message : "Not found the group. :{0}"
                    throw new ArgumentException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                Resource.ArgumentExceptionMessageGroupNotFound,
                                (string)this.ParameterList[ExportSmartGroup.groupPathParamKey]));
                }
            }
        }

        /// <summary>
        /// The interface of the method that is called when a request is received, tests execution or actual execution
        /// </summary>
        /// <returns>Runs result.</returns>
        protected override object InvokeImpl()
        {
            //Output into the list of display order for the group first Smart Group Xml
            List<ZenvoNor.Model.PhysicalGroup> physicalGroupList = new List<ZenvoNor.Model.PhysicalGroup>();
            // The view type's enum name, from ToString, goes into the serialized list. Groups are
            // appended in the order the query returns them.
            SmartGroupListXml smartGroupListXml = new SmartGroupListXml(this.groupDetail.ViewType.ToString());

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                //Get a group.
                ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup physicalGroupDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();

                //Get a descendant smart group from ＤＢ. 
                if ((int)this.groupDetail.GroupType == (int)GroupTypeForSmartGroup.WorkArea)
                {
                    // A work area path exports just that group.
                    physicalGroupList.Add(physicalGroupDAO.Read(this.groupDetail.GroupId));
                }
                else
                {
                    //Take all parents groups internal work area condition
                    ConditionUtility.TargetCondition parentCondition = this.groupDetail.GetFixedParentGroupIdCondition(ElementType.PhysicalGroup);

                    // Without a fixed-parent condition an empty Or condition is used, so only the
                    // work-area type filter applies.
                    if (parentCondition == null)
                    {
                        parentCondition = new ConditionUtility.TargetCondition(ConditionJoinType.Or);
                    }
                    parentCondition.AddNumeric(ConditionTargetType.PhysicalGroupType, ConditionFormulaType.Equal, PhysicalGroupType.WorkArea);
                    // Replaces the empty list created above with the query result.
                    physicalGroupList = new List<ZenvoNor.Model.PhysicalGroup>(physicalGroupDAO.GetGroups(ConditionUtility.GetCondition(ElementType.PhysicalGroup, parentCondition)));
                }

                //Get a subordinate condition of conditional information (group of condition).
                ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition smartGroupConditionDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.SmartGroupCondition>();

                // Each group's condition rows are rebuilt into a hierarchy and added to the XML
                // together with the group.
                foreach (ZenvoNor.Model.PhysicalGroup physicalGroup in physicalGroupList)
                {
                    ZenvoNor.Model.SmartGroupCondition physicalGroupConditionList =
                        ConditionUtility.MakeHierarchyWithConvertValue(
                                        smartGroupConditionDAO.Enumerate(physicalGroup.Identifier));

                    smartGroupListXml.AppendSmartGroup(physicalGroup, physicalGroupConditionList);
                }
            }

            // Checked after the transaction closes. When no group matched, no file is created and
            // nothing is logged.
            if (physicalGroupList.Count == 0)
            {
                throw new ExecuteException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            Resource.ArgumentExceptionMessageNoMoreData,
                            (string)this.ParameterList[ExportSmartGroup.groupPathParamKey]));
            }

            // The file name is used as given, and a relative name resolves against the process's
            // current directory.
            string fileName = (string)this.ParameterList[ExportSmartGroup.fileNameParamKey];

            XmlSerializer serializer = new XmlSerializer(typeof(SmartGroupListXml));
            // Takes the directory from the file's full path so that it can be created when it is
            // missing.
            DirectoryInfo directory = new DirectoryInfo(new FileInfo(fileName).Directory.ToString());
            if (!directory.Exists)
            {
                directory.Create();
            }
            // FileMode.Create replaces an existing file of the same name, or creates the file when
            // there is none.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                // XmlSerializer writes the public shape of SmartGroupListXml. The stream is closed
                // at the end of the using block, before the log entry below is written.
                serializer.Serialize(fileStream, smartGroupListXml);
            }

            //Write log of information
            this.InformationLog(
                        EventHistoryLevel.Full,
                        ActionLog.GetMessageWithoutTarget(
                                        EventData.EventHistory,
                                        Resource.TargetSmartGroup,
                                        Resource.ActionExport));

            // Callers get null; the written file and the event-history entry are the results.
            return null;
        }
    }
}
