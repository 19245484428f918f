/*
 * Serves the sensor tab of a machine: it shows the sensor readings, saves which sensors are
 * excluded from monitoring, or refreshes the readings, and then returns the table as JSON. Each of
 * the three actions ends in DoShowAction, which asks the IPMI manager for sensor categories and
 * builds the table through the nested model. The model flattens each category into a heading row
 * followed by its sensors. It turns each sensor into eight value columns plus an exclusion
 * checkbox. Cell styles combine alternating row classes with classes for exclusion and sensor
 * status.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Resources;
using log4net;

using ZenvoNor.Model;
using ZenvoNor;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;


public partial class Resource_Machine_IpmiInformation_Action_SensorTabAction : TALTANORPage
{
    #region Logger
        private static ILog logger = LogManager.GetLogger(
            typeof(Resource_Machine_IpmiInformation_Action_SensorTabAction).Name);
    #endregion

    #region Instance Property

    /// <summary>
    /// Resolved through the utility lookup on every access; no reference is kept.
    /// </summary>
    private IIPMIManager IPMIManagerInstance
    {
        get
        {
            return TALTANORUtility.GetManagerByType(typeof(IIPMIManager).Name)
                as IIPMIManager;
        }
    }

    #endregion

    #region Respond to user operation

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable resultData = new Hashtable();
        Guid machineId = TALTANORUtility.StringToGuid(Request["id"]);
        
        switch ( Request["action"] )
        {
            case "show":
                DoShowAction(machineId, resultData);
                break;
            case "setsensorconfig":
                DoSetConfigAction(machineId, Request["exclusionlist"], Request["unExclusionlist"], resultData);
                break;
            case "sensorRefresh":
                DoRefreshAction(machineId, resultData);
                break;
            default:
                break;
        }
        
        // An unknown or missing action leaves resultData empty, so an empty JSON object is
        // written.
        Response.Write(JsonSerializer.GetInstance().ToJson(resultData));
    }
    
    private void DoShowAction(Guid machineID, Hashtable returnData)
    {
        SensorCategoryInformation[] sensorArray = IPMIManagerInstance.EnumerateSensor(machineID);
        TALTANORTableView tableView = CreateSensorTableView(sensorArray);
        // The reading date comes from the first category only. The table is added even when the
        // array is null or empty.
        if (sensorArray != null && sensorArray.Length > 0)
        {
            returnData.Add("lastReadingDate", sensorArray[0].LastReadingDate);
        }
        returnData.Add("sensortable", tableView);
    }

    private void DoRefreshAction(Guid machineID, Hashtable returnData)
    {
        //refresh current sensor only for selected machine
        IMachineManager machineMg = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        // The refresh targets only this machine and only the current sensor data, and it is
        // requested before DoShowAction so that the returned table comes from a query made after
        // it.
        machineMg.RefreshMachine(new Guid[]{machineID}, CollectTargetMap.CurrentSensor, CollectPriority.Default, true);

        DoShowAction(machineID, returnData);
    }

    private TALTANORTableView CreateSensorTableView(SensorCategoryInformation[] sensorArray)
    {
        MachineSensorTableModel tableModel = new MachineSensorTableModel(this, 9);
        tableModel.SetObjects(sensorArray);
        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(tableModel);
        return tableView;
    }

    /// <summary>
    /// Exclusion ids become configurations with ExclusionStatus true and the other list becomes
    /// configurations with false. Both are sent in one call, excluded ones first, so an id found in
    /// both strings is sent twice. The table is then rebuilt from a new query.
    /// </summary>
    private void DoSetConfigAction(Guid machineID,string exclusionGuidlistStr, string unExclusionGuidlistStr, Hashtable returnData)
    {
        Guid[] exclusionArray = TALTANORUtility.StringToGuidArray(exclusionGuidlistStr);
        Guid[] unExclusionArray = TALTANORUtility.StringToGuidArray(unExclusionGuidlistStr);

        List<SensorConfiguration> exclusionConfigs =
            ConvertSensorMonitorConfig(exclusionArray,true);
        List<SensorConfiguration> unExclusionConfigs =
            ConvertSensorMonitorConfig(unExclusionArray,false);

        exclusionConfigs.AddRange(unExclusionConfigs);

        IPMIManagerInstance.SetSensorConfiguration(machineID,exclusionConfigs.ToArray());

        DoShowAction(machineID,returnData);
    }

    /// <summary>
    /// Each Guid becomes one configuration that carries the given exclusion status, in input order.
    /// </summary>
    private List<SensorConfiguration> ConvertSensorMonitorConfig(Guid[] sensorGuidArray,bool exclusionStatus)
    {
        List<SensorConfiguration> sensorConfigs =
            new List<SensorConfiguration>();

        foreach (Guid gId in sensorGuidArray)
        {
            SensorConfiguration sensorConfig = new SensorConfiguration();
            sensorConfig.SensorIdentifier = gId;
            sensorConfig.ExclusionStatus = exclusionStatus;
            sensorConfigs.Add(sensorConfig);
        }

        return sensorConfigs;
    }
    #endregion

    #region Serial models

    class MachineSensorTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The owning page, kept so the model can read its local resources for labels and category
        /// names.
        /// </summary>
        TALTANORPage page;

        public MachineSensorTableModel(TALTANORPage page, int colomnCount):base(colomnCount)
        {
            this.page = page;   
        }

        /// <summary>
        /// Dispatch goes by the type of the first element only. Each category is passed as a
        /// one-element array to the two-argument overload, and its SensorList is then sent back
        /// through this method, which hands sensor arrays to that overload unchanged. Null or empty
        /// input, including an empty SensorList, does nothing.
        /// </summary>
        public void SetObjects(object[] objectArray)
        {
            if(objectArray == null || objectArray.Length == 0)
            {
                return;
            }
            
            if(objectArray[0] is SensorCategoryInformation)
            {
                foreach(object obj in objectArray)
                {
                    SetObjects(new object[]{obj}, null);
                    SensorCategoryInformation categoryInfo = obj as SensorCategoryInformation;
                    SetObjects(categoryInfo.SensorList);
                }
                return;
            }

            if(objectArray[0] is SensorInformation)
            {
                SetObjects(objectArray, null);
                return;
            }
        }

        /// <summary>
        /// Category rows and sensor rows share one table, so the cell is chosen by the type of the
        /// row object; any other object gives null.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            if(obj is SensorCategoryInformation)
            {
                return ConvertSensorCategoryToCell((SensorCategoryInformation)obj, column);
            }
            else if (obj is SensorInformation)
            {
                return ConvertSensorToCell((SensorInformation)obj, column);
            }
            return null;
        }

        /// <summary>
        /// A category row shows its sensor type only in column 0; every other column gets an empty
        /// cell with the same sensorcategory style.
        /// </summary>
        private TALTANORTableCell ConvertSensorCategoryToCell(SensorCategoryInformation sensorCategory, int column)
        {
            if (column == 0)
            {
                return CreateSensorCategoryTitleCell(sensorCategory.SensorType);
            }

            return CreateSensorCategoryOtherCell();
        }

        private TALTANORTableCell CreateSensorCategoryTitleCell(string categoryType)
        {
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(categoryType);
            cell.css = "sensorcategory";
            return cell;
        }

        private TALTANORTableCell CreateSensorCategoryOtherCell()
        {
            TALTANORTableCell cell =  TALTANORTableCell.CreateTextCell("");
            cell.css = "sensorcategory";
            return cell;
        }
        
        /// <summary>
        /// Compares the category name with the localized category names from the page resources and
        /// returns the image of the first exact match. It returns an empty string when nothing
        /// matches.
        /// </summary>
        private string GetSensorCategoryImageLink(string categoryName)
        {
            if ((string)page.GetLocalResourceObject("Text_SensorCategory_Temperature") == categoryName)
            {
                return Resources.Images.Img_Sensor_Tempareture;
            }
            else if ((string)page.GetLocalResourceObject("Text_SensorCategory_Voltage") == categoryName)
            {
                return Resources.Images.Img_Sensor_Voltage;
            }
            else if ((string)page.GetLocalResourceObject("Text_SensorCategory_Fan") == categoryName)
            {
                return Resources.Images.Img_Sensor_Fan;
            }
            else if ((string)page.GetLocalResourceObject("Text_SensorCategory_PhysicalSecurity") == categoryName)
            {
                return Resources.Images.Img_Sensor_Security;
            }
            else if ((string)page.GetLocalResourceObject("Text_SensorCategory_PlatformSecurity") == categoryName)
            {
                return Resources.Images.Img_Sensor_Violation_Attempt;
            }
            else if ((string)page.GetLocalResourceObject("Text_SensorCategory_Processor") == categoryName)
            {
                return Resources.Images.Img_Sensor_Processor;
            }
            else if ((string)page.GetLocalResourceObject("Text_SensorCategory_PowerUnit") == categoryName)
            {
                return Resources.Images.Img_Sensor_PowerUnit;
            }
            else if ((string)page.GetLocalResourceObject("Text_SensorCategory_Memory") == categoryName)
            {
                return Resources.Images.Img_Sensor_Memory;
            }
            else
            {
                return "";
            }
        }

        private TALTANORTableCell ConvertSensorToCell(SensorInformation sensor, int column)
        {
            TALTANORTableCell cell = null;
            // The parity of GetRowCount at conversion time picks the even or the odd style for
            // every cell of this sensor.
            int rowCount = GetRowCount();

            // Columns 1 to 7 run from the lower non-recoverable value through the current value to
            // the upper non-recoverable value. Each lower threshold shares its CSS pair with the
            // matching upper one, and column 8 is the exclusion checkbox.
            switch (column)
            {
                case 0:
                    cell = CreateSensorTextDisplayCell(sensor.SensorName, sensor, rowCount, column, "sensornameeven", "sensornameodd");
                    break;
                case 1:
                    cell = CreateSensorTextDisplayCell(sensor.LowerNonrecoverable, sensor, rowCount, column, "sensornorecovereven", "sensornorecoverodd"); ;
                    break;
                case 2:

                    cell = CreateSensorTextDisplayCell(sensor.LowCritical, sensor, rowCount, column, "sensorlowereven", "sensorlowerodd");
                    break;
                case 3:
                    cell = CreateSensorTextDisplayCell(sensor.NonLowCritical, sensor, rowCount, column, "sensornolowereven", "sensornolowerodd");

                    break;
                case 4:
                    cell = CreateSensorTextDisplayCell(sensor.Current, sensor, rowCount, column, "sensorcurrenteven", "sensorcurrentodd");
                    break;
                case 5:   
                    cell = CreateSensorTextDisplayCell(sensor.NonUpperCritical, sensor, rowCount, column, "sensornolowereven", "sensornolowerodd");
                    break;
                case 6:
                    cell = CreateSensorTextDisplayCell(sensor.UpperCritical, sensor, rowCount, column, "sensorlowereven", "sensorlowerodd");
                    break;
                case 7:  
                    cell = CreateSensorTextDisplayCell(sensor.UpperNonrecoverable, sensor, rowCount, column, "sensornorecovereven", "sensornorecoverodd");
                    break;
                case 8:
                    cell = CreateSensorExclusionCell(sensor, rowCount);
                    break;
                default:
                    break;
            }
            return cell;
        }

        private TALTANORTableCell CreateSensorTextDisplayCell(
            string showText,
            SensorInformation sensor,
            int rowCount,
            int column,
            string evenCSS,
            string oddCSS)
        {
            // Null or empty text is shown as an empty string.
            string sensorValue = "";
            if (!string.IsNullOrEmpty(showText))
            {
                sensorValue = showText;
            }

            // Exclusion is checked before status, so an excluded sensor gets only the exclusion
            // classes whatever its status. Warning and Critical add the font classes only for
            // column 3, Unknown adds its own classes, and any other status adds none.
            if (sensor.ExclusionStatus)
            {
                evenCSS = evenCSS + " sensorExclusionStatusEven";
                oddCSS = oddCSS + " sensorExclusionStatusOdd";
            }
            else if (SensorStatus.Warning == sensor.Status)
            {
                evenCSS = evenCSS + " sensorWarningEven";
                oddCSS = oddCSS + " sensorWarningOdd";
                if (3 == column)
                {
                    evenCSS = evenCSS + " sensorCurrentFontEven";
                    oddCSS = oddCSS + " sensorCurrentFontOdd";
                }
            }
            else if (SensorStatus.Critical == sensor.Status)
            {
                evenCSS = evenCSS + " sensorCriticalEven";
                oddCSS = oddCSS + " sensorCriticalOdd";
                if (3 == column)
                {
                    evenCSS = evenCSS + " sensorCurrentFontEven";
                    oddCSS = oddCSS + " sensorCurrentFontOdd";
                }
            }
            else if (SensorStatus.Unknown == sensor.Status)
            {
                evenCSS = evenCSS + " sensorUnknownEven";
                oddCSS = oddCSS + " sensorUnknownOdd";
            }

            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(sensorValue);
            // An odd row count selects the even class: a count of 3 gives the even style, a count
            // of 4 the odd one.
            cell.css = (rowCount % 2 == 1 ? evenCSS : oddCSS);
            return cell;
        }

        /// <summary>
        /// The checkbox is labelled from the page resources. Its id is the sensor Guid in the
        /// default format, and it is checked exactly when the sensor is excluded.
        /// </summary>
        private TALTANORTableCell CreateSensorExclusionCell(SensorInformation sensor, int rowCount)
        {
            string disfruntlabel = (string)page.GetLocalResourceObject("Text_SensorExclusion");

            TALTANORTableCell cell = TALTANORTableCell.CreateCheckTextCell(disfruntlabel);
            cell.id = sensor.SensorIdentifier.ToString();
            
            if (sensor.ExclusionStatus)
            {
                cell.selected = true;
            }
            else
            {
                cell.selected = false;
            }

            cell.css = (rowCount % 2 == 1 ? "sensormonitoreven" : "sensormonitorodd");
            return cell;
        }

        /// <summary>
        /// Critical sensors get the fatal row style and warning sensors the warning style.
        /// Categories and sensors with any other status pass a null style to the six-argument
        /// overload.
        /// </summary>
        public override void AddRow(object obj, string rowId, bool showCheckbox, bool isSelected, TALTANORTableRow[] childNodes)
        {
            string style = null;

            if(obj is SensorInformation)
            {
                SensorInformation tmpSensor = obj as SensorInformation;
                if (tmpSensor.Status == SensorStatus.Critical)
                {
                    style = "operatinglog-status-fatal";
                }
                else if (tmpSensor.Status == SensorStatus.Warning)
                {
                    style = "operatinglog-status-warning";
                }
            }

            AddRow(obj, rowId, showCheckbox, isSelected, childNodes, style);
        }
    }

    #endregion
}
