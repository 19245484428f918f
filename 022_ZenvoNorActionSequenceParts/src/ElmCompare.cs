/*
 * Three comparers sort GetTargetGroupAndServerListElm entries, each by one integer priority and
 * then by a name. ElmServerCompare uses the server priority and physical server name,
 * ElmWorkGrpCompare uses the work group priority and name, and ElmModelGrpCompare uses the model
 * group priority and name. The smaller priority value sorts first. The name comparison only runs
 * when the priorities are equal, so the matching Name must be non-null in that case.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 管理対象情報をサーバ優先順位でソートするためのクラスです
    /// </summary>
    internal class ElmServerCompare : IComparer<GetTargetGroupAndServerListElm>
    {
        /// <summary>
        /// 優先順位で比較し、等しい場合はサーバ名で比較します
        /// </summary>
        /// <param name="x">比較する1番目の対象</param>
        /// <param name="y">比較する2番目の対象</param>
        /// <returns>正:xの方が大きい 0:x、yが等しい 負:yの方が大きい</returns>
        public int Compare(GetTargetGroupAndServerListElm x, GetTargetGroupAndServerListElm y)
        {
            int xpriority = x.iServerPriority;
            int ypriority = y.iServerPriority;

            int result = 0;

            // The difference gives the ordering directly. For example, priorities 1 and 3 give -2,
            // so x sorts before y; priorities 5 and 2 give 3, so y comes first.
            result = xpriority - ypriority;
            if (result == 0)
            {
                // For a tie such as 2 and 2, string.CompareTo decides the order using the current
                // culture, so names "A" and "B" put x first; equal names return 0.
                return x.PhysicalServer.Name.CompareTo(y.PhysicalServer.Name);
            }
            return result;
        }
    }


    /// <summary>
    /// 管理対象情報をワーク優先順位でソートするためのクラスです
    /// </summary>
    internal class ElmWorkGrpCompare : IComparer<GetTargetGroupAndServerListElm>
    {
        /// <summary>
        /// 優先順位で比較し、等しい場合はグループ名で比較します
        /// </summary>
        /// <param name="x">比較する1番目の対象</param>
        /// <param name="y">比較する2番目の対象</param>
        /// <returns>正:xの方が大きい 0:x、yが等しい 負:yの方が大きい</returns>
        public int Compare(GetTargetGroupAndServerListElm x, GetTargetGroupAndServerListElm y)
        {
            int xpriority = x.iWorkGroupPriority;
            int ypriority = y.iWorkGroupPriority;

            int result = 0;

            // Same scheme applied to the work group priority.
            result = xpriority - ypriority;
            if (result == 0)
            {
                // Ties fall back to the work group name, so WorkGroup and its Name must be set.
                return x.WorkGroup.Name.CompareTo(y.WorkGroup.Name);
            }
            return result;
        }
    }


    /// <summary>
    /// 管理対象情報をモデルグループ優先順位でソートするためのクラスです
    /// </summary>
    internal class ElmModelGrpCompare : IComparer<GetTargetGroupAndServerListElm>
    {
        /// <summary>
        /// 優先順位で比較し、等しい場合はモデル名で比較します
        /// </summary>
        /// <param name="x">比較する1番目の対象</param>
        /// <param name="y">比較する2番目の対象</param>
        /// <returns>正:xの方が大きい 0:x、yが等しい 負:yの方が大きい</returns>
        public int Compare(GetTargetGroupAndServerListElm x, GetTargetGroupAndServerListElm y)
        {
            int xpriority = x.iModelGroupPriority;
            int ypriority = y.iModelGroupPriority;

            int result = 0;

            // Same scheme applied to the model group priority.
            result = xpriority - ypriority;
            if (result == 0)
            {
                // Ties fall back to the model group name, so ModelGroup and its Name must be set.
                return x.ModelGroup.Name.CompareTo(y.ModelGroup.Name);
            }
            return result;
        }
    }
}
