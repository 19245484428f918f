/*
 * Creates or updates a placement restriction group under a parent group through the shared
 * RestrictionUtil. The constructor stores the parent id always, and stores the group id and name
 * only when they are given. InvokeImpl updates when a group id key exists and creates otherwise,
 * all under a lock on the RestrictionUtil instance, then logs the action with the group name.
 */
using System;
using System.Globalization;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 配置制約グループ新規登録API / 配置制約グループ更新API
    /// </summary>
    /// <remarks>
    /// 配置制約グループを新規に登録します。
    /// 既存の配置制約グループを更新します。
    ///
    /// 登録時には、グループのIDは不要です（有っても無くてもいいです）。成功すると更新されます。
    /// 更新時には、配置制約グループIDは必須パラメータです。グループの名前が未指定ならば、既存のグループの名前のままにして更新し、
    /// 名前を変更するなら更新時に指定して下さい。
    /// </remarks>
    internal class SetRestrictionGroup : OperationContract<object>
    {
        const string groupIdParamKey = "groupId";
        /// <summary>
        /// The presence of this key, not its value, switches InvokeImpl from create to update.
        /// </summary>
        const string restrictionGroupParamKey = "restrictionGroupId";
        const string nameParamKey = "name";
        const string membersParamKey = "members";

        /// <summary>
        /// Kept in a field rather than the parameter list, so the null check happens in InvokeImpl,
        /// not at construction.
        /// </summary>
        private Guid[] members;

        /// <summary>
        /// 認証クラス
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// イベントログ記録要否フラグ
        /// </summary>
        protected sealed override bool UseEvent
        {
            get { return true; }
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetRestrictionGroup(Guid id, Guid parentId, string name, Guid[] members)
        {
            // Stored even when it is Guid.Empty, so the unboxing cast in InvokeImpl always finds a
            // Guid.
            ParameterList[groupIdParamKey] = parentId; //rm_pfmAPIの引数名@groupId合わせとく
            this.members = members;

            // Guid.Empty leaves the key absent and selects the create path.
            if (id != Guid.Empty)
            {
                ParameterList[restrictionGroupParamKey] = id;
            }

            // A null or empty name leaves the key absent, and UpdateGroup or CreateGroup then
            // receives null.
            if (!string.IsNullOrEmpty(name))
            {
                ParameterList[nameParamKey] = name;
            }
        }


        /// <summary>
        /// API処理
        /// </summary>
        protected override object InvokeImpl()
        {
            // Only null is rejected; an empty array passes and is handed to the group call as is.
            if (members == null) throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, membersParamKey));

            // The as cast yields null when the key is absent, and the debug log shows that as
            // "(null)".
            var name = ParameterList.ContainsKey(nameParamKey) ? ParameterList[nameParamKey] as string : null;

            var groupId = (Guid)ParameterList[groupIdParamKey];

            var restUtil = RestrictionUtil.Instance;

            Logger.DebugLogging(DLevel.INFO, "Group Identifier       : " + groupId);
            Logger.DebugLogging(DLevel.INFO, "Name                   : " + (name == null ? "(null)" : name));
            foreach (Guid member in members)
            {
                Logger.DebugLogging(DLevel.INFO, "Member Identifier      : " + member);
            }

            // The same lock as SetPlacementRestriction, so group and restriction changes through
            // this instance do not interleave.
            lock (restUtil)
            {
                if (this.ParameterList.ContainsKey(restrictionGroupParamKey))
                {
                    var id = (Guid)ParameterList[restrictionGroupParamKey];
                    Logger.DebugLogging(DLevel.INFO, "RestGroup Identifier   : " + id);

                    restUtil.UpdateGroup(id, groupId, name, members);
                }
                else
                {
                    restUtil.CreateGroup(groupId, name, members);
                }
            }

            //配置制約グループ設定処理イベントログ書き出し
            this.InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithTarget(this.EventData.EventHistory, Resource.TargetVMPlaceGroup, name, Resource.ActionSet));

            return null;
        }
    }
}
