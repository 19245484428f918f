using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary class="CopyMonitoringProfile">
    /// This is the class for Copy monitor profile request.
    /// </summary>
    internal class CopyMonitoringProfile : OperationContract<List<MonitoringProfile>>
    {
        /// <summary>
        /// This is key value. Set copy profile id. This parameter is List of Guid.
        /// </summary>
        private const string profileIdKey = "profileIdKey";

        /// <summary>
        /// These is Copy target profile id list.
        /// </summary>
        private List<Guid> copyTargetProfileIdList;

        /// <summary>
        /// API authority
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.POLICY; }
        }

        /// <summary>
        /// notification event publication method
        /// </summary>
        protected sealed override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="targetProfileIdList">The target of copy monitor profile id list</param>
        public CopyMonitoringProfile(List<Guid> targetProfileIdList)
        {
            this.ParameterList[profileIdKey] = this.copyTargetProfileIdList = targetProfileIdList;
        }

        /// <summary>
        /// Copy monitor profile return value method
        /// </summary>
        /// <returns>The copied monitor profiles.</returns>
        protected override List<MonitoringProfile> InvokeImpl()
        {
            List<MonitoringProfile> retList = new List<MonitoringProfile>();
            List<string> logNameList = new List<string>();

            // The lock is on a shared type object, so concurrent copies in this process cannot
            // pick the same unique name between reading the names and creating the copies.
            lock (typeof(UniversalConnectorServer))
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    Dao.MonitoringProfile monitoringProfileDao = tran.GetDao<Dao.MonitoringProfile>();

                    // プロファイル一覧取得
                    List<string> allProfileNameList = new List<string>();
                    foreach (MonitoringProfile monitoringProfile in monitoringProfileDao.Enumerate())
                    {
                        allProfileNameList.Add(monitoringProfile.Name);
                        // Ids not found are ignored silently, and duplicate ids yield one copy.
                        // The order of copies follows the DAO's enumeration, not the input list.
                        if (this.copyTargetProfileIdList.Contains(monitoringProfile.Identifier))
                        {
                            retList.Add(monitoringProfile);
                        }
                    }

                    foreach (MonitoringProfile monitoringProfile in retList)
                    {
                        // The read profile objects are modified in place and created again as new
                        // records. Clearing TargetId detaches each copy from the source target,
                        // and the returned list holds the copies, not the originals.
                        monitoringProfile.TargetId = Guid.Empty;
                        // the copy and its settings get identifiers of their own (the DAO makes them when empty)
                        monitoringProfile.Identifier = Guid.Empty;
                        MonitoringProfileUtility.ClearIdentifiers(monitoringProfile.MonitoringSettings);
                        // The log lists the source names, taken before renaming.
                        logNameList.Add(monitoringProfile.Name);
                        string copyName = "";
                        // The unique name is then shortened to the maximum profile name length
                        // while staying unique against all names; if no such name exists, the
                        // whole copy aborts before commit, so no copy is saved.
                        if (!ZenvoNor.Utility.TryCutOverStringFromName(
                                ZenvoNor.Utility.MakeUniqueName(monitoringProfile.Name, allProfileNameList),
                                allProfileNameList,
                                Utility.GetMaxLength(Utility.StringCheckType.MonitoringProfileName),
                                out copyName))
                        {
                            throw new ArgumentException(
                                Resource.ExceptionMessageCannotCopyWithName);
                        }
                        monitoringProfile.Name = copyName;
                        monitoringProfile.ExtendedParameters["UserSetting"] = "true";
                        monitoringProfileDao.Create(monitoringProfile);
                        // Adding each new name right away keeps later copies in the same request
                        // from getting the same name.
                        allProfileNameList.Add(monitoringProfile.Name);
                    }
                    tran.Commit();
                }
            }

            this.InformationLog(EventHistoryLevel.Normal, ActionLog.GetMessageWithTarget(
                EventData.EventHistory, Resource.TargetMonitorProfile,
                 ActionLog.GetTargets(logNameList), Resource.ActionCopy));
            return retList;
        }
    }
}
