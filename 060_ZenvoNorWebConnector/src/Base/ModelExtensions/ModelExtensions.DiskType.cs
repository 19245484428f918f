using System;
using ZenvoNor.WebConnector.Base.Extensions;
using Model = ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    /// <summary>
    /// Web 窓口サービスで定義するディスク種別を制御する拡張メソッドを定義します。
    /// </summary>
	public static partial class ModelExtensions
	{
        /// <summary>
        /// RDM ディスク特性を有しているか検査します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けの仮想ディスク。</param>
        /// <returns>有している場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        internal static Boolean IsRdm(this DiskType type)
        {
            // A flag test, so a disk carrying other flags as well as Rdm still returns true.
            return type.IsSet(DiskType.Rdm);
        }

        /// <summary>
        /// Raw ディスク特性を有しているか検査します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けの仮想ディスク。</param>
        /// <returns>有している場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        internal static Boolean IsRaw(this DiskType type)
        {
            return type.IsSet(DiskType.Raw);
        }

        /// <summary>
        /// 定義された名前に従ってハイフン区切りの文字列に変換します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けの仮想ディスク。</param>
        /// <returns>ハイフン区切りの文字列。</returns>
        internal static String ToJsonString(this DiskType type)
        {
            // Returns the first WebDiskType flag set, in enum declaration order, so reordering
            // that enum changes the output for disks carrying several flags.
            foreach (WebDiskType webType in Enum.GetValues(typeof(WebDiskType)))
            {
                if (type.IsSet((DiskType)webType))
                {
                    return webType.ToLowerString();
                }
            }

            // Reached when no WebDiskType flag is set in the value.
            return "unknown";
        }

        /// <summary>
        /// 定義されたディスク種別の表示名を返します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けの仮想ディスク。</param>
        /// <returns>定義されたディスク種別の表示名。</returns>
        internal static String ToName(this DiskType type)
        {
            // The flags ToString of a value combining Unknown with others reads "Unknown, X";
            // stripping that prefix yields "X", while plain Unknown is handled first so it is not
            // emptied.
            if (type == DiskType.Unknown) { return "Unknown"; }
            return type.ToString().Replace("Unknown, ", "");
        }

        /// <summary>
        /// Raw ディスク特性を有しているか検査します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けの仮想ディスク。</param>
        /// <returns>有している場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        internal static bool IsRaw(this WebDiskType type)
        {
            // Casts across enums, so this relies on WebDiskType values matching DiskType bit
            // values.
            return ((DiskType)type).IsRaw();
        }
	}
}
