/*
 * Builds and edits VimApi CD/DVD drive objects and the device-change specs that carry them, and
 * reads their backing information back out. A new or modified drive gets either the default remote
 * passthrough backing or, when a file name is given, an ISO backing; CreateNewCdrom and
 * ModifyCdrom both choose between the two with the same null-or-empty test. The Create*ConfigSpec
 * helpers wrap a drive for an add, edit or remove request. The getters go through
 * VirtualDeviceObject and return null when the backing is of another kind. The two Validate
 * methods check the VM's power state when a registry switch is on, and throw OperationException to
 * refuse a change.
 */
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// CDドライブ情報を取り扱う為のオブジェクト
    /// </summary>
    internal class VirtualCdromObject
    {
        /// <summary>
        /// 初期状態のイメージを取得する
        /// ClientAccess
        /// </summary>
        /// <returns>
        /// 初期状態のCDドライブの情報
        /// </returns>
        internal static VirtualDeviceBackingInfo DefaultBacking()
        {
            // Used both for a fresh drive and to revert a drive when no ISO file name is supplied.
            return new VimApi.VirtualCdromRemotePassthroughBackingInfo
                {
                    deviceName = string.Empty
                };
        }

        /// <summary>
        /// 指定した情報でISOイメージを指定する
        /// ClientAccess
        /// </summary>
        /// <param name="fileName">[in]ファイルのパス</param>
        /// <returns>
        /// ISOを適用したCDドライブの情報
        /// </returns>
        internal static VirtualDeviceFileBackingInfo IsoBacking( string fileName )
        {
            // The file name is stored unchanged; nothing here checks it for null or format.
            return new VimApi.VirtualCdromIsoBackingInfo
                {
                    fileName = fileName
                };
        }

        /// <summary>
        /// 空のCDドライブのオブジェクトを生成
        /// ClientAccess
        /// </summary>
        /// <returns>CDドライブの情報</returns>
        internal static VirtualCdrom Empty( int key )
        {
            // Only backing and key are set, so the drive has no controller key, unit number or
            // connect info.
            return new VirtualCdrom
            {
                backing = DefaultBacking() ,
                key = key
            };
        }

        /// <summary>
        /// デバイス構造体を追加する場合の、仮想デバイス構造体を作る
        /// </summary>
        /// <param name="cdrom">[in]デバイスの情報</param>
        /// <returns>
        /// 仮想デバイス構造体
        /// </returns>
        internal static VirtualDeviceConfigSpec CreateAddConfigSpec( VimApi.VirtualCdrom cdrom )
        {
            // operationSpecified must be true for the operation to be sent, because in these proxy
            // classes a value-type field is serialized only when its Specified flag is set.
            // fileOperationSpecified false leaves the file operation out, so no backing file is
            // created or destroyed.
            return new VirtualDeviceConfigSpec
                {
                    fileOperationSpecified = false ,
                    operation = VirtualDeviceConfigSpecOperation.add ,
                    operationSpecified = true ,
                    device = cdrom
                };
        }

        /// <summary>
        /// デバイス構造体を修正する場合の、仮想デバイス構造体を作る
        /// </summary>
        /// <param name="cdrom">[in]デバイスの情報</param>
        /// <returns>仮想デバイス構造体</returns>
        internal static VirtualDeviceConfigSpec CreateEditConfigSpec( VimApi.VirtualCdrom cdrom )
        {
            // Same shape as the add spec; only the operation value differs.
            return new VirtualDeviceConfigSpec
                {
                    fileOperationSpecified = false ,
                    operation = VirtualDeviceConfigSpecOperation.edit ,
                    operationSpecified = true ,
                    device = cdrom
                };
        }

        /// <summary>
        /// デバイス構造体を削除する場合の、仮想デバイス構造体を作る
        /// </summary>
        /// <param name="cdrom">[in]デバイスの情報</param>
        /// <returns>
        /// 仮想デバイス構造体
        /// </returns>
        internal static VirtualDeviceConfigSpec CreateRemoveConfigSpec( VimApi.VirtualCdrom cdrom )
        {
            // Same shape as the add and edit specs, with remove as the operation and no file
            // operation requested.
            return new VirtualDeviceConfigSpec
                {
                    fileOperationSpecified = false ,
                    operation = VirtualDeviceConfigSpecOperation.remove ,
                    operationSpecified = true ,
                    device = cdrom
                };
        }

        /// <summary>
        /// CD/DVD デバイスを新規作成する
        /// </summary>
        /// <param name="key">[in]デバイスキー</param>
        /// <param name="slot">[in]スロット情報</param>
        /// <param name="fileName">[in]iso データストアパス</param>
        /// <returns>
        /// CD/DVD デバイス
        /// </returns>
        internal static VimApi.VirtualCdrom CreateNewCdrom( int key , VirtualDeviceSlot slot , string fileName )
        {
            VimApi.VirtualCdrom vCdrom = new VirtualCdrom();

            // CD/DVD ドライブを エミュレートモードで作成

            vCdrom.backing = DefaultBacking();

            // The slot supplies the controller key and unit number, and both Specified flags are
            // set so that these values are sent.
            vCdrom.key = key;
            vCdrom.controllerKey = slot.ControllerKey;
            vCdrom.controllerKeySpecified = true;
            vCdrom.unitNumber = slot.UnitNumber;
            vCdrom.unitNumberSpecified = true;

            // The drive is connected now and at power-on, and the guest may connect or disconnect
            // it.
            vCdrom.connectable = new VimApi.VirtualDeviceConnectInfo();
            vCdrom.connectable.allowGuestControl = true;
            vCdrom.connectable.connected = true;
            vCdrom.connectable.startConnected = true;

            // Null and empty both keep the default backing set above; any other string replaces it
            // with an ISO backing.
            if ( string.IsNullOrEmpty(fileName) == false )
            {
                vCdrom.backing = IsoBacking(fileName);
            }

            return vCdrom;
        }

        /// <summary>
        /// vCdrom情報から デバイス名を取得する
        /// </summary>
        internal static string GetDeviceName(VirtualCdrom cdrom)
        {
            // The as-cast yields null when the backing is not a device backing, and the helper
            // then returns null, which sends control to the remote-device fallback below.
            string deviceName =
                VirtualDeviceObject.GetDeviceName(
                cdrom.backing as VimApi.VirtualDeviceDeviceBackingInfo);

            if (!string.IsNullOrEmpty(deviceName))
            {
                return deviceName;
            }

            // Null when the backing is neither kind, as with the ISO backing that IsoBacking
            // builds as a file backing.
            return VirtualDeviceObject.GetDeviceName(
                cdrom.backing as VimApi.VirtualDeviceRemoteDeviceBackingInfo);
        }

        /// <summary>
        /// vCdrom情報から iso のデータストアパスを取得する
        /// </summary>
        internal static string GetDeviceFileName(VirtualCdrom vCdrom)
        {
            if (vCdrom == null)
            {
                // Null for a null drive; a backing that is not a file backing also gives null
                // through the helper.
                return null;
            }

            return VirtualDeviceObject.GetDeviceFileName(
                vCdrom.backing as VimApi.VirtualDeviceFileBackingInfo);
        }

        /// <summary>
        /// vCdrom情報から データストアを取得する
        /// </summary>
        internal static Datastore GetDatastore(Connection conn, VirtualCdrom vCdrom)
        {
            if (conn == null || vCdrom == null)
            {
                return null;
            }

            // Only file backings carry a datastore reference here, so a device backing, or a file
            // backing without a datastore, yields null instead of a Datastore.
            VimApi.VirtualDeviceFileBackingInfo backing = vCdrom.backing as VimApi.VirtualDeviceFileBackingInfo;
            if (backing == null || backing.datastore == null)
            {
                return null;
            }

            return new Datastore(conn, backing.datastore);
        }

        /// <summary>
        /// 情報指定変更
        /// </summary>
        internal static VimApi.VirtualCdrom ModifyCdrom(VimApi.VirtualCdrom cdrom, string fileName)
        {
            // fileName 指定が無ければ、Defaultへ戻す
            if (string.IsNullOrEmpty(fileName))
            {
                // When reverting to the default backing, the existing connect info is left
                // untouched.
                cdrom.backing = DefaultBacking();
                // The drive passed in is changed in place and is also returned.
                return cdrom;
            }

            // fileName 指定が有れば、取替える
            VimApi.VirtualCdromIsoBackingInfo backing = new VirtualCdromIsoBackingInfo();
            backing.fileName = fileName;

            cdrom.backing = backing;
            if (cdrom.connectable == null)
            {
                // A drive without connect info gets new connect info that allows guest control, so
                // the next step connects it.
                cdrom.connectable = new VimApi.VirtualDeviceConnectInfo();
                cdrom.connectable.allowGuestControl = true;
            }

            // If existing connect info forbids guest control, connected and startConnected keep
            // their earlier values.
            if (cdrom.connectable.allowGuestControl)
            {
                cdrom.connectable.connected = true;
                cdrom.connectable.startConnected = true;
            }

            return cdrom;
        }

        /// <summary>
        /// 検証
        /// </summary>
        internal static void ValidateAddRequest(VirtualMachine vm)
        {
            // 有効のとき
            if (RegistryUtility.TryGetDword("EnableCheckPowerStatus", 1) == 1)
            {
                // 中断中は不可
                if (vm.PowerState == VirtualMachinePowerState.suspended)
                {
                    // Thrown only when TryGetDword returns 1 for EnableCheckPowerStatus and the VM
                    // is suspended; every other power state passes.
                    throw new OperationException(string.Format(Resource.SuspendNotAllowedHddModCdrom, vm.Name));
                }
            }
        }

        /// <summary>
        /// 検証
        /// </summary>
        internal static void ValidateDisconnectAndRemoveReuqest(VirtualCdrom cdrom, VirtualController ctrl, RecommendedReconfigOption option, VirtualMachine vm)
        {
            // 有効のとき
            if (RegistryUtility.TryGetDword("EnableCheckPowerStatus", 1) == 1
                && vm.PowerState != VirtualMachinePowerState.poweredOff)
            {
                // ON、かつ Hot を対象外とする
                if (vm.PowerState == VirtualMachinePowerState.poweredOn
                    && option.SupportedHotRemove<VirtualCdromOption>(ctrl) == false)
                {
                    // Reached when the check is on and the VM is powered on, but the option
                    // reports no CD-ROM hot remove on this controller. A powered-off VM never gets
                    // here, and a powered-on VM whose controller supports hot remove passes.
                    throw new OperationException(string.Format(Resource.PowerOnNotAllowedHddModCdrom, vm.Name));
                }

                // 中断中は不可
                if (vm.PowerState == VirtualMachinePowerState.suspended)
                {
                    // Suspended is refused whether or not hot remove is supported; power states
                    // other than poweredOn, poweredOff and suspended pass.
                    throw new OperationException(string.Format(Resource.SuspendNotAllowedHddModCdrom, vm.Name));
                }
            }
        }
    }
}
