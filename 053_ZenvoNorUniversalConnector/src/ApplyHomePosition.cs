/*
 * Applies a home position to a server group, and optionally to one host in it, with a keyword, by
 * handing back one action order. The constructor stores the group, keyword and host ids in
 * ParameterList. It stores the host id only when it is not Guid.Empty, and GetActionOrder uses
 * that key's presence to decide whether to read a host. GetActionOrder checks the keyword length,
 * then reads the group and host inside one CMDB transaction. It builds a readable target string
 * that is appended to the order's description, and returns a one-element array. GetResult reports
 * the job id rather than any outcome of the job.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Globalization;
    using ZenvoNor.Core;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using PassiveConfigurationManagement = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.OptimalPlacement;

    /// <summary>
    /// <para>ホームポジション適用のジョブオペレーションです。</para>
    /// </summary>
    internal class ApplyHomePosition : JobOperation<string>
    {
        /// <summary>
        /// パラメータリストのグループ識別子キー。
        /// </summary>
        private const string groupIdParamKey = "groupId";

        /// <summary>
        /// パラメータリストのホスト識別子キー。
        /// </summary>
        private const string targetIdParamKey = "targetId";

        /// <summary>
        /// パラメータリストのキーワードキー。
        /// </summary>
        private const string keywordParamKey = "keyword";

        /// <summary>
        /// オペレーションを実行するための権限　管理者
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        #region コンストラクタ

        /// <summary>
        /// <para>オブジェクトを初期化します。</para>
        /// </summary>
        /// <param name="groupId">　グループリソース識別子　</param>
        /// <param name="targetId">　ホストリソース識別子　</param>
        /// <param name="keyword">　キーワード　</param>
        public ApplyHomePosition(Guid groupId, Guid targetId, string keyword)
        {
            ParameterList[groupIdParamKey] = groupId;
            ParameterList[keywordParamKey] = keyword;
            // Guid.Empty means no host, so the key is left out and GetActionOrder's ContainsKey
            // test skips the host lookup and leaves server null.
            if (targetId != Guid.Empty)
            {
                ParameterList[targetIdParamKey] = targetId;
            }
        }
        #endregion

        #region ジョブオペレーションの抽象メソッドの実装

        /// <summary>
        /// <para>ジョブオーダ配列を返します。</para>
        /// </summary>
        /// <returns>
        /// ジョブオーダ配列
        /// </returns>
        protected override ActionOrder[] GetActionOrder()
        {
            string keyword = (string)ParameterList[ZenvoNor.UniversalConnector.ApplyHomePosition.keywordParamKey];
            ServerGroup group = null;
            ServerDefinition server = null;

            // キーワードのバリデーション
            if (keyword.Length > HomePositionUtil.MaxKeywordLength)
            {
                // This check runs before the transaction opens, so an over-long keyword fails
                // without any CMDB read; the message names the parameter key.
                throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageDataIsTooLong, ZenvoNor.UniversalConnector.ApplyHomePosition.keywordParamKey));
            }

            string eventTargetInfoStr;
            // Only reads happen in this scope and Commit is never called; the transaction just
            // bounds the group and host lookups.
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Guid groupId = (Guid)ParameterList[ZenvoNor.UniversalConnector.ApplyHomePosition.groupIdParamKey];
                PassiveConfigurationManagement.ServerGroup gDao = t.GetDao<PassiveConfigurationManagement.ServerGroup>();
                group = gDao.Read(groupId);
                if (group == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                }
                // The target string grows in steps; with a host it ends up like "Group is /A/B,
                // Host is h01, keyword is k1", and without one the Host part is missing.
                eventTargetInfoStr = string.Format(CultureInfo.CurrentCulture, "Group is {0}", gDao.GetFullPath(group));

                // targetIdでホストのリソース識別子を取得する。
                if (ParameterList.ContainsKey(ZenvoNor.UniversalConnector.ApplyHomePosition.targetIdParamKey))
                {
                    Guid serverId = (Guid)ParameterList[ZenvoNor.UniversalConnector.ApplyHomePosition.targetIdParamKey];
                    PassiveConfigurationManagement.ServerDefinition hDao = t.GetDao<PassiveConfigurationManagement.ServerDefinition>();
                    server = hDao.Read(serverId);
                    if (server == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotFound);
                    }
                    // Appended only when a host id was supplied and found; a missing host throws
                    // before anything is appended.
                    eventTargetInfoStr += string.Format(CultureInfo.CurrentCulture, ", Host is {0}", server.HostName);
                }
            }
            eventTargetInfoStr += string.Format(CultureInfo.CurrentCulture, ", keyword is {0}", keyword);

            // server is still null here when no targetId was given; the first two arguments are
            // always Guid.Empty and 0.
            ActionOrder order = ActionOrder.ApplyVMPositionOrder(Guid.Empty, 0, group, server, keyword);

            // イベントログ出力用に情報を設定
            order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", eventTargetInfoStr);

            // The array always holds exactly one order.
            return new ActionOrder[] { order };
        }

        /// <summary>
        /// <para>ジョブの結果を返します。</para>
        /// </summary>
        /// <param name="job">
        /// ジョブ。
        /// </param>
        /// <returns>
        /// ジョブの結果。
        /// </returns>
        protected override string GetResult(Job job)
        {
            // The caller gets the job identifier, so the result is available as soon as the job
            // exists.
            return job.JobId;
        }
        #endregion
    }
}
