namespace ZenvoNor.Ovf {
    using System;
    using System.Xml.Serialization;
    using ZenvoNor.Model;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class XmlStorageProfile {
        
        private string unitField;
        
        private string nameField;
        
        private long sizeField;
        
        private bool sizeFieldSpecified;
        
        private string typeField;
        
        private string controllerField;
        
        private int busNumberField;
        
        private int positionField;
        
        public XmlStorageProfile() {
            this.typeField = "None";
            this.controllerField = "Unknown";
            this.busNumberField = 0;
            this.positionField = 0;
        }
        
        public string Unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public long Size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SizeSpecified {
            get {
                return this.sizeFieldSpecified;
            }
            set {
                this.sizeFieldSpecified = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("None")]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("Unknown")]
        public string Controller {
            get {
                return this.controllerField;
            }
            set {
                this.controllerField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int BusNumber {
            get {
                return this.busNumberField;
            }
            set {
                this.busNumberField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }

        public StorageProfile ConvertToModel()
        {
            AllocationUnitsConverter converter = new AllocationUnitsConverter();
            StorageProfile profile = new StorageProfile();
            profile.ResourceSubType = "";
            profile.ResourceType = ResourceType.DiskDrive;
            profile.Name = this.Name;
            // 換算してMBytesに
            int size = (int)(converter.Convet((Int64)this.Size, this.Unit) / 1048576);
            profile.Size = size;

            DiskType type = DiskType.None;
            Enum.TryParse<DiskType>(
                this.Type, true, out type);
            profile.DiskType = type;

            // Controller
            ControllerType controllerType  = ControllerType.Unknown;
            Enum.TryParse<ControllerType>(
                this.Controller,
                true, out controllerType);
            profile.ControllerType = controllerType;
            
            // Bus番号
            profile.BusNumber = this.BusNumber;
            // Pos番号
            profile.Position = this.Position;

            return profile;
        }
    }
}
