namespace ZenvoNor.WebConnector.Models.Responses.v20120304
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "GroupDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20120304")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20130406.GroupDetail))]
    public class GroupDetail : ZenvoNor.WebConnector.Models.Responses.v20110902.GroupDetail
    {
        #region 監視対象設定

        private string monitoringProfileField;

        private string monitoringManagerField;

        private string monitoringAccountField;

        private string monitoringPasswordField;

        /// <summary>
        /// 監視対象設定のプロファイル名を設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MonitoringProfile
        {
            get
            {
                return this.monitoringProfileField;
            }
            set
            {
                this.monitoringProfileField = value;
            }
        }

        /// <summary>
        /// 監視対象サーバマネージャのホスト名またはIPアドレスを表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string MonitoringManager
        {
            get
            {
                return this.monitoringManagerField;
            }
            set
            {
                this.monitoringManagerField = value;
            }
        }

        /// <summary>
        /// 監視対象サーバマネージャのユーザアカウントを表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string MonitoringAccount
        {
            get
            {
                return this.monitoringAccountField;
            }
            set
            {
                this.monitoringAccountField = value;
            }
        }

        /// <summary>
        /// 監視対象サーバマネージャのパスワードを表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string MonitoringPassword
        {
            get
            {
                return this.monitoringPasswordField;
            }
            set
            {
                this.monitoringPasswordField = value;
            }
        }
        #endregion
        #region 配備対象設定

        private string deploymentManagerField;

        /// <summary>
        /// 配備対象サーバマネージャのホスト名またはIPアドレスを表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string DeploymentManager
        {
            get
            {
                return this.deploymentManagerField;
            }
            set
            {
                this.deploymentManagerField = value;
            }
        }

        private ZenvoNor.WebConnector.Models.Base.StringCollection groupsField;

        /// <summary>
        /// グループのネストしている場合、その子グループを表します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Groups
        {
            get
            {
                return this.groupsField;
            }
            set
            {
                this.groupsField = value;
            }
        }
        #endregion
    }
}
