/*
 * Creates VimApi disk controllers, and finds, orders and matches the existing ones on a VM.
 * CreateNewController(spec) picks a factory from the IDE, SATA and SCSI families, either for the
 * type the spec asks for or by walking the option's recommended and supported types. Each factory
 * calls the generic CreateNewController<T>, which instantiates the type through CreateInstance and
 * gives it a bus number that the VM's controllers of that family do not yet use, within the limits
 * set by the three constants. The other helpers build add specs, test controller types, look
 * controllers up by key or bus number, and build a comparison that sorts controllers by
 * recommendation rank and then by bus number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// コントローラ情報を取り扱う為のオブジェクト
    /// </summary>
    internal partial class VirtualControllerObject
    {
        /// <summary>
        /// 一つのIDEコントローラで持てるBUSの数
        /// </summary>
        internal const int MaxIdeBusNumber = 2;

        /// <summary>
        /// 一つのSCSIコントローラで持てるBUSの数
        /// </summary>
        internal const int MaxScsiBusNumber = 4;

        /// <summary>
        /// 一つのSATAコントローラで持てるBUSの数
        /// </summary>
        internal const int MaxSataBusNumber = 4;

        /// <summary>
        /// Device構造体を追加する場合の、仮想デバイス構造体を作る
        /// ClientAccess
        /// </summary>
        /// <param name="ctrl">[in]デバイスの情報</param>
        /// <returns>仮想デバイス構造体</returns>
        internal static VirtualDeviceConfigSpec CreateAddConfigSpec(VimApi.VirtualController ctrl)
        {
            // operationSpecified is set so the add operation is serialized; no file operation is
            // requested.
            return new VirtualDeviceConfigSpec
            {
                fileOperationSpecified = false,
                operation = VirtualDeviceConfigSpecOperation.add,
                operationSpecified = true,
                device = ctrl
            };
        }

        /// <summary>
        /// Controller を新規作成する
        /// </summary>
        /// <param name="spec">作成するController 情報</param>
        /// <returns>
        /// Controllerパラメータ。生成できなかった場合は null。
        /// </returns>
        internal static VimApi.VirtualController CreateNewController( CreateVirtualControllerSpec spec )
        {
            // The keys are the family base types, and a requested subtype is matched to its family
            // with EqualsOrIsSubclassOf.
            Dictionary<Type, Func<CreateVirtualControllerSpec, VimApi.VirtualController>> func = new Dictionary<Type, Func<CreateVirtualControllerSpec, VirtualController>>()
            {
                { typeof(VimApi.VirtualIDEController), VirtualControllerObject.CreateNewIdeController },
                { typeof(VimApi.VirtualSATAController), VirtualControllerObject.CreateNewSataController },
                { typeof(VimApi.VirtualSCSIController), VirtualControllerObject.CreateNewScsiController }
            };

            // A family whose factory has already returned null is added here, so later types of
            // the same family are not retried in the fallback walk.
            List<Type> excludeTypeList = new List<Type>();

            if (spec.RequestType.IsNotNull())
            {
                // When no family matches, FirstOrDefault yields the default pair, whose Key is
                // null, and the next check catches that.
                var kvp = func.FirstOrDefault(f => spec.RequestType.EqualsOrIsSubclassOf(f.Key));
                if (kvp.IsNull() || kvp.Key.IsNull())
                {
                    return null;
                }

                // An explicit request never falls back to other types; if the factory returns
                // null, for example because no bus is free, that null goes straight to the caller.
                return kvp.Value(spec);
            }

            // 未指定：推奨、サポートの順に生成を試みる
            Type[] types = new Type[] { spec.Option.RecommendedDiskController }.Concat(spec.Option.SupportedDiskControllers).ToArray();
            // The recommended type is tried first, then the supported types in their listed order.
            foreach (Type type in types)
            {
                // This overwrites RequestType on the caller's spec, so the generic factory treats
                // this type as the requested one, and after the call the spec holds the last type
                // tried.
                spec.RequestType = type;

                var candidate = func
                    .Where(f => excludeTypeList.Contains(f.Key).Not())
                    .FirstOrDefault(f => spec.RequestType.EqualsOrIsSubclassOf(f.Key));
                if (candidate.IsNotNull() && candidate.Key.IsNotNull())
                {
                    VimApi.VirtualController ctrl = candidate.Value(spec);
                    if (ctrl.IsNotNull())
                    {
                        return ctrl;
                    }

                    // Example: the recommended type is a SCSI subtype and all four SCSI buses are
                    // used. The SCSI factory returns null and SCSI is excluded, so the next
                    // supported IDE type is tried and any further SCSI subtype is skipped.
                    excludeTypeList.Add(candidate.Key);
                }
            }

            // Null when every listed type is outside the three families or every factory that was
            // tried returned null.
            return null;
        }

        /// <summary>
        /// A new controller of the family T: the requested type when it is one of the family, else
        /// the type the default gives; on the bus number asked for when that one is free, else on
        /// the lowest bus below maxBusNumber that the VM's controllers of the family leave free.
        /// Null when the type cannot be made or no bus is free.
        /// </summary>
        private static T CreateNewController<T>(CreateVirtualControllerSpec spec, Func<Type> defaultType, int maxBusNumber)
            where T : VimApi.VirtualController
        {
            // defaultType is invoked only when there is no request or the request belongs to
            // another family; only then does a null recommended SATA or SCSI type matter.
            Type type = (spec.RequestType != null && spec.RequestType.EqualsOrIsSubclassOf(typeof(T))) ? spec.RequestType : defaultType();
            // The as-cast also yields null when the created instance is not a T.
            T ctrl = CreateInstance(type) as T;
            if (ctrl == null)
            {
                return null;
            }
            // A null Ctrls counts as no controllers. Only controllers of this family are compared,
            // so an IDE controller on bus 0 does not block SCSI bus 0.
            VimApi.VirtualController[] family = (spec.Ctrls ?? new VimApi.VirtualController[0]).Where(c => c is T).ToArray();
            int bus = -1;
            if (spec.BusNumberSpecified)
            {
                // A requested bus that is negative, at or above maxBusNumber, or already taken
                // leaves bus at -1; no other bus is tried in that case.
                if (spec.BusNumber >= 0 && spec.BusNumber < maxBusNumber && !IsBusNumberUsed(family, spec.BusNumber))
                {
                    bus = spec.BusNumber;
                }
            }
            else
            {
                // The loop stops at the first free bus; for example, SCSI controllers on buses 0
                // and 2 with maxBusNumber 4 give bus 1.
                for (int i = 0; i < maxBusNumber && bus < 0; i++)
                {
                    if (!IsBusNumberUsed(family, i))
                    {
                        bus = i;
                    }
                }
            }
            if (bus < 0)
            {
                return null;
            }
            ctrl.busNumber = bus;
            // Without KeySpecified, the key keeps whatever value the new instance holds.
            if (spec.KeySpecified)
            {
                ctrl.key = spec.Key;
            }
            return ctrl;
        }

        /// <summary>
        /// IDE コントローラを新規作成する
        /// </summary>
        /// <param name="spec">作成する Controller 情報</param>
        /// <returns>
        /// IDE Controllerパラメータ
        /// </returns>
        internal static VirtualIDEController CreateNewIdeController( CreateVirtualControllerSpec spec )
        {
            // IDE always defaults to the base IDE type and allows at most two buses.
            return CreateNewController<VirtualIDEController>(spec, () => typeof(VimApi.VirtualIDEController), VirtualControllerObject.MaxIdeBusNumber);
        }

        /// <summary>
        /// SATA コントローラを新規作成する
        /// </summary>
        /// <param name="spec">作成する Controller 情報</param>
        /// <returns>
        /// SATA Controllerパラメータ
        /// </returns>
        internal static VirtualSATAController CreateNewSataController( CreateVirtualControllerSpec spec )
        {
            // The default type comes from the option; if that is null, CreateInstance returns null
            // and so does this method.
            return CreateNewController<VirtualSATAController>(spec, () => spec.Option.RecommendedSATAController, VirtualControllerObject.MaxSataBusNumber);
        }

        /// <summary>
        /// SCSI コントローラを新規作成する
        /// </summary>
        /// <param name="spec">作成する Controller 情報</param>
        /// <returns>
        /// SCSI Controllerパラメータ
        /// </returns>
        internal static VirtualSCSIController CreateNewScsiController( CreateVirtualControllerSpec spec )
        {
            VimApi.VirtualSCSIController ctrl = CreateNewController<VirtualSCSIController>(spec, () => spec.Option.RecommendedSCSIController, VirtualControllerObject.MaxScsiBusNumber);
            // sharedBus is set only when a controller was actually created.
            if (ctrl.IsNotNull())
            {
                // 指定なし
                ctrl.sharedBus = VimApi.VirtualSCSISharing.noSharing;
            }

            return ctrl;
        }
        
        /// <summary>
        /// 指定したBUSが使われているかを調べる
        /// DB_Access BB_SystemProvisioningProvider
        /// </summary>
        /// <param name="ctrls">[in]コントローラ</param>
        /// <param name="busNumber">[in]数値2</param>
        /// <returns>true 使われている  false 使われていない</returns>
        internal static bool IsBusNumberUsed(VimApi.VirtualController[] ctrls, int busNumber)
        {
            // Array.Exists throws ArgumentNullException on a null array, so ctrls must not be
            // null; the match is on bus number alone, whatever the controller type.
            if (Array.Exists(ctrls, target => busNumber == target.busNumber))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 空いているBUS Numberを返却する
        /// 例）IDEコントローラがBUS0,1を利用していると-1を返す。
        /// </summary>
        /// <param name="ctrls">検索対象のコントローラ</param>
        /// <returns>-1 : 空きなし, 0以上：空BUS Number</returns>
        internal static int GetEmptyBusNumber(VimApi.VirtualController[] ctrls)
        {
            // With no controllers, bus 0 is returned without consulting any limit.
            if (ctrls == null ||
                ctrls.Length == 0)
            {
                // バス番号は０
                return 0;
            }

            Dictionary<int, VirtualController> dicBusNumberAndController = new Dictionary<int, VirtualController>();
            foreach (VirtualController ctrl in ctrls)
            {
                // Dictionary.Add throws on a repeated bus number, so the array must hold
                // controllers with distinct bus numbers, such as controllers of a single family.
                dicBusNumberAndController.Add(ctrl.busNumber, ctrl);
            }

            // 決められたBUSの最大値を算出する
            int maxBusNumber = ctrls[0].GetMaxBusNumber();

            // The limit comes from the first controller only; if it is 4 and buses 0, 1 and 3 are
            // used, the scan returns 2.
            for (int i = 0; i < maxBusNumber; i++)
            {
                if (dicBusNumberAndController.ContainsKey(i) == false)
                {
                    return (i);
                }
            }

            // 空き無しの場合
            return (-1);
        }

        /// <summary>
        /// ISupportedType により、コントローラのタイプ情報からインスタンスを生成する
        /// </summary>
        /// <param name="type">オブジェクトを生成したいクラス種類</param>
        /// <returns>オブジェクト</returns>
        internal static VimApi.VirtualController CreateInstance(Type type)
        {
            if (type == null)
            {
                return null;
            }

            // SdkUtils.GetObject is asked for a VirtualController of the given type; a null result
            // is logged with the type name and returned as null.
            VimApi.VirtualController target = SdkUtils.GetObject<VimApi.VirtualController>(type);
            if (target != null)
            {
                return target;
            }

            VMwareLogger.Trace1.Log("Not Supported Type : " + type.Name);
            return null;
        }

        /// <summary>
        /// RecommendedDiskControllerの順番でマップを作成していく
        /// RecommendedDiskController > RecommendedSCSIController > IDEController
        /// </summary>
        /// <param name="option">オプション情報</param>
        /// <returns>SortAction</returns>
        internal static Comparison<VimApi.VirtualController> SortRecommendedDiskController(RecommendedReconfigOption option)
        {
            Dictionary<Type, int> Rank = new Dictionary<Type, int>();
            // Every IDE, SCSI or SATA controller type, subclasses included, starts at rank 3, and
            // lower ranks sort first.
            foreach (Type type in SdkUtils.GetTypes<VimApi.VirtualController>())
            {
                if (type.EqualsOrIsSubclassOf<VimApi.VirtualIDEController>() || type.EqualsOrIsSubclassOf<VimApi.VirtualSCSIController>() || type.EqualsOrIsSubclassOf<VimApi.VirtualSATAController>())
                {
                    Rank.Add(type, 3);
                }
            }

            Type recommendedType = option.RecommendedDiskController;
            if (recommendedType != null)
            {
                // The recommended disk controller type drops to 1; the indexer throws
                // KeyNotFoundException if that type was not ranked above.
                Rank[recommendedType] = Rank[recommendedType] - 2;
            }

            Type recommendedSCSIType = option.RecommendedSCSIController;
            if (recommendedSCSIType != null)
            {
                // The recommended SCSI type drops by one more. If it differs from the disk
                // recommendation it ends at 2, between that type at 1 and the rest at 3; if it is
                // the same type, that type ends at 0.
                Rank[recommendedSCSIType] = Rank[recommendedSCSIType] - 1;
            }

            return VirtualControllerObject.SortRecommendedDiskController(Rank);
        }

        private static bool IsControllerOfType<T>(VirtualController c) where T : VimApi.VirtualController
        {
            // True for T and for its subclasses, since the test uses is.
            return c is T;
        }

        /// <summary>
        /// Key情報を見て比較する
        /// TypeをRankとして扱い、Rankのみを見て判定する方法ではなく
        /// Key の値を使用して判定する
        /// </summary>
        /// <returns>-1 : x < y、 0 : x == y、 1 : x > y</returns>
        internal static Comparison<VimApi.VirtualController> SortRecommendedDiskController(Dictionary<Type, int> Rank)
        {
            return (x, y) =>
            {
                Type xType = x.GetType();
                Type yType = y.GetType();

                // Only the exact runtime type counts here; a subclass and its base are compared by
                // rank, not by bus.
                if (xType == yType)
                {
                    // For the same type, the lower bus number comes first; bus 0 against bus 2
                    // gives -2.
                    return x.busNumber - y.busNumber;
                }

                // Rankが設定されていないタイプは評価外
                if (Rank.ContainsKey(xType) == false)
                {
                    // A type missing from Rank sorts after the other controller.
                    return (1);
                }

                if (Rank.ContainsKey(yType) == false)
                {
                    return (-1);
                }

                // The lower rank comes first; rank 1 against rank 3 gives -2.
                return Rank[xType] - Rank[yType];
            };
        }
        /// <summary>
        /// This test and the two below are true for the named type and for its subclasses.
        /// </summary>
        internal static bool IsVirtualIDEController(VimApi.VirtualController ctrl)
        {
            return ctrl is VirtualIDEController;
        }

        internal static bool IsVirtualSCSIController(VimApi.VirtualController ctrl)
        {
            return ctrl is VirtualSCSIController;
        }

        internal static bool IsVirtualSATAController(VimApi.VirtualController ctrl)
        {
            return ctrl is VirtualSATAController;
        }

        internal static VimApi.VirtualController GetControllerByDevice(VimApi.VirtualDevice device, VimApi.VirtualController[] ctrls)
        {
            // Returns the first controller whose key equals the device's controllerKey, or null
            // when none matches.
            return Array.Find(ctrls, target => target.key == device.controllerKey);
        }

        internal static VimApi.VirtualController FindVirtualControllerByBusNumber(VimApi.VirtualController[] ctrls, ControllerType type, int busNumber)
        {
            if (ctrls == null)
            {
                return null;
            }

            if (type == ControllerType.none)
            {
                return null;
            }
            else if (type == ControllerType.ide)
            {
                // The controller array is accepted where VirtualDevice[] is expected because
                // arrays are covariant.
                return FindVirtualControllerByBusNumber<VirtualIDEController>(ctrls, busNumber);
            }
            else if (type == ControllerType.scsi)
            {
                return FindVirtualControllerByBusNumber<VirtualSCSIController>(ctrls, busNumber);
            }
            else if (type == ControllerType.pci)
            {
                return FindVirtualControllerByBusNumber<VirtualPCIController>(ctrls, busNumber);
            }
            else if (type == ControllerType.sata)
            {
                return FindVirtualControllerByBusNumber<VirtualSATAController>(ctrls, busNumber);
            }

            // Any ControllerType value not handled above yields null, just as none does.
            return null;
        }

        internal static T FindVirtualControllerByBusNumber<T>(VimApi.VirtualDevice[] vdevices, int busNumber) where T : VimApi.VirtualController
        {
            // Finds the first device in array order that is a T, subclasses included, and sits on
            // the given bus; null when none does.
            VimApi.VirtualDevice device = Array.Find(vdevices, target =>
            {
                T controller = target as T;
                if (controller == null)
                {
                    return false;
                }

                return controller.busNumber == busNumber;
            });

            // The cast only restores the type of the match found above; null stays null.
            return device as T;
        }
    }
}
