namespace ZenvoNor.Ovf {
    using System;
    using System.Xml.Serialization;
    using System.Linq;
    using ZenvoNor.Model;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class XmlMachineProfile {
        
        private XmlSystemProfle systemField;
        
        private XmlCpuProfile cpuField;
        
        private XmlMemoryProfile memoryField;
        
        private XmlNetworkProfile[] nicListField;
        
        private XmlStorageProfile[] diskListField;

        public ZenvoNor.Model.MachineProfile ConvertToModel()
        {
            ZenvoNor.Model.MachineProfile profile = new ZenvoNor.Model.MachineProfile();
            // Systemの変換
            if (this.System != null)
            {
                profile.ComputerSystemProfile = this.System.ConvertToModel();
            }
            // CpuProfileの変換
            if (this.Cpu != null)
            {
                profile.CpuProfile = this.Cpu.ConvertToModel();
            }
            // MemoryProfileの変換
            if (this.Memory != null)
            {
                profile.MemoryProfile = this.Memory.ConvertToModel();
            }
            // NetworkProfile
            if (this.NicList != null)
            {
                this.NicList
                    .Select(n => n.ConvertToModel())
                    .OrderBy(n => int.Parse(n.Address))
                    .ToList()
                    .ForEach(profile.NetworkProfiles.Add);
            }
            // DiskProfile
            if (this.DiskList != null)
            {
                this.DiskList
                    .Select(s => s.ConvertToModel())
                    .ToList()
                    .ForEach(profile.StorageProfiles.Add);
                UpdateSystemOrExtended(profile);
            }
            return profile;
        }

        private void UpdateSystemOrExtended(MachineProfile profile)
        {
            if (profile.StorageProfiles.Count == 0)
            {
                return;
            }
            else if (profile.StorageProfiles.Count == 1)
            {
                MarkSystemDisk(profile.StorageProfiles[0]);
                return;
            }

            var candidates = profile.StorageProfiles
                .Where(s => IsSystemDisk(s))
                .OrderBy(s => s.ControllerType);

            if (candidates.Count() > 0)
            {
                MarkSystemDisk(candidates.FirstOrDefault());
                MarkExtendedDisk(profile);
                return;
            }

            // 候補がなければ先頭のディスクをシステムディスクにする
            MarkSystemDisk(profile.StorageProfiles[0]);
            MarkExtendedDisk(profile);
        }

        private bool IsSystemDisk(StorageProfile profile)
        {
            // コントローラー不明なら対象外
            if (ControllerType.Unknown.Equals(profile.ControllerType))
            {
                return false;
            }
            // Bus:0, Pos:0のディスクをシステムディスクの候補とする
            if (profile.BusNumber == 0)
            {
                if (profile.Position == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// システムディスクにマーキングします。
        /// </summary>
        private void MarkSystemDisk(StorageProfile profile)
        {
            if (profile == null)
            {
                return;
            }

            if (StorageType.None.Equals(profile.Type))
            {
                profile.Type = StorageType.System;
                // ディスクタイプにシステムディスクを追加する
                profile.DiskType = DiskType.SystemDisk | profile.DiskType; 
            }
        }

        /// <summary>
        /// 拡張ディスクにマーキングします。
        /// </summary>
        private void MarkExtendedDisk(MachineProfile profile)
        {
            foreach (StorageProfile disk in profile.StorageProfiles)
            {
                if (StorageType.None.Equals(disk.Type))
                {
                    disk.Type = StorageType.Expanded;
                    // ディスクタイプに拡張ディスクを追加する
                    disk.DiskType = DiskType.ExpandedDisk | disk.DiskType; 
                }
            }
        }

        public XmlSystemProfle System {
            get {
                return this.systemField;
            }
            set {
                this.systemField = value;
            }
        }
        
        public XmlCpuProfile Cpu {
            get {
                return this.cpuField;
            }
            set {
                this.cpuField = value;
            }
        }
        
        public XmlMemoryProfile Memory {
            get {
                return this.memoryField;
            }
            set {
                this.memoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Nic", IsNullable=false)]
        public XmlNetworkProfile[] NicList {
            get {
                return this.nicListField;
            }
            set {
                this.nicListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Disk", IsNullable=false)]
        public XmlStorageProfile[] DiskList {
            get {
                return this.diskListField;
            }
            set {
                this.diskListField = value;
            }
        }
    }

}
