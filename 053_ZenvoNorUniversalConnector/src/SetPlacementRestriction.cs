/*
 * Stores one placement restriction for an operator through the shared RestrictionUtil instance,
 * then writes an event-log entry. The constructor only saves the argument in the parameter list,
 * and all checks take place in InvokeImpl.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 配置制約新規登録API
    /// </summary>
    /// <remarks>
    /// 配置制約情報を新規に登録します。
    /// </remarks>
    internal class SetPlacementRestriction : OperationContract<object>
    {
        /// <summary>
        /// Key under which the constructor stores the restriction, read back in InvokeImpl.
        /// </summary>
        const string restrictionParamKey = "placementrestriction";

        /// <summary>
        /// 認証クラス
        /// </summary>
        protected override UserAccountType Authority {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// イベントログ記録要否フラグ
        /// </summary>
        protected override bool UseEvent {
            get { return true; }
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetPlacementRestriction(PlacementRestriction restriction)
        {
            // Stored as given; a null restriction is reported only when InvokeImpl runs.
            ParameterList[restrictionParamKey] = restriction;
        }


        /// <summary>
        /// API処理
        /// </summary>
        protected override object InvokeImpl()
        {
            // The as cast makes a null entry, or an entry of another type, fall into the
            // ArgumentException below.
            var restriction = ParameterList[restrictionParamKey] as PlacementRestriction;
            if (restriction == null) throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "restriction"));

            Logger.DebugLogging(DLevel.INFO, "Group Identifier       : " + restriction.GroupId);
            Logger.DebugLogging(DLevel.INFO, "Source Host Identifier : " + restriction.SourceId);
            Logger.DebugLogging(DLevel.INFO, "Target Host Identifier : " + restriction.TargetId);
            Logger.DebugLogging(DLevel.INFO, "RestrictionType        : " + restriction.Type);
            Logger.DebugLogging(DLevel.INFO, "RestrictionFlag        : " + restriction.Flag);
            Logger.DebugLogging(DLevel.INFO, "RestrictionPriority    : " + restriction.Priority);

            // Locking the singleton serialises this update with other code that locks the same
            // instance, such as SetRestrictionGroup.
            RestrictionUtil restUtil = RestrictionUtil.Instance;
            lock (restUtil)
            {
                restUtil.SetPlacementRestriction(restriction);
            }

            //仮想マシン配備処理イベントログ書き出し
            this.InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithoutTarget(this.EventData.EventHistory, Resource.TargetVMPlaceTab, Resource.ActionUpdate));

            // Nothing to return; the result type is object only to satisfy OperationContract.
            return null;
        }
    }
}
