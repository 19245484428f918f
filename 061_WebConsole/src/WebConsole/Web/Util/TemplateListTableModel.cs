/*
 * Turns SoftwareDetail template objects into table cells for a template list, one cell per column.
 * The displayVMS flag sets the layout. With it, columns 0 to 5 are name, manager name, type,
 * image, generation and edit icon. Without it, the manager column is dropped, the later columns
 * move left by one, and column 5 yields null. The name and edit cells carry JavaScript click
 * handlers that pass the template id and parentId in "N" format.
 */
using System;
using ZenvoNor.DataAccess;
using WebConsole.Serialize;
using WebConsole.Web.Util;

namespace WebConsole.Web.Util
{
    class TemplateListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// fromPage is sent as the from parameter of the edit link; parentId goes into both the
        /// name link and the edit link.
        /// </summary>
        private String fromPage = null;
        private Guid parentId;
        private Boolean displayVMS = true;

        /// <summary>
        /// columnCount goes to the base model; the other values set the column layout and the link
        /// parameters.
        /// </summary>
        public TemplateListTableModel(int columnCount, bool displayVMS, String fromPage, Guid parentId)
            : base(columnCount)
        {
            this.displayVMS = displayVMS;
            this.fromPage = fromPage;
            this.parentId = parentId;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Stays null for any column the switch does not cover.
            TALTANORTableCell cell = null;
            SoftwareDetail template = obj as SoftwareDetail;

            switch (column)
            {
                case 0:
                    cell = CreateNameCell(template);
                    break;
                case 1:
                    if (displayVMS)
                    {
                        cell = CreateVMSCell(template);
                    }
                    else
                    {
                        cell = CreateTypeCell(template);
                    }
                    break;
                case 2:
                    if (displayVMS)
                    {
                        cell = CreateTypeCell(template);
                    }
                    else
                    {
                        cell = CreateImageCell(template);
                    }
                    break;
                case 3:
                    if (displayVMS)
                    {
                        cell = CreateImageCell(template);
                    }
                    else
                    {
                        cell = CreateGenerationNumberCell(template);
                    }
                    break;
                case 4:
                    if (displayVMS)
                    {
                        cell = CreateGenerationNumberCell(template);
                    }
                    else
                    {
                        cell = CreatePropertyCell(template);
                    }
                    break;
                case 5:
                    if (displayVMS)
                    {
                        cell = CreatePropertyCell(template);
                    }
                    break;
            }
            return cell;
        }

        private TALTANORTableCell CreateNameCell(SoftwareDetail template)
        {

            string openerUrl = "Resource/Software/TemplateDetail.aspx";
            string actionUrl = "Resource/Software/Action/TemplateDetailAction.aspx";
            string tmpStr = "action:'show',id:'{0}', viewname : '{1}', parentid:'{2}'";
            Guid id = template.Identifier;
            // Ids are formatted with "N", which gives 32 hex digits without hyphens.
            string parameters = string.Format(tmpStr, id.ToString("N"), "Virtual", parentId.ToString("N"));
            // Doubled braces are literal braces, so the result reads
            // {parameters:{action:'show',...},actionParameters:{...}}, with the same text in both
            // parts.
            string eventParameter = string.Format("{{parameters:{{{0}}},actionParameters:{{{1}}}}}", parameters, parameters);
            string clickEvent = string.Format("javascript:openSettingView('{0}','{1}',{2});", openerUrl, actionUrl, eventParameter);
            // The icon is chosen from the template's type.
            string image = ScenarioUtility.GetScenarioImage(template.Type);
            TALTANORTableCell cell = TALTANORTableCell.CreateImageLinkCell(template.Name, clickEvent, image, template.Name, template.Name);
            // Rows sort by the plain template name.
            cell.SetSortValue(template.Name);
            return cell;
        }

        private TALTANORTableCell CreateVMSCell(SoftwareDetail template)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            cell.text = template.ManagerName;
            cell.title = template.ManagerName;
            cell.SetSortValue(cell.text);
            cell.type = "text";
            return cell;
        }

        private TALTANORTableCell CreateTypeCell(SoftwareDetail template)
        {
            string groupText = ScenarioUtility.GetSoftwareType(template.Type,true);
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(groupText);
            cell.SetSortValue(groupText);
            return cell;
        }

        private TALTANORTableCell CreateImageCell(SoftwareDetail template)
        {
            // A template without an image shows an empty name, which also serves as its sort
            // value.
            string imageName = template.ScenarioImage == null ? string.Empty : template.ScenarioImage.Name;
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell(imageName);
            cell.title = imageName;
            cell.SetSortValue(imageName);
            return cell;
        }

        private TALTANORTableCell CreateGenerationNumberCell(SoftwareDetail template)
        {
            int generation = template.ScenarioImage == null ? 0 : template.ScenarioImage.GenerationNumber;
            // A generation of 0, which includes a template with no image, shows the None symbol
            // but sorts as the number 0.
            string text = generation == 0 ? Resources.Messages.Symbol_None : generation.ToString();
            TALTANORTableCell cell = TALTANORTableCell.CreateNumberCell(text);
            cell.SetSortValue(generation);
            return cell;
        }

        private TALTANORTableCell CreatePropertyCell(SoftwareDetail template)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            // An image cell whose click opens the template settings in 'showforedit' mode, with
            // fromPage passed as from.
            cell.type = "image";
            string openerUrl = "Virtual/TemplateSetting.aspx";
            string actionUrl = "Virtual/Action/TemplateSettingAction.aspx";
            string tmpStr = "action:'showforedit',id:'{0}',parentid:'{1}',from:'{2}'";
            Guid id = template.Identifier;
            string parameters = string.Format(tmpStr, id.ToString("N"), parentId.ToString("N"), fromPage);
            string eventParameter = string.Format("{{parameters:{{{0}}},actionParameters:{{{1}}}}}", parameters, parameters);
            cell.onclick = string.Format("javascript:openSettingView('{0}','{1}',{2});", openerUrl, actionUrl, eventParameter);
            cell.src = Resources.Images.Img_Property;
            cell.alt = Resources.Messages.Button_Edit;
            return cell;
        }
    }
}
