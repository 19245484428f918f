/*
 * Provides a fixed table of disk controller slots for each machine type, with the device numbers
 * that are free on each. The static constructor builds the table once. The EnumDeviceSlots
 * overloads map a ManagerType to a MachineType, mask it down to the supported types, and return
 * that type's entries or the None fallback. They can also filter by a controller name such as
 * Scsi0. Each DeviceSlotInformation derives its name and free numbers from its controller type,
 * bus number, highest device number and the numbers reserved on that bus.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// All members are static and share one table, built before the class is first used.
    /// </summary>
    [DataContract]
    public class DeviceSlots
    {
        //アプリケーションのデフォルト値を設定します
        private static Dictionary<MachineType, List<DeviceSlotInformation>> deviceSlotDict;

        // 現在サポートしているマシンタイプを指定します
        private const MachineType SupportedMachineType =
            MachineType.VMware | MachineType.Xen | MachineType.HyperV | MachineType.Kvm;

        /// <summary>
        /// Runs once before the class is first used, so every EnumDeviceSlots call sees the
        /// complete table. The dictionary must exist before initilize adds to it.
        /// </summary>
        static DeviceSlots()
        {
            deviceSlotDict = new Dictionary<MachineType, List<DeviceSlotInformation>>();
            initilize();
        }

        /// <summary>
        /// Adds one list per machine type, including MachineType.None as the fallback. Each entry
        /// gives the controller type, bus, highest device number and reserved numbers. For VMware
        /// Scsi bus 0, with highest 15 and reserved 0 and 7, the numbers 1-6 and 8-15 are free.
        /// Dictionary.Add rejects duplicate keys, so adding a machine type twice would throw.
        /// </summary>
        private static void initilize()
        {
            deviceSlotDict.Add(MachineType.VMware, new List<DeviceSlotInformation>());
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Ide, 0, 1, new int[] { 0 }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Ide, 1, 1, new int[] { }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Scsi, 0, 15, new int[] { 0, 7 }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Scsi, 1, 15, new int[] { 7 }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Scsi, 2, 15, new int[] { 7 }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Scsi, 3, 15, new int[] { 7 }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Sata, 0, 29, new int[] { 0 }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Sata, 1, 29, new int[] { }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Sata, 2, 29, new int[] { }));
            deviceSlotDict[MachineType.VMware].Add(new DeviceSlotInformation(ControllerType.Sata, 3, 29, new int[] { }));


            deviceSlotDict.Add(MachineType.Xen, new List<DeviceSlotInformation>());
            deviceSlotDict[MachineType.Xen].Add(new DeviceSlotInformation(ControllerType.Scsi, 0, 7, new int[] { 0 }));

            deviceSlotDict.Add(MachineType.HyperV, new List<DeviceSlotInformation>());
            deviceSlotDict[MachineType.HyperV].Add(new DeviceSlotInformation(ControllerType.Ide, 0, 1, new int[] { 0 }));
            deviceSlotDict[MachineType.HyperV].Add(new DeviceSlotInformation(ControllerType.Ide, 1, 1, new int[] { }));
            deviceSlotDict[MachineType.HyperV].Add(new DeviceSlotInformation(ControllerType.Scsi, 0, 63, new int[] { }));
            deviceSlotDict[MachineType.HyperV].Add(new DeviceSlotInformation(ControllerType.Scsi, 1, 63, new int[] { }));
            deviceSlotDict[MachineType.HyperV].Add(new DeviceSlotInformation(ControllerType.Scsi, 2, 63, new int[] { }));
            deviceSlotDict[MachineType.HyperV].Add(new DeviceSlotInformation(ControllerType.Scsi, 3, 63, new int[] { }));

            deviceSlotDict.Add(MachineType.Kvm, new List<DeviceSlotInformation>());
            deviceSlotDict[MachineType.Kvm].Add(new DeviceSlotInformation(ControllerType.Pci, 0, 31, new int[] { }));
            deviceSlotDict[MachineType.Kvm].Add(new DeviceSlotInformation(ControllerType.Ide, 0, 1, new int[] { }));
            deviceSlotDict[MachineType.Kvm].Add(new DeviceSlotInformation(ControllerType.Ide, 1, 1, new int[] { }));
            deviceSlotDict[MachineType.Kvm].Add(new DeviceSlotInformation(ControllerType.Scsi, 0, 6, new int[] { }));
            deviceSlotDict[MachineType.Kvm].Add(new DeviceSlotInformation(ControllerType.Scsi, 1, 6, new int[] { }));
            deviceSlotDict[MachineType.Kvm].Add(new DeviceSlotInformation(ControllerType.Scsi, 2, 6, new int[] { }));
            deviceSlotDict[MachineType.Kvm].Add(new DeviceSlotInformation(ControllerType.Scsi, 3, 6, new int[] { }));

            // Unsupported or unmatched types get this list: every controller kind in the table,
            // each with that kind's widest range and no reserved numbers.
            deviceSlotDict.Add(MachineType.None, new List<DeviceSlotInformation>());
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Pci, 0, 31, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Ide, 0, 1, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Ide, 1, 1, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Scsi, 0, 63, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Scsi, 1, 63, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Scsi, 2, 63, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Scsi, 3, 63, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Sata, 0, 29, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Sata, 1, 29, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Sata, 2, 29, new int[] { }));
            deviceSlotDict[MachineType.None].Add(new DeviceSlotInformation(ControllerType.Sata, 3, 29, new int[] { }));
        }

        /// <summary>
        /// <paramref name="type"/> をマシンタイプに変換します。
        /// </summary>
        private static MachineType Convert(ManagerType type)
        {
            // Maps the VMware, Xen, HyperV and Kvm manager and host kinds to their machine type.
            // Any other ManagerType gives MachineType.None, which selects the fallback list.
            if (type == ManagerType.VirtualCenter ||
                type == ManagerType.StandaloneEsxManager ||
                type == ManagerType.Esx)
            {
                return MachineType.VMware;
            }
            else if (type == ManagerType.XenManager ||
                     type == ManagerType.XenHost)
            {
                return MachineType.Xen;
            }
            else if (type == ManagerType.HyperVCluster ||
                     type == ManagerType.HyperVManager ||
                     type == ManagerType.HyperVHost)
            {
                return MachineType.HyperV;
            }
            else if (type == ManagerType.KvmManager ||
                     type == ManagerType.KvmHost)
            {
                return MachineType.Kvm;
            }

            return MachineType.None;
        }

        /// <summary>
        /// <paramref name="type"/> に対応するデバイスの使用状況を格納した配列を取得します。
        /// </summary>
        public static DeviceSlotInformation[] EnumDeviceSlots(ManagerType type)
        {
            MachineType mtype = Convert(type);
            return EnumDeviceSlots(mtype);
        }

        /// <summary>
        /// <paramref name="type"/> に対応するデバイスの使用状況を格納した配列を取得します。
        /// </summary>
        public static DeviceSlotInformation[] EnumDeviceSlots(MachineType type)
        {
            // サポートしているマシンタイプ以外は None に変換して返す
            MachineType supportedType = type & SupportedMachineType;

            // Masking with the supported set drops any flags outside the four supported types. If
            // the result is not a key, for example VMware and Xen combined, the None list is
            // returned. ToArray gives a new array on each call, but its elements are the shared
            // table objects, so changing their properties changes later results.
            if (deviceSlotDict.ContainsKey(supportedType))
            {
                return deviceSlotDict[supportedType].ToArray();
            }

            return deviceSlotDict[MachineType.None].ToArray();
        }

        /// <summary>
        /// <paramref name="type"/> に対応するデバイスコントローラ <paramref name="controllerName"/> の使用状況を格納した配列を取得する。
        /// </summary>
        public static DeviceSlotInformation[] EnumDeviceSlots(ManagerType type, string controllerName)
        {
            MachineType mtype = Convert(type);
            return EnumDeviceSlots(mtype, controllerName);
        }

        /// <summary>
        /// <paramref name="type"/> に対応するデバイスコントローラ <paramref name="controllerName"/> の使用状況を格納した配列を取得する。
        /// </summary>
        public static DeviceSlotInformation[] EnumDeviceSlots(MachineType type, string controllerName)
        {
            // サポートしているマシンタイプ以外は None に変換して返す
            MachineType supportedType = type & SupportedMachineType;

            // Filters the same list by ControllerName, ignoring case, so scsi0 matches Scsi0. An
            // unknown name gives an empty array. Masking again inside the called overload has no
            // further effect.
            return Array.FindAll(EnumDeviceSlots(supportedType), target => { return (String.Compare(target.ControllerName, controllerName, true) == 0); });
        }
    }

    /// <summary>
    /// Describes one controller bus, with its properties serialized as data members.
    /// </summary>
    [DataContract]
    public class DeviceSlotInformation
    {
        /// <summary>
        /// <paramref name="type"/> のバス <paramref name="busNumber"/> について、0 から <paramref name="maxNumber"/>
        /// までのデバイス番号のうち <paramref name="reservedNumbers"/> を除いたものを利用可能とする。
        /// コントローラ名は種別とバス番号をつないだもの (例: Scsi0) とする。
        /// </summary>
        public DeviceSlotInformation(ControllerType type, int busNumber, int maxNumber, int[] reservedNumbers)
        {
            Type = type;
            BusNumber = busNumber;
            // The enum text plus the bus number; for example, Ide and 1 give Ide1, the name
            // EnumDeviceSlots filters on.
            ControllerName = type.ToString() + busNumber;
            List<int> numbers = new List<int>();
            // Keeps each number from 0 to maxNumber that is not reserved, in ascending order. For
            // Ide bus 0, with highest 1 and reserved 0, this leaves {1}. A negative maxNumber
            // gives an empty array, and a null reservedNumbers makes Array.IndexOf throw.
            for (int number = 0; number <= maxNumber; number++)
            {
                if (Array.IndexOf(reservedNumbers, number) < 0)
                {
                    numbers.Add(number);
                }
            }
            SupportedNumbers = numbers.ToArray();
        }

        /// <summary>
        /// コントローラ種別を取得または設定する。
        /// </summary>
        [DataMember]
        public ControllerType Type { get; set; }

        /// <summary>
        /// バス番号を取得または設定する。
        /// </summary>
        [DataMember]
        public int BusNumber { get; set; }

        /// <summary>
        /// コントローラ名を取得または設定する。
        /// </summary>
        [DataMember]
        public string ControllerName { get; set; }

        /// <summary>
        /// 利用可能なデバイス番号リストを取得または設定する。
        /// </summary>
        [DataMember]
        public int[] SupportedNumbers { get; set; }
    }
}
