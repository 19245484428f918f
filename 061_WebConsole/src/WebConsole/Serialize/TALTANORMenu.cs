using System;
using System.Collections.Generic;

namespace WebConsole.Serialize
{
    /// <summary>
    /// A drop-down list (combobox) sent to the client: its items in the order added.
    /// </summary>
    public class TALTANORMenu : TALTANORDataType
    {
        private List<TALTANORMenuItem> items = new List<TALTANORMenuItem>();

        [Serialize(true)]
        public string id { get; set; }
        [Serialize(true)]
        public string name { get; set; }
        [Serialize(true)]
        public string action { get; set; }
        [Serialize(true)]
        public bool selected { get; set; }

        [Serialize(true)]
        public TALTANORMenuItem[] menuitems
        {
            get { return items.ToArray(); }
            set { items = value == null ? new List<TALTANORMenuItem>() : new List<TALTANORMenuItem>(value); }
        }

        public void Add(TALTANORMenuItem item)
        {
            items.Add(item);
        }

        public int GetItemCount()
        {
            return items.Count;
        }

        public TALTANORMenuItem GetItem(int index)
        {
            return items[index];
        }

        public TALTANORMenuItem[] ToArray()
        {
            return items.ToArray();
        }

        /// <summary>
        /// Selects the item whose action equals the value and unselects the others.
        /// </summary>
        public void SetSelectedItem(string action)
        {
            foreach (TALTANORMenuItem item in items)
            {
                item.selected = item.action == action;
            }
        }

        public override bool Equals(object obj)
        {
            TALTANORMenu other = obj as TALTANORMenu;
            return other != null && id == other.id && name == other.name && action == other.action
                && selected == other.selected && TALTANORTableRow.SameItems(menuitems, other.menuitems);
        }

        public override int GetHashCode()
        {
            return (id ?? string.Empty).GetHashCode();
        }
    }

    /// <summary>
    /// One entry of a TALTANORMenu; with menuItemType "OptGroup" it is a group holding items.
    /// </summary>
    public class TALTANORMenuItem : TALTANORDataType
    {
        private List<TALTANORMenuItem> items = new List<TALTANORMenuItem>();

        [Serialize(true)]
        public string id { get; set; }
        [Serialize(true)]
        public string name { get; set; }
        [Serialize(true)]
        public string action { get; set; }
        [Serialize(true)]
        public string tooltip { get; set; }
        [Serialize(true)]
        public bool selected { get; set; }
        [Serialize(true)]
        public string menuItemType { get; set; }
        [Serialize(true)]
        public string condition { get; set; }

        [Serialize(true)]
        public TALTANORMenuItem[] menuitems
        {
            get { return items.ToArray(); }
            set { items = value == null ? new List<TALTANORMenuItem>() : new List<TALTANORMenuItem>(value); }
        }

        public void Add(TALTANORMenuItem item)
        {
            items.Add(item);
        }

        public override bool Equals(object obj)
        {
            TALTANORMenuItem other = obj as TALTANORMenuItem;
            return other != null && id == other.id && name == other.name && action == other.action
                && tooltip == other.tooltip && selected == other.selected && menuItemType == other.menuItemType
                && TALTANORTableRow.SameItems(menuitems, other.menuitems);
        }

        public override int GetHashCode()
        {
            return (id ?? string.Empty).GetHashCode();
        }
    }
}
