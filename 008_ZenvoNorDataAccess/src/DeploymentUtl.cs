using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using System.IO;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Runtime.Remoting.Messaging;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Utility class for Deployment.
    /// </summary>
    public class DeploymentUtl
    {
        #region constants
        private static readonly string SetDHCPName = "SetDHCP";
        private static readonly string SetDHCPPath = @"SOFTWARE\CALTETIX\PVM\ActionSequence\Scenario";
        private const string SETTING_TAB_ID = "ScenarioSettingTabId";
        private const string SCENARIO_POINT = "ScenarioPoint";
        private const string DEST_PATH = "DestinationPath";
        #endregion

        #region INTERFACE

        /// <summary>
        /// Convert the string expression for the manifestations request to AS_DEPLOY_KIND.
        /// </summary>
        /// <param name="deployKind">
        /// The string expression for the manifestations request.
        /// </param>
        /// <returns>
        /// The value of AS_DEPLOY_KIND corresponding to the string expression for the manifestations request.
        /// </returns>
        public static AS_DEPLOY_KIND ConvertStringToDeployKind(string deployKind)
        {
            // Null, empty and unrecognised strings all become UNKNOWN; this method never throws on
            // bad input.
            if (string.IsNullOrEmpty(deployKind))
            {
                return AS_DEPLOY_KIND.UNKNOWN;
            }

            // The invariant culture is used so the upper-casing does not depend on the user's
            // locale; for example, the Turkish dotted i would otherwise break "p_on_pre".
            String deployKindUpper = deployKind.ToUpper(CultureInfo.InvariantCulture);

            switch (deployKindUpper)
            {
                case "G_PARE_ON":
                    return AS_DEPLOY_KIND.G_PARE_ON;
                case "G_SUB_ON":
                    return AS_DEPLOY_KIND.G_SUB_ON;
                case "G_ON":
                    return AS_DEPLOY_KIND.G_ON;
                case "G_PARE_OFF":
                    return AS_DEPLOY_KIND.G_PARE_OFF;
                case "G_SUB_OFF":
                    return AS_DEPLOY_KIND.G_SUB_OFF;
                case "G_OFF":
                    return AS_DEPLOY_KIND.G_OFF;
                case "P_ON_PRE":
                    return AS_DEPLOY_KIND.P_ON_PRE;
                case "P_ON_POST":
                    return AS_DEPLOY_KIND.P_ON_POST;
                case "P_OFF_PRE":
                    return AS_DEPLOY_KIND.P_OFF_PRE;
                case "P_OFF_POST":
                    return AS_DEPLOY_KIND.P_OFF_POST;
                case "L_ON_PRE":
                    return AS_DEPLOY_KIND.L_ON_PRE;
                case "L_ON_DEF":
                    return AS_DEPLOY_KIND.L_ON_DEF;
                case "L_ON_POST":
                    return AS_DEPLOY_KIND.L_ON_POST;
                case "L_OFF_PRE":
                    return AS_DEPLOY_KIND.L_OFF_PRE;
                case "L_OFF_DEF":
                    return AS_DEPLOY_KIND.L_OFF_DEF;
                case "L_OFF_POST":
                    return AS_DEPLOY_KIND.L_OFF_POST;
                case "ALL_ON":
                    return AS_DEPLOY_KIND.ALL_ON; ;
                case "ALL_OFF":
                    return AS_DEPLOY_KIND.ALL_OFF;
                case "ALL":
                    return AS_DEPLOY_KIND.ALL;
                case "NOTHING_CONCERNED":
                    return AS_DEPLOY_KIND.NOTHING_CONCERNED;
                default:
                    return AS_DEPLOY_KIND.UNKNOWN;
            }
        }

        /// <summary>
        /// According to a deployment kind, Scenario point is acquired.
        /// </summary>
        /// <param name="deployKind">
        /// The deployment kind.
        /// </param>
        /// <returns>
        /// The scenario point.
        /// </returns>
        public static ScenarioPoint ConvertDeployKindToScenarioType(AS_DEPLOY_KIND deployKind)
        {
            switch (deployKind)
            {
                case AS_DEPLOY_KIND.G_PARE_ON:
                case AS_DEPLOY_KIND.G_SUB_ON:
                case AS_DEPLOY_KIND.G_ON:
                    return ScenarioPoint.OnGroup;
                case AS_DEPLOY_KIND.G_PARE_OFF:
                case AS_DEPLOY_KIND.G_SUB_OFF:
                case AS_DEPLOY_KIND.G_OFF:
                    return ScenarioPoint.OffGroup;
                case AS_DEPLOY_KIND.P_ON_PRE:
                    return ScenarioPoint.OnPhysicalServerPre;
                case AS_DEPLOY_KIND.P_ON_POST:
                    return ScenarioPoint.OnPhysicalServerPost;
                case AS_DEPLOY_KIND.P_OFF_PRE:
                    return ScenarioPoint.OffPhysicalServerPre;
                case AS_DEPLOY_KIND.P_OFF_POST:
                    return ScenarioPoint.OffPhysicalServerPost;
                case AS_DEPLOY_KIND.L_ON_PRE:
                    return ScenarioPoint.OnLogicalServerPre;
                case AS_DEPLOY_KIND.L_ON_DEF:
                    return ScenarioPoint.OnLogicalServerMain;
                case AS_DEPLOY_KIND.L_ON_POST:
                    return ScenarioPoint.OnLogicalServerPost;
                case AS_DEPLOY_KIND.L_OFF_PRE:
                    return ScenarioPoint.OffLogicalServerPre;
                case AS_DEPLOY_KIND.L_OFF_DEF:
                    return ScenarioPoint.OffLogicalServerMain;
                case AS_DEPLOY_KIND.L_OFF_POST:
                    return ScenarioPoint.OffLogicalServerPost;
                // Assign and replace kinds at group, sub-group and logical level all share a
                // single scenario point, so the level is set only by which object is queried.
                case AS_DEPLOY_KIND.G_ON_ASSIGN:
                case AS_DEPLOY_KIND.G_SUB_ON_ASSIGN:
                case AS_DEPLOY_KIND.L_ON_ASSIGN:
                    return ScenarioPoint.Assign;
                case AS_DEPLOY_KIND.G_ON_REPLACE:
                case AS_DEPLOY_KIND.G_SUB_ON_REPLACE:
                case AS_DEPLOY_KIND.L_ON_REPLACE:
                    return ScenarioPoint.Replace;
                default:
                    // Any unmapped kind, including UNKNOWN, falls back to OnGroup instead of
                    // failing, so such a caller quietly queries group-on scenarios.
                    return ScenarioPoint.OnGroup;
            }
        }

        /// <summary>
        /// Checks whether DPM scenario exists in a group.
        /// </summary>
        /// <param name="modelGroup">
        /// A group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <returns>
        /// When a DPM scenario exists, a scenario as an instance of <see cref="ZenvoNor.Model.Scenario"/> is returned.
        /// When a DPM scenario does not exist, the value returned will be NULL.
        /// </returns>
        public static ZenvoNor.Model.Scenario CheckExistsDPMScenarioInGroup(
            ZenvoNor.Model.ServerGroup modelGroup
            )
        {
            try
            {
                if (modelGroup == null)
                {
                    return null;
                }
                foreach (ZenvoNor.Model.Scenario sc
                    in Scenario.Enumerate(modelGroup, ScenarioPoint.OnGroup))
                {
                    // The test keeps scenarios whose IsDPM bits are not all set. The first such
                    // scenario found ends the search.
                    if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                    {
                        return sc;
                    }
                }
                foreach (ZenvoNor.Model.Scenario sc
                    in Scenario.Enumerate(modelGroup, ScenarioPoint.OffGroup))
                {
                    if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                    {
                        return sc;
                    }
                }
                // Only the direct parent is checked, not higher ancestors. The group's own on and
                // off scenarios come before the parent's.
                ZenvoNor.Model.ServerGroup modelParentGroup = ServerGroup.GetParent(modelGroup);
                if (modelParentGroup == null)
                {
                    return null;
                }
                foreach (ZenvoNor.Model.Scenario sc
                    in Scenario.Enumerate(modelParentGroup, ScenarioPoint.OnGroup))
                {
                    if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                    {
                        return sc;
                    }
                }
                foreach (ZenvoNor.Model.Scenario sc
                    in Scenario.Enumerate(modelParentGroup, ScenarioPoint.OffGroup))
                {
                    if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                    {
                        return sc;
                    }
                }
                return null;
            }
            catch (DataAccessException)
            {
                // A data access failure is reported the same way as "no scenario found".
                return null;
            }
        }

        /// <summary>
        /// Checks whether DPM scenario exists in a network definition.
        /// </summary>
        /// <param name="machine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <returns>
        /// When a DPM scenario exists, a scenario as an instance of <see cref="ZenvoNor.Model.Scenario"/> is returned. 
        /// When a DPM scenario does not exist or <paramref name="machine"/> is NULL, the value returned will be NULL.
        /// </returns>
        public static ZenvoNor.Model.Scenario CheckExistsDPMScenarioInNetDef(
            ZenvoNor.Model.Machine machine
            )
        {
            if (machine == null)
            {
                return null;
            }
            ZenvoNor.Model.ServerDefinition netDef = ServerDefinition.Read(machine);
            if (netDef == null)
            {
                return null;
            }
            return CheckExistsDPMScenarioInNetDef(netDef);
        }

        /// <summary>
        /// Checks whether DPM scenario exists in a network definition.
        /// </summary>
        /// <param name="serverDefinition">
        /// A list as an instance of <see cref="ZenvoNor.Model.ServerDefinition"/>.
        /// </param>
        /// <returns>
        /// When a DPM scenario exists, a scenario as an instance of <see cref="ZenvoNor.Model.Scenario"/> is returned. 
        /// When a DPM scenario does not exist or <paramref name="serverDefinition"/> is NULL, the value returned will be NULL.
        /// </returns>
        public static ZenvoNor.Model.Scenario CheckExistsDPMScenarioInNetDef(
            ZenvoNor.Model.ServerDefinition serverDefinition
            )
        {
            try
            {
                if (serverDefinition == null)
                {
                    return null;
                }
                // All on-points are searched before any off-point, so an on scenario is returned
                // first when both exist.
                foreach (ScenarioPoint point in GetScenarioPointList(AS_DEPLOY_KIND.ALL_ON))
                {
                    foreach (ZenvoNor.Model.Scenario sc in Scenario.Enumerate(serverDefinition, point))
                    {
                        if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                        {
                            return sc;
                        }
                    }
                }
                foreach (ScenarioPoint point in GetScenarioPointList(AS_DEPLOY_KIND.ALL_OFF))
                {
                    foreach (ZenvoNor.Model.Scenario sc in Scenario.Enumerate(serverDefinition, point))
                    {
                        if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                        {
                            return sc;
                        }
                    }
                }
                return null;
            }
            catch (DataAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks whether DPM scenario exists in a machine.
        /// </summary>
        /// <param name="machine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <returns>
        /// When DPM scenario exists, a scenario as an instance of <see cref="ZenvoNor.Model.Scenario"/> is returned. 
        /// When DPM scenario does not exist or <paramref name="machine"/> is NULL, the value returned will be NULL.
        /// </returns>
        public static ZenvoNor.Model.Scenario CheckExistsDPMScenarioInMachine(
            ZenvoNor.Model.Machine machine
            )
        {
            try
            {
                if (machine == null)
                {
                    return null;
                }
                foreach (ScenarioPoint point in GetScenarioPointList(AS_DEPLOY_KIND.ALL_ON))
                {
                    foreach (ZenvoNor.Model.Scenario sc in Scenario.Enumerate(machine, point))
                    {
                        if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                        {
                            return sc;
                        }
                    }
                }
                foreach (ScenarioPoint point in GetScenarioPointList(AS_DEPLOY_KIND.ALL_OFF))
                {
                    foreach (ZenvoNor.Model.Scenario sc in Scenario.Enumerate(machine, point))
                    {
                        if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                        {
                            return sc;
                        }
                    }
                }
                return null;
            }
            catch (DataAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a deployment software method list.
        /// </summary>
        /// <param name="groupModel">
        /// A group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="deployKind">
        /// The deployment kind.
        /// </param>
        /// <returns>
        /// A list of instances of <see cref="SoftwareDetail"/>, representing deployment software environments, is returned.
        /// When deployment software environments do not exist or the mechanism has abnormality in it, 
        /// the value returned will be NULL.
        /// </returns>
        public static List<SoftwareDetail> GetDeploymentAndImageFromGroup(
                            ZenvoNor.Model.ServerGroup groupModel,
                            AS_DEPLOY_KIND deployKind)
        {
            try
            {
                if (groupModel == null)
                {
                    return null;
                }
                List<SoftwareDetail> resultList = new List<SoftwareDetail>();
                // Each scenario gets the kind that was asked for, but its recorded scenario point
                // comes from ConvertDeployKindToScenarioType(deployKind) and not from the loop's
                // point. For ALL_ON this records OnGroup for every item.
                foreach (ScenarioPoint point in GetScenarioPointList(deployKind))
                {
                    foreach (ZenvoNor.Model.Scenario sc
                        in Scenario.Enumerate(groupModel, point))
                    {
                        if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                        {
                            ZenvoNor.Model.ScenarioImage img = GetNewScenarioImage(sc);
                            // A scenario with no images makes the whole list null. Callers treat
                            // that as an error, which is different from an empty list meaning
                            // nothing to deploy.
                            if (img == null)
                            {
                                return null;
                            }
                            // The owner id and point are written into the scenario's extended
                            // parameters before the SoftwareDetail is built.
                            // SetBackupRestoreOption reads them later to find backup and restore
                            // options.
                            SetScenarioExtendParameters(sc, groupModel.Identifier, point);
                            SoftwareDetail value = new SoftwareDetail(sc);
                            value.DeployKind = deployKind;
                            value.ScenarioPoint = ConvertDeployKindToScenarioType(deployKind);
                            // Priority is looked up per owner and point, so one scenario can sort
                            // differently under different owners.
                            value.Priority = Scenario.GetScenarioPriority(sc, groupModel.Identifier, point);
                            value.ScenarioImage = img;
                            resultList.Add(value);
                        }
                    }
                }

                // sort by priority.
                resultList.Sort(new DeploymentDataCompare());

                return resultList;
            }
            catch (DataAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Acquires the manifestations request list.
        /// </summary>
        /// <param name="machineModel">
        /// Machine model.
        /// </param>
        /// <param name="deployKind">
        /// The deployment kind.
        /// </param>
        /// <returns>
        /// A list of instances of <see cref="SoftwareDetail"/>, representing deployment software environments, is returned.
        /// When instances of <see cref="SoftwareDetail"/> do not exist or the mechanism has abnormality in it, 
        /// the value returned will be NULL.
        /// </returns>
        public static List<SoftwareDetail> GetDeploymentAndImageFromMachine(
                            ZenvoNor.Model.Machine machineModel,
                            AS_DEPLOY_KIND deployKind)
        {
            try
            {
                if (machineModel == null)
                {
                    return null;
                }
                List<SoftwareDetail> resultList = new List<SoftwareDetail>();
                foreach (ScenarioPoint point in GetScenarioPointList(deployKind))
                {
                    foreach (ZenvoNor.Model.Scenario sc
                        in Scenario.Enumerate(machineModel, point))
                    {
                        if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                        {
                            ZenvoNor.Model.ScenarioImage img = GetNewScenarioImage(sc);
                            if (img == null)
                            {
                                return null;
                            }
                            SetScenarioExtendParameters(sc, machineModel.Identifier, point);
                            SoftwareDetail value = new SoftwareDetail(sc);
                            value.DeployKind = deployKind;
                            value.ScenarioPoint = ConvertDeployKindToScenarioType(deployKind);
                            value.Priority = Scenario.GetScenarioPriority(sc, machineModel.Identifier, point);
                            value.ScenarioImage = img;
                            resultList.Add(value);
                        }
                    }
                }
                // sort by priority.
                resultList.Sort(new DeploymentDataCompare());
                return resultList;
            }
            catch (DataAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Enumerates software methods in a network definition.
        /// </summary>
        /// <param name="serverDefinition">
        /// A list as an instance of <see cref="ZenvoNor.Model.ServerDefinition"/>.
        /// </param>
        /// <param name="deployKind">
        /// The deployment kind.
        /// </param>
        /// <returns>
        /// A list of instances of <see cref="SoftwareDetail"/>, representing deployment software environments, is returned.
        /// When the deployment software environments are not specified or the mechanism has abnormality in it, 
        /// the value returned will be NULL.
        /// </returns>
        public static List<SoftwareDetail> GetDeploymentAndImageFromNetDef(
                            ZenvoNor.Model.ServerDefinition serverDefinition,
                            AS_DEPLOY_KIND deployKind)
        {
            try
            {
                if (serverDefinition == null)
                {
                    return null;
                }
                List<SoftwareDetail> resultList = new List<SoftwareDetail>();
                foreach (ScenarioPoint point in GetScenarioPointList(deployKind))
                {
                    foreach (ZenvoNor.Model.Scenario sc
                        in Scenario.Enumerate(serverDefinition, point))
                    {
                        if ((sc.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                        {
                            ZenvoNor.Model.ScenarioImage img = GetNewScenarioImage(sc);
                            if (img == null)
                            {
                                return null;
                            }
                            SetScenarioExtendParameters(sc, serverDefinition.Identifier, point);
                            SoftwareDetail value = new SoftwareDetail(sc);
                            value.DeployKind = deployKind;
                            value.ScenarioPoint = ConvertDeployKindToScenarioType(deployKind);
                            value.Priority = Scenario.GetScenarioPriority(sc, serverDefinition.Identifier, point);
                            value.ScenarioImage = img;
                            resultList.Add(value);
                        }
                    }
                }
                // 優先度順にソートする
                resultList.Sort(new DeploymentDataCompare());
                return resultList;
            }
            catch (DataAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Get new scenario image.
        /// </summary>
        /// <param name="scenario">
        /// A scenario as an instance of <see cref="ZenvoNor.Model.Scenario"/>.
        /// </param>
        /// <returns>
        /// The image as an instance of <see cref="ZenvoNor.Model.ScenarioImage"/> is returned.
        /// When the mechanism has abnormality in it, the value returned will be NULL.
        /// </returns>
        public static ZenvoNor.Model.ScenarioImage GetNewScenarioImage(ZenvoNor.Model.Scenario scenario)
        {
            ScenarioImageCollection imageList = ScenarioImage.Enumerate(scenario);
            // A scenario with no images gives null.
            if (imageList.Count <= 0)
            {
                return null;
            }
            ZenvoNor.Model.ScenarioImage ret = imageList[0];
            foreach (ZenvoNor.Model.ScenarioImage img in imageList)
            {
                // The newest image by creation time wins. With equal times the earliest in the
                // list is kept, because only a strictly later time replaces it.
                if (ret.CreateTime < img.CreateTime)
                {
                    ret = img;
                }
            }
            return ret;

        }

        /// <summary>
        /// Gets a list of available DPM scenarios.
        /// </summary>
        /// <param name="machine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <returns>
        /// A list of DPM scenarios as an instance of <see cref="ZenvoNor.Model.ScenarioCollection"/> is returned.
        /// </returns>
        public static ScenarioCollection GetEnableDpmScanarioForServer(ZenvoNor.Model.Machine machine)
        {
            ScenarioCollection scFromSub = new ScenarioCollection();
            ManagerCollection managerList = Manager.Enumerate(machine);
            string name = string.Empty;

            foreach (ZenvoNor.Model.Manager infoMgr in managerList)
            {
                name = string.Empty;
                // The display name falls back from host name to IP address to URL, and stays empty
                // if none is set. It is used only for the debug log.
                if (!string.IsNullOrEmpty(infoMgr.HostName))
                {
                    name = infoMgr.HostName;
                }
                else if (infoMgr.IpAddress != null)
                {
                    name = infoMgr.IpAddress.ToString();
                }
                else if (infoMgr.Url != null)
                {
                    name = infoMgr.Url.ToString();
                }
                LogWriter.DebugLogRaw(String.Format("A related subsystem at the machine is {0}.", name));
            }

            // Enumerate the sub system.
            foreach (ZenvoNor.Model.Manager infoMgr in managerList)
            {
                // Non-DPM scenarios are taken from every related manager, and then every scenario
                // in the store that is a restore or file/script deploy is added. A scenario that
                // meets both tests appears twice.
                foreach (ZenvoNor.Model.Scenario bs in Scenario.Enumerate(infoMgr))
                {
                    if ((bs.Type & ScenarioType.IsDPM) != ScenarioType.IsDPM)
                    {
                        scFromSub.Add(bs);
                    }
                }
            }

            // Enumerate deploy-system.
            foreach (ZenvoNor.Model.Scenario dpm in DataAccessBase<ZenvoNor.Model.Scenario, ScenarioCollection>.Enumerate())
            {
                if ((dpm.Type & ScenarioType.IsRestore) == ScenarioType.IsRestore
                    || (dpm.Type & ScenarioType.IsDeployFiletOrScript) == ScenarioType.IsDeployFiletOrScript)
                {
                    scFromSub.Add(dpm);
                }
            }

            return scFromSub;
        }

        /// <summary>
        /// Registers a delivered manifestations request for the target machine.
        /// </summary>
        /// <param name="machine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <param name="image">
        /// An image as an instance of <see cref="ZenvoNor.Model.ScenarioImage"/>.
        /// </param>
        /// <returns>
        /// When the result of performing the processing is success, TRUE will be returned.
        /// When the result of performing the processing is failure, FALSE will be returned.
        /// </returns>
        public static bool RegSingleDeploymentedImageToMachine(
            ZenvoNor.Model.Machine machine
            , ZenvoNor.Model.ScenarioImage image
            )
        {
            try
            {
                LogWriter.DebugLogRaw("RegSingleDeploymentedImageToMachine IN");
                // A missing machine or image is treated as nothing to record and counts as
                // success, so batch registration goes on instead of failing.
                if (machine == null || machine.Identifier == Guid.Empty)
                {
                    LogWriter.DebugLogRaw("invalid machine.");
                    return true;
                }
                if (image == null || image.Identifier == Guid.Empty)
                {
                    LogWriter.DebugLogRaw("invalid image.");
                    return true;
                }
                ZenvoNor.Model.DeployHistory temp = new ZenvoNor.Model.DeployHistory();
                // The history row keeps copies of both the image fields and the owning scenario's
                // fields, so it can still be read after the scenario or image changes later.
                ZenvoNor.Model.Scenario scenario = Scenario.Read(image);
                int currentNumber = 0;

                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.DeployHistory dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeployHistory>();
                    currentNumber = dao.GetCurrentVersion(machine);
                    LogWriter.DebugLogRaw(String.Format("GetCurrentVersion = {0}",
                        currentNumber.ToString()));

                    // The deployment time is stored in UTC.
                    temp.DeployDate = DateTime.UtcNow;
                    temp.MachineId = machine.ElementId;
                    temp.MachineName = machine.Name;
                    temp.MachineUuid = machine.Uuid;

                    temp.ScenarioId = image.ScenarioId;
                    temp.ScenarioImageId = image.ElementId;
                    temp.ImageLocation = image.Location;
                    temp.ImagePath = image.Path;
                    temp.ImageUpdateDate = image.CreateTime;
                    temp.Description = image.Description;
                    temp.FormatType = image.FormatType;
                    temp.GenerationNumber = image.GenerationNumber;
                    temp.MasterMachineName = image.MasterMachineName;
                    temp.ScenarioImageName = image.Name;
                    temp.Size = image.Size;
                    temp.SnapshotName = image.SnapshotName;
                    temp.Usage = image.Usage;

                    LogWriter.DebugLogRaw(string.Format("deployHistory.DeployDate = {0}",
                        temp.DeployDate.HasValue ? temp.DeployDate.Value.ToString() : ""));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.MachineId = {0}",
                        temp.MachineId.ToString()));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.MachineName = {0}",
                        temp.MachineName));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.MachineUuid = {0}",
                        temp.MachineUuid.ToString()));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ScenarioId = {0}",
                        temp.ScenarioId.ToString()));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ScenarioImageId = {0}",
                        temp.ScenarioImageId.ToString()));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ImageLocation = {0}",
                        temp.ImageLocation));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ImagePath = {0}",
                        temp.ImagePath));
                    LogWriter.DebugLogRaw(String.Format("deployHistory.ImageUpdateDate = {0}",
                        temp.ImageUpdateDate.HasValue ? temp.ImageUpdateDate.Value.ToString() : ""));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.Description = {0}",
                        temp.Description));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.FormatType = {0}",
                        temp.FormatType));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.GenerationNumber = {0}",
                        temp.GenerationNumber.ToString()));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.MasterMachineName = {0}",
                        temp.MasterMachineName));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ScenarioImageName = {0}",
                        temp.ScenarioImageName));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.Size = {0}",
                        temp.Size));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.SnapshotName = {0}",
                        temp.SnapshotName));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.Usage = {0}",
                        temp.Usage));

                    temp.ManagedName = scenario.ManagedName;
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ManagedName = {0}",
                        temp.ManagedName));

                    temp.ScenarioName = scenario.Name;
                    temp.ScenarioType = scenario.Type;
                    temp.ScenarioUuid = scenario.Uuid;
                    temp.Location = scenario.Location;
                    temp.ScenarioPath = scenario.Path;
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ScenarioName = {0}",
                        temp.ScenarioName));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ScenarioType = {0}",
                        temp.ScenarioType.ToString()));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ScenarioUuid = {0}",
                        temp.ScenarioUuid.ToString()));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.Location = {0}",
                        temp.Location));
                    LogWriter.DebugLogRaw(
                        String.Format("deployHistory.ScenarioPath = {0}",
                        temp.ScenarioPath));

                    ZenvoNor.ConfigurationManagement.Dao.ServerDefinition sd = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                    ZenvoNor.Model.ServerDefinition snd = sd.Read(machine);
                    // A machine with no server definition is still recorded; only the definition
                    // id and host name are left unset.
                    if (snd != null)
                    {
                        temp.ServerDefinitionId = snd.Identifier;
                        temp.HostName = snd.HostName;
                        LogWriter.DebugLogRaw(
                            String.Format("deployHistory.ServerDefinitionId = {0}",
                            temp.ServerDefinitionId.ToString()));
                        LogWriter.DebugLogRaw(
                            String.Format("deployHistory.HostName = {0}",
                            temp.HostName));
                    }
                    
                    // The version is read again under the lock because the read above happened
                    // before the lock was taken, and another thread may have inserted a row in
                    // between. Only the number read inside the lock decides the new value.
                    bool bMonitor = false;
                    try
                    {
                        System.Threading.Monitor.Enter(lockObject, ref bMonitor);
                        currentNumber = dao.GetCurrentVersion(machine);
                        LogWriter.DebugLogRaw(String.Format("CurrentNumber is {0}",
                            currentNumber.ToString()));
                        // An OS scenario starts a new generation: with a current version of 3, an
                        // OS image is recorded as 4, while an application or file image is
                        // recorded as 3 in the same generation.
                        if ((temp.ScenarioType & ScenarioType.OSScenario) == ScenarioType.OSScenario)
                        {
                            temp.CurrentNumber = currentNumber + 1;
                        }
                        else
                        {
                            temp.CurrentNumber = currentNumber;
                        }
                        LogWriter.DebugLogRaw(String.Format("New currentNumber is {0}",
                            temp.CurrentNumber.ToString()));

                        // The insert and the commit both happen while the lock is held, so the
                        // next caller's version read already sees this row.
                        dao.Create(temp);
                        tran.Commit();
                    }
                    finally
                    {
                        // Monitor.Enter with a ref flag sets the flag only once the lock is really
                        // taken, so Exit runs only for a lock this thread holds, even if Enter
                        // itself throws.
                        if (bMonitor)
                        {
                            System.Threading.Monitor.Exit(lockObject);
                        }
                    }
                }
                return true;
            }
            catch (DataAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Registers a batch of delivered manifestations requests for the target machine.
        /// </summary>
        /// <param name="targetMachine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <param name="scenarioImageList">
        /// A list of images as an instance of <see cref="ZenvoNor.Model.ScenarioImageCollection"/>.
        /// </param>
        /// <returns>
        /// When the result of performing the processing is success, TRUE will be returned.
        /// When the result of performing the processing is failure, FALSE will be returned.
        /// </returns>
        public static bool RegDeploymentedImageListToMachine(
                                ZenvoNor.Model.Machine targetMachine,
                                ScenarioImageCollection scenarioImageList)
        {
            try
            {
                if (targetMachine == null || targetMachine.Identifier == Guid.Empty)
                {
                    LogWriter.DebugLogRaw("invalid machine.");
                    return true;
                }
                // An empty image list counts as success. A null list throws at Count and is not
                // caught here, because only DataAccessException is caught.
                if (scenarioImageList.Count <= 0)
                {
                    LogWriter.DebugLogRaw("invalid image.");
                    return true;
                }
                foreach (ZenvoNor.Model.ScenarioImage img in scenarioImageList)
                {
                    // Images are registered one at a time, each in its own transaction, so a
                    // failure part way through leaves the earlier rows committed and returns
                    // false.
                    if (!RegSingleDeploymentedImageToMachine(targetMachine, img))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (DataAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Acquires delivered manifestations request list for the target machine.
        /// </summary>
        /// <param name="targetMachine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <returns>
        /// A list of instances of <see cref="ZenvoNor.Model.DeployHistory"/>, representing delivery history for 
        /// I-Info machines when the distribution software method number is not specified in a subscale, is returned.
        /// When the mechanism has abnormality in the list returned, the value returned will be NULL.
        /// </returns>
        public static List<ZenvoNor.Model.DeployHistory> GetIInfoDataDeploymentedImageListFromMachine(
                                            ZenvoNor.Model.Machine targetMachine)
        {
            try
            {
                if (targetMachine == null)
                {
                    return null;
                }
                List<ZenvoNor.Model.DeployHistory> list = new List<ZenvoNor.Model.DeployHistory>();

                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.DeployHistory dao =
                        tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeployHistory>();
                    foreach (ZenvoNor.Model.DeployHistory bean
                        in dao.Enumerate(targetMachine))
                    {
                        list.Add(bean);
                    }
                }

                return list;
            }
            catch (DataAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Get list of default deployment kind order.
        /// </summary>
        /// <param name="deployLine">
        /// on/off kind of deployment.
        /// </param>
        /// <returns>list of deployment kind order.</returns>
        public static List<AS_DEPLOY_KIND> GetDefaultKindOrder(AS_DEPLOY_LINE deployLine)
        {
            RequestType reqType = RequestType.None;
            // The current job, if any, comes from the logical call context. Without one, the
            // request type stays 0, which chooses the assign variants and not replace.
            IJob job = CallContext.GetData("Job") as IJob;

            if (job != null)
            {
                reqType = job.RequestStatus;
            }

            List<AS_DEPLOY_KIND> returnlist = new List<AS_DEPLOY_KIND>();
            switch (deployLine)
            {
                // ON order: physical pre, then logical, sub-group and parent group assign or
                // replace, each followed by its pre step. Logical main and post come next, and
                // physical post is last. The group items come before the logical main step.
                case AS_DEPLOY_LINE.ON:
                    returnlist.Add(AS_DEPLOY_KIND.P_ON_PRE);

                    if (reqType == RequestType.ReplaceLogicalServer)
                    {
                        returnlist.Add(AS_DEPLOY_KIND.L_ON_REPLACE);
                    }
                    else
                    {
                        returnlist.Add(AS_DEPLOY_KIND.L_ON_ASSIGN);
                    }


                    returnlist.Add(AS_DEPLOY_KIND.L_ON_PRE);


                    if (reqType == RequestType.ReplaceLogicalServer)
                    {
                        returnlist.Add(AS_DEPLOY_KIND.G_SUB_ON_REPLACE);
                    }
                    else
                    {
                        returnlist.Add(AS_DEPLOY_KIND.G_SUB_ON_ASSIGN);
                    }

                    returnlist.Add(AS_DEPLOY_KIND.G_SUB_ON);


                    if (reqType == RequestType.ReplaceLogicalServer)
                    {
                        returnlist.Add(AS_DEPLOY_KIND.G_ON_REPLACE);
                    }
                    else
                    {
                        returnlist.Add(AS_DEPLOY_KIND.G_ON_ASSIGN);
                    }

                    returnlist.Add(AS_DEPLOY_KIND.G_PARE_ON);

                    returnlist.Add(AS_DEPLOY_KIND.L_ON_DEF);
                    returnlist.Add(AS_DEPLOY_KIND.L_ON_POST);

                    returnlist.Add(AS_DEPLOY_KIND.P_ON_POST);
                    break;
                // OFF has no assign or replace steps, and there is no group-level pre or post
                // split.
                case AS_DEPLOY_LINE.OFF:
                    returnlist.Add(AS_DEPLOY_KIND.P_OFF_PRE);
                    returnlist.Add(AS_DEPLOY_KIND.L_OFF_PRE);
                    returnlist.Add(AS_DEPLOY_KIND.G_SUB_OFF);
                    returnlist.Add(AS_DEPLOY_KIND.G_PARE_OFF);
                    returnlist.Add(AS_DEPLOY_KIND.L_OFF_DEF);
                    returnlist.Add(AS_DEPLOY_KIND.L_OFF_POST);
                    returnlist.Add(AS_DEPLOY_KIND.P_OFF_POST);
                    break;
            }
            return returnlist;
        }

        /// <summary>
        /// Compare the distribution image list passing in installation by the time and the distribution image list scheduled to be delivered practically.
        /// The distribution image scheduled to be delivered to the distribution image list passing in installation is unequal is output to a difference distribution image list.
        /// </summary>
        /// <param name='scheduleImageList'>
        /// The distribution image list scheduled to be delivered.
        /// </param>
        /// <param name='passedImageList'>
        /// The distribution image list passing in installation.
        /// </param>
        /// <param name='isIncludeScript'>
        /// Whether distribution scenario is expose destination or not.
        /// </param>
        /// <param name='differImageList'>
        /// The difference distribution image list.
        /// </param>
        public static void CheckEnableDifferDeploy(
            List<SoftwareDetail> scheduleImageList,
            List<ZenvoNor.Model.DeployHistory> passedImageList,
            bool isIncludeScript,
            out List<SoftwareDetail> differImageList)
        {
            differImageList = new List<SoftwareDetail>();

            if (scheduleImageList == null)
            {
                throw new System.Exception(Resource.SysDeploymentServer_NotFoundDistributionMethod);
            }
            if (passedImageList == null)
            {
                throw new System.Exception(Resource.SysDeploymentServer_NotFoundDistributionMethod);
            }

            // The flag is set once an OS image has been added to the difference list. After that,
            // history matching is skipped, so every later item is redeployed onto the fresh OS
            // even if it was installed before.
            bool flg = false;
            bool res;

            foreach (SoftwareDetail scheduleImage in scheduleImageList)
            {
                res = false;

                // Unless isIncludeScript is set, backup and restore scenarios are left out of the
                // difference list altogether.
                if (isIncludeScript ||
                    ((scheduleImage.Type & ScenarioType.IsBackup) != ScenarioType.IsBackup && (scheduleImage.Type & ScenarioType.IsRestore) != ScenarioType.IsRestore))
                {
                    if (!flg)
                    {
                        foreach (ZenvoNor.Model.DeployHistory passImage in passedImageList)
                        {
                            // History is matched by image element id. One history row that is at
                            // least as new as the image is enough to skip it.
                            if (passImage.ScenarioImageId == scheduleImage.ScenarioImage.ElementId)
                            {
                                res = DepImgComp(passImage, scheduleImage);

                                if (res == true)
                                {
                                    break;
                                }
                            }
                        }

                        if (res == true)
                        {
                            continue;
                        }
                    }

                    // An OS image that has to be deployed forces everything after it in the
                    // schedule to be deployed as well.
                    if ((scheduleImage.Type & ScenarioType.OSScenario) == ScenarioType.OSScenario)
                    {
                        flg = true;
                    }

                    differImageList.Add(scheduleImage);
                }
            }
        }

        /// <summary>
        /// Perform a comparison with each image.
        /// </summary>
        /// <param name='scheduleImage'>A delivered image.</param>
        /// <returns><see langword="true"/> is returned when the delivered image is equipped with the executed image, otherwise <see langword="false"/>.</returns>
        private static bool DepImgComp(ZenvoNor.Model.DeployHistory passImage, SoftwareDetail scheduleImage)
        {
            bool result;
            try
            {
                // Null inputs throw the same resource message as a missing distribution method, so
                // callers see a single failure kind.
                if (scheduleImage == null)
                {
                    LogWriter.DebugLogRaw("result = FAILURE(scheduleImage.Scenario == null)");
                    throw new System.Exception(Resource.SysDeploymentServer_NotFoundDistributionMethod);
                }
                if (scheduleImage.ScenarioImage == null)
                {
                    LogWriter.DebugLogRaw("result = FAILURE(scheduleImage.ScenarioImage == null)");
                    throw new System.Exception(Resource.SysDeploymentServer_NotFoundDistributionMethod);
                }
                // A history row older than the image's creation time means the image was rebuilt
                // after that deployment, so it counts as not yet deployed. If equal or newer, it
                // is a match.
                if (passImage.ImageUpdateDate < scheduleImage.ScenarioImage.CreateTime)
                {
                    LogWriter.DebugLogRaw("result = UNMATCH_DATE");
                    result = false;
                }
                else
                {
                    LogWriter.DebugLogRaw("result = MATCH");
                    result = true;
                }
            }
            catch (ArgumentException)
            {
                LogWriter.DebugLogRaw("result = FAILURE(Exception)");
                throw new Exception(Resource.SysDeploymentServer_NotFoundDistributionMethod);
            }
            return result;
        }

        /// <summary>
        /// Get DHCP delivery to a logic server's image from a list of distribution methods possible in use.
        /// </summary>
        /// <param name="scenarioListForServer">
        /// A list of distribution methods possible in use.
        /// </param>
        /// <returns>
        /// The scenario useful for distributions of network settings is returned.
        /// </returns>
        public static SoftwareDetail GetSetDHCPImageFromEnableImageListForLogiServer(ScenarioCollection scenarioListForServer)
        {
            if (scenarioListForServer == null)
            {
                return null;
            }
            foreach (ZenvoNor.Model.Scenario sc in scenarioListForServer)
            {
                // Only the segment before the first '/' in ManagedName is compared, without regard
                // to case, with the SetDHCP name. The first scenario that matches wins.
                string[] sManagedList = sc.ManagedName.Split('/');
                if (sManagedList[0].ToUpper(CultureInfo.InvariantCulture) ==
                    SetDHCPName.ToUpper(CultureInfo.InvariantCulture))
                {
                    SoftwareDetail setDHCPImg = new SoftwareDetail(sc);
                    setDHCPImg.DeployKind = AS_DEPLOY_KIND.SET_DHCP;
                    // The network setting step is tagged as an OffGroup scenario point with the
                    // SET_DHCP kind, whatever point it was defined on.
                    setDHCPImg.ScenarioPoint = ScenarioPoint.OffGroup;
                    // The image may be null if the scenario has no images; the caller does not
                    // check this.
                    setDHCPImg.ScenarioImage = GetNewScenarioImage(sc);
                    return setDHCPImg;
                }
            }
            return null;
        }

        /// <summary>
        /// Insert the distribution image in the distribution image list.
        /// </summary>
        /// <param name='TargetDepImgDataList'>
        /// The distribution image list of a targeted object.
        /// </param>
        /// <param name='arDeployKindOrder'>
        /// The distribution kind order list.
        /// </param>
        /// <param name='eInsertKind'>
        /// The deployment kind to insert.
        /// </param>
        /// <param name='SetDepImg'>
        /// Deploy Image to insert.
        /// </param>
        /// <param name='bIsSetDHCP'>
        /// Whether network settings were set to DHCP or not.
        /// </param>
        /// <returns>
        /// The implementation result under integration is returned.
        /// </returns>
        public static int InsertDepImgDataInDepImgDataList(
            ref List<SoftwareDetail> TargetDepImgDataList,
            List<AS_DEPLOY_KIND> arDeployKindOrder,
            AS_DEPLOY_KIND eInsertKind,
            SoftwareDetail SetDepImg,
            bool bIsSetDHCP)
        {
            try
            {
                // Return codes: -1 means no target list, -3 means no order list, -100 means an
                // argument error while inserting, and 0 means inserted.
                if (TargetDepImgDataList == null)
                {
                    return -1;
                }
                if (arDeployKindOrder == null)
                {
                    return -3;
                }
                // The order list and the insert kind are checked but do not affect where the item
                // goes; only the P_OFF_POST position does.
                List<AS_DEPLOY_KIND> arDeployKindOrderBuf = new List<AS_DEPLOY_KIND>();
                arDeployKindOrderBuf.Clear();
                int iInsert = 0;
                bool flg = false;
                for (int i = 0; i < TargetDepImgDataList.Count; i++)
                {
                    SoftwareDetail aa = TargetDepImgDataList[i];
                    // With bIsSetDHCP, the new item goes just before the first P_OFF_POST entry,
                    // so the network setting runs before the physical post-off scenarios.
                    // Otherwise, or if there is no such entry, it is added at the end.
                    if (bIsSetDHCP && aa.DeployKind == AS_DEPLOY_KIND.P_OFF_POST)
                    {
                        flg = true;
                        iInsert = i;
                    }
                    if (flg)
                    {
                        break;
                    }
                }
                if (flg)
                {
                    TargetDepImgDataList.Insert(iInsert, SetDepImg);
                }
                else
                {
                    TargetDepImgDataList.Add(SetDepImg);
                }
                return 0;
            }
            catch (ArgumentException)
            {
                return -100;
            }
        }

        /// <summary>
        /// From the specified kind, the list of corresponding scenario points gets out and returns.
        /// </summary>
        /// <param name='kind'>
        /// The deployment kind.
        /// </param>
        /// <returns>
        /// The list of scenario points is returned.
        /// </returns>
        private static List<ScenarioPoint> GetScenarioPointList(AS_DEPLOY_KIND kind)
        {
            List<ScenarioPoint> list = new List<ScenarioPoint>();
            // ALL takes every value of the ScenarioPoint enum in declaration order. This includes
            // Assign and Replace, which ALL_ON and ALL_OFF leave out.
            if (kind == AS_DEPLOY_KIND.ALL)
            {
                foreach (ScenarioPoint p in System.Enum.GetValues(typeof(ScenarioPoint)))
                {
                    list.Add(p);
                }
            }
            else if (kind == AS_DEPLOY_KIND.ALL_ON)
            {
                // The ON and OFF lists follow the deployment sequence: physical pre, logical pre,
                // group, logical main, logical post, physical post.
                list.Add(ScenarioPoint.OnPhysicalServerPre);
                list.Add(ScenarioPoint.OnLogicalServerPre);
                list.Add(ScenarioPoint.OnGroup);
                list.Add(ScenarioPoint.OnLogicalServerMain);
                list.Add(ScenarioPoint.OnLogicalServerPost);
                list.Add(ScenarioPoint.OnPhysicalServerPost);
            }
            else if (kind == AS_DEPLOY_KIND.ALL_OFF)
            {
                list.Add(ScenarioPoint.OffPhysicalServerPre);
                list.Add(ScenarioPoint.OffLogicalServerPre);
                list.Add(ScenarioPoint.OffGroup);
                list.Add(ScenarioPoint.OffLogicalServerMain);
                list.Add(ScenarioPoint.OffLogicalServerPost);
                list.Add(ScenarioPoint.OffPhysicalServerPost);
            }
            else
            {
                // Single kinds map through ConvertDeployKindToScenarioType, which falls back to
                // OnGroup for unmapped kinds such as SET_DHCP or UNKNOWN.
                ScenarioPoint p = ConvertDeployKindToScenarioType(kind);
                list.Add(p);
            }

            return list;
        }

        /// <summary>
        /// Sets the extended parameters for the Scenario.
        /// </summary>
        /// <param name="scenario">
        /// Scenario Model.
        /// </param>
        /// <param name="id">
        /// ID of object for setting.
        /// </param>
        /// <param name="point">
        /// Scenario Point.
        /// </param>
        public static void SetScenarioExtendParameters(ZenvoNor.Model.Scenario scenario, Guid id, ScenarioPoint point)
        {
            scenario.ExtendedParameters[SETTING_TAB_ID] = id.ToString();
            scenario.ExtendedParameters[SCENARIO_POINT] = point.ToString();
        }

        /// <summary>
        /// Set file permision path.
        /// </summary>
        /// <param name="scenario">The scenario set file permission.</param>
        /// <returns>destination path.</returns>
        public static string SetFileDestinationPath(ZenvoNor.Model.Scenario scenario)
        {
            string settingTabId = null;
            string scenarioPoint = null;
            string destinationPath = "";
            // Without both the owner id and the point in the extended parameters, the path comes
            // only from the stored file permission for the image.
            if (scenario.ExtendedParameters.ContainsKey(SETTING_TAB_ID))
            {
                settingTabId = scenario.ExtendedParameters[SETTING_TAB_ID];
            }

            if (scenario.ExtendedParameters.ContainsKey(SCENARIO_POINT))
            {
                scenarioPoint = scenario.ExtendedParameters[SCENARIO_POINT];
            }
            
            ((SoftwareDetail)scenario).ScenarioImage.Path = string.Empty;

            if (settingTabId == null || scenarioPoint == null)
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.DeployFilePermission dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeployFilePermission>();
                    ZenvoNor.Model.DeployFilePermission permission = dao.Read(((SoftwareDetail)scenario).ScenarioImage);
                    
                    if (permission != null)
                    {
                        destinationPath = permission.DeployPath;
                        ((SoftwareDetail)scenario).ScenarioImage.Path = destinationPath;
                    }
                }
                return destinationPath;
            }

            // A permission already attached to the detail is preferred over a database read, and
            // only then is the path also saved under DestinationPath.
            if (((SoftwareDetail)scenario).DeployFilePermission != null)
            {
                destinationPath = ((SoftwareDetail)scenario).DeployFilePermission.DeployPath;
                scenario.ExtendedParameters[DEST_PATH] = destinationPath;
                ((SoftwareDetail)scenario).ScenarioImage.Path = destinationPath;   
            }
            else 
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.DeployFilePermission dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeployFilePermission>();

                    ZenvoNor.Model.DeployFilePermission permission = dao.Read(((SoftwareDetail)scenario).ScenarioImage);

                    if (permission != null)
                    {
                        destinationPath = permission.DeployPath;
                        ((SoftwareDetail)scenario).ScenarioImage.Path = destinationPath;
                    }
                }
            }
            return destinationPath;
        }

        /// <summary>
        /// Decide whether to need to set DHCP.
        /// </summary>
        /// <returns>
        /// <para>Whether to need to set DHCP or not.</para>
        /// </returns>
        public static bool IsSetDHCP()
        {
            RegistryKey parentKey = null;
            try
            {
                parentKey = Registry.LocalMachine.OpenSubKey(SetDHCPPath, false);
                if (parentKey == null)
                {
                    return false;
                }
                string serverName = string.Empty;
                // A value under the SetDHCP name that is present and not empty turns the step on.
                // A missing key, a missing or empty value, or any error while reading (for
                // example, a value that is not a string) turns it off.
                serverName = (string)parentKey.GetValue(SetDHCPName);
                if (!string.IsNullOrEmpty(serverName))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
            finally
            {
                // The key is closed on every path, including the early returns.
                if (parentKey != null)
                {
                    parentKey.Close();
                }
            }
        }

        /// <summary>
        /// Whether this scenario concerning the delivery of a program file or script is.
        /// </summary>
        /// <param name="sw"></param>
        /// <returns>true: Deliverable / false: OS more than a deliverable file or script</returns>
        public static bool IsDeployFile(SoftwareDetail sw)
        {
            return ((sw.Type & ScenarioType.IsDeployFiletOrScript) == ScenarioType.IsDeployFiletOrScript);
        }

        /// <summary>
        /// Whether this scenario concerning the application delivery or delivery of script is.
        /// </summary>
        /// <param name="sw"></param>
        /// <returns>true: Deliverable(Except the backup and Restoration)/false: OS more than a deliverable application or script</returns>
        public static bool IsApplicationUpdate(SoftwareDetail sw)
        {
            return ((sw.Type & ScenarioType.UpdateApp) == ScenarioType.UpdateApp ||
                    (sw.Type & ScenarioType.UpdateAppOnly) == ScenarioType.UpdateAppOnly);
        }

        /// <summary>
        /// Gets the list of scenario in server group.
        /// </summary>
        /// <param name="targetMachine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <param name="targetServerGroup">
        /// A group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="targetParentGroup">
        /// A parent group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="targetServerDefinition">
        /// A definition as an instance of <see cref="ZenvoNor.Model.ServerDefinition"/>.
        /// </param>
        /// <param name="deployLine">Deploy line (ON/OFF).</param>
        /// <param name="withParentGroup">
        /// Whether the parent group is determined via the group in the overall distribution or is determined or not.
        /// </param>
        /// <param name="isSetDHCP">
        /// Whether network settings is set to DHCP is determined or not.
        /// </param>
        /// <param name="isAllDeploy">
        /// Whether all distributions are targeted in or are not targeted in is determined.
        /// </param>
        /// <returns>
        /// A list of deployment software as an instance of <see cref="SoftwareDetail"/> is returned.
        /// </returns>
        public static List<SoftwareDetail> GetScenarioListFromServerGroup(
                                        ZenvoNor.Model.Machine targetMachine,
                                        ZenvoNor.Model.ServerGroup targetServerGroup,
                                        ZenvoNor.Model.ServerGroup targetParentGroup,
                                        ZenvoNor.Model.ServerDefinition targetServerDefinition,
                                        AS_DEPLOY_LINE deployLine,
                                        bool withParentGroup,
                                        bool isSetDHCP,
                                        bool isAllDeploy)
        {
            bool isSettingInsufficient;
            return GetScenarioListFromServerGroup(targetMachine, targetServerGroup, targetParentGroup, 
                targetServerDefinition, deployLine, withParentGroup, isSetDHCP, isAllDeploy, out isSettingInsufficient);
        }

        /// <summary>
        /// Gets the list of scenario in server group.
        /// </summary>
        /// <param name="targetMachine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <param name="targetServerGroup">
        /// A group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="targetParentGroup">
        /// A parent group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="targetServerDefinition">
        /// A definition as an instance of <see cref="ZenvoNor.Model.ServerDefinition"/>.
        /// </param>
        /// <param name="deployLine">
        /// Deploy line (ON/OFF).
        /// </param>
        /// <param name="withParentGroup">
        /// Whether the parent group is determined via the group in the overall distribution or is determined or not.
        /// </param>
        /// <param name="isSetDHCP">
        /// Whether network settings is set to DHCP is determined or not.
        /// </param>
        /// <param name="isAllDeploy">
        /// Whether all distributions are targeted in or are not targeted in is determined.
        /// </param>
        /// <param name="isSettingInsufficient">
        /// Whether setting necessary for assign/replace is insufficient.
        /// </param>
        /// <returns>
        /// A list of deployment software as an instance of <see cref="SoftwareDetail"/> is returned.
        /// </returns>
        public static List<SoftwareDetail> GetScenarioListFromServerGroup(
                                        ZenvoNor.Model.Machine targetMachine,
                                        ZenvoNor.Model.ServerGroup targetServerGroup,
                                        ZenvoNor.Model.ServerGroup targetParentGroup,
                                        ZenvoNor.Model.ServerDefinition targetServerDefinition,
                                        AS_DEPLOY_LINE deployLine,
                                        bool withParentGroup,
                                        bool isSetDHCP,
                                        bool isAllDeploy,
                                        out bool isSettingInsufficient)
        {
            int count = 0;
            isSettingInsufficient = false;
            // determine the deployment order.
            List<AS_DEPLOY_KIND> listOrder = GetDefaultKindOrder(deployLine);
            List<SoftwareDetail> orderedList = new List<SoftwareDetail>();
            bool flg = false;
            // determine the deployment software environment.
            foreach (AS_DEPLOY_KIND value in listOrder)
            {
                List<SoftwareDetail> deploymentList = new List<SoftwareDetail>();
                switch (value)
                {
                    // Sub-group kinds query the target group with the general G_ON or G_OFF kind.
                    // The sub or parent distinction only chooses which group object is used.
                    case AS_DEPLOY_KIND.G_SUB_ON:
                        deploymentList = GetDeploymentAndImageFromGroup(
                                            targetServerGroup, AS_DEPLOY_KIND.G_ON);
                        if (deploymentList == null)
                        {
                            throw new System.Exception(string.Format(
                                CultureInfo.InvariantCulture,
                                Resource.SysDeploymentServer_NotFoundImageInGroup,
                                targetServerGroup.Identifier, value));
                        }
                        break;
                    case AS_DEPLOY_KIND.G_SUB_ON_ASSIGN:
                    case AS_DEPLOY_KIND.G_SUB_ON_REPLACE:
                        deploymentList = GetDeploymentAndImageFromGroup(
                                            targetServerGroup, value);
                        if (deploymentList == null)
                        {
                            throw new System.Exception(string.Format(
                                CultureInfo.InvariantCulture,
                                Resource.SysDeploymentServer_NotFoundImageInGroup,
                                targetServerGroup.Identifier, value));
                        }
                        break;
                    case AS_DEPLOY_KIND.G_SUB_OFF:
                        deploymentList = GetDeploymentAndImageFromGroup(
                                            targetServerGroup, AS_DEPLOY_KIND.G_OFF);
                        if (deploymentList == null)
                        {
                            throw new System.Exception(string.Format(
                                CultureInfo.InvariantCulture,
                                Resource.SysDeploymentServer_NotFoundImageInGroup,
                                targetServerGroup.Identifier, value));
                        }
                        break;
                    case AS_DEPLOY_KIND.G_PARE_ON:
                        // Parent-group kinds are skipped when withParentGroup is false, and their
                        // list stays empty.
                        if (withParentGroup)
                        {
                            deploymentList = GetDeploymentAndImageFromGroup(
                                                targetParentGroup, AS_DEPLOY_KIND.G_ON);
                            if (deploymentList == null)
                            {
                                throw new System.Exception(string.Format(
                                    CultureInfo.InvariantCulture,
                                    Resource.SysDeploymentServer_NotFoundImageInGroup,
                                    targetParentGroup.Identifier, value));
                            }
                        }
                        break;
                    case AS_DEPLOY_KIND.G_ON_ASSIGN:
                    case AS_DEPLOY_KIND.G_ON_REPLACE:
                        if (withParentGroup)
                        {
                            deploymentList = GetDeploymentAndImageFromGroup(
                                                targetParentGroup, value);
                            if (deploymentList == null)
                            {
                                throw new System.Exception(string.Format(
                                    CultureInfo.InvariantCulture,
                                    Resource.SysDeploymentServer_NotFoundImageInGroup,
                                    targetParentGroup.Identifier, value));
                            }
                        }
                        break;
                    case AS_DEPLOY_KIND.G_PARE_OFF:
                        if (withParentGroup)
                        {
                            deploymentList = GetDeploymentAndImageFromGroup(
                                                targetParentGroup, AS_DEPLOY_KIND.G_OFF);
                            if (deploymentList == null)
                            {
                                throw new System.Exception(string.Format(
                                    CultureInfo.InvariantCulture,
                                    Resource.SysDeploymentServer_NotFoundImageInGroup,
                                    targetParentGroup.Identifier, value));
                            }
                        }
                        break;
                    case AS_DEPLOY_KIND.P_ON_PRE:
                    case AS_DEPLOY_KIND.P_ON_POST:
                    case AS_DEPLOY_KIND.P_OFF_PRE:
                    case AS_DEPLOY_KIND.P_OFF_POST:
                        deploymentList = GetDeploymentAndImageFromMachine(
                                            targetMachine, value);
                        if (deploymentList == null)
                        {
                            throw new System.Exception(string.Format(
                                CultureInfo.InvariantCulture,
                                Resource.SysDeploymentServer_NotFoundImageInMachine,
                                targetMachine, value));
                        }
                        break;
                    case AS_DEPLOY_KIND.L_ON_PRE:
                    case AS_DEPLOY_KIND.L_ON_DEF:
                    case AS_DEPLOY_KIND.L_ON_POST:
                    case AS_DEPLOY_KIND.L_OFF_PRE:
                    case AS_DEPLOY_KIND.L_OFF_DEF:
                    case AS_DEPLOY_KIND.L_OFF_POST:
                    case AS_DEPLOY_KIND.L_ON_ASSIGN:
                    case AS_DEPLOY_KIND.L_ON_REPLACE:
                        deploymentList = GetDeploymentAndImageFromNetDef(
                                            targetServerDefinition, value);
                        if (deploymentList == null)
                        {
                            throw new System.Exception(string.Format(
                                CultureInfo.InvariantCulture,
                                Resource.SysDeploymentServer_NotFoundImageInServerDefinition,
                                targetServerDefinition.Identifier, value));
                        }
                        break;
                    default:
                        break;
                }

                // Acquire the option from the transaction.
                SetBackupRestoreOption(ref deploymentList);

                if (deploymentList.Count > 0)
                {
                    // reported only once because the OS is duplicated.
                    foreach (SoftwareDetail depImgData in deploymentList)
                    {
                        // If the operating system is an image, do not delivery two times.
                        if ((depImgData.Type & ScenarioType.OSScenario) == ScenarioType.OSScenario)
                        {
                            // Only the first OS image across all kinds is kept, and later OS
                            // images are dropped. Because of the order above, the earliest kind in
                            // the sequence supplies the OS.
                            if (flg)
                            {
                                continue;
                            }
                            flg = true;
                        }
                        count++;
                        orderedList.Add(depImgData);
                    }
                }
            }

            // On the OFF line, a planned network setting step counts as work, so a list with no
            // other items is not treated as empty.
            if (deployLine == AS_DEPLOY_LINE.OFF)
            {
                if (isSetDHCP)
                {
                    count++;
                }
            }
            // With nothing to deploy, the result is null and not an empty list.
            if (count <= 0)
            {
                LogWriter.DebugLogRaw("deployment list doesn't exist.");
                return null;
            }

            ScenarioCollection scenarioListForServer = GetEnableDpmScanarioForServer(targetMachine);
            // If the machine has no assignable scenarios, isSettingInsufficient is set, so callers
            // can tell a setup gap apart from an empty result.
            if (scenarioListForServer.Count <= 0)
            {
                LogWriter.DebugLogRaw("The scenario which can be assigned to an running machine does not exist.");
                isSettingInsufficient = true;
                return null;
            }

            if (deployLine == AS_DEPLOY_LINE.OFF)
            {
                if (isSetDHCP)
                {
                    // Determine distribution image by using setting of network.
                    SoftwareDetail setDepImg = GetSetDHCPImageFromEnableImageListForLogiServer(scenarioListForServer);
                    if (setDepImg == null)
                    {
                        // Whether the setting scenario was missing or could not be inserted, the
                        // list goes on without it. The local flag does not reach the caller.
                        isSetDHCP = false;
                    }
                    else
                    {
                        int ret = InsertDepImgDataInDepImgDataList(
                                        ref orderedList,
                                        listOrder, setDepImg.DeployKind, setDepImg, true);
                        if (ret != 0)
                        {
                            isSetDHCP = false;
                        }
                    }
                }
            }

            // Only an ON-line partial deployment is cut down by history. OFF or full deployments
            // return the full ordered list.
            if (deployLine == AS_DEPLOY_LINE.ON &&
                !isAllDeploy)
            {
                List<ZenvoNor.Model.DeployHistory> iInfoImgDataList =
                    GetIInfoDataDeploymentedImageListFromMachine(targetMachine);
                if (iInfoImgDataList == null)
                {
                    throw new System.Exception(string.Format(
                        CultureInfo.InvariantCulture,
                        Resource.SysDeploymentServer_NotFoundImageInMachine,
                        targetMachine.Identifier, deployLine));
                }
                List<SoftwareDetail> lastList;

                // Backup and restore scenarios are left out of the difference result here, because
                // isIncludeScript is false.
                CheckEnableDifferDeploy( 
                    orderedList, iInfoImgDataList, false, out lastList);
                // When everything is already deployed, the result is null and not an empty list.
                if (lastList.Count == 0)
                {
                    LogWriter.DebugLogRaw("There is no necessity for difference distribution.");
                    return null;
                }
                else
                {
                    return lastList;
                }
            }
            return orderedList;
        }

        /// <summary>
        /// Gets the list of scenario of operating system image in server group.
        /// </summary>
        /// <param name="targetMachine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <param name="targetServerGroup">
        /// A group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="targetParentGroup">
        /// A parent group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="targetServerDefinition">
        /// A instance of <see cref="ZenvoNor.Model.ServerDefinition"/>.
        /// </param>
        /// <param name="deployLine">
        /// Deploy line (ON/OFF).
        /// </param>
        /// <param name="withParentGroup">
        /// Whether the parent group is determined via the group in the overall distribution or is determined or not.
        /// </param>
        /// <param name="isSetDHCP">
        /// Whether network settings is set to DHCP is determined or not.
        /// </param>
        /// <param name="isAllDeploy">
        /// Whether all distributions are targeted in or are not targeted in is determined.
        /// </param>
        /// <returns>
        /// A list of operating system image scenario in server group as an instance of <see cref="SoftwareDetail"/> is returned.
        /// </returns>
        public static List<SoftwareDetail> GetScenarioListFromServerGroupOnlyOSImage(
                                        ZenvoNor.Model.Machine targetMachine,
                                        ZenvoNor.Model.ServerGroup targetServerGroup,
                                        ZenvoNor.Model.ServerGroup targetParentGroup,
                                        ZenvoNor.Model.ServerDefinition targetServerDefinition,
                                        AS_DEPLOY_LINE deployLine,
                                        bool withParentGroup,
                                        bool isSetDHCP,
                                        bool isAllDeploy)
        {
            List<SoftwareDetail> target = GetScenarioListFromServerGroup(
                targetMachine,
                targetServerGroup,
                targetParentGroup,
                targetServerDefinition,
                deployLine,
                withParentGroup,
                isSetDHCP,
                isAllDeploy);

            List<SoftwareDetail> result = new List<SoftwareDetail>();

            // When the full build returns null, the filtered forms return an empty list.
            // Exceptions from the build still propagate.
            if (target == null)
            {
                return result;
            }

            foreach (SoftwareDetail sw in target)
            {
                if ((sw.Type & ScenarioType.OSScenario) == ScenarioType.OSScenario)
                {
                    result.Add(sw);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the list of scenario as not operating system image in server group.
        /// </summary>
        /// <param name="targetMachine">
        /// A machine as an instance of <see cref="ZenvoNor.Model.Machine"/>.
        /// </param>
        /// <param name="targetServerGroup">
        /// A group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="targetParentGroup">
        /// A parent group as an instance of <see cref="ZenvoNor.Model.ServerGroup"/>.
        /// </param>
        /// <param name="targetServerDefinition">
        /// A definification as an instance of <see cref="ZenvoNor.Model.ServerDefinition"/>.
        /// </param>
        /// <param name="deployLine">
        /// Deploy line (ON/OFF).
        /// </param>
        /// <param name="withParentGroup">
        /// Whether the parent group is determined via the group in the overall distribution or is determined or not.
        /// </param>
        /// <param name="isSetDHCP">
        /// Whether network settings is set to DHCP is determined or not.
        /// </param>
        /// <param name="isAllDeploy">
        /// Whether all distributions are targeted in or are not targeted in is determined.
        /// </param>
        /// <returns>
        /// A list of scenario as not operating system image in server group as an instance of <see cref="SoftwareDetail"/> is returned.
        /// </returns>
        public static List<SoftwareDetail> GetScenarioListFromServerGroupWithoutOSImage(
                                        ZenvoNor.Model.Machine targetMachine,
                                        ZenvoNor.Model.ServerGroup targetServerGroup,
                                        ZenvoNor.Model.ServerGroup targetParentGroup,
                                        ZenvoNor.Model.ServerDefinition targetServerDefinition,
                                        AS_DEPLOY_LINE deployLine,
                                        bool withParentGroup,
                                        bool isSetDHCP,
                                        bool isAllDeploy)
        {
            List<SoftwareDetail> target = GetScenarioListFromServerGroup(
                targetMachine,
                targetServerGroup,
                targetParentGroup,
                targetServerDefinition,
                deployLine,
                withParentGroup,
                isSetDHCP,
                isAllDeploy);

            List<SoftwareDetail> result = new List<SoftwareDetail>();

            if (target == null)
            {
                return result;
            }

            foreach (SoftwareDetail sw in target)
            {
                if ((sw.Type & ScenarioType.OSScenario) != ScenarioType.OSScenario)
                {
                    result.Add(sw);
                }
            }
            return result;
        }
        /// <summary>
        /// Acquires option information of backup and recovery from Transaction with being added to the ScenarioVKey included in SoftwareDetail.
        /// </summary>
        /// <param name="list "> List of SoftwareDetail. </param>
        private static void SetBackupRestoreOption(ref List<SoftwareDetail> list)
        {
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.BackupRestoreOptionDetail daoRepOption = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.BackupRestoreOptionDetail>();
                ZenvoNor.ConfigurationManagement.Dao.ScenarioImage daoScenarioImage = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.ScenarioImage>();
                ZenvoNor.Model.BackupRestoreOptionDetail bean = null;
                string dataScenarioPoint = null;
                string dataSettingTabId = null;

                for (int i = 0; i < list.Count; i++)
                {
                    try
                    {
                        //Get option information by using input of scenario ID.
                        list[i].ExtendedParameters.TryGetValue(SCENARIO_POINT, out dataScenarioPoint);
                        list[i].ExtendedParameters.TryGetValue(SETTING_TAB_ID, out dataSettingTabId);

                        // Without both markers, bean keeps its value from the previous item. That
                        // value may be non-null, and is then used for this scenario.
                        if (dataScenarioPoint != null && dataSettingTabId != null)
                        {
                            // The owner id and point are parsed back from the strings that
                            // SetScenarioExtendParameters wrote. A malformed value throws and
                            // becomes the generic failure below.
                            bean = daoRepOption.Read(new Guid(dataSettingTabId), list[i].Identifier, (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), dataScenarioPoint));
                        }

                        if (bean == null)
                        {
                            continue;
                        }

                        // acquire backup information when it is backup scenario.
                        if ((list[i].Type & ScenarioType.BackupScenario) == ScenarioType.BackupScenario && !string.IsNullOrEmpty(bean.BackupDescription))
                        {
                            list[i].ExtendedParameters["BackupDescription"] = bean.BackupDescription;
                        }
                        else if ((list[i].Type & ScenarioType.RestoreScenario) == ScenarioType.RestoreScenario && bean.BackupImageId != Guid.Empty)
                        {
                            // acquire image information when it is Restoration scenario.
                            ZenvoNor.Model.ScenarioImage backupImageModel = daoScenarioImage.Read(bean.BackupImageId);
                            list[i].ExtendedParameters["BackupImageName"] = backupImageModel.Name;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.DebugLogRaw(
                            string.Format(
                            "Exception({0}) occurred about Scenario({1}).",
                            ex.Message,
                            list[i].Name));

                        // Every failure for an item, including a missing backup image, is rethrown
                        // as one resource message. The detail goes only to the debug log.
                        throw new System.Exception(Resource.SysDeploymentServer_FailedToGetBackupInformationOrImageName);
                    }
                }
            }
        }


        #endregion
        /// <summary>
        /// Process-wide lock that serialises reading the machine's current version and inserting
        /// the history row, so two registrations for one machine cannot both read the same number
        /// and write the same value.
        /// </summary>
        static object lockObject = new object();
    }
}
