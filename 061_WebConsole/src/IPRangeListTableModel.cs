/*
 * Turns IP address range objects into table cells for a range list, with a column layout that
 * depends on the IP version given at construction. ConvertToCell picks a cell builder by column
 * index and by the stored version. IPv4 rows have five columns: name, address range, public
 * address range, assign/exclude state and an edit link. IPv6 rows have four and no public range
 * column. Each private helper builds one kind of cell and sets the value that column sorts on.
 */
using System;
using System.Web;
using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Serialize;

class IPRangeListTableModel : TALTANORTableModel
{
    /// <summary>
    /// Set once in the constructor; it decides which builder columns 2 and 3 use and which script
    /// function the edit link calls.
    /// </summary>
    private IpVersionType IpVersion;

    public IPRangeListTableModel(int columnCount, IpVersionType IpVersion)
        : base(columnCount)
    {
        this.IpVersion = IpVersion;

        if (IpVersion.Equals(IpVersionType.IPv6))
        {
            columnCount = columnCount - 1;
        }
    }

    /// <summary>
    /// convert object to table cell
    /// </summary>
    /// <param name="obj">object</param>
    /// <param name="column">column</param>
    /// <returns>table cell</returns>
    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        // get data, if data is null , return null
        if (obj != null && obj is IpAddressRange)
        {
            // word cell
            TALTANORTableCell cell = null;

            // object is IP Address Range
            IpAddressRange ipAddressRange = (IpAddressRange)obj;

            // get cell according to column
            switch (column)
            {
                // Column map for IPv4 is 0 name, 1 range, 2 public range, 3 assign/exclude, 4
                // edit; for IPv6 it is 0 name, 1 range, 2 assign/exclude, 3 edit. Any other
                // column, a null object, or an object that is not an IpAddressRange yields null.
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(ipAddressRange.Name);
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    // Start and end are joined as "start - end". With only a start, just the start
                    // is shown. With no start, the text stays empty even if an end exists, and the
                    // cell sorts on that empty string.
                    String displayData = "";
                    if (ipAddressRange.StartAddress != null)
                    {
                        displayData = ipAddressRange.StartAddress.ToString();
                        if (ipAddressRange.EndAddress != null)
                        {
                            displayData = displayData + " - " + ipAddressRange.EndAddress.ToString();
                        }
                    }
                    cell = TALTANORTableCell.CreateTextCell(displayData);
                    cell.SetSortValue(displayData);
                    break;
                case 2:
                    if (IpVersion.Equals(IpVersionType.IPv4))
                    {
                        cell = CreatePublicIPRangeCell(ipAddressRange);
                    }
                    else
                    {
                        cell = CreateDivisionCell(ipAddressRange);
                    }
                    break;
                case 3:
                    if (IpVersion.Equals(IpVersionType.IPv4))
                    {
                        cell = CreateDivisionCell(ipAddressRange);
                    }
                    else
                    {
                        cell = CreateEditCell(ipAddressRange, IpVersionType.IPv6);
                    }
                    break;
                case 4:
                    cell = CreateEditCell(ipAddressRange, IpVersionType.IPv4);
                    break;
            }

            return cell;
        }
        return null;
    }

    private TALTANORTableCell CreateEditCell(IpAddressRange ipAddressRange, IpVersionType ipVersion)
    {
        TALTANORTableCell cell = new TALTANORTableCell();
        String url = string.Empty;

        // Both links pass the identifier in "N" format, 32 hex digits with no hyphens, so the
        // quoted script argument holds no characters that need escaping.
        if (IpVersionType.IPv4.Equals(ipVersion))
        {
            url = String.Format("javascript:beforeEditIPRange('{0}');", ipAddressRange.Identifier.ToString("N"));
        }
        else
        {
            url = String.Format("javascript:beforeEditIPv6Range('{0}');", ipAddressRange.Identifier.ToString("N"));
        }

        cell = TALTANORTableCell.CreateImageLinkCell("", url,
                         Resources.Images.Img_Property, Resources.Messages.Button_Edit);
        cell.css = "center"; // set word cell to center
        return cell;
    }

    private TALTANORTableCell CreateDivisionCell(IpAddressRange ipAddressRange)
    {
        TALTANORTableCell cell = new TALTANORTableCell();
        String text = "";

        // A range counts as assigned when either the Enable or the Monitoring flag is set; only
        // when neither is set is it shown as excluded.
        if ((ipAddressRange.Type & IpAddressRangeType.Enable) == IpAddressRangeType.Enable ||
             (ipAddressRange.Type & IpAddressRangeType.Monitoring) == IpAddressRangeType.Monitoring)
        {
            text = Resources.Messages.Text_Assign;
        }
        else
        {
            text = Resources.Messages.Text_Exclude;
        }

        cell = TALTANORTableCell.CreateTextCell(text);
        // Monitoring also marks displayValue as "true". For example, a Type with only Monitoring
        // set shows the assign text and carries "true", while Enable alone shows the assign text
        // and leaves displayValue unset here.
        if ((ipAddressRange.Type & IpAddressRangeType.Monitoring) == IpAddressRangeType.Monitoring)
        {
            cell.displayValue = "true";
        }
        cell.SetSortValue(cell.text);
        return cell;
    }

    private TALTANORTableCell CreatePublicIPRangeCell(IpAddressRange ipAddressRange)
    {
        TALTANORTableCell cell = new TALTANORTableCell();

        // Uses the same joining rule as column 1, applied to the public start and end addresses.
        String displayData = "";
        if (ipAddressRange.PublicStartAddress != null)
        {
            displayData = ipAddressRange.PublicStartAddress.ToString();
            if (ipAddressRange.PublicEndAddress != null)
            {
                displayData = displayData + " - " + ipAddressRange.PublicEndAddress.ToString();
            }
        }
        cell = TALTANORTableCell.CreateTextCell(displayData);
        cell.SetSortValue(displayData);
        return cell;
    }
}
