using System;

namespace WebConsole.Serialize
{
    /// <summary>
    /// One cell of a table row, sent to the client as JSON: type names a TALTANORTableCellType, the
    /// other fields are what that type shows. The sort value is kept apart and is not sent.
    /// </summary>
    public class TALTANORTableCell : TALTANORDataType
    {
        private object sortValue;

        [Serialize(true)]
        public string type { get; set; }
        [Serialize(true)]
        public string id { get; set; }
        [Serialize(true)]
        public string name { get; set; }
        [Serialize(true)]
        public string text { get; set; }
        [Serialize(true)]
        public string displayValue { get; set; }
        [Serialize(true)]
        public string value { get; set; }
        [Serialize(true)]
        public string title { get; set; }
        [Serialize(true)]
        public string css { get; set; }
        [Serialize(true)]
        public string src { get; set; }
        [Serialize(true)]
        public string alt { get; set; }
        [Serialize(true)]
        public string href { get; set; }
        [Serialize(true)]
        public string onclick { get; set; }
        [Serialize(true)]
        public string action { get; set; }
        [Serialize(true)]
        public string width { get; set; }
        [Serialize(true)]
        public string colSpan { get; set; }
        [Serialize(true)]
        public string rowsSpan { get; set; }
        [Serialize(true)]
        public string color { get; set; }
        [Serialize(true)]
        public string isTextOnRight { get; set; }
        [Serialize(true)]
        public bool selected { get; set; }
        [Serialize(true)]
        public TALTANORMenu menu { get; set; }
        [Serialize(true)]
        public TALTANORTableCell[] cells { get; set; }

        /// <summary>
        /// Cells are equal when everything sent to the client is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            TALTANORTableCell other = obj as TALTANORTableCell;
            if (other == null)
            {
                return false;
            }
            return type == other.type && id == other.id && name == other.name && text == other.text
                && displayValue == other.displayValue && value == other.value && title == other.title
                && css == other.css && src == other.src && alt == other.alt && href == other.href
                && onclick == other.onclick && action == other.action && width == other.width
                && colSpan == other.colSpan && rowsSpan == other.rowsSpan && color == other.color && isTextOnRight == other.isTextOnRight
                && selected == other.selected && object.Equals(menu, other.menu)
                && TALTANORTableRow.SameItems(cells, other.cells);
        }

        public override int GetHashCode()
        {
            return (type ?? string.Empty).GetHashCode() ^ (text ?? string.Empty).GetHashCode();
        }

        /// <summary>
        /// The value the table sorts this cell by; without one set, the cell sorts by its text.
        /// </summary>
        public void SetSortValue(object value)
        {
            sortValue = value;
        }

        public object GetSortValue()
        {
            return sortValue ?? text;
        }

        /// <summary>
        /// A copy of the cell and its inner cells (TALTANORTableRow.DeepClone).
        /// </summary>
        public TALTANORTableCell DeepClone()
        {
            TALTANORTableCell copy = (TALTANORTableCell)MemberwiseClone();
            if (cells != null)
            {
                copy.cells = Array.ConvertAll(cells, c => c == null ? null : c.DeepClone());
            }
            return copy;
        }

        public static TALTANORTableCell CreateTextCell(string text)
        {
            return CreateTextCell(text, null);
        }

        public static TALTANORTableCell CreateTextCell(string text, string title)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.text, text = text, title = title };
        }

        public static TALTANORTableCell CreateNumberCell(string text)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.number, text = text };
        }

        public static TALTANORTableCell CreateDateTimeCell(DateTime time)
        {
            TALTANORTableCell cell = new TALTANORTableCell { type = TALTANORTableCellType.datetime, text = time.ToString() };
            cell.SetSortValue(time.Ticks);
            return cell;
        }

        public static TALTANORTableCell CreateDateTimeCell(DateTime? time)
        {
            if (!time.HasValue)
            {
                TALTANORTableCell empty = new TALTANORTableCell { type = TALTANORTableCellType.datetime, text = string.Empty };
                empty.SetSortValue(0L);
                return empty;
            }
            return CreateDateTimeCell(time.Value);
        }

        public static TALTANORTableCell CreateImageCell(string src, string alt)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.image, src = src, alt = alt, title = alt };
        }

        public static TALTANORTableCell CreateImageTextCell(string text, string src, string alt)
        {
            return CreateImageTextCell(text, src, alt, null);
        }

        public static TALTANORTableCell CreateImageTextCell(string text, string src, string alt, string title)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.imageText, text = text, src = src, alt = alt, title = title };
        }

        public static TALTANORTableCell CreateLinkCell(string text, string href)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.link, text = text, href = href };
        }

        public static TALTANORTableCell CreateImageLinkCell(string text, string onclick, string src, string alt)
        {
            return CreateImageLinkCell(text, onclick, src, alt, null);
        }

        public static TALTANORTableCell CreateImageLinkCell(string text, string onclick, string src, string alt, string title)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.link, text = text, onclick = onclick, src = src, alt = alt, title = title };
        }

        public static TALTANORTableCell CreateInputCell(string text)
        {
            return CreateInputCell(text, null);
        }

        public static TALTANORTableCell CreateInputCell(string text, string id)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.input, text = text, id = id };
        }

        public static TALTANORTableCell CreateValidInputCell(string text, string title, string onchange)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.validInput, text = text, title = title, action = onchange };
        }

        public static TALTANORTableCell CreateCheckTextCell(string text)
        {
            return new TALTANORTableCell { type = TALTANORTableCellType.checkBox, text = text };
        }

        public static TALTANORTableCell CreateProgressCell(object value, int width)
        {
            return CreateProgressCell(value, width, null, null, null);
        }

        public static TALTANORTableCell CreateProgressCell(object value, int width, string text)
        {
            return CreateProgressCell(value, width, text, null, null);
        }

        public static TALTANORTableCell CreateProgressCell(object value, int width, string text, string color)
        {
            return CreateProgressCell(value, width, text, color, null);
        }

        /// <summary>
        /// value is the filled percentage (a number or its text), width the bar's width in pixels.
        /// </summary>
        public static TALTANORTableCell CreateProgressCell(object value, int width, string text, string color, string title)
        {
            TALTANORTableCell cell = new TALTANORTableCell
            {
                type = TALTANORTableCellType.progress,
                value = Convert.ToString(value),
                width = width.ToString(),
                text = text,
                color = color,
                title = title
            };
            cell.SetSortValue(value);
            return cell;
        }
    }
}
