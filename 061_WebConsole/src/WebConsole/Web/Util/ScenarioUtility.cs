/*
 * Helpers behind the web console's software and scenario pages. They fetch scenarios, software
 * details, images and assignments through IScenarioManager or IVMManager, resolved by interface
 * name with TALTANORUtility.GetManagerByType. The nested TALTANORTableModel subclasses turn those
 * objects into table cells column by column, and the Init* methods wire them into
 * TALTANORTableView objects or serializer hashtables for the client. In the other direction,
 * methods parse posted request fields back into SoftwareImageDetail, ScenarioRelation and
 * DeployFilePermission objects. Row ids and posted keys usually start with a GUID in "N" format
 * (32 hex characters) followed by a second GUID or a ScenarioPoint name, and parsers split them at
 * offset 32. Deploy permissions travel as bit masks: Linux packs one byte per role, shifted left
 * by 16, 8 and 0, and Windows uses five single-bit flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WebConsole.Business;
using log4net;
using ZenvoNor;
using ZenvoNor.DataAccess;
using Manager = ZenvoNor.Model.Manager;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web;
using Resources;
using Message = Resources.Messages;
using Scenario = ZenvoNor.Model.Scenario;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;
namespace WebConsole.Web.Util
{
    public class ScenarioUtility
    {
        private static ILog logger = LogManager.GetLogger(typeof(ScenarioUtility).Name);
        /// <summary>
        /// Static, so within the application domain one list is shared by every request and page.
        /// It starts as null, so whoever uses it must assign a list before adding to it.
        /// initDeployFilePermission fills a list passed in as a parameter rather than this field.
        /// </summary>
        public static List<DeployFilePermission> globalDeployFilePermissionList = null;

        #region Scenario Related
        /// <summary>
        /// Resolves IScenarioManager by its interface name, converts the id string with
        /// StringToGuid and queries that scenario. If the resolved object is not an
        /// IScenarioManager, the `as` cast yields null and the QuerySoftware call throws
        /// NullReferenceException.
        /// </summary>
        public static Scenario getTargetScenario(TALTANORPage page, string targetScenarioId) {
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            Guid scenarioId = new Guid();
            scenarioId = TALTANORUtility.StringToGuid(targetScenarioId);
            Scenario targetScenario = null;
            targetScenario = scenarioManager.QuerySoftware(scenarioId);
            return targetScenario;
        }

        /// <summary>
        /// Returns the enum name as converted by TALTANORUtility. GetSoftwareTypeToString just
        /// below returns localized message text for display instead.
        /// </summary>
        public static string SoftwareTypeToString(SoftwareType type) {
            return TALTANORUtility.ConvertEnumTypeToString(type);
        }
        /// <summary>
        /// Maps the four known SoftwareType values to localized labels. Any other value falls
        /// through the switch to the Unknown label instead of throwing.
        /// </summary>
        public static string GetSoftwareTypeToString(SoftwareType type) {
            switch (type) {
                case SoftwareType.Application: return Message.Text_SoftwareType_Application;
                case SoftwareType.Bios: return Message.Text_SoftwareType_Bios;
                case SoftwareType.OperatingSystem: return Message.Text_SoftwareType_OS;
                case SoftwareType.Patch: return Message.Text_SoftwareType_Patch;
            }
            return Message.Text_SoftwareType_Unknown;
        }

        /// <summary>
        /// ConvertStringToEnum returns an object, and the cast unboxes it to ScenarioPoint. The
        /// unbox needs the helper to return that enum type for the given string.
        /// </summary>
        public static ScenarioPoint StringTOScenarioPoint(string point) {
            return (ScenarioPoint)TALTANORUtility.ConvertStringToEnum(typeof(ScenarioPoint), point);
        }


        /// <summary>
        /// Each test keeps only the mask's bits and compares them with the whole mask, so a value
        /// qualifies only if it carries every bit of WindowsClient, WindowsIpf or WindowsServer.
        /// Extra bits beyond the mask do not matter.
        /// </summary>
        public static bool isWindowsOperatingSystem(OperatingSystemType type) {
            if ((type & OperatingSystemType.WindowsClient) == OperatingSystemType.WindowsClient
             || (type & OperatingSystemType.WindowsIpf) == OperatingSystemType.WindowsIpf
             || (type & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Init the table in LeftRelationInfo.ascx
        /// </summary>
        /// <param name="softlist"></param>
        /// <returns></returns>
        public static TALTANORTableView InitSoftwareTable(List<SoftwareDetail> softlist) {
            // The model is built with 5 columns, which matches the cases 0 to 4 in
            // SoftwareListTableModel.ConvertToCell. A null softlist throws at the Count check. An
            // empty list leaves the model without objects, so the view shows an empty table.
            TALTANORTableView viewData = new TALTANORTableView();

            TALTANORTableModel tableModel = null;
            tableModel = new SoftwareListTableModel(5);

            //let the server get the sfw.
            if (softlist.Count > 0) {
                List<String> list = new List<String>();
                foreach (SoftwareDetail soft in softlist) {
                    // The row id is the 32-character GUID followed by the ScenarioPoint name, for
                    // example 32 hex digits plus "PreOnlineMachine". The same software assigned at
                    // two scenario points therefore gets two distinct rows. The openFolderChange
                    // and openImageChange handlers in column 4 receive the same concatenation, so
                    // the client can locate the row.
                    list.Add(soft.Identifier.ToString("N") + soft.ScenarioPoint.ToString());
                }
                tableModel.SetObjects(softlist.ToArray(), list.ToArray());
            }
            viewData.tableModel = tableModel;
            return viewData;
        }
        /// <summary>
        /// Deploy-dialog variant with 4 columns: name, image or file, type and operation. A null
        /// array leaves the model empty instead of throwing.
        /// </summary>
        public static TALTANORTableView InitExternalSoftwaresTableForDeploy(SoftwareDetail[] softlist) {
            TALTANORTableView viewData = new TALTANORTableView();
            ExtenalSoftwareListTableModelForDeploy tableModel = new ExtenalSoftwareListTableModelForDeploy(4);
            if (softlist != null) {
                List<string> list = new List<string>();
                foreach (SoftwareDetail soft in softlist) {

                    // Unlike InitSoftwareTable, the row id is the bare GUID with no scenario
                    // point. This fits the deploy dialog, where a software is listed once.
                    list.Add(soft.Identifier.ToString("N"));
                }
                tableModel.SetObjects(softlist, list.ToArray());
            }
            viewData.tableModel = tableModel;
            return viewData;
        }

        /// <summary>
        /// Commandoption 
        /// </summary>
        /// <param name="softwareId"></param>
        /// <param name="commandOption"></param>
        /// <param name="toSerializer"></param>
        public static void InitCommandOptionTable(Guid softwareId, SoftwareCommandOptionDetail commandOption, Hashtable toSerializer) {
            // Builds the command-option grid for one software and hands it to the client through
            // toSerializer. Row ids are the software GUID followed by the image GUID, 64 hex
            // characters in all. EditSoftwareImageDetailList and SetSoftwareImageDetailList later
            // cut these at offset 32 to recover both ids.
            TALTANORTableView viewData = new TALTANORTableView();

            // A new CommandOptionTableModel starts its rowIndex at 0, so checkbox and input
            // element ids restart at 0 for every table built here.
            TALTANORTableModel tableModel = new CommandOptionTableModel(3);
            if (commandOption.SoftwareImageDetailList != null && commandOption.SoftwareImageDetailList.Length > 0) {
                // Array.Sort works in place, so the caller's SoftwareImageDetailList is reordered
                // by generation number as a side effect. The row-id list built next follows that
                // sorted order.
                Array.Sort(commandOption.SoftwareImageDetailList, TALTANORComparison.CompareCommandOptionByGeneratrionNumber);
                List<String> list = new List<String>();
                foreach (SoftwareImageDetail soft in commandOption.SoftwareImageDetailList) {
                    list.Add(softwareId.ToString("N") + soft.Identifier.ToString("N"));
                }
                tableModel.SetObjects(commandOption.SoftwareImageDetailList, list.ToArray());
            }
            viewData.tableModel = tableModel;
            // Hashtable.Add throws ArgumentException when the key already exists. Each serializer
            // hashtable can therefore go through this method only once.
            toSerializer.Add("commandoptiontable", viewData);
            toSerializer.Add("isreflectresult", commandOption.IsReflectResult);
        }

        /// <summary>
        /// Edit the commandOption from the request parameters.
        /// </summary>
        /// <param name="softwareCommandOptionDetail"></param>
        /// <param name="softwareId"></param>
        public static void EditSoftwareImageDetailList(SoftwareCommandOptionDetail softwareCommandOptionDetail , ref Guid softwareId) {
            // Rebuilds the image detail list from parallel posted arrays, where index i of every
            // array describes row i. The number of row ids drives the loop, so any shorter
            // companion array throws IndexOutOfRangeException. bool.Parse and Int32.Parse throw on
            // values that are not valid booleans or integers.
            List<SoftwareImageDetail> collection = new List<SoftwareImageDetail>();
            string[] rowids = TALTANORUtility.StringSplit(HttpContext.Current.Request["commandoptionrowids"]);
            string[] namearray = TALTANORUtility.StringSplit(HttpContext.Current.Request["packagenameArray"]);
            string[] CommandOptionArray = TALTANORUtility.StringSplit(HttpContext.Current.Request["optioninfoArray"]);
            string[] isCheckedArray = TALTANORUtility.StringSplit(HttpContext.Current.Request["enabledoptionArray"]);
            string[] generationNumberArray = TALTANORUtility.StringSplit(HttpContext.Current.Request["generationNumberArray"]);

            // With no row ids, softwareId keeps whatever the caller passed by ref. The detail then
            // receives an empty array, and IsReflectResult is still parsed from the request.
            if (rowids != null && rowids.Length > 0) {
                // The software GUID comes from the first 32 characters of the first row id only.
                // The same prefix on the other rows is assumed and never compared.
                softwareId = TALTANORUtility.StringToGuid(rowids[0].Substring(0, 32));

                for (int i = 0; i < rowids.Length; i++) {
                    SoftwareImageDetail softwareImageDetail = new SoftwareImageDetail();
                    softwareImageDetail.ScenarioId = softwareId;
                    // Characters 32 to 63 hold the image GUID. Substring throws
                    // ArgumentOutOfRangeException if a row id is shorter than 64 characters.
                    softwareImageDetail.Identifier = TALTANORUtility.StringToGuid(rowids[i].Substring(32, 32));
                    softwareImageDetail.Name = namearray[i];
                    softwareImageDetail.EnabledCommandOption = bool.Parse(isCheckedArray[i]);
                    softwareImageDetail.GenerationNumber = Int32.Parse(generationNumberArray[i]);
                    // UrlDecode turns "+" into a space, so every "+" is first rewritten as "%2b"
                    // to keep a literal plus. For example, "a+b%20c" becomes "a%2bb%20c" and then
                    // decodes to "a+b c".
                    string value = HttpUtility.UrlDecode(CommandOptionArray[i].Replace("+", "%2b"));
                    // Option text is stored only for enabled rows. Disabled rows keep
                    // CommandOption at the value a new SoftwareImageDetail starts with, even
                    // though their text was decoded.
                    if(softwareImageDetail.EnabledCommandOption)
                    {
                        softwareImageDetail.CommandOption = value;
                    }
                    collection.Add(softwareImageDetail);
                }
            }
            // The whole list is replaced, so rows missing from the request are dropped from the
            // detail object.
            softwareCommandOptionDetail.SoftwareImageDetailList = collection.ToArray();
            // bool.Parse throws ArgumentNullException when "isreflectresult" is absent and
            // FormatException for anything other than "true" or "false" in any casing.
            softwareCommandOptionDetail.IsReflectResult = bool.Parse(HttpContext.Current.Request["isreflectresult"]);
        }

        /// <summary>
        /// GetSoftwareDetailBySoftwareId
        /// </summary>
        /// <param name="softwareId"></param>
        public static SoftwareDetail GetSoftwareDetailBySoftwareId(Guid softwareId) {
            // Thin wrapper that resolves the manager by interface name and forwards the id.
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            return scenarioManager.GetSoftwareDetailBySoftwareId(softwareId);
        }

        /// <summary>
        /// Same rows and ids as InitExternalSoftwaresTableForDeploy, but with the 3-column model
        /// that has no operation column.
        /// </summary>
        public static TALTANORTableView InitExternalSoftwaresTable(SoftwareDetail[] softlist) {
            TALTANORTableView viewData = new TALTANORTableView();
            ExtenalSoftwareListTableModel tableModel = new ExtenalSoftwareListTableModel(3);
            if (softlist != null) {
                List<string> list = new List<string>();
                foreach (SoftwareDetail soft in softlist) {

                    list.Add(soft.Identifier.ToString("N"));
                }
                tableModel.SetObjects(softlist, list.ToArray());
            }
            viewData.tableModel = tableModel;
            return viewData;
        }
        /// <summary>
        /// Class SoftwareListTableModel
        /// </summary>
        public class SoftwareListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// columnCount goes to the base model. ConvertToCell only fills columns 0 to 4, and any
            /// other index gets the empty TALTANORTableCell created at the top.
            /// </summary>
            public SoftwareListTableModel(int columnCount) : base(columnCount) { }

            /// <summary>
            /// The `as` cast yields null for anything that is not a SoftwareDetail, and every case
            /// then dereferences it. Callers must supply SoftwareDetail objects.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column) {
                TALTANORTableCell cell = new TALTANORTableCell();
                SoftwareDetail sfw = obj as SoftwareDetail;
                switch (column) {
                    //Name
                    case 0: {
                            cell = TALTANORTableCell.CreateTextCell(sfw.Name, sfw.Name);
                            break;
                        }
                    //ImageName
                    case 1: 
                        string text = string.Empty;
                        string css = string.Empty;
                        // `ScenarioType.X.Equals(sfw.Type & ScenarioType.X)` is a flag test equal
                        // to `(Type & X) == X`. Deploy files have no image, so this column shows
                        // the none symbol, centered.
                        if (ScenarioType.DeployFile.Equals(sfw.Type & ScenarioType.DeployFile)) {
                            text = Message.Symbol_None;
                            cell = TALTANORTableCell.CreateTextCell(text, text);
                            css = "center";
                        } else {
                            string title = string.Empty;
                            // If there is no image, or its identifier is Guid.Empty, text and
                            // title stay empty and the cell is blank.
                            if (sfw.ScenarioImage != null && !Guid.Empty.Equals(sfw.ScenarioImage.Identifier)) {
                                // For linked or full clone templates set to use the default image,
                                // the localized default name in italics wins over the real image
                                // name, with an explanatory tooltip.
                                if ((ScenarioType.LinkedClone.Equals(sfw.Type & ScenarioType.LinkedClone) || ScenarioType.FullClone.Equals(sfw.Type & ScenarioType.FullClone)) && sfw.IsUseDefaultImage) {
                                    text = Message.Text_DefaultImageName;
                                    title = Message.Text_AlwaysUseDefaultImage;
                                    css = "italic";
                                } else {
                                    text = sfw.ScenarioImage.Name;
                                    title = text;
                                }
                            }
                            cell = TALTANORTableCell.CreateTextCell(text, title);
                        }
                        // The css is applied after both branches. Deploy files get "center",
                        // default-image clones "italic", and every other row an empty string.
                        cell.css = css;
                        break;
                    case 2: {
                            // Uses the long labels, since the one-argument overload passes
                            // isShortening false.
                            string softtype = GetSoftwareType(sfw.Type);
                            cell = TALTANORTableCell.CreateTextCell(softtype, softtype);
                            break;
                        }
                    case 3: {
                            // The label comes from ScenarioPointTOString. For points that method
                            // does not map, the text and title are null.
                            string scenepoint = ScenarioUtility.ScenarioPointTOString(sfw.ScenarioPoint);
                            cell = TALTANORTableCell.CreateTextCell(scenepoint, scenepoint);
                            break;
                        }
                    case 4: {
                            // The enum name of the scenario point goes to the client as the second
                            // argument of the JavaScript handlers.
                            string sceneActionUrl = TALTANORUtility.ConvertEnumTypeToString(sfw.ScenarioPoint);                            
                            // Branches are tested in order and the first matching flag wins.
                            // Application and Update both lead to the command-option editor, and
                            // Backup is tested only if neither matched.
                            if (ScenarioType.Application.Equals(sfw.Type & ScenarioType.Application) || ScenarioType.Update.Equals(sfw.Type & ScenarioType.Update)) {
                                cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:showEditCommandOption('" + TALTANORUtility.GuidToString(sfw.Identifier) + "','" + sceneActionUrl + "' )", Resources.Images.Img_Image_Detail_Setting, Message.Text_Command_Option_Setting);
                            }
                            else if (ScenarioType.DeployFile.Equals(sfw.Type & ScenarioType.DeployFile)) {
                                cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Image_Detail_Setting, Message.Text_FileDetailSetting);
                                // The onclick argument is the GUID in "N" format plus the scenario
                                // point name, the same string InitSoftwareTable uses as row id.
                                // ScenarioImage must be non-null here because its Path and
                                // Identifier are read.
                                cell.onclick = "javascript:openFolderChange('" + sfw.Identifier.ToString("N") + sfw.ScenarioPoint.ToString() + "')";
                                // displayValue carries the deploy path to the client. The cell id
                                // holds the file's image GUID in GuidToString format.
                                cell.displayValue = sfw.ScenarioImage.Path;
                                cell.id = TALTANORUtility.GuidToString(sfw.ScenarioImage.Identifier);
                            }
                            else if (ScenarioType.Backup.Equals(sfw.Type & ScenarioType.Backup)) {
                                cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:showBackupInfoInSoftwareTab('" + TALTANORUtility.GuidToString(sfw.Identifier) + "','" + sceneActionUrl + "')", Resources.Images.Img_Image_Detail_Setting, Message.Text_DetailSetting);
                            }
                            else if (ScenarioType.Restore.Equals(sfw.Type & ScenarioType.Restore)) {    
                                cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:showRestoreInfoInSoftwareTab('" + TALTANORUtility.GuidToString(sfw.Identifier) + "','" + sceneActionUrl + "')", Resources.Images.Img_Image_Detail_Setting, Message.Text_DetailSetting);
                            } else if (ScenarioType.LinkedClone.Equals(sfw.Type & ScenarioType.LinkedClone) || ScenarioType.FullClone.Equals(sfw.Type & ScenarioType.FullClone)) {
                                cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Image_Detail_Setting, Message.Text_Change_Image);
                                // Passes the row key and the ScenarioType name so the client can
                                // open the image chooser for the right clone kind.
                                cell.onclick = "javascript:openImageChange('" + sfw.Identifier.ToString("N") + sfw.ScenarioPoint.ToString() + "','" + sfw.Type.ToString() + "')";
                                // An id is set only when a specific image is chosen. A
                                // default-image clone leaves it unset, which lets the client tell
                                // the two apart.
                                if(!sfw.IsUseDefaultImage) {
                                    cell.id = sfw.ScenarioImage.Identifier.ToString("N");
                                }
                            } else {
                                // Any other type gets a non-clickable error icon explaining that
                                // details cannot be changed.
                                cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Edit_Error, Message.Text_CannotChange_Detail);
                            }
                            // Every operation cell is centered, whichever branch built it.
                            cell.css = "center";

                            break;
                        }
                }
                return cell;
            }       
        }
        /// <summary>
        /// create TableModel for per
        /// </summary>
        public class ExtenalSoftwareListTableModelForDeploy : TALTANORTableModel
        {
            /// <summary>
            /// Four columns: name, image or file, type and operation.
            /// </summary>
            public ExtenalSoftwareListTableModelForDeploy(int columnCount) : base(columnCount) { }
            /// <summary>
            /// Columns 0 to 2 set sort values so the client can sort them. The operation column
            /// sets none.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column) {
                TALTANORTableCell cell = new TALTANORTableCell();
                SoftwareDetail sfw = obj as SoftwareDetail;
                switch (column) {
                    //Name
                    case 0: {
                            cell = TALTANORTableCell.CreateTextCell(sfw.Name, sfw.Name);
                            // Sorts by the title, which CreateTextCell filled from the name passed
                            // twice above.
                            cell.SetSortValue(cell.title);
                            break;
                        }
                    //ImageName or DeployFileName
                    case 1: 
                        string text = string.Empty;
                        if (ScenarioType.DeployFile.Equals(sfw.Type & ScenarioType.DeployFile)) {
                            text = Message.Symbol_None;
                            cell = TALTANORTableCell.CreateTextCell(text, text);
                            // The visible text is the none symbol, while the deploy path rides in
                            // displayValue. ScenarioImage must be non-null for deploy files, or
                            // this throws.
                            cell.displayValue = sfw.ScenarioImage.Path;
                            cell.css = "center";
                        } else {
                            // A null image gives empty text and therefore an empty sort value.
                            text = sfw.ScenarioImage != null ? sfw.ScenarioImage.Name : string.Empty;
                            cell = TALTANORTableCell.CreateTextCell(text, text);
                        }
                        cell.SetSortValue(text);
                        break;
                    //SoftType
                    case 2: {
                            string softtype = GetSoftwareType(sfw.Type);
                            cell = TALTANORTableCell.CreateTextCell(softtype, softtype);
                            // displayValue tags backup and restore rows with fixed lowercase
                            // strings, separate from the localized text the user sees.
                            if (ScenarioType.Backup.Equals(sfw.Type & ScenarioType.Backup)) {
                                cell.displayValue = "backup";
                            } else if (ScenarioType.Restore.Equals(sfw.Type & ScenarioType.Restore)) {
                                cell.displayValue = "restore";
                            }
                            cell.SetSortValue(softtype);
                            break;
                        }
                    //Operation
                    case 3: {
                            // These JavaScript calls pass only the software id.
                            // SoftwareListTableModel also passes the scenario point name, and the
                            // handler names differ for backup and restore.
                            if (ScenarioType.Application.Equals(sfw.Type & ScenarioType.Application) || ScenarioType.Update.Equals(sfw.Type & ScenarioType.Update)) {
                                cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:showEditCommandOption('" + TALTANORUtility.GuidToString(sfw.Identifier) + "')", Resources.Images.Img_Image_Detail_Setting, Message.Text_DetailSetting);
                            }
                            else if (ScenarioType.Backup.Equals(sfw.Type & ScenarioType.Backup)) {
                                cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:showBackupInfo('" + TALTANORUtility.GuidToString(sfw.Identifier) + "')", Resources.Images.Img_Image_Detail_Setting, Message.Text_DetailSetting);
                            }
                            else if (ScenarioType.Restore.Equals(sfw.Type & ScenarioType.Restore)) {
                                cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:showRestoreInfo('" + TALTANORUtility.GuidToString(sfw.Identifier) + "')", Resources.Images.Img_Image_Detail_Setting, Message.Text_DetailSetting);
                            } else {
                                cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Edit_Error, Message.Text_CannotChange_Detail);
                            }
                            cell.css = "center";
                            break;
                        }
                }
                return cell;
            }
        }
        /// <summary>
        /// Table model for the external software list
        /// </summary>
        public class ExtenalSoftwareListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Three columns, the same as the first three of
            /// ExtenalSoftwareListTableModelForDeploy, without the backup or restore displayValue
            /// tags.
            /// </summary>
            public ExtenalSoftwareListTableModel(int columnCount) : base(columnCount) { }
            public override TALTANORTableCell ConvertToCell(object obj, int column) {
                TALTANORTableCell cell = new TALTANORTableCell();
                SoftwareDetail sfw = obj as SoftwareDetail;
                switch (column) {
                    //Name
                    case 0: {
                            cell = TALTANORTableCell.CreateTextCell(sfw.Name, sfw.Name);
                            cell.SetSortValue(cell.title);
                            break;
                        }
                    //ImageName or DeployFileName
                    case 1: 
                        string text = string.Empty;
                        // Deploy files show the none symbol with their path in displayValue. Other
                        // rows show the image name, or empty text when there is no image.
                        if (ScenarioType.DeployFile.Equals(sfw.Type & ScenarioType.DeployFile)) {
                            text = Message.Symbol_None;
                            cell = TALTANORTableCell.CreateTextCell(text, text);
                            cell.displayValue = sfw.ScenarioImage.Path;
                            cell.css = "center";
                        } else {
                            text = sfw.ScenarioImage != null ? sfw.ScenarioImage.Name : string.Empty;
                            cell = TALTANORTableCell.CreateTextCell(text, text);
                        }
                        cell.SetSortValue(text);
                        break;
                    //SoftType
                    case 2: {
                            string softtype = GetSoftwareType(sfw.Type);
                            cell = TALTANORTableCell.CreateTextCell(softtype, softtype);
                            cell.SetSortValue(softtype);
                            break;
                        }
                }
                return cell;
            }
        }
        /// <summary>
        /// Class CommandOptionTableModel
        /// </summary>
        public class CommandOptionTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Per-model counter used to number checkbox and input elements. It advances only after
            /// column 2, so cells must be requested row by row with column 2 last. It is never
            /// reset, so rendering the same model twice continues numbering from the previous
            /// value.
            /// </summary>
            private int rowIndex;
            /// <summary>
            /// Sets the counter to 0 so the first row's elements end in "_0".
            /// </summary>
            public CommandOptionTableModel(int columnCount) : base(columnCount) { rowIndex = 0; }

            public override TALTANORTableCell ConvertToCell(object obj, int column) {
                TALTANORTableCell cell = new TALTANORTableCell();
                SoftwareImageDetail softwareImageDetail = obj as SoftwareImageDetail;
                switch (column) {
                    //name
                    case 0: {
                            // The generation number rides in displayValue as a string next to the
                            // visible name.
                            cell = TALTANORTableCell.CreateTextCell(softwareImageDetail.Name, softwareImageDetail.Name);
                            cell.displayValue = softwareImageDetail.GenerationNumber.ToString();
                            break;
                        }
                    //isenabled
                    case 1: {
                            // The checkbox state mirrors EnabledCommandOption. For the first row
                            // the id is "checkbox_Id_0" and the name "checkbox_Name_0".
                            cell.type = "checkBox";
                            cell.selected = softwareImageDetail.EnabledCommandOption;
                            cell.id = "checkbox_Id_" + rowIndex;
                            cell.name = "checkbox_Name_" + rowIndex;
                            cell.css = "center";
                            break;
                        }
                    //commandoption
                    case 2: {
                            cell.type = "input";
                            // Column 2 is the only case with a null check. Columns 0 and 1
                            // dereference softwareImageDetail directly.
                            if (softwareImageDetail != null && softwareImageDetail.CommandOption != null) {
                                cell.text = softwareImageDetail.CommandOption;
                            }
                            cell.id = "input_label_Id_" + rowIndex;
                            cell.name = "input_label_Name_" + rowIndex;
                            // Incremented once per row, after the last column, so a row's checkbox
                            // and input share the same suffix.
                            rowIndex++;
                            break;
                        }
                }
                return cell;
            }
        }
        #endregion

        #region update related
        /// <summary>
        /// Enumerate the images of the template
        /// </summary>
        /// <param name="softwareId"></param>
        public static Dictionary<ScenarioImage, int> EnumerateScenarioImageOfTemplate(Guid softwareId) {
            // Each value is the number paired with an image; InitimageListTable shows it as the
            // count of referencing VMs.
            IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            return vmManager.EnumerateScenarioImageOfTemplate(softwareId);
        }

        /// <summary>
        /// Returns every software detail known to the scenario manager, with no filtering.
        /// </summary>
        public static SoftwareDetail[] GetSoftwareAll() {
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            SoftwareDetail[] list = scenarioManager.EnumerateSoftwareDetail();
            return list;
        }

        /// <summary>
        /// set the scenario relation info
        /// </summary>
        /// <param name="relations"></param>
        /// <param name="softWareStr"></param>
        public static void SetScenarioRelation(ScenarioRelationCollection relations, string softWareStr) {
            //Record ScenarioPoint 
            Dictionary<ScenarioPoint, int> priorityDic = new Dictionary<ScenarioPoint, int>();
            // Each item has the form "<32-hex scenario GUID><ScenarioPoint name>|<image
            // GUID>[|<url-encoded exclusive key>]". Priority counts items per scenario point in
            // input order, starting at 0. For example, A at PreOnlineMachine, B at OnlineGroup and
            // C at PreOnlineMachine get priorities 0, 0 and 1. Null or empty input leaves
            // relations unchanged.
            if (!string.IsNullOrEmpty(softWareStr)) {
                foreach (string str in TALTANORUtility.StringSplit(softWareStr)) {
                    string[] strArr = TALTANORUtility.StringSplit(str, '|');
                    ScenarioRelation tempScenarioRelation = new ScenarioRelation();
                    tempScenarioRelation.ScenarioId = TALTANORUtility.StringToGuid(strArr[0].Substring(0, 32));
                    if (!Guid.Empty.Equals(strArr[0])) {
                        tempScenarioRelation.ScenarioImageId = TALTANORUtility.StringToGuid(strArr[1]);
                    }
                    // Everything after the first 32 characters of the first segment is parsed
                    // case-insensitively. An unknown name throws ArgumentException.
                    tempScenarioRelation.ScenarioPoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), strArr[0].Substring(32), true);
                    // First sighting of a point stores 0 and each later one adds 1, so the
                    // dictionary always holds the priority of the newest item at that point.
                    if (priorityDic.ContainsKey(tempScenarioRelation.ScenarioPoint)) {
                        priorityDic[tempScenarioRelation.ScenarioPoint] = priorityDic[tempScenarioRelation.ScenarioPoint] + 1;
                    } else {
                        priorityDic.Add(tempScenarioRelation.ScenarioPoint, 0);
                    }
                    if (strArr.Length > 2) {
                        // Plus signs are preserved the same way as in the command-option parsing,
                        // because UrlDecode would otherwise turn them into spaces.
                        tempScenarioRelation.ExclusiveKey = HttpUtility.UrlDecode(strArr[2].Replace("+", "%2b"));
                    }
                    tempScenarioRelation.Priority = priorityDic[tempScenarioRelation.ScenarioPoint];
                    // Relations are appended in input order, which keeps them consistent with the
                    // priorities assigned above.
                    relations.Add(tempScenarioRelation);
                }
            }

        }

        /// <summary>
        /// Looks up the label in the global "Messages" resource. Machine and ServerDef variants
        /// share a label; for instance PreOnlineMachine and PreOnlineServerDef both give
        /// "SoftwareType_Running_Before", and the Default*ServerDef points share with the group
        /// points. Any point not listed returns null.
        /// </summary>
        public static string ScenarioPointTOString(ScenarioPoint scenarioPoint) {
            string result = null;
            switch (scenarioPoint) {
                case ScenarioPoint.PreOnlineMachine:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Running_Before");
                    break;
                case ScenarioPoint.PreOnlineServerDef:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Running_Before");
                    break;
                case ScenarioPoint.OnlineGroup:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Running");
                    break;
                case ScenarioPoint.DefaultOnlineServerDef:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Running");
                    break;
                case ScenarioPoint.PostOnlineServerDef:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Running_After");
                    break;
                case ScenarioPoint.PostOnlineMachine:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Running_After");
                    break;
                case ScenarioPoint.PreOfflineMachine:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Standby_Before");
                    break;
                case ScenarioPoint.PreOfflineServerDef:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Standby_Before");
                    break;
                case ScenarioPoint.OfflineGroup:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Standby");
                    break;
                case ScenarioPoint.DefaultOfflineServerDef:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Standby");
                    break;
                case ScenarioPoint.PostOfflineServerDef:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Standby_After");
                    break;
                case ScenarioPoint.PostOfflineMachine:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Standby_After");
                    break;
                case ScenarioPoint.AfterShutdown:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Machine_AfterShutdown");
                    break;
                case ScenarioPoint.OnCreateReplicaVM:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_On_CreateReplica");
                    break;
                case ScenarioPoint.OnBackupImage:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_OnBackup");
                    break;
                case ScenarioPoint.OnRestoreImage:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_OnRestore");
                    break;
                case ScenarioPoint.OnApplyConfiguration:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_OnApplyConfiguration");
                    break;
                case ScenarioPoint.OnReleaseConfiguration:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_OnReleaseConfiguration");
                    break;
                case ScenarioPoint.OnlineAtReplace:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_OnlineAtReplace");
                    break;
                case ScenarioPoint.OnlineAtAssign:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_OnlineAtAssign");
                    break;
                case ScenarioPoint.Startup:
                    result = (String)HttpContext.GetGlobalResourceObject("Messages", "SoftwareType_Startup");
                    break;
            }
            return result;
        }

        /// <summary>
        /// get the image path by type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetScenarioImage(ScenarioType type) {
            // The tests run in a fixed order and the first match wins: DeploymentManager, then
            // either script flag, then Template (with VMScenario choosing its own icon), then
            // DeployFile. Anything else gets the unknown icon.
            if ((type & ScenarioType.DeploymentManager) == ScenarioType.DeploymentManager) {
                return Resources.Images.Img_Scenario;
            } else if ((type & ScenarioType.LocalScript) == ScenarioType.LocalScript || (type & ScenarioType.Script) == ScenarioType.Script) {
                return Resources.Images.Img_Script;
            } else if ((type & ScenarioType.Template) == ScenarioType.Template) {
                if ((type & ScenarioType.VMScenario) == ScenarioType.VMScenario) {
                    return Resources.Images.Img_VMScenario;
                }
                return Resources.Images.Img_Template;
            } else if ((type & ScenarioType.DeployFile) == ScenarioType.DeployFile) {
                return Resources.Images.Img_File;
            }
            return Resources.Images.Img_Software_Unknown;
        }

        /// <summary>
        /// Is in the VC Management 
        /// </summary>
        /// <param name="templateDetail"></param>
        /// <returns></returns>
        public static bool IsManagedByVC(SoftwareDetail templateDetail) {
            // A Guid.Empty manager identifier returns false at once, with no manager lookup.
            if (templateDetail.ManagerIdentifier.Equals(Guid.Empty)) {
                return false;
            }
            IVMManager vmMgr = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            Manager managertmp = vmMgr.GetVirtualManagerBySoftwareDetail(templateDetail);
            // Only a manager of type VirtualCenter counts. A null result from
            // GetVirtualManagerBySoftwareDetail returns false.
            if (managertmp != null && ManagerType.VirtualCenter == managertmp.Type) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// getSoftwareGroupTypeByScenario
        /// </summary>
        /// <param name="scenarioType"></param>
        /// <returns></returns>
        public static SoftwareGroupType GetSoftwareGroupTypeByScenario(ScenarioType scenarioType) {
            // DeploymentManager types split into OSImage, BackupTask or AppUpdate by their
            // IncludeOSImage and Backup flags. The order here is scripts, then Template, then
            // DeployFile, while GetSoftwareType tests DeployFile before scripts and Template, so a
            // value with several of these flags can land in different categories in the two
            // methods.
            SoftwareGroupType softwareGroupType = SoftwareGroupType.Unknown;
            if ((scenarioType & ScenarioType.DeploymentManager) == ScenarioType.DeploymentManager) {
                if ((scenarioType & ScenarioType.IncludeOSImage) == ScenarioType.IncludeOSImage) {
                    softwareGroupType = SoftwareGroupType.OSImage;
                } else if ((scenarioType & ScenarioType.Backup) == ScenarioType.Backup) {
                    softwareGroupType = SoftwareGroupType.BackupTask;
                } else {
                    softwareGroupType = SoftwareGroupType.AppUpdate;
                }
            } else if ((scenarioType & ScenarioType.LocalScript) == ScenarioType.LocalScript || (scenarioType & ScenarioType.Script) == ScenarioType.Script) {
                softwareGroupType = SoftwareGroupType.Script;
            } else if ((scenarioType & ScenarioType.Template) == ScenarioType.Template) {
                softwareGroupType = SoftwareGroupType.Template;
            } else if ((scenarioType & ScenarioType.DeployFile) == ScenarioType.DeployFile) {
                softwareGroupType = SoftwareGroupType.DeployFile;
            } else {
                softwareGroupType = SoftwareGroupType.Unknown;
            }
            return softwareGroupType;
        }

        /// <summary>
        /// Builds seven filter entries whose action and id are the SoftwareGroupType name. "All" is
        /// SoftwareGroupType.Unknown, the value SoftwareFilter and SoftwareFilterForModelAndMachine
        /// treat as no filter. An entry is preselected only when type equals its name exactly, case
        /// included; otherwise none is selected.
        /// </summary>
        public static TALTANORMenu CreateSoftwareTypeComboBox(string type, string name) {
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = name;
            menu.name = name;
            TALTANORMenuItem menuItem1 = new TALTANORMenuItem();
            menuItem1.name = Message.Text_All;
            menuItem1.action = SoftwareGroupType.Unknown.ToString();
            menuItem1.id = SoftwareGroupType.Unknown.ToString();
            menuItem1.selected = SoftwareGroupType.Unknown.ToString().Equals(type);
            menu.Add(menuItem1);
            TALTANORMenuItem menuItem2 = new TALTANORMenuItem();
            menuItem2.name = Message.TreeNode_Resource_OsImage;
            menuItem2.action = SoftwareGroupType.OSImage.ToString();
            menuItem2.id = SoftwareGroupType.OSImage.ToString();
            menuItem2.selected = SoftwareGroupType.OSImage.ToString().Equals(type);
            menu.Add(menuItem2);
            TALTANORMenuItem menuItem3 = new TALTANORMenuItem();
            menuItem3.name = Message.TreeNode_Resource_Template;
            menuItem3.action = SoftwareGroupType.Template.ToString();
            menuItem3.id = SoftwareGroupType.Template.ToString();
            menuItem3.selected = SoftwareGroupType.Template.ToString().Equals(type);
            menu.Add(menuItem3);
            TALTANORMenuItem menuItem4 = new TALTANORMenuItem();
            menuItem4.name = Message.TreeNode_Resource_BackupTask;
            menuItem4.action = SoftwareGroupType.BackupTask.ToString();
            menuItem4.id = SoftwareGroupType.BackupTask.ToString();
            menuItem4.selected = SoftwareGroupType.BackupTask.ToString().Equals(type);
            menu.Add(menuItem4);
            TALTANORMenuItem menuItem5 = new TALTANORMenuItem();
            menuItem5.name = Message.TreeNode_Resource_AppUpdate;
            menuItem5.action = SoftwareGroupType.AppUpdate.ToString();
            menuItem5.id = SoftwareGroupType.AppUpdate.ToString();
            menuItem5.selected = SoftwareGroupType.AppUpdate.ToString().Equals(type);
            menu.Add(menuItem5);
            TALTANORMenuItem menuItem6 = new TALTANORMenuItem();
            menuItem6.name = Message.TreeNode_Resource_Script;
            menuItem6.action = SoftwareGroupType.Script.ToString();
            menuItem6.id = SoftwareGroupType.Script.ToString();
            menuItem6.selected = SoftwareGroupType.Script.ToString().Equals(type);
            menu.Add(menuItem6);
            TALTANORMenuItem menuItem7 = new TALTANORMenuItem();
            menuItem7.name = Message.Text_DeployFile;
            menuItem7.action = SoftwareGroupType.DeployFile.ToString();
            menuItem7.id = SoftwareGroupType.DeployFile.ToString();
            menuItem7.selected = SoftwareGroupType.DeployFile.ToString().Equals(type);
            menu.Add(menuItem7);
            return menu;
        }

        #endregion
        /// <summary>
        /// Get the softtype of software
        /// </summary>
        /// <param name="scenarioType"></param>
        /// <returns></returns>
        public static string GetSoftwareType(ScenarioType scenarioType) {
            // Convenience overload that returns the long, unshortened labels.
            return GetSoftwareType(scenarioType, false);
        }

        /// <summary>
        /// Get the softtype of software
        /// </summary>
        /// <param name="scenarioType"></param>
        /// <param name="isShortening"></param>
        /// <returns></returns>
        public static string GetSoftwareType(ScenarioType scenarioType, Boolean isShortening) {
            // Starts from Unknown and narrows by flags. Within VM templates, HardwareProfileClone
            // is tested first, then LinkedClone, then FullClone, and the FullClone flag gets the
            // DiskClone text. A Template without VMScenario gets the FullClone text. For example,
            // Template|VMScenario|LinkedClone yields Text_TemplateType_LinkedClone, or its
            // _Shortening form when isShortening is true.
            string type = Message.Text_Unknown;
            if ((scenarioType & ScenarioType.DeploymentManager) == ScenarioType.DeploymentManager) {
                if ((scenarioType & ScenarioType.IncludeOSImage) == ScenarioType.IncludeOSImage) {
                    type = Message.TreeNode_Resource_OsImage;
                } else if ((scenarioType & ScenarioType.Backup) == ScenarioType.Backup) {
                    type = Message.TreeNode_Resource_BackupTask;
                } else {
                    type = Message.TreeNode_Resource_AppUpdate;
                }
            } else if ((scenarioType & ScenarioType.DeployFile) == ScenarioType.DeployFile) {
                type = Message.Text_DeployFile;
            } else if ((scenarioType & ScenarioType.Script) == ScenarioType.Script || (scenarioType & ScenarioType.LocalScript) == ScenarioType.LocalScript) {
                type = Message.TreeNode_Resource_Script;
            } else if ((scenarioType & ScenarioType.Template) == ScenarioType.Template) {
                if ((scenarioType & ScenarioType.VMScenario) == ScenarioType.VMScenario) {
                    if ((scenarioType & ScenarioType.HardwareProfileClone) == ScenarioType.HardwareProfileClone) {
                        type = isShortening ? Message.Text_TemplateType_HWProfileClone_Shortening : Message.Text_TemplateType_HWProfileClone;
                    } else if ((scenarioType & ScenarioType.LinkedClone) == ScenarioType.LinkedClone) {
                        type = isShortening ? Message.Text_TemplateType_LinkedClone_Shortening : Message.Text_TemplateType_LinkedClone;
                    } else if ((scenarioType & ScenarioType.FullClone) == ScenarioType.FullClone) {
                        type = isShortening ? Message.Text_TemplateType_DiskClone_Shortening : Message.Text_TemplateType_DiskClone;
                    } else {
                        type = Message.Text_Unknown;
                    }
                } else {
                    type = isShortening ? Message.Text_TemplateType_FullClone_Shortening : Message.Text_TemplateType_FullClone;
                }
            } else {
                type = Message.Text_Unknown;
            }
            return type;
        }

        /// <summary>
        /// Init the image list table of the template
        /// </summary>
        /// <param name="imageList"></param>
        /// <param name="maxRow"></param>
        /// <param name="parentid"></param>
        /// <param name="templateDetail"></param>
        /// <returns></returns>
        public static TALTANORTableView InitimageListTable(Dictionary<ScenarioImage, int> imageList, int maxRow, string parentid, SoftwareDetail templateDetail) {
            // Wraps each dictionary entry into an Image row holding the scenario image and its
            // count. Row order is the dictionary's enumeration order.
            List<Image> images = new List<Image>();
            foreach (KeyValuePair<ScenarioImage, int> pair in imageList) {
                Image one = new Image();
                one.TemplateImage = pair.Key;
                one.ReferVMNum = pair.Value;
                images.Add(one);
            }
            // The perspective comes from the session entry "perspectiveManager". If that entry is
            // missing, this throws NullReferenceException. The perspective name decides how the
            // models build their name links.
            IPerspectiveManager perspectiveManager = HttpContext.Current.Session["perspectiveManager"] as IPerspectiveManager;
            IPerspective perspective = perspectiveManager.CurrentPerspective;
            TALTANORTableModel tableModel;
            // Linked clone templates get the 7-column model, which includes snapshot and
            // referencing-count columns. Every other template gets the 5-column disk clone model.
            // templateDetail.ScenarioImage must be non-null in both cases.
            if ((templateDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone) {
                tableModel = new ImageListTableModel(7, parentid, templateDetail.Identifier.ToString("N"), templateDetail.ScenarioImage.Identifier, perspective.Name);
            } else {
                tableModel = new ImageListTableModelForDiskClone(5, parentid, templateDetail.Identifier.ToString("N"), templateDetail.ScenarioImage.Identifier, perspective.Name);
            }
            // ToArray is called twice, giving two arrays with the same elements in the same order,
            // so each row id lines up with its image.
            tableModel.SetObjects(images.ToArray(), getRowId(images.ToArray()));
            TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, maxRow);
            // Stores the view under "imagelisttable", as InitDestinationListTable does for its
            // table, so a later refresh can restore it.
            TALTANORUtility.SaveDetailTableView(tableView, "imagelisttable");
            return tableView;
        }

        /// <summary>
        /// Builds one id per image, the image GUID in "N" format, in the same order as the array. A
        /// null TemplateImage throws here.
        /// </summary>
        private static string[] getRowId(Image[] imageList) {
            string[] rowIds = new string[imageList.Length];
            for (int i = 0; i < imageList.Length; i++) {
                rowIds[i] = imageList[i].TemplateImage.Identifier.ToString("N");
            }
            return rowIds;
        }

        /// <summary>
        /// Set the command options from the request parameters.
        /// </summary>
        /// <param name="softwareCommandOptionDetail"></param>
        public static void SetSoftwareImageDetailList(SoftwareCommandOptionDetail softwareCommandOptionDetail) {
            // Same parsing as EditSoftwareImageDetailList, with two differences: it reads no
            // generation numbers, and it stamps each row with the ScenarioPoint from
            // "scenarioPointStr". The overload of InitCommandOptionTable that takes a target id
            // sends that key to the client. The software id stays local instead of being returned.
            List<SoftwareImageDetail> list = new List<SoftwareImageDetail>();
            string[] rowids = TALTANORUtility.StringSplit(HttpContext.Current.Request["commandoptionrowids"]);
            string[] namearray = TALTANORUtility.StringSplit(HttpContext.Current.Request["packagenameArray"]);
            string[] CommandOptionArray = TALTANORUtility.StringSplit(HttpContext.Current.Request["optioninfoArray"]);
            string[] isCheckedArray = TALTANORUtility.StringSplit(HttpContext.Current.Request["enabledoptionArray"]);

            if (rowids != null && rowids.Length > 0) {
                Guid softwareId = TALTANORUtility.StringToGuid(rowids[0].Substring(0, 32));

                for (int i = 0; i < rowids.Length; i++) {
                    SoftwareImageDetail softwareImageDetail = new SoftwareImageDetail();
                    softwareImageDetail.ScenarioId = softwareId;
                    softwareImageDetail.Identifier = TALTANORUtility.StringToGuid(rowids[i].Substring(32, 32));
                    softwareImageDetail.Name = namearray[i];
                    // The point is re-read from the same request field for every row, so all rows
                    // get the same value.
                    softwareImageDetail.ScenarioPoint = (ScenarioPoint)TALTANORUtility.ConvertStringToEnum(typeof(ScenarioPoint), HttpContext.Current.Request["scenarioPointStr"]);
                    softwareImageDetail.EnabledCommandOption = bool.Parse(isCheckedArray[i]);
                    // "+" becomes "%2b" first so a literal plus survives UrlDecode instead of
                    // turning into a space.
                    string value = HttpUtility.UrlDecode(CommandOptionArray[i].Replace("+", "%2b"));
                    if (softwareImageDetail.EnabledCommandOption) {
                        softwareImageDetail.CommandOption = value;
                    }
                    list.Add(softwareImageDetail);
                }
            }
            softwareCommandOptionDetail.SoftwareImageDetailList = list.ToArray();
            softwareCommandOptionDetail.IsReflectResult = bool.Parse(HttpContext.Current.Request["isreflectresult"]);
        }

        /// <summary>
        /// Class ImageListTableModel
        /// </summary>
        private class ImageListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// parentid and templateId are embedded in the detail-page JavaScript. scenarioImageId
            /// marks the template's current image. viewName selects the link style.
            /// isImageNameNoLink is set only by the second constructor.
            /// </summary>
            private string parentid, templateId;
            private Guid scenarioImageId;
            private string viewName;
            private bool isImageNameNoLink;
            /// <summary>
            /// Constructor for linked tables. isImageNameNoLink keeps its default false, so names
            /// become links.
            /// </summary>
            public ImageListTableModel(int columnCount, string parentid, string templateId, Guid scenarioImageId, string viewName)
                : base(columnCount) {
                this.parentid = parentid;
                this.templateId = templateId;
                this.scenarioImageId = scenarioImageId;
                this.viewName = viewName;
            }
            /// <summary>
            /// Constructor for InitimageListTableNoLink. Names render as plain text, and parentid,
            /// templateId and viewName stay null because no link is built.
            /// </summary>
            public ImageListTableModel(int columnCount, Guid scenarioImageId)
                : base(columnCount) {
                this.scenarioImageId = scenarioImageId;
                this.isImageNameNoLink = true;
            }
            /// <summary>
            /// Seven columns: current-image marker, name, generation, snapshot, creation time,
            /// location and referencing count. Any other index returns null because cell starts as
            /// null here.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column) {
                TALTANORTableCell cell = null;
                Image image = obj as Image;
                switch (column) {
                    //image
                    case 0: {
                            // Blank unless this row's image is the template's current image, in
                            // which case the current-snapshot icon with the default-image label
                            // replaces it. The cell text becomes the sort key, so marked rows
                            // group together.
                            cell = TALTANORTableCell.CreateTextCell("");
                            Guid id = image.TemplateImage.Identifier;
                            // if current display image , set tag to the cell
                           
                            if (id.Equals(this.scenarioImageId)) {
                                cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_DefaultImage);
                            }
                            cell.SetSortValue(cell.text);
                            break;
                        }
                    //name
                    case 1: {
                            if (this.isImageNameNoLink) {
                                cell = TALTANORTableCell.CreateTextCell(image.TemplateImage.Name);
                                cell.title = image.TemplateImage.Name;
                            } else {
                                string urlstr;
                                // An exact, case-sensitive match on "Resource" uses the selection
                                // URL for the image GUID. Every other perspective opens the image
                                // detail setting view in script.
                                if (viewName == "Resource") {
                                    urlstr = TALTANORUtility.GetActionSelectedUrlByGuid(image.TemplateImage.Identifier);
                                }
                                else {
                                    // The same parameter object (template id, parent id and image
                                    // id) goes to both the page and its action page.
                                    urlstr = "javascript:openSettingView('Virtual/ImageDetail.aspx','Virtual/Action/ImageDetailAction.aspx',{parameters:{'action' : 'show','templateId':'"
                                    + this.templateId + "','parentid':'" + parentid + "','id': '" + image.TemplateImage.Identifier.ToString("N") + "'},actionParameters:{'action' : 'show','templateId':'"
                                    + this.templateId + "','parentid':'" + parentid + "','id': '" + image.TemplateImage.Identifier.ToString("N") + "'}})";
                                }
                                
                                cell = TALTANORTableCell.CreateLinkCell(image.TemplateImage.Name, urlstr);
                                cell.title = image.TemplateImage.Name;
                            }
                            cell.SetSortValue(cell.text);
                            break;
                        }
                    //GenerationNumber
                    case 2: {
                            int generationNum = image.TemplateImage.GenerationNumber;
                            // Generation 0 displays as the none symbol but sorts as 0, so such
                            // rows sort before numbered generations.
                            string numStr = (generationNum == 0) ? Message.Symbol_None : generationNum.ToString();
                            cell = TALTANORTableCell.CreateNumberCell(numStr);
                            cell.SetSortValue(generationNum);
                            break;
                        }
                    //snapshot
                    case 3: {
                            cell = TALTANORTableCell.CreateTextCell(image.TemplateImage.SnapshotName);
                            cell.title = image.TemplateImage.SnapshotName;
                            cell.SetSortValue(image.TemplateImage.SnapshotName);
                            break;
                        }
                    //CreateDate
                    case 4: {
                            // Both DateTime.MinValue and the SQL Server minimum datetime count as
                            // "no date". Such rows show blank and sort at -1, below any real
                            // date's Ticks.
                            if (image.TemplateImage.CreateTime == DateTime.MinValue || image.TemplateImage.CreateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value) {
                                cell = TALTANORTableCell.CreateTextCell("");
                                cell.SetSortValue(-1);
                            } else {
                                cell = TALTANORTableCell.CreateDateTimeCell(image.TemplateImage.CreateTime);
                                cell.SetSortValue(image.TemplateImage.CreateTime.Ticks);
                            }
                            break;
                        }
                    //Path
                    case 5: {
                            cell = TALTANORTableCell.CreateTextCell(image.TemplateImage.Location);
                            cell.SetSortValue(image.TemplateImage.Location);
                            cell.title = image.TemplateImage.Location;
                            break;
                        }
                    
                    //ReferVMNum
                    case 6: {
                            // The reference count is both the displayed number and the numeric
                            // sort key.
                            cell = TALTANORTableCell.CreateNumberCell(image.ReferVMNum.ToString());
                            cell.SetSortValue(image.ReferVMNum);
                            break;
                        }
                }

                return cell;
            }
        }

        /// <summary>
        /// Class ImageListTableModelForDiskClone is only for disk clone, it does't have referenced VMcount col.
        /// </summary>
        private class ImageListTableModelForDiskClone : TALTANORTableModel
        {
            /// <summary>
            /// Same fields and constructors as ImageListTableModel. The columns drop snapshot and
            /// reference count, so here column 3 is the creation time and column 4 the location.
            /// </summary>
            private string parentid, templateId;
            private Guid scenarioImageId;
            private string viewName;
            private bool isImageNameNoLink;
            public ImageListTableModelForDiskClone(int columnCount, string parentid, string templateId, Guid scenarioImageId, string viewName)
                : base(columnCount) {
                this.parentid = parentid;
                this.templateId = templateId;
                this.scenarioImageId = scenarioImageId;
                this.viewName = viewName;
            }
            public ImageListTableModelForDiskClone(int columnCount, Guid scenarioImageId)
                : base(columnCount) {
                this.scenarioImageId = scenarioImageId;
                this.isImageNameNoLink = true;
            }
            /// <summary>
            /// Five columns. Indexes 0 to 2 match ImageListTableModel and the rest shift down by
            /// one. Other indexes return null.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column) {
                TALTANORTableCell cell = null;
                Image image = obj as Image;
                switch (column) {
                    //image
                    case 0: {
                            cell = TALTANORTableCell.CreateTextCell("");
                            Guid id = image.TemplateImage.Identifier;
                            // if current display image , set tag to the cell
                            
                            if (id.Equals(this.scenarioImageId)) {
                                cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current, Resources.Messages.Text_DefaultImage);
                            }
                            cell.SetSortValue(cell.text);
                            break;
                        }
                    //name
                    case 1: {
                            if (this.isImageNameNoLink) {
                                cell = TALTANORTableCell.CreateTextCell(image.TemplateImage.Name);
                                cell.title = image.TemplateImage.Name;
                            } else {
                                string urlstr;
                                if (viewName == "Resource") {
                                    urlstr = TALTANORUtility.GetActionSelectedUrlByGuid(image.TemplateImage.Identifier);
                                }
                                else {
                                    urlstr = "javascript:openSettingView('Virtual/ImageDetail.aspx','Virtual/Action/ImageDetailAction.aspx',{parameters:{'action' : 'show','templateId':'"
                                    + this.templateId + "','parentid':'" + parentid + "','id': '" + image.TemplateImage.Identifier.ToString("N") + "'},actionParameters:{'action' : 'show','templateId':'"
                                    + this.templateId + "','parentid':'" + parentid + "','id': '" + image.TemplateImage.Identifier.ToString("N") + "'}})";
                                }

                                cell = TALTANORTableCell.CreateLinkCell(image.TemplateImage.Name, urlstr);
                                cell.title = image.TemplateImage.Name;
                            }
                            cell.SetSortValue(cell.text);
                            break;
                        }
                    //GenerationNumber
                    case 2: {
                            int generationNum = image.TemplateImage.GenerationNumber;
                            string numStr = (generationNum == 0) ? Message.Symbol_None : generationNum.ToString();
                            cell = TALTANORTableCell.CreateNumberCell(numStr);
                            cell.SetSortValue(generationNum);
                            break;
                        }
                    //CreateDate
                    case 3: {
                            // Empty or minimum dates are treated exactly as in
                            // ImageListTableModel: blank text and a sort value of -1.
                            if (image.TemplateImage.CreateTime == DateTime.MinValue || image.TemplateImage.CreateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value) {
                                cell = TALTANORTableCell.CreateTextCell("");
                                cell.SetSortValue(-1);
                            } else {
                                cell = TALTANORTableCell.CreateDateTimeCell(image.TemplateImage.CreateTime);
                                cell.SetSortValue(image.TemplateImage.CreateTime.Ticks);
                            }
                            break;
                        }
                    //Path
                    case 4: {
                            cell = TALTANORTableCell.CreateTextCell(image.TemplateImage.Location);
                            cell.SetSortValue(image.TemplateImage.Location);
                            cell.title = image.TemplateImage.Location;
                            break;
                        }
                }

                return cell;
            }
        }

        /// <summary>
        /// Renders one ScenarioAssignment per row in three columns: target link, source kind and
        /// scenario point label. Indexes outside 0 to 2 return null.
        /// </summary>
        public class DestinationListTableModel : TALTANORTableModel
        {
            public DestinationListTableModel(int columnCount) : base(columnCount) { }
            public override TALTANORTableCell ConvertToCell(object obj, int column) {
                TALTANORTableCell cell = null;
                ScenarioAssignment temp = obj as ScenarioAssignment;
                switch (column) {
                    //Name
                    case 0: {
                            string path = temp.TargetPath;
                            string action = "";
                            string param = "";
                            // Machine targets open their page directly. Hosts, groups and other
                            // sources first switch to the "Operating" perspective on ParentId,
                            // then call openTargetPage with the parameters.
                            if (temp.Source == ProfileSource.Machine) {
                                param = "{parameters:{action: 'show', id:'" + temp.TargetId.ToString("N") + "',tabid: 'softwareTab'}, type:'machine'}";
                                action = "javascript:openTargetPage(" + param + ")";
                            } else { //host,group,model
                                // The page action depends on the source: "show" for hosts,
                                // "showpage" for groups and "edit" for everything else, which the
                                // client treats as a model. All three carry the target and parent
                                // GUIDs.
                                if (temp.Source == ProfileSource.Host) {
                                    param = "{parameters:{action: 'show', id: '" + temp.TargetId.ToString("N") + "', groupid: '" 
                                        + temp.ParentId.ToString("N") + "', tabid: 'softwaretab' }, type:'host'}";
                                } else if(temp.Source == ProfileSource.Group) {
                                    param = "{parameters:{action: 'showpage', id: '" + temp.TargetId.ToString("N") + "', groupid: '" 
                                        + temp.ParentId.ToString("N") + "', tabid: 'softwaretab' }, type:'group'}";
                                } else {
                                    param = "{parameters:{action: 'edit', id: '" + temp.TargetId.ToString("N") + "', groupid: '" 
                                        + temp.ParentId.ToString("N") + "', tabid: 'softwaretab' }, type:'model'}";
                                }
                                action = "javascript:changePerspectiveAndOpenDetailView('Operating','" + temp.ParentId.ToString("N") + "', openTargetPage, true, " + param + ")";
                            }
                            cell = TALTANORTableCell.CreateLinkCell(temp.TargetName, action);
                            // The tooltip shows the full target path while the link text is the
                            // target name.
                            cell.title = path;
                            cell.SetSortValue(cell.text);
                            break;
                        }
                    //Type
                    case 1: {
                            // GetProfileSourceToString is called twice, once for the text and once
                            // for the title.
                            cell = TALTANORTableCell.CreateTextCell(GroupUitlity.GetProfileSourceToString(temp.Source), GroupUitlity.GetProfileSourceToString(temp.Source));
                            cell.SetSortValue(cell.text);
                            break;
                        }
                    //Scene
                    case 2: {
                            // A point that ScenarioPointTOString does not map gives null text, and
                            // that null also becomes the sort key.
                            cell = TALTANORTableCell.CreateTextCell(ScenarioUtility.ScenarioPointTOString(temp.ScenarioPoint), ScenarioUtility.ScenarioPointTOString(temp.ScenarioPoint));
                            cell.SetSortValue(cell.text);
                            break;
                        }
                }
                return cell;
            }
        }
        /// <summary>
        /// Init the table of DestinationList
        /// </summary>
        /// <param name="softId"></param>
        /// <param name="tableMaxRows"></param>
        /// <returns></returns>
        public static TALTANORTableView InitDestinationListTable(Guid softId, string tableMaxRows) {
            // Lists where the software is assigned. The page size comes from GetCurrentPageSize,
            // using tableMaxRows with the "Resource" view and the
            // "Scenario.DestinationList.PageSizes" setting. Row ids are the target GUID plus the
            // scenario point name, the same layout ReleaseScenarioRelationList parses when
            // releasing selected rows.
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            ScenarioAssignment[] list = scenarioManager.EnumerateScenarioAssignment(softId);
            int currentPageSize = TALTANORUtility.GetCurrentPageSize(tableMaxRows, "Resource", "Scenario.DestinationList.PageSizes");
            List<String> objectNames = new List<String>();
                // A null assignment array would throw here. An empty one gives an empty table.
                foreach (ScenarioAssignment assignment in list) {
                objectNames.Add(assignment.TargetId.ToString("N") + assignment.ScenarioPoint.ToString());
                }
            DestinationListTableModel tableModel = new DestinationListTableModel(3);
            tableModel.SetObjects(list, objectNames.ToArray());
            //Save the table view in the detail view for restoring refreshing procedure.
            TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(tableModel, currentPageSize);
            TALTANORUtility.SaveDetailTableView(tableView, "destinationlisttable");
            return tableView;
        }
        /// <summary>
        /// Init the table of CommandOptionList
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="softwareId"></param>
        /// <param name="scenarioPoint"></param>
        /// <param name="toSerializer"></param>
        public static void InitCommandOptionTable(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint, Hashtable toSerializer) {
            // Loads the stored options for a target, software and point, then builds the same grid
            // as the other overload. It also sends "scenarioPointStr", which
            // SetSoftwareImageDetailList reads back from the request. All three Hashtable.Add
            // calls throw if the keys already exist.
            TALTANORTableView viewData = new TALTANORTableView();

            TALTANORTableModel tableModel = new CommandOptionTableModel(3);
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            SoftwareCommandOptionDetail softwareCommandOptionDetail = scenarioManager.EnumerateCommandOptions(targetId, softwareId, scenarioPoint);
            if (softwareCommandOptionDetail != null && softwareCommandOptionDetail.SoftwareImageDetailList != null && softwareCommandOptionDetail.SoftwareImageDetailList.Length > 0) {
                // Sort list by generationnumber.
                Array.Sort(softwareCommandOptionDetail.SoftwareImageDetailList, TALTANORComparison.CompareCommandOptionByGeneratrionNumber);
                List<String> list = new List<String>();
                foreach (SoftwareImageDetail soft in softwareCommandOptionDetail.SoftwareImageDetailList) {
                    // 64-character row ids: software GUID then image GUID, cut at 32 by the
                    // parsers.
                    list.Add(softwareId.ToString("N") + soft.Identifier.ToString("N"));
                }
                tableModel.SetObjects(softwareCommandOptionDetail.SoftwareImageDetailList, list.ToArray());
            }
            viewData.tableModel = tableModel;
            toSerializer.Add("scenarioPointStr", scenarioPoint.ToString());
            toSerializer.Add("commandoptiontable", viewData);
            // isreflectresult is false when the manager returned no detail.
            toSerializer.Add("isreflectresult", softwareCommandOptionDetail != null && softwareCommandOptionDetail.IsReflectResult);
        }
        /// <summary>
        /// Init the image list table of the template without links.
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static TALTANORTableView InitimageListTableNoLink(Guid templateId) {
            // Read-only image list. If the template has no images, it returns a view with no
            // model. Unlike InitimageListTable, it uses no page size and saves nothing for
            // refresh. A null detail or image map throws.
            TALTANORTableView viewData = new TALTANORTableView();

            TALTANORTableModel tableModel = null;

            SoftwareDetail tempdetail = GetSoftwareDetailBySoftwareId(templateId);
            Dictionary<ScenarioImage, int> imageDic = ScenarioUtility.EnumerateScenarioImageOfTemplate(templateId);
            // One index fills both parallel arrays, so id i always belongs to image i.
            int i = 0;
            if (imageDic.Count > 0) {
                string[] templateImageIds = new string[imageDic.Count];
                Image[] imageList = new Image[imageDic.Count];
                foreach (KeyValuePair<ScenarioImage, int> ScenandVM in imageDic) {
                    Image one = new Image();
                    one.TemplateImage = ScenandVM.Key;
                    one.ReferVMNum = ScenandVM.Value;
                    imageList[i] = one;
                    templateImageIds[i] = one.TemplateImage.Identifier.ToString("N");
                    i++;
                }
                // Linked clones use the 7-column model and everything else the 5-column one, both
                // through the no-link constructor that only marks the current image.
                if (ScenarioType.LinkedClone.Equals(tempdetail.Type & ScenarioType.LinkedClone)) {
                    tableModel = new ImageListTableModel(7, tempdetail.ScenarioImage.Identifier);
                } else {
                    tableModel = new ImageListTableModelForDiskClone(5, tempdetail.ScenarioImage.Identifier);
                }
                tableModel.SetObjects(imageList, templateImageIds);
                viewData = TALTANORUtility.CreateTALTANORTableView(tableModel);
            }
            return viewData;
        }

        /// <summary>
        /// Enumerate the software list for model setting
        /// </summary>
        /// <param name="model"></param>
        /// <param name="point"></param>
        /// <param name="existsofts"></param>
        /// <returns></returns>
        public static SoftwareDetail[] EnumerateSoftwareForModelSetting(ServerGroup model, ScenarioPoint point, string existsofts) {
            // Offers all software minus what is already distributed at the given point. Already
            // distributed means listed in existsofts or assigned to the model's parent group at
            // that point. Templates are offered only when the model is a VM model.
            List<SoftwareDetail> result = new List<SoftwareDetail>();
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            SoftwareDetail[] allsoftware = scenarioManager.EnumerateSoftwareDetail();
            // Looks up software by model.ParentGroupId, so the group in question is the model's
            // parent, not the model itself.
            SoftwareDetail[] softsinGroup = scenarioManager.EnumerateSoftwareDetailByServerGroupId(model.ParentGroupId);
            List<Guid> distributedSoftwareInfo = GetDistributedSoftwareInfo(existsofts, softsinGroup, point);
            foreach (SoftwareDetail soft in allsoftware) {
                //Template can only be distributed to VM model.
                if ((soft.Type & ScenarioType.Template) != ScenarioType.Template || model.Type == ServerGroupType.VM) {
                    // List.Contains is a linear scan, so the cost grows with all software times
                    // the distributed count.
                    if (!distributedSoftwareInfo.Contains(soft.Identifier)) {
                        result.Add(soft);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Enumerate the software list for machine
        /// </summary>
        /// <param name="software"></param>
        /// <param name="distributedsoftware"></param>
        /// <returns></returns>
        public static SoftwareDetail[] EnumerateSoftwareForMachine(SoftwareDetail[] software, List<Guid> distributedsoftware) {
            // Keeps each software whose identifier is not in distributedsoftware, in the input
            // order. Null arguments throw.
            List<SoftwareDetail> result = new List<SoftwareDetail>();
            foreach (SoftwareDetail soft in software) {
                if (!distributedsoftware.Contains(soft.Identifier)) {
                    result.Add(soft);
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// For model 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="distributedSoftwareInfo"></param>
        /// <returns></returns>
        public static SoftwareDetail[] SoftwareFilter(SoftwareGroupType type, List<Guid> distributedSoftwareInfo) {
            // Filters all software to one SoftwareGroupType, with Unknown meaning every group, and
            // drops identifiers already distributed.
            List<SoftwareDetail> result = new List<SoftwareDetail>();
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            SoftwareDetail[] allsoftware = scenarioManager.EnumerateSoftwareDetail();
            foreach (SoftwareDetail soft in allsoftware) {
                SoftwareGroupType tmpsofttype = GetSoftwareGroupTypeByScenario(soft.Type);
                // GetSoftwareGroupTypeByScenario classifies each type, so its flag order decides
                // which group a multi-flag type belongs to.
                if (type.Equals(tmpsofttype) || SoftwareGroupType.Unknown.Equals(type)) {
                    if (!distributedSoftwareInfo.Contains(soft.Identifier)) {
                        result.Add(soft);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// This method is used to filter softwares to show in Dialog.
        /// </summary>
        /// <param name="type">If type equal to SoftwareGroupType.Unknown, apply the parameter softwares to return directly. 
        /// Otherwise filter by the scenario type.</param>
        /// <param name="softwares"></param>
        /// <returns></returns>
        public static SoftwareDetail[] SoftwareFilterForModelAndMachine(SoftwareGroupType type, SoftwareDetail[] softwares) {
            // With Unknown, the caller's own array is returned, not a copy. Otherwise it returns a
            // new array with only the software whose computed group equals type.
            List<SoftwareDetail> result = new List<SoftwareDetail>();
            if(SoftwareGroupType.Unknown.Equals(type))
            {
                return softwares;
            }
            foreach (SoftwareDetail soft in softwares) {
                SoftwareGroupType tmpsofttype = GetSoftwareGroupTypeByScenario(soft.Type);
                if (type.Equals(tmpsofttype)) {
                    result.Add(soft);
                }
            }
            return result.ToArray();           
        }

        /// <summary>
        /// GetScenarioPoint Type ComboBox
        /// </summary>
        /// <param name="id"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public static TALTANORMenu GetScenarioPointCombobox(string id, string destination) {
            // Each point maps to the destination kinds that may use it, plus an optional marker:
            // "Usage" or "LogicalMachine" sends the entry into an option group. The point is
            // offered when that list contains destination as a case-sensitive substring. For
            // example, "machine" does not match "LogicalMachine", and "group" picks OnlineGroup,
            // OfflineGroup and AfterShutdown at top level.
            Dictionary<ScenarioPoint, string> dic = new Dictionary<ScenarioPoint, string>();
            dic.Add(ScenarioPoint.PreOnlineMachine, "machine");
            dic.Add(ScenarioPoint.PreOnlineServerDef, "host");
            dic.Add(ScenarioPoint.OnlineGroup, "group");
            dic.Add(ScenarioPoint.DefaultOnlineServerDef, "host");
            dic.Add(ScenarioPoint.PostOnlineServerDef, "host");
            dic.Add(ScenarioPoint.PostOnlineMachine, "machine");
            dic.Add(ScenarioPoint.PreOfflineMachine, "machine");
            dic.Add(ScenarioPoint.PreOfflineServerDef, "host");
            dic.Add(ScenarioPoint.OfflineGroup, "group");
            dic.Add(ScenarioPoint.DefaultOfflineServerDef, "host");
            dic.Add(ScenarioPoint.PostOfflineServerDef, "host");
            dic.Add(ScenarioPoint.PostOfflineMachine, "machine");
            dic.Add(ScenarioPoint.AfterShutdown, "group,host,machine");
            dic.Add(ScenarioPoint.OnlineAtReplace, "group,host,Usage");
            dic.Add(ScenarioPoint.OnlineAtAssign, "group,host,Usage");

            dic.Add(ScenarioPoint.OnCreateReplicaVM, "machine,Usage");
            dic.Add(ScenarioPoint.OnBackupImage, "group,host,machine,Usage");
            dic.Add(ScenarioPoint.OnRestoreImage, "group,host,machine,Usage");
            dic.Add(ScenarioPoint.Startup, "group,host,machine,Usage");
            dic.Add(ScenarioPoint.OnApplyConfiguration, "group,host,LogicalMachine");
            dic.Add(ScenarioPoint.OnReleaseConfiguration, "group,host,LogicalMachine");

            TALTANORMenu menu = new TALTANORMenu();
            menu.id = id;
            // Option-group container for entries marked "Usage". It is added to the menu only if
            // something lands in it.
            TALTANORMenuItem menuItemUsage = new TALTANORMenuItem();
            menuItemUsage.name = Message.SoftwareType_Usage;
            menuItemUsage.id = "ScenarioPoint-Usage";
            menuItemUsage.menuItemType = "OptGroup";
            // Option-group container for entries marked "LogicalMachine". It is added the same
            // way.
            TALTANORMenuItem menuItemLogicalMachine = new TALTANORMenuItem();
            menuItemLogicalMachine.name = Message.SoftwareType_LogicalMachine;
            menuItemLogicalMachine.id = "ScenarioPoint-UsageLogicalMachine";
            menuItemLogicalMachine.menuItemType = "OptGroup";

            foreach (KeyValuePair<ScenarioPoint, string> temp in dic) {
                TALTANORMenuItem cell = new TALTANORMenuItem();
                // The item's id and action are both the enum name, so the selected value posts
                // back as a ScenarioPoint name.
                cell.id = temp.Key.ToString();
                cell.name = ScenarioPointTOString(temp.Key);
                cell.action = cell.id;
                // Substring match, so destination "host" picks every entry listing host, including
                // "group,host,Usage" ones, which then go into the Usage group.
                if (temp.Value.Contains(destination)) {
                    // "Usage" is tested before "LogicalMachine". No entry carries both, so each
                    // matching item lands in exactly one place.
                    if (temp.Value.Contains("Usage")) {
                        menuItemUsage.Add(cell);
                    }
                    else if (temp.Value.Contains("LogicalMachine")) {
                        menuItemLogicalMachine.Add(cell);
                    }
                    else {
                        menu.Add(cell);
                    }
                }
            }
            // Non-empty groups are appended after all plain items, so the option groups always
            // come last in the menu.
            if (menuItemUsage.menuitems != null && menuItemUsage.menuitems.Length > 0) {
                menu.Add(menuItemUsage);
            }
            if (menuItemLogicalMachine.menuitems != null && menuItemLogicalMachine.menuitems.Length > 0) {
                menu.Add(menuItemLogicalMachine);
            }
            return menu;
        }

        /// <summary>
        /// Dispachs the SoftwareDetail to different list tables: DeployingSoftwareList, StandbySoftwareList and the others,
        ///             each list is sorted by priority
        /// </summary>
        /// <param name="softall">SoftwareDetail[]</param>
        /// <param name="points">points to dispatch to</param>
        /// <returns>return the dispatched list. return[0]:DeployingSoftwareList; return[1]:StandbySoftwareList;
        ///             return[2]:other</returns>
        public static List<SoftwareDetail>[] GetSoftwareTables(SoftwareDetail[] softall, ScenarioPoint[] points) {
            // Splits ScenarioToTarget relations at the requested points into deploying (online
            // points), standby (offline points plus AfterShutdown) and other. Each point's list is
            // sorted by priority, but lists are concatenated in dictionary order, so a bucket is
            // ordered by point first and priority second.
            List<List<SoftwareDetail>> resultList = new List<List<SoftwareDetail>>();
            List<SoftwareDetail> deployingList = new List<SoftwareDetail>();
            List<SoftwareDetail> standbylist = new List<SoftwareDetail>();
            List<SoftwareDetail> other = new List<SoftwareDetail>();
            //Allocate the softwaredetails to different tables using the scenariopoint
            ScenarioPoint[] deploying = { ScenarioPoint.PreOnlineMachine, ScenarioPoint.PostOnlineMachine, ScenarioPoint.PreOnlineServerDef,
                                          ScenarioPoint.DefaultOnlineServerDef, ScenarioPoint.PostOnlineServerDef,ScenarioPoint.OnlineGroup};
            // The point arrays are wrapped in lists only so that Contains can test bucket
            // membership.
            List<ScenarioPoint> deployingScenarioPoints = new List<ScenarioPoint>(deploying);
            List<ScenarioPoint> standbyScenarioPoints = new List<ScenarioPoint>(new ScenarioPoint[]{ScenarioPoint.PreOfflineMachine,ScenarioPoint.PostOfflineMachine,
                                                                               ScenarioPoint.PreOfflineServerDef,ScenarioPoint.DefaultOfflineServerDef,
                                                                               ScenarioPoint.PostOfflineServerDef,ScenarioPoint.OfflineGroup,
                                                                               ScenarioPoint.AfterShutdown});

            Dictionary<ScenarioPoint, List<SoftwareDetail>> tmpdic = DispachSoftwareDetail(ScenarioRelationType.ScenarioToTarget, points, softall);
            foreach (KeyValuePair<ScenarioPoint, List<SoftwareDetail>> temp in tmpdic) {
                if (deployingScenarioPoints.Contains(temp.Key)) {
                    deployingList.AddRange(temp.Value);
                } else if(standbyScenarioPoints.Contains(temp.Key)){
                    standbylist.AddRange(temp.Value);
                }
                else {
                    other.AddRange(temp.Value);
                }
       
            } 
            resultList.Add(deployingList);
            resultList.Add(standbylist);
            resultList.Add(other);
            // Fixed layout: index 0 deploying, 1 standby, 2 other. Each list may be empty but is
            // never null.
            return resultList.ToArray();
        }

        /// <summary>
        ///  Dispachs the SoftwareDetail to different type lists,and then sort each type lists by priority
        /// </summary>
        /// <param name="type">ScenarioRelationType.ScenarioToTarget or ScenarioRelationType.FileToScenario</param>
        /// <param name="points">points to init the dictionary</param>
        /// <param name="allsoft">SoftwareDetail[] allsoft</param>
        /// <returns></returns>
        private static Dictionary<ScenarioPoint, List<SoftwareDetail>> DispachSoftwareDetail(ScenarioRelationType type, ScenarioPoint[] points, SoftwareDetail[] allsoft) {
            // Every requested point gets a list up front, so the result has an entry, possibly
            // empty, for each one. A point repeated in points makes Dictionary.Add throw
            // ArgumentException.
            Dictionary<ScenarioPoint, List<SoftwareDetail>> resultDic = new Dictionary<ScenarioPoint, List<SoftwareDetail>>();
            foreach (ScenarioPoint temp in points) {
                resultDic.Add(temp, new List<SoftwareDetail>());
            }
            // A null software array still returns the pre-seeded empty lists rather than null.
            if (allsoft == null) {
                return resultDic;
            }
            //Dispach the different scenario to different point, each point has a list.
            foreach (SoftwareDetail sfwdetail in allsoft) {
                // Null details, other relation types and points that were not requested are
                // dropped silently.
                if (sfwdetail != null && sfwdetail.RelationType == type && resultDic.ContainsKey(sfwdetail.ScenarioPoint)) {
                    List<SoftwareDetail> scList = resultDic[sfwdetail.ScenarioPoint];
                    scList.Add(sfwdetail);
                }
            }
            //sort each point list by priority
            foreach (List<SoftwareDetail> scList in resultDic.Values) {
                // List.Sort is not stable, so software with equal priority can come out in any
                // relative order.
                scList.Sort(CompareSoftDetailByPriority);
            }

            return resultDic;
        }


        /// <summary>
        /// Null entries sort first. Otherwise it orders by ascending Priority, so priorities 2, 0
        /// and 1 come out as 0, 1, 2.
        /// </summary>
        private static int CompareSoftDetailByPriority(SoftwareDetail x, SoftwareDetail y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                } else {
                    int result = x.Priority;
                    int retval = result.CompareTo(y.Priority);
                    return retval;
                }
            }
        }

        /// <summary>
        /// GetDistributedSoftwareInfo
        /// </summary>
        /// <param name="existsoft"></param>
        /// <param name="softsinGroup"></param>
        /// <param name="scenariopoint"></param>
        /// <returns></returns>
        public static List<Guid> GetDistributedSoftwareInfo(string existsoft, SoftwareDetail[] softsinGroup, ScenarioPoint scenariopoint) {
            // Collects software ids already distributed at one point from two sources: the posted
            // existsoft string, using only the part before the first '|' of each item in the
            // SetScenarioRelation layout, and the group's software at that point. An id can appear
            // twice, which is harmless because callers only test Contains.
            List<Guid> distributedSoftwareInfo = new List<Guid>();
            string[] existsStrArr = null;
            if (!string.IsNullOrEmpty(existsoft)) {
                existsStrArr = TALTANORUtility.StringSplit(existsoft);
            }
            if (existsStrArr != null) {
                foreach (string str in existsStrArr) {
                    string[] strArr = TALTANORUtility.StringSplit(str, '|');
                    Guid softid = TALTANORUtility.StringToGuid(strArr[0].Substring(0, 32));
                    // The point name is whatever follows the 32-character GUID. This uses
                    // ConvertStringToEnum, whereas SetScenarioRelation uses a case-insensitive
                    // Enum.Parse.
                    ScenarioPoint pointtemp = (ScenarioPoint)TALTANORUtility.ConvertStringToEnum(typeof(ScenarioPoint), strArr[0].Substring(32));
                    // Only entries whose point equals scenariopoint count. The same software at a
                    // different point is still offered.
                    if (scenariopoint == pointtemp) {
                        distributedSoftwareInfo.Add(softid);
                    }
                }
            }
            if (softsinGroup != null) {
                foreach (SoftwareDetail soft in softsinGroup) {
                    if (scenariopoint == soft.ScenarioPoint) {
                        distributedSoftwareInfo.Add(soft.Identifier);
                    }
                }
            }
            return distributedSoftwareInfo;
        }



        /// <summary>
        /// Each selected item is "&lt;32-hex target GUID&gt;&lt;ScenarioPoint name&gt;", the row id
        /// layout of InitDestinationListTable. Every relation gets the same software id, and all
        /// are released in one ReleaseSoftware call. An unknown point name throws ArgumentException
        /// before anything is released.
        /// </summary>
        public static void ReleaseScenarioRelationList(string selectObject, string softwareId) {
            IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            List<ScenarioRelation> list = new List<ScenarioRelation>();
            string[] selectArr = TALTANORUtility.StringSplit(selectObject);
            for (int i = 0; i < selectArr.Length; i++) {
                ScenarioRelation relation = new ScenarioRelation();
                relation.TargetId = TALTANORUtility.StringToGuid(selectArr[i].Substring(0, 32));
                relation.ScenarioId = TALTANORUtility.StringToGuid(softwareId);
                relation.ScenarioPoint = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), selectArr[i].Substring(32), true);
                list.Add(relation);
            }
            scenarioManager.ReleaseSoftware(list.ToArray());
        }


        /// <summary>
        /// With no permission or an empty path, only an empty "deployfolder" is written. Otherwise
        /// it writes the path, the operation and OS type names, and per-OS detail. WindowsServer
        /// adds the user and five checkbox flags, Linux adds nine-flag lists for directories and
        /// files, and other OS types add nothing more.
        /// </summary>
        public static void GetDeployPermission(DeployFilePermission deployFilePermission, Hashtable serializerData) {
            if (deployFilePermission == null || string.IsNullOrEmpty(deployFilePermission.DeployPath)) {
                serializerData.Add("deployfolder", string.Empty);
                return;
            }
            serializerData.Add("deployfolder", deployFilePermission.DeployPath);
            serializerData.Add("deployafterexecute", TALTANORUtility.ConvertEnumTypeToString(deployFilePermission.OperationType));
            string permissionType = TALTANORUtility.ConvertEnumTypeToString(deployFilePermission.OperatingSystemType);
            serializerData.Add("ostype", permissionType);
            // The switch compares the converted enum name, so it depends on
            // ConvertEnumTypeToString producing exactly "WindowsServer" or "Linux".
            switch (permissionType) {
                case "WindowsServer":
                    serializerData.Add("userorgroup", deployFilePermission.UserName ?? string.Empty);
                    serializerData.Add("filepermission", GetWindowsPermissionList(deployFilePermission.FilePermission));
                    break;
                case "Linux":
                    serializerData.Add("dirpermission", GetLinuxPermissionCheckList(deployFilePermission.DirectoryPermission));
                    serializerData.Add("filepermission", GetLinuxPermissionCheckList(deployFilePermission.FilePermission));
                    break;
                default:
                    break;
            }
        }
        public static void SetDeployPermission(DeployFilePermission deployFilePermission, Guid targetId) {
            // An absent or empty folder clears only DeployPath. Every other field on
            // deployFilePermission keeps the value it had.
            if (string.IsNullOrEmpty(HttpContext.Current.Request["deployfolder"])) {
                deployFilePermission.DeployPath = string.Empty;
                return;
            }
            deployFilePermission.TargetId = targetId;
            deployFilePermission.DeployPath = HttpContext.Current.Request["deployfolder"];
            // Only the presence of "deployexecute" counts, not its value, which is how an
            // unchecked HTML checkbox behaves: it is simply not posted.
            deployFilePermission.OperationType = (HttpContext.Current.Request["deployexecute"] == null) ? DeployFileType.Deploy : DeployFileType.DeployAndExecute;
            // "windowspermission" takes precedence. If neither field is posted, the type is
            // Unknown and the default branch zeroes the permissions.
            deployFilePermission.OperatingSystemType = (HttpContext.Current.Request["windowspermission"] == null) ? ((HttpContext.Current.Request["linuxpermission"] == null ? OperatingSystemType.Unknown : OperatingSystemType.Linux)) : OperatingSystemType.WindowsServer;
            switch (deployFilePermission.OperatingSystemType) {
                case OperatingSystemType.WindowsServer:
                    deployFilePermission.UserName = HttpContext.Current.Request["userorgroup"];
                    string[] windowsPermissions = new string[] { "fullcontrol", "modify", "readandexecute", "read", "write" };
                    // The five Windows fields are ORed together. Each posted value is parsed as an
                    // integer, so the value itself carries the permission bit, and directory
                    // permission is zeroed.
                    deployFilePermission.FilePermission = GetPermissionNum(windowsPermissions);
                    deployFilePermission.DirectoryPermission = 0;
                    break;
                case OperatingSystemType.Linux:
                    string[] linuxPermissions = new string[] { "read", "write", "execute" };
                    string[] roles = new string[] { "owner", "group", "other" };
                    // Field names are built as target + role + permission, for example
                    // "fileownerread" or "directoryotherexecute".
                    deployFilePermission.FilePermission = GetLinuxPermissionNum(linuxPermissions, roles, "file");
                    deployFilePermission.DirectoryPermission = GetLinuxPermissionNum(linuxPermissions, roles, "directory");
                    deployFilePermission.UserName = string.Empty;
                    break;
                default:
                    deployFilePermission.FilePermission = 0;
                    deployFilePermission.DirectoryPermission = 0;
                    deployFilePermission.UserName = string.Empty;
                    break;
            }
        }
        /// <summary>
        /// For owner, group and other in turn, ORs the three posted values and shifts them by 16, 8
        /// and 0. If owner posts read 1 and write 2, group posts read 1 and other posts nothing,
        /// the result is (3 &lt;&lt; 16) | (1 &lt;&lt; 8) = 196608 + 256 = 196864.
        /// </summary>
        private static int GetLinuxPermissionNum(string[] permissionArray, string[] rolesArray, string target) {
            int result = 0x0;
            int product = 16;
            for (int i = 0; i < rolesArray.Length; i++) {
                // The lambda captures i, but ToArray runs it immediately within the same
                // iteration, so each role gets its own field names.
                string[] per = permissionArray.Select(r => target + rolesArray[i] + r).ToArray();
                result |= GetPermissionNum(per) << product;
                product -= 8;
            }
            return result;
        }
        /// <summary>
        /// An empty name array returns 0. Otherwise it ORs the integer parsed from each named
        /// request field.
        /// </summary>
        private static int GetPermissionNum(string[] permissionArray) {
            int result = 0x0;
            if (permissionArray.Length < 1) {
                return result;
            }
            foreach (var item in permissionArray) {
                result |= TALTANORUtility.ParseStringToInt(HttpContext.Current.Request[item]);
            }
            return result;
        }
        /// <summary>
        /// Inverse of the Linux packing. It tests masks 1, 2 and 4 in each byte from low to high,
        /// nine in all, then reverses the list so the 16-bit-shift byte comes first in x, w, r
        /// order. For 196864 the result is [false,true,true, false,false,true, false,false,false].
        /// </summary>
        public static List<bool> GetLinuxPermissionCheckList(int permissionNum) {
            int[] permissionInit = new int[] { 1, 2, 4 }; //permissionStr : { "r", "w", "x" }
            List<int> permissionList = new List<int>();
            permissionList.AddRange(permissionInit);
            permissionList.AddRange(permissionInit.Select(permission => permission << 8));
            permissionList.AddRange(permissionInit.Select(permission => permission << 16));
            List<bool> resultList = new List<bool>();
            foreach (var permission in permissionList) {
                if ((permission & permissionNum) == permission) {
                    resultList.Add(true);
                } else {
                    resultList.Add(false);
                }
            }
            resultList.Reverse();
            return resultList;
        }
        public static List<bool> GetWindowsPermissionList(int permissionNum) {
            // Returns five flags in the order of this mask list. For example, 9 (8 | 1) gives
            // [false,true,true,false,false].
            List<int> permissionList = new List<int>() { 16, 8, 1, 4, 2 }; //permissionStr : { "fullcontrol", "modify", "readandexecute", "write", "read" }
            List<bool> resultList = new List<bool>();
            foreach (var permission in permissionList) {
                if ((permission & permissionNum) == permission) {
                    resultList.Add(true);
                } else {
                    resultList.Add(false);
                }
            }
            return resultList;
        }
        /// <summary>
        /// Appends each software's non-null DeployFilePermission to the list passed in. Nothing is
        /// cleared first, so repeated calls accumulate entries.
        /// </summary>
        public static void initDeployFilePermission(List<DeployFilePermission> deployFilePermissionList, List<SoftwareDetail> softlist) {
            foreach (SoftwareDetail soft in softlist) {
                if (soft.DeployFilePermission != null) {
                    deployFilePermissionList.Add(soft.DeployFilePermission);
                }
            }
        }

        /// <summary>
        /// Init restore image list table on confirm page
        /// </summary>
        /// <param name="imageList"></param>
        /// <returns></returns>
        public static TALTANORTableView InitRestoreImageListTable(ScenarioImageCollection imageList) {
            // Builds the restore confirmation table with image GUIDs in "N" format as row ids.
            // Null or empty input leaves the model without objects.
            TALTANORTableView viewData = new TALTANORTableView();

            RestoreConfirmTableModel tableModel = new RestoreConfirmTableModel(3);
            if (imageList != null && imageList.Count > 0) {
                List<String> list = new List<String>();
                foreach (ScenarioImage image in imageList) {
                    if (image != null) {
                        list.Add(image.Identifier.ToString("N"));
                    }
                }
                tableModel.SetObjects(imageList.ToArray(), list.ToArray());
            }
            viewData.tableModel = tableModel;
            return viewData;
        }
        /// <summary>
        /// Three columns: image name, creation time and description, each with a sort value so the
        /// client can sort them.
        /// </summary>
        public class RestoreConfirmTableModel : TALTANORTableModel
        {
            public RestoreConfirmTableModel(int columnCount) : base(columnCount) { }
            public override TALTANORTableCell ConvertToCell(object obj, int column) {
                TALTANORTableCell cell = new TALTANORTableCell();
                ScenarioImage img = obj as ScenarioImage;
                // A null or non-ScenarioImage object yields the empty cell for every column
                // instead of throwing.
                if (img != null) {
                    switch (column) {
                        //Name
                        case 0: {
                                cell = TALTANORTableCell.CreateTextCell(img.Name, img.Name);
                                cell.SetSortValue(cell.text);
                                break; 
                            }
                        //Date
                        case 1: {
                                // Creation time sorts by Ticks, giving chronological order
                                // regardless of how the date is formatted.
                                cell = TALTANORTableCell.CreateDateTimeCell(img.CreateTime);
                                cell.SetSortValue(img.CreateTime.Ticks);
                                break;
                            }
                        //Description
                        case 2: {
                                cell = TALTANORTableCell.CreateTextCell(img.Description, img.Description);
                                cell.SetSortValue(cell.text);
                                break;
                            }
                    }
                }
                return cell;
            }
        }
    }
}
