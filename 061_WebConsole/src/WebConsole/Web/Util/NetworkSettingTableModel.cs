/*
 * Turns one SettingInfo into the cell for one column of the server configuration network table, so
 * the base table model can build each row by asking for every visible column in turn. Any column
 * the switch does not match gets a null cell.
 */
using System.Web.Util;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// This class is use to display data of render  in screen(Display Server configuration).
    /// </summary>
    public class NetworkSettingTableModel : WebConsole.Serialize.TALTANORTableModel
    {
        /// <summary>
        /// NetworkSettingTableModel constructor. 
        /// </summary>
        /// <param name="columnCount"></param>
        public NetworkSettingTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// obj is cast with as, so anything that is not a SettingInfo becomes null and the property
        /// reads below throw NullReferenceException.
        /// </summary>
        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell cell = null;

            SettingInfo settingInfo = obj as SettingInfo;
            switch (column)
            {
                case (int)Util.TALTANORConstants.DisplayServerConfiguration.Column.NicNumber:
                    // Shows the NIC numbers joined by commas; unlike the other text columns, no
                    // sort value is set here.
                    cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(settingInfo.GetNicNumber());
                    break;
                case (int)Util.TALTANORConstants.DisplayServerConfiguration.Column.NetworkName:
                    // Only an exact empty string gives plain text; any other value, null included,
                    // builds a link to NetworkLink.
                    if (settingInfo.NetworkLink == "")
                    {
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(settingInfo.Name);
                    }
                    else
                    {
                        cell = WebConsole.Serialize.TALTANORTableCell.CreateLinkCell(settingInfo.Name, settingInfo.NetworkLink);
                    }
                    // Sorting uses the shown name, so link and text cells sort together.
                    cell.SetSortValue(cell.text);
                    break;
                case (int)Util.TALTANORConstants.DisplayServerConfiguration.Column.SwitchName:
                    cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(settingInfo.SwitchName);
                    cell.SetSortValue(cell.text);
                    break;

                case (int)Util.TALTANORConstants.DisplayServerConfiguration.Column.VlanName:
                    cell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(settingInfo.VlanName);
                    cell.SetSortValue(cell.text);
                    break;
                case (int)Util.TALTANORConstants.DisplayServerConfiguration.Column.Tag:
                    string image = Resources.Images.Img_Tag_True;
                    // A tagged setting shows the image with an empty alt; an untagged one shows
                    // empty text with the tag message as alt.
                    cell = settingInfo.Tag ? WebConsole.Serialize.TALTANORTableCell.CreateImageCell(image, "") : WebConsole.Serialize.TALTANORTableCell.CreateTextCell("");
                    cell.alt = settingInfo.Tag ? "" : Resources.Messages.Text_TagSet;
                    // The alt text is the sort value, so tagged and untagged rows group apart when
                    // sorted on this column.
                    cell.SetSortValue(cell.alt);
                    break;
                    
            }
            return cell;
        }
    }
}
