/*
 * Answers the asynchronous requests of a template detail pane by writing one JSON object built
 * from a Hashtable. The action parameter selects the work. "show" builds the node path, the basic
 * and profile tables, the destination list and the image list. "delete" and "setdefault" change
 * images and return a refreshed image list. "releasesoftware" returns only a new destination list.
 * The page-level fields parentid, softwareDetail and serializerData are filled step by step inside
 * Page_Load and read by the image-list builders, so those builders only work after the template
 * has been fetched and parentid has been set.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using ZenvoNor.Model;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.DataAccess;
using WebConsole.Plugins;
using System.Web.SessionState;
using Image = WebConsole.Web.Util.Image;
using System.Linq;
using Scenario = ZenvoNor.Model.Scenario;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

public partial class Resource_Software_TemplateDetailAction : TALTANORPage, IRequiresSessionState
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Software_TemplateDetailAction).Name);

    /// <summary>
    /// Parent node id from the request. It is set by the show path, outside the Resource view only,
    /// and by the delete and setdefault paths, always before the image list is built. The image
    /// table models splice it into their openSettingView links.
    /// </summary>
    private string parentid;
    /// <summary>
    /// Collects every value of the response; Page_Load serializes it once at the end. Hashtable.Add
    /// throws on a repeated key, so each request path adds each key at most once.
    /// </summary>
    private Hashtable serializerData = new Hashtable();
    /// <summary>
    /// Template fetched by GetTemplateInformation. initImageListTableInfo and the image-list
    /// builders dereference it, so it has to be assigned before they run on any path.
    /// </summary>
    private SoftwareDetail softwareDetail;

    /// <summary>
    /// Dispatches on the action parameter. An unknown or missing action adds nothing, and the
    /// response is then an empty JSON object.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        switch (Request["action"])
        {  
            // Full load: viewname, node path, basic and profile tables, destination list with its
            // page-size selector, the echoed id, and finally the image-list keys.
            case "show":
                softwareDetail = GetTemplateInformation(Request["id"]);

                // Must run before initImageListTableInfo because, outside the Resource view, this
                // is the step that copies parentid from the request into the field the image links
                // embed.
                InitNodePathInfo(softwareDetail);

                serializerData.Add("basicinfotable", InitBasicInfoTable(softwareDetail));
                serializerData.Add("profileinfotable", InitProfileInfoTable(softwareDetail));
                // Destination list for the same template, paged by destinationListmaxRows; the
                // selector added next uses the TemplateDetail.DestinationList.PageSizes setting.
                serializerData.Add("destinationlisttable", ScenarioUtility.InitDestinationListTable(TALTANORUtility.StringToGuid(Request["id"]), Request["destinationListmaxRows"]));
                serializerData.Add("destinationlisttablerows", TALTANORUtility.CreatePageSizeSelectComboBox("destinationlisttablePageSizeCombobox",
                       Request["destinationListmaxRows"], "Resource", "TemplateDetail.DestinationList.PageSizes"));
                serializerData.Add("id", Request["id"]);
                   
                initImageListTableInfo();
                break;

            // The images are deleted before the template is read again. This way the refreshed
            // list and its default-image marker already reflect the removal. Only the image-list
            // keys are returned on this path.
            case "delete":
                DeleteImage();
                // Set from the request here because InitNodePathInfo does not run on this path,
                // and the image links still need the parent id.
                parentid = Request["parentid"];
                softwareDetail = GetTemplateInformation(Request["id"]);

                initImageListTableInfo();
                break;

            // Same order as delete: the default is changed first, so the re-read template carries
            // the new default image that column 0 marks.
            case "setdefault":
                ChangeDefaultImage();
                parentid = Request["parentid"];
                softwareDetail = GetTemplateInformation(Request["id"]);

                initImageListTableInfo();
                break;
            // Releases the relations listed in valuesReleased, then returns only a fresh
            // destination list. No template is fetched on this path, so softwareDetail stays null.
            case "releasesoftware":
                ScenarioUtility.ReleaseScenarioRelationList(Request["valuesReleased"], Request["id"]);
                serializerData.Add("destinationlisttable", ScenarioUtility.InitDestinationListTable(TALTANORUtility.StringToGuid(Request["id"]), Request["destinationListmaxRows"]));
                
                break;
        }

        // The whole Hashtable becomes the response body; keys that were never added are simply
        // absent from the JSON.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Adds imagelist, the optional page-size combo box and templateType only when the type has the
    /// LinkedClone or FullClone flag set. Other types get none of these keys. Because the tests are
    /// bitwise, a type that carries extra flags still qualifies as long as one of the two is
    /// present.
    /// </summary>
    private void initImageListTableInfo()
    {
        // Only linked-clone templates and disk-clone templates are displayed.
        if ((softwareDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone
            || (softwareDetail.Type & ScenarioType.FullClone) == ScenarioType.FullClone)
        {

            // template information
            initImageListTable();
            serializerData.Add("templateType", ScenarioUtility.GetSoftwareType(softwareDetail.Type));
        }
    }

    /// <summary>
    /// Reads the current perspective from session state; viewname is always added. In the Resource
    /// view the path comes from the template id alone. Other views build it from the view name, the
    /// parent id and the template name, with an empty action, and also echo parentid back to the
    /// client.
    /// </summary>
    private void InitNodePathInfo(SoftwareDetail softwareDetail)
    {

        IPerspectiveManager manager = Session["perspectiveManager"] as IPerspectiveManager;
        IPerspective currentPerspective = manager.CurrentPerspective;
        string viewName = currentPerspective.Name;

        serializerData.Add("viewname", viewName);
        if ("Resource".Equals(viewName))
        {
            serializerData.Add("nodepath", InitNodepath(Request["id"]));
        }
        else
        {
            parentid = Request["parentid"];
            serializerData.Add("nodepath", InitNodepath(viewName, parentid, softwareDetail.Name, ""));
            serializerData.Add("parentid", parentid);
        }


    }

    /// <summary>
    /// Makes imageId the default image of the template named by id. The manager is only called when
    /// the template id converts to something other than Guid.Empty. The image id is passed on
    /// without a check of its own.
    /// </summary>
    private void ChangeDefaultImage()
    {
        Guid imageId = TALTANORUtility.StringToGuid(Request["imageId"]);
        Guid templateId = TALTANORUtility.StringToGuid(Request["id"]);
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        if (!templateId.Equals(Guid.Empty))
        {
            manager.ChangeDefaultImage(templateId, imageId);
        }
    }

    /// <summary>
    /// Returns null when the template has no machine profile, so profileinfotable is then sent as
    /// null. Otherwise it wraps a ProfileInfoTableModel holding the whole template. ConvertToRows
    /// can therefore rely on MachineProfile being set.
    /// </summary>
    private TALTANORObjectTableView InitProfileInfoTable(SoftwareDetail softwareDetail)
    {
        if(softwareDetail.MachineProfile==null)
            return null;

        ProfileInfoTableModel tableModel = new ProfileInfoTableModel();

        tableModel.SetObject(softwareDetail);

        return new TALTANORObjectTableView
        {
            tableModel = tableModel
        };
    }

    /// <summary>
    /// The imageId parameter goes through StringToGuidArray, so one request can name several images
    /// of the template. All of them are handed to the manager in a single call.
    /// </summary>
    private void DeleteImage()
    {
        Guid templateId = TALTANORUtility.StringToGuid(Request["id"]);

        // set target image server
        Guid[] targetIds = TALTANORUtility.StringToGuidArray(Request["imageId"]);

        IVMManager manager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager);

        manager.DeleteImage(templateId,targetIds);
    }

    /// <summary>
    /// Converts the id string to a Guid and asks the scenario manager for the full software detail,
    /// which includes the default image and the profiles.
    /// </summary>
    private SoftwareDetail GetTemplateInformation(string targetScenarioId)
    {
        IScenarioManager manager = (TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager);
        return manager.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(targetScenarioId));
    }

    /// <summary>
    /// Node path for the Resource view, keyed only by the object id.
    /// </summary>
    private TALTANORMenu InitNodepath(string targetObjectId)
    {
        return  TALTANORUtility.GetNodepath(targetObjectId);
    }

    /// <summary>
    /// Node path for the other perspectives, built from the view name, the parent node, the
    /// target's display name and an action.
    /// </summary>
    private TALTANORMenu InitNodepath(string PerspectiveName,
        string parentObjectId, string targetObjectName, string targetAction)
    {

        return TALTANORUtility.GetNodepath(PerspectiveName, parentObjectId, targetObjectName, targetAction);
    }

    /// <summary>
    /// Takes a Scenario, but BasicInfoTableModel only produces rows for a SoftwareDetail; for any
    /// other Scenario its ConvertToRows returns null.
    /// </summary>
    private TALTANORObjectTableView InitBasicInfoTable(Scenario scenario)
    {
        // The model keeps the page so that it can read the page's local resource labels.
        BasicInfoTableModel tableModel = new BasicInfoTableModel(this);
        tableModel.SetObject(scenario);
        return new TALTANORObjectTableView
        {
            tableModel = tableModel
        };
    }

    /// <summary>
    /// The page size is worked out by GetCurrentPageSize from imagelistmaxrows and the
    /// Scenario.ImageList.PageSizes setting. The same setting feeds the combo box, so the two stay
    /// consistent.
    /// </summary>
    private void initImageListTable()
    {
        Guid scenariosId = TALTANORUtility.StringToGuid(Request["id"]);

        // Gets the page size.
        int pageSize = TALTANORUtility.GetCurrentPageSize(Request["imagelistmaxrows"],
            "Resource", "Scenario.ImageList.PageSizes");
        serializerData.Add("imagelist", CreateImageListTableView(softwareDetail, pageSize));

        // create combobox only if it's the first load
        if (string.IsNullOrEmpty(Request["imagelistmaxrows"]))
        {
            serializerData.Add("imagelistcountcombBox", TALTANORUtility.CreatePageSizeSelectComboBox("imagelistcombobox",
            Request["imagelistmaxrows"], "Resource", "Scenario.ImageList.PageSizes"));
        }
    }

    /// <summary>
    /// Asks the VM manager for the template's images, each paired with the number that fills the VM
    /// reference column. It builds the table with the current parentid field and sorts it on column
    /// 1, the image name, before returning.
    /// </summary>
    private TALTANORTableView CreateImageListTableView(SoftwareDetail softwareDetail, int maxRows)
    {
        IVMManager manager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager);

        Dictionary<ScenarioImage, int> imageList = manager.EnumerateScenarioImageOfTemplate(softwareDetail.Identifier);
        TALTANORTableView imageTableView = InitimageListTable(imageList, maxRows, parentid, softwareDetail);
        // Column 1 is the name column in both the linked-clone and the disk-clone model, so this
        // sort index holds for either one.
        imageTableView.tableModel.Sort(1, true);
        return imageTableView;
    }


    /// <summary>
    /// Wraps each image and its count in an Image row object. It picks the column model from the
    /// template type, fills the model, pages it and stores the resulting view.
    /// </summary>
    private TALTANORTableView InitimageListTable(Dictionary<ScenarioImage, int> imageList, int maxRow, string parentid, SoftwareDetail templateDetail)
    {
        List<Image> imageTableList = new List<Image>();
        // Dictionary order is not guaranteed, which is one reason the caller sorts the table
        // afterwards.
        foreach (KeyValuePair<ScenarioImage, int> image in imageList)
        {
            Image imageTable = new Image();
            imageTable.TemplateImage = image.Key;
            imageTable.ReferVMNum = image.Value;
            imageTableList.Add(imageTable);
        }

        // The current perspective name is handed to the model. There it decides whether image
        // names link through the Resource selection URL or through openSettingView.
        IPerspectiveManager perspectiveManager = HttpContext.Current.Session["perspectiveManager"] as IPerspectiveManager;
        IPerspective currentPerspective = perspectiveManager.CurrentPerspective;

        TALTANORTableModel imageTableModel;
        // LinkedClone is tested first, so a type carrying both flags gets the 8-column model. The
        // disk-clone model drops the snapshot and VM reference-count columns, leaving 6.
        // A template without a default image marks no row as the default.
        Guid defaultImageId = templateDetail.ScenarioImage == null ? Guid.Empty : templateDetail.ScenarioImage.Identifier;
        if ((templateDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone)
        {
            imageTableModel = new ImageListTableModel(8, parentid, templateDetail.Identifier.ToString("N"),
               defaultImageId, currentPerspective.Name);
        }
        else
        {
            imageTableModel = new ImageListTableModelForDiskClone(6, parentid, templateDetail.Identifier.ToString("N"),
               defaultImageId, currentPerspective.Name);
			
        }

        // Objects and row ids go in as parallel arrays: the i-th id from getRowId belongs to the
        // i-th image. Both ToArray calls read the same unmodified list, so their orders match.
        imageTableModel.SetObjects(imageTableList.ToArray(),getRowId(imageTableList.ToArray()));


        // The model is paged by maxRow, then stored under the name imagelisttable through
        // SaveDetailTableView.
        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(imageTableModel, maxRow);
        TALTANORUtility.SaveDetailTableView(tableView, "imagelisttable");
        return tableView;
    }

    /// <summary>
    /// Returns one id per image, in input order, as the 32-digit hex "N" form of the identifier,
    /// with no hyphens or braces.
    /// </summary>
    private string[] getRowId(Image[] imageList)
    {
        string[] retStr = new string[imageList.Length];
        for(int i=0;i<imageList.Length;i++)
        {
            retStr[i] = imageList[i].TemplateImage.Identifier.ToString("N");
        }

        return retStr;
    }

    private static string EncodeScriptUrlString(string value)
    {
        return HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }
    #region private class

    /// <summary>
    /// Supplies the machine profile section of the template detail as label/value rows.
    /// </summary>
    private class ProfileInfoTableModel : TALTANORObjectTableModel
    {
        public ProfileInfoTableModel()
        {
        }

        /// <summary>
        /// Always returns twelve rows in a fixed order: source VM, OS name, four CPU rows, four
        /// memory rows, disk type and disk size. A missing computer system, CPU, memory or storage
        /// part leaves its rows with empty values rather than dropping them, so the count and order
        /// never change.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            SoftwareDetail softwareDetail = obj as SoftwareDetail;
            MachineProfile machineProfile = softwareDetail.MachineProfile;

            // Only this first row sets the column widths, 30% for the label and 70% for the value.
            TALTANORTableRow resource = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_SourceVM,
                machineProfile.ComputerSystemProfile == null ? "" : machineProfile.ComputerSystemProfile.Name, "30%", "70%");
            TALTANORTableRow osName;
            if (machineProfile.ComputerSystemProfile == null)
            {
                osName = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_OSName, "");
            }
            else
            {
                osName = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_OSName,
                machineProfile.ComputerSystemProfile.OperatingSystem);
            }

            TALTANORTableRow cpuCount;
            TALTANORTableRow cpuShare;
            TALTANORTableRow cpuReservation;
            TALTANORTableRow cpuLimit;
            if (machineProfile.CpuProfile == null)
            {
                cpuCount = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_CPUCount, "");
                cpuShare = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_CPUShare, "");
                cpuReservation = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_CPUReservation, "");
                cpuLimit = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_CPULimit, "");
            }
            else
            {
                cpuCount = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_CPUCount,
                    machineProfile.CpuProfile.VirtualQuantity.ToString());
                cpuShare = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_CPUShare,
                    machineProfile.CpuProfile.Weight.ToString());
                // Reservation and limit go through Text_ProcessorDescFormat_M, while count and
                // share are shown as raw numbers.
                string cpuReservationText = string.Format(Resources.Messages.Text_ProcessorDescFormat_M,
                                            machineProfile.CpuProfile.Reservation);
                cpuReservation = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_CPUReservation, cpuReservationText);
                string cpuLimitText = string.Format(Resources.Messages.Text_ProcessorDescFormat_M,
                                            machineProfile.CpuProfile.Limit);
                cpuLimit = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_CPULimit, cpuLimitText);
            }

            TALTANORTableRow memorySize;
            TALTANORTableRow memoryShare;
            TALTANORTableRow memoryReservation;
            TALTANORTableRow memoryLimit;
            if (machineProfile.MemoryProfile == null)
            {
                memorySize = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MemorySize, "");
                memoryShare = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MemoryShare, "");
                memoryReservation = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MemoryReservation, "");
                memoryLimit = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MemoryLimit, "");
            }
            else
            {
                // Size, reservation and limit use Text_MemorySizeFormat_M; only the share is shown
                // as a raw number.
                int memorySizeInt = machineProfile.MemoryProfile.VirtualQuantity;
                string memorySizeText = string.Format(Resources.Messages.Text_MemorySizeFormat_M, memorySizeInt);
                memorySize = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MemorySize, memorySizeText);
                memoryShare = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MemoryShare,
                    machineProfile.MemoryProfile.Weight.ToString());
                string memoryReservationText = string.Format(Resources.Messages.Text_MemorySizeFormat_M,
                                            machineProfile.MemoryProfile.Reservation);
                memoryReservation = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MemoryReservation, memoryReservationText);
                string memoryLimitText = string.Format(Resources.Messages.Text_MemorySizeFormat_M,
                                            machineProfile.MemoryProfile.Limit);
                memoryLimit = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_MemoryLimit, memoryLimitText);
            }


            TALTANORTableRow diskType;
            TALTANORTableRow diskSize;
            if (machineProfile.StorageProfiles == null)
            {
                diskType = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_DiskType, "");
                diskSize = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_DiskSize, "");
            }
            else
            {

                // When no system disk exists, getSystemDisk returns a default StorageProfile. The
                // type and size rows are then filled from that default's values instead of
                // failing.
                StorageProfile systemDisk = getSystemDisk(machineProfile.StorageProfiles?.ToArray());
                string diskTypeName = StorageUtility.GetDiskTypeMessagesByDiskType(systemDisk.DiskType);
                diskType = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_DiskType, diskTypeName);
                string diskSizeText;
                // A negative size shows Symbol_None. Zero and above are formatted with
                // Text_MemorySizeFormat_M, the same format the memory rows use.
                if (systemDisk.Size < 0)
                {
                    diskSizeText = Resources.Messages.Symbol_None;
                }
                else
                {
                    diskSizeText = string.Format(Resources.Messages.Text_MemorySizeFormat_M, systemDisk.Size);
                }
                diskSize = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_DiskSize, diskSizeText);
            }

            return new TALTANORTableRow[] { resource, osName, cpuCount, cpuShare, cpuReservation, cpuLimit, memorySize, memoryShare, memoryReservation, memoryLimit, diskType, diskSize };
        }

        /// <summary>
        /// Returns the first profile typed SystemDisk; any later system disk is ignored. If none is
        /// found it returns a new StorageProfile instead of null, so the caller can read its fields
        /// without a check.
        /// </summary>
        private StorageProfile getSystemDisk(StorageProfile[] storageProfile)
        {
            foreach (StorageProfile profile in storageProfile)
            {
                if (profile.Type == StorageType.SystemDisk)
                {
                    return profile;
                }
            }
            return new StorageProfile();
        }

    }

    /// <summary>
    /// Builds the basic information section of the template detail. Its labels mostly come from the
    /// page's local resources, which is why the owning page is held.
    /// </summary>
    private class BasicInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;

        public BasicInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Returns rows only when the object is a SoftwareDetail; any other object, including null,
        /// yields null.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {

            if (obj is SoftwareDetail)
            {
                Scenario template = obj as Scenario;
                if (template != null)
                    return CreateTemplateBasicInfoTable(obj);
                else
                    return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Rows in order: name, registration date, cost, template type, VMS name and location. Then
        /// come the OS rows unless the template is a hardware-profile clone, then Windows-specific
        /// rows, then management status and description.
        /// </summary>
        private TALTANORTableRow[] CreateTemplateBasicInfoTable(object obj)
        {
            SoftwareDetail template = obj as SoftwareDetail;

            CustomProfile customProfile = template.CustomProfile;
            List<TALTANORTableRow> tableRows = new List<TALTANORTableRow>();
            TALTANORTableRow templateName = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_Template_Name"), template.Name
                                                                , "30%", "70%");
            tableRows.Add(templateName);

            List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
            TALTANORTableCell cellregisterDate = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_Register_Date"));
            cellList.Add(cellregisterDate);
            TALTANORTableCell cellregisterDate1;
            // The registration date is the default image's creation time. It stays blank when
            // there is no default image, or when the time equals DateTime.MinValue or
            // SqlDateTime.MinValue, both of which count as unset.
            if (template.ScenarioImage  == null
                || template.ScenarioImage.CreateTime == DateTime.MinValue || template.ScenarioImage.CreateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value)
            {
                cellregisterDate1 = TALTANORTableCell.CreateTextCell("");
            }
            else
            {
                cellregisterDate1 = TALTANORTableCell.CreateDateTimeCell(template.ScenarioImage.CreateTime);
            }
            cellList.Add(cellregisterDate1);
            TALTANORTableRow tableReigisterRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
            tableRows.Add(tableReigisterRow);

            TALTANORTableRow cost = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_Cost"), template.Cost.ToString());
            tableRows.Add(cost);

            string templateTypeString = ScenarioUtility.GetSoftwareType(template.Type);
            TALTANORTableRow templateTypeRow = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_TemplateType, templateTypeString);
            tableRows.Add(templateTypeRow);

            TALTANORTableRow vmsName = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_VMS_Name"), template.ManagerName);
            tableRows.Add(vmsName);

            TALTANORTableRow location = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_Location"), template.Location);
            tableRows.Add(location);

            // Templates carrying the HardwareProfileClone flag skip every OS-related row,
            // including the Windows-specific ones below.
            if ((template.Type & ScenarioType.HardwareProfileClone) != ScenarioType.HardwareProfileClone)
            {

                string osTypeString = "";
                // osType stays None when there is no OS setting. The OS type row is then blank,
                // and the Windows-only rows that depend on it are left out as well.
                OperatingSystemType osType = OperatingSystemType.None;
                if (customProfile != null && customProfile.OsCustomSetting != null)
                {
                    osType = customProfile.OsCustomSetting.OperatingSystemType;
                    osTypeString = TALTANORUtility.GetStringOperatingSystemType(osType);
                }

                TALTANORTableRow osTypeRow = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_OS_Type"), osTypeString);
                tableRows.Add(osTypeRow);

                string osName = GetOSName(customProfile);
                TALTANORTableRow osNameRow = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_OSName, osName);
                tableRows.Add(osNameRow);

                // Owner, organization, time zone and product id are added only for OS types that
                // isWindowsOperatingSystem accepts, and only when a custom profile exists.
                if (customProfile != null && ScenarioUtility.isWindowsOperatingSystem(osType))
                {
                    OrganizedDefinition organizedDefinition = customProfile.OrganizedDefinition;

                    TALTANORTableRow ownerRow = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_Owner"), organizedDefinition.Owner);
                    tableRows.Add(ownerRow);

                    TALTANORTableRow organizationRow = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_Organization"), organizedDefinition.Organization);
                    tableRows.Add(organizationRow);

                    TALTANORTableRow timeZone = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_TimeZone"), GetTimeZoneDisplayName(organizedDefinition.TimezoneCustomCode));
                    tableRows.Add(timeZone);

                    TALTANORTableRow productIdRow = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_ProductId"), organizedDefinition.ProductId);
                    tableRows.Add(productIdRow);

                    // The license mode row is added only for WindowsServer, and the max connection
                    // row only when that mode is PerServer.
                    if (osType.Equals(OperatingSystemType.WindowsServer))
                    {
                        string licenceModeString = TALTANORUtility.ConvertEnumTypeToString(organizedDefinition.LicenseMode);
                        TALTANORTableRow licenceModeRow = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_License_Model"), licenceModeString);
                        tableRows.Add(licenceModeRow);

                        if (organizedDefinition.LicenseMode.Equals(LicenseMode.PerServer))
                        {
                            TALTANORTableRow maxConnectionRow = TALTANORTableRow.CreatTextRow((string)page.GetLocalResourceObject("Text_Max_Connection"), organizedDefinition.MaxConnection.ToString());
                            tableRows.Add(maxConnectionRow);
                        }
                    }
                }
            }

            TALTANORTableCell col = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ManagementStatus);
            cellList.Add(col);
            // The status cell is derived from both the managed sub-status and the managed status
            // together.
            TALTANORTableCell col2 = TALTANORUtility.CreateResourceManageStatusCell(template.ManagedSubStatus, template.ManagedStatus);
            cellList.Add(col2);
            TALTANORTableRow tableRow = TALTANORUtility.CreateTALTANORTableRow(cellList);
            tableRows.Add(tableRow);


            TALTANORTableRow description = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Description, template.Description);
            tableRows.Add(description);


            return tableRows.ToArray();
        }

        /// <summary>
        /// Empty string when there is no profile or no OS setting; otherwise the name is looked up
        /// from the type and the stored name code.
        /// </summary>
        private string GetOSName(CustomProfile profile)
        {
            string osName = string.Empty;
            if (profile != null && profile.OsCustomSetting != null)
            {
                osName = GetOSNameByOSType(profile.OsCustomSetting.OperatingSystemType, profile.OsCustomSetting.OperatingSystemNameCode);
            }
            return osName;
        }

        /// <summary>
        /// Asks the VM manager for the names known for the OS type and returns the one whose code
        /// matches the stored code. The first match wins. A null list or no match gives an empty
        /// string.
        /// </summary>
        private string GetOSNameByOSType(OperatingSystemType osType, int OSNameCode)
        {
            string osName = string.Empty;

            IVMManager manager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager);
            OsNameInformation[] OSNames = manager.EnumerateOsNameInformation(osType);
            if (OSNames != null)
            {
                foreach (OsNameInformation OSName in OSNames)
                {
                    if (OSName.OsNameCode.Equals(OSNameCode))
                    {
                        osName = OSName.OsName;
                        break;
                    }
                }
            }

            return osName;
        }

        /// <summary>
        /// Parses the stored code as an int. A null, non-numeric or out-of-range string makes
        /// Int32.Parse throw, and the method then returns an empty string. Otherwise it returns the
        /// display name of the first zone from EnumTimeZones with that code. For example, "12"
        /// matches the zone whose code is 12. An unmatched code also gives an empty string.
        /// </summary>
        private string GetTimeZoneDisplayName(string stringTimezoneCode)
        {
            int timezoneCode = 0;
            try
            {
                timezoneCode = Int32.Parse(stringTimezoneCode);
            }
            catch
            {
                return string.Empty;
            }
            TimeZoneInformation[] info = ModelUtility.EnumTimeZones();
            foreach (TimeZoneInformation zone in info)
            {
                if (zone.TimeZoneCode.Equals(timezoneCode))
                {
                    return zone.Display;
                }
            }
            return string.Empty;

        }
    }

    /// <summary>
    /// Cell factory for the eight-column linked-clone image list. The columns are default marker,
    /// name, generation, snapshot name, creation time, location, referencing VM count and a
    /// property icon. Each call converts one Image for one column index, and each column sets its
    /// own sort value.
    /// </summary>
    private class ImageListTableModel : TALTANORTableModel
    {
        private string parentid;
        private string templateId;
        private Guid scenarioImageId;
        private string viewName;
        /// <summary>
        /// Only the two-argument constructor sets this. The full constructor leaves it false, so
        /// names render as links.
        /// </summary>
        private bool isImageNameNoLink;

        public ImageListTableModel(int columnCount, string parentid, string templateId, Guid scenarioImageId,  string viewName)
            : base(columnCount)
        {
            // The parent id is encoded because it is spliced between single quotes in a
            // javascript: URL. The template id is stored as passed; the shown caller passes the
            // hex "N" form.
            this.parentid = EncodeScriptUrlString(parentid);
            this.templateId = templateId;
            this.scenarioImageId = scenarioImageId;
            this.viewName = viewName;
        }

        /// <summary>
        /// Plain-text variant. No parent, template or view is kept, which is enough because the
        /// name column never builds a link when isImageNameNoLink is true.
        /// </summary>
        public ImageListTableModel(int columnCount, Guid scenarioImageId)
            : base(columnCount)
        {
            this.scenarioImageId = scenarioImageId;
            isImageNameNoLink = true;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {

            TALTANORTableCell tableCell = null;
            Image image = obj as Image;

            switch (column)
            {
                // Only the row whose id equals the stored default image id gets the current-image
                // icon; every other row keeps an empty text cell.
                case 0:
                    tableCell = TALTANORTableCell.CreateTextCell("");
                    Guid id = image.TemplateImage.Identifier;

                    if (id.Equals(scenarioImageId))
                    {
                        tableCell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current,
                            Resources.Messages.Text_DefaultImage);
                    }
                    tableCell.SetSortValue(tableCell.text);                   
                    break;

                case 1:
                    if (isImageNameNoLink)
                    {
                        tableCell = TALTANORTableCell.CreateTextCell(image.TemplateImage.Name);
                        tableCell.title = image.TemplateImage.Name;
                    }
                    else
                    { 
                         string actionUrl;
                        // In the Resource view the link selects the image's node. Other views open
                        // the image detail page through openSettingView, passing the same show
                        // parameters to both the page and its action.
                        if (viewName == "Resource")
                        {
                            actionUrl = TALTANORUtility.GetActionSelectedUrlByGuid(image.TemplateImage.Identifier);
                        }
                        else
                        {
                            actionUrl = "javascript:openSettingView('Virtual/ImageDetail.aspx','Virtual/Action/ImageDetailAction.aspx',{parameters:{'action' : 'show'," +
                                                                                         "'templateId':'" + templateId + "'," +
                                                                                         "'parentid':'" + parentid + "'," +
                                                                                         "'id': '" + image.TemplateImage.Identifier.ToString("N") + "'}," +
                                                                     "actionParameters:{'action' : 'show'," +
                                                                                         "'templateId':'" + templateId + "'," +
                                                                                         "'parentid':'" + parentid + "'," +
                                                                                         "'id': '" + image.TemplateImage.Identifier.ToString("N") + "'}})";
                        }


                        tableCell = TALTANORTableCell.CreateLinkCell(image.TemplateImage.Name, actionUrl);

                        tableCell.title = image.TemplateImage.Name;
                    }
                    tableCell.SetSortValue(tableCell.text);                    
                    break;

                case 2:
                    int generationNumber = image.TemplateImage.GenerationNumber;
                    // Generation 0 is displayed as Symbol_None, but the sort value stays the
                    // number, so such rows still sort as 0.
                    string generationNumberString = (generationNumber == 0) ? Resources.Messages.Symbol_None : generationNumber.ToString();
                    tableCell = TALTANORTableCell.CreateNumberCell(generationNumberString);
                    tableCell.SetSortValue(generationNumber);                    
                    break;

                case 3:
                    tableCell = TALTANORTableCell.CreateTextCell(image.TemplateImage.SnapshotName);
                    tableCell.title = image.TemplateImage.SnapshotName;
                    tableCell.SetSortValue(image.TemplateImage.SnapshotName);                    
                    break;

                case 4:

                    // Both minimum sentinels count as unset. The cell is blank and sorts as -1,
                    // below any real Ticks value, so unset times group at the low end.
                    if (image.TemplateImage.CreateTime == DateTime.MinValue || image.TemplateImage.CreateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                    {
                        tableCell = TALTANORTableCell.CreateTextCell("");
                        tableCell.SetSortValue(-1);                        
                    }
                    else
                    {
                        tableCell = TALTANORTableCell.CreateDateTimeCell(image.TemplateImage.CreateTime);                        
                        tableCell.SetSortValue(image.TemplateImage.CreateTime.Ticks);                        
                    }                    
                    break;

                case 5:
                    tableCell = TALTANORTableCell.CreateTextCell(image.TemplateImage.Location);
                    tableCell.SetSortValue(image.TemplateImage.Location);
                    tableCell.title = image.TemplateImage.Location;
                    break;

                case 6:
                    // The count is the value the VM manager paired with this image in
                    // EnumerateScenarioImageOfTemplate.
                    tableCell = TALTANORTableCell.CreateNumberCell(image.ReferVMNum.ToString());
                    tableCell.SetSortValue(image.ReferVMNum);                    
                    break;

                case 7:
                    // The property icon calls the client-side editImage with the image's "N" id.
                    // This column sets no sort value.
                    tableCell = new TALTANORTableCell();
                    tableCell.type = "image";
                    tableCell.onclick = "javascript:editImage('" + image.TemplateImage.Identifier.ToString("N") + "')";
                    tableCell.src = Resources.Images.Img_Property;
                    tableCell.alt = Resources.Messages.Text_Property;

                    break;
                    
            }
            return tableCell;
        }

    }

     /// <summary>
     /// Same cells as ImageListTableModel without the snapshot name and VM reference count, so
     /// creation time, location and the property icon move to columns 3, 4 and 5. These indices
     /// must stay in step with the count of 6 passed in InitimageListTable.
     /// </summary>
     private class ImageListTableModelForDiskClone : TALTANORTableModel
    {
        private string parentid;
        private string templateId;
        private Guid scenarioImageId;
        private string viewName;
        private bool isImageNameNoLink;

        public ImageListTableModelForDiskClone(int columnCount, string parentid, string templateId, Guid scenarioImageId, string viewName)
            : base(columnCount)
        {
            // Encoded for the same reason as in ImageListTableModel: the value ends up inside a
            // quoted literal of a javascript: URL.
            this.parentid = EncodeScriptUrlString(parentid);
            this.templateId = templateId;
            this.scenarioImageId = scenarioImageId;
            this.viewName = viewName;
        }

        public ImageListTableModelForDiskClone(int columnCount, Guid scenarioImageId)
            : base(columnCount)
        {
            this.scenarioImageId = scenarioImageId;
            isImageNameNoLink = true;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {

            TALTANORTableCell tableCell = null;
            Image image = obj as Image;

            switch (column)
            {
                case 0:
                    tableCell = TALTANORTableCell.CreateTextCell("");
                    Guid id = image.TemplateImage.Identifier;

                    // As in the linked-clone model, only the default image's row gets the
                    // current-image icon.
                    if (id.Equals(scenarioImageId))
                    {
                        tableCell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Snapshot_Current,
                            Resources.Messages.Text_DefaultImage);
                    }
                    tableCell.SetSortValue(tableCell.text);                   
                    break;

                case 1:
                    if (isImageNameNoLink)
                    {
                        tableCell = TALTANORTableCell.CreateTextCell(image.TemplateImage.Name);
                        tableCell.title = image.TemplateImage.Name;
                    }
                    else
                    { 
                         string actionUrl;
                        // Link choice mirrors the linked-clone model. The Resource view selects
                        // the node, and other views open the image detail through openSettingView.
                        if (viewName == "Resource")
                        {
                            actionUrl = TALTANORUtility.GetActionSelectedUrlByGuid(image.TemplateImage.Identifier);
                        }
                        else
                        {
                            actionUrl = "javascript:openSettingView('Virtual/ImageDetail.aspx','Virtual/Action/ImageDetailAction.aspx',{parameters:{'action' : 'show'," +
                                                                                         "'templateId':'" + templateId + "'," +
                                                                                         "'parentid':'" + parentid + "'," +
                                                                                         "'id': '" + image.TemplateImage.Identifier.ToString("N") + "'}," +
                                                                     "actionParameters:{'action' : 'show'," +
                                                                                         "'templateId':'" + templateId + "'," +
                                                                                         "'parentid':'" + parentid + "'," +
                                                                                         "'id': '" + image.TemplateImage.Identifier.ToString("N") + "'}})";
                        }


                        tableCell = TALTANORTableCell.CreateLinkCell(image.TemplateImage.Name, actionUrl);

                        tableCell.title = image.TemplateImage.Name;
                    }
                    tableCell.SetSortValue(tableCell.text);                    
                    break;

                case 2:
                    int generationNumber = image.TemplateImage.GenerationNumber;
                    string generationNumberString = (generationNumber == 0) ? Resources.Messages.Symbol_None : generationNumber.ToString();
                    tableCell = TALTANORTableCell.CreateNumberCell(generationNumberString);
                    tableCell.SetSortValue(generationNumber);                    
                    break;            

                case 3:

                    // Column 3 here carries what is column 4 in the eight-column model, including
                    // the -1 sort value for unset times.
                    if (image.TemplateImage.CreateTime == DateTime.MinValue || image.TemplateImage.CreateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                    {
                        tableCell = TALTANORTableCell.CreateTextCell("");
                        tableCell.SetSortValue(-1);                        
                    }
                    else
                    {
                        tableCell = TALTANORTableCell.CreateDateTimeCell(image.TemplateImage.CreateTime);                        
                        tableCell.SetSortValue(image.TemplateImage.CreateTime.Ticks);                        
                    }                    
                    break;

                case 4:
                    tableCell = TALTANORTableCell.CreateTextCell(image.TemplateImage.Location);
                    tableCell.SetSortValue(image.TemplateImage.Location);
                    tableCell.title = image.TemplateImage.Location;
                    break;               

                case 5:
                    // Last column, index 5: the same editImage property icon, again without a sort
                    // value.
                    tableCell = new TALTANORTableCell();
                    tableCell.type = "image";
                    tableCell.onclick = "javascript:editImage('" + image.TemplateImage.Identifier.ToString("N") + "')";
                    tableCell.src = Resources.Images.Img_Property;
                    tableCell.alt = Resources.Messages.Text_Property;

                    break;
                    
            }
            return tableCell;
        }

    }
    #endregion
}
