/// <summary>
/// Holds a device's name and type as a plain pair; DeviceTableModel reads both to build its single
/// cell.
/// </summary>
class DeviceInformation
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string type;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public DeviceInformation (string name,string type)
        {
            Name = name;
            Type = type;
        }
    }
