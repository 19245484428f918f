/*
 * Turns data objects into TALTANORTableCell values for web tables, one cell per object and column
 * index. GroupListTableModel renders a TreeNodeItem group as four columns: an icon with a link to
 * the group, a type label, an error count and a warning count. AbstractHostListTableModel shares
 * IP address cell building with its subclasses by passing it on to GroupUitlity.
 * SelectHostTableModel renders a ServerDefinition as a host name and its primary IP address, which
 * it looks up through the group manager. Every cell gets a sort value beside its display text.
 */
using System;
using System.Collections.Generic;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;

using WebConsole.Serialize;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using WebConsole.Business;
using ZenvoNor;

namespace WebConsole.Web.Util
{
    internal class GroupListTableModel : TALTANORTableModel
    {
        public GroupListTableModel(int columnCount) :
            base(columnCount)
        {
        }

        /// <summary>
        /// Expects obj to be a TreeNodeItem. Columns 0 to 3 map to name, type, error and warning.
        /// Any other column index leaves the cell null.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;

            TreeNodeItem group = obj as TreeNodeItem;

            switch (column)
            {
                case 0:
                    cell = CreateNameCell(group);
                    break;

                case 1:
                    cell = CreateTypeCell(group);
                    break;

                case 2:
                    cell = CreateErrorStatusCell(group);
                    break;

                case 3:
                    cell = CreateWarnningStatusCell(group);
                    break;
            }

            return cell;
        }

        /// <summary>
        /// Builds a container cell whose two children are an image and a link. The container sorts
        /// by the group name, not by its child cells.
        /// </summary>
        private TALTANORTableCell CreateNameCell(TreeNodeItem group)
        {
            TALTANORTableCell nameCell = new TALTANORTableCell();
            nameCell.type = "container";

            TALTANORTableCell imgCell = new TALTANORTableCell();
            // General groups get the general icon, and Category groups with the Organization
            // subtype get the tenant icon. Every other combination falls through to the category
            // icon.
            if (group.GroupType == ZenvoNor.ServerGroupType.General)
            {
                imgCell.src = Resources.Images.Img_GeneralGroup;
            }
            else if (group.GroupType == ZenvoNor.ServerGroupType.Category && group.ServerGroupSubType == ServerGroupSubType.Organization)
            {
                imgCell.src = Resources.Images.Img_Tenant;
            }
            else
            {
                imgCell.src = Resources.Images.Img_Category;
            }

            imgCell.alt = "";    // not display
            // Marks the text as sitting to the right of the icon within the container.
            imgCell.isTextOnRight = "true";
            imgCell.type = "image";

            // name
            TALTANORTableCell textCell = new TALTANORTableCell();
            textCell.type = "link";
            textCell.text = group.Name;
            // The link targets the selection action for this group's Guid.
            textCell.href = TALTANORUtility.GetActionSelectedUrlByGuid(group.Guid);

            nameCell.SetSortValue(group.Name);
            nameCell.cells = new TALTANORTableCell[] { imgCell, textCell };

            return nameCell;
        }

        /// <summary>
        /// Uses the same branching as the icon choice, so the type label always matches the icon.
        /// The label text is also the sort value.
        /// </summary>
        private TALTANORTableCell CreateTypeCell(TreeNodeItem group)
        {
            TALTANORTableCell typeCell = new TALTANORTableCell();

            string txtStr = Resources.Messages.Symbol_None;
            if (group.GroupType == ZenvoNor.ServerGroupType.General)
            {
                txtStr = Resources.Messages.Text_GroupType_General;
            }
            else if (group.GroupType == ZenvoNor.ServerGroupType.Category && group.ServerGroupSubType == ZenvoNor.ServerGroupSubType.Organization)
            {
                txtStr = Resources.Messages.Text_GroupType_Tenant;
            }
            else
            {
                txtStr = Resources.Messages.Text_GroupType_Category;
            }

            typeCell.text = txtStr;
            typeCell.SetSortValue(txtStr);
            typeCell.type = "text";

            return typeCell;
        }

        /// <summary>
        /// Shows the group's machine error count right-aligned. The sort value is the integer
        /// itself rather than its text, so ordering can follow the number.
        /// </summary>
        private TALTANORTableCell CreateErrorStatusCell(TreeNodeItem group)
        {
            TALTANORTableCell statusCell = new TALTANORTableCell();
            statusCell.type = "text";
            statusCell.css = "right";

            int count = group.GroupMachineSummary.Error;
            statusCell.text = count.ToString();
            statusCell.SetSortValue(count);
            return statusCell;
        }

        /// <summary>
        /// Same shape as the error cell but reads the warning count from the group's machine
        /// summary.
        /// </summary>
        private TALTANORTableCell CreateWarnningStatusCell(TreeNodeItem group)
        {
            TALTANORTableCell statusCell = new TALTANORTableCell();
            statusCell.type = "text";
            statusCell.css = "right";

            int count = group.GroupMachineSummary.Warning;
            statusCell.text = count.ToString();
            statusCell.SetSortValue(count);

            return statusCell;
        }
    }

    /// <summary>
    /// This class is used as base model for model that display host information.
    /// </summary>
    public abstract class AbstractHostListTableModel : TALTANORTableModel
    {
        public AbstractHostListTableModel(int columnCount, List<int> hideColumn) :
            base(columnCount, hideColumn)
        {
        }

        /// <summary>
        /// Passes the IP definition straight to the shared helper so every host list model renders
        /// addresses the same way.
        /// </summary>
        protected TALTANORTableCell CreateIPAddressCell(IpAddressDefinition ipDef)
        {
            return GroupUitlity.CreateHostIPAddressCell(ipDef);
        }
    }

    public class SelectHostTableModel : AbstractHostListTableModel
    {
        public SelectHostTableModel(int columnCount, List<int> hideColumn) :
            base(columnCount, hideColumn)
        {
        }

        /// <summary>
        /// Expects obj to be a ServerDefinition. Columns other than 0 and 1 return the empty cell
        /// created at the start.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();

            ServerDefinition serverDef = obj as ServerDefinition;
            switch (column)
            {
                case 0:   // Host
                    cell.text = serverDef.HostName;
                    cell.type = "text";
                    cell.SetSortValue(serverDef.HostName);
                    break;

                case 1:   // Primary IP Adress
                    // Resolves the manager by the interface's type name string, once for each
                    // primary IP cell built.
                    IGroupManager gmgr = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                    IpAddressDefinition ipDef = gmgr.GetPrimaryIPAddressDefinitionByHostId(serverDef.Identifier);
                    // Replaces the cell created at the start with the one built by the shared IP
                    // helper.
                    cell = base.CreateIPAddressCell(ipDef);
                    break;
            }

            return cell;
        }
    }
}
