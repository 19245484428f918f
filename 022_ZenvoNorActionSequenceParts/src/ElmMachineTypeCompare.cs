/*
 * Orders allocation results by the machine type of their physical server. Servers with neither
 * flag come first, then blade servers, then rackmount servers, and ties are broken by server name.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 台数割り当て結果情報クラスを比較を行うクラス
    /// </summary>
    class ElmMachineTypeCompare : IComparer<GetTargetGroupAndServerListElm>
    {
        #region IComparer<GetTargetGroupAndServerListElm> メンバ

        /// <summary>
        /// 台数割り当て結果情報クラスを比較
        /// </summary>
        /// <param name="x">GetTargetGroupAndServerListElmオブジェクト</param>
        /// <param name="y">GetTargetGroupAndServerListElmオブジェクト</param>
        /// <returns>比較結果</returns>
        public int Compare(GetTargetGroupAndServerListElm x, GetTargetGroupAndServerListElm y)
        {
            // Rank 0 stays for a server with neither the Blade nor the Rackmount flag, so such
            // servers sort first.
            int XMachineType = 0;
            int YMachineType = 0;
            int resultOfCompare = 0;

            // マシン種別よりブレイドサーバとラックサーバの判定を行う
            if ((x.PhysicalServer.Type & MachineType.Blade) == MachineType.Blade)
            {
                // ブレイドサーバ
                XMachineType = 1;
            }
            // This check runs after the Blade check, so a type carrying both flags ends at rank 2
            // and sorts as rackmount.
            if ((x.PhysicalServer.Type & MachineType.Rackmount) == MachineType.Rackmount)
            {
                // ラックサーバ
                XMachineType = 2;
            }

            // マシン種別よりブレイドサーバとラックサーバの判定を行う
            if ((y.PhysicalServer.Type & MachineType.Blade) == MachineType.Blade)
            {
                // ブレイドサーバ
                YMachineType = 1;
            }
            if ((y.PhysicalServer.Type & MachineType.Rackmount) == MachineType.Rackmount)
            {
                // ラックサーバ
                YMachineType = 2;
            }

            // Ranks lie in 0 to 2, so the difference cannot overflow. For example, blade x (1)
            // against rackmount y (2) gives -1, and x comes first.
            resultOfCompare = XMachineType - YMachineType;
            if (resultOfCompare == 0)
            {
                // Equal ranks fall back to the string comparison of the physical server names.
                return x.PhysicalServer.Name.CompareTo(y.PhysicalServer.Name);
            }

            return resultOfCompare;
        }

        #endregion
    }
}
