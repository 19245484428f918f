/*
 * Reduces a machine type to one virtualization platform flag and builds the display name of a
 * machine type.
 */
using System;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    /// <summary>
    /// Web 窓口サービス向けに定義する仮想マネージャの種別を操作する拡張メソッドを定義します。
    /// </summary>
    public static partial class ModelExtensions
    {
        /// <summary>
        /// 仮想化基盤の種別に変換します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けに定義された仮想マネージャの種別。</param>
        /// <returns>該当する仮想化基盤の種別。該当しない場合は <see cref="MachineType.None"/>。</returns>
        internal static MachineType ToVirtualManagerType(this MachineType type)
        {
            // The check order decides ties: a value carrying both Kvm and Xen returns Kvm, and a
            // value with none of the four returns None.
            foreach (var t in new[] { MachineType.VMware, MachineType.HyperV, MachineType.Kvm, MachineType.Xen })
            {
                if (type.IsSet(t)) { return t; }
            }
            return MachineType.None;
        }

        /// <summary>
        /// 定義された表示名を返します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けに定義された仮想マネージャの種別。</param>
        /// <returns>定義された仮想マネージャの表示名。</returns>
        internal static String ToName(this MachineType type)
        {
            if (type == MachineType.Unknown) { return "Unknown"; }
            // For combined flag values, ToString lists the names separated by ", "; removing
            // "Unknown, " drops that entry, so "Unknown, VMware" becomes "VMware".
            return type.ToString().Replace("Unknown, ", "");
        }
    }
}
