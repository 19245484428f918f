/*
 * Configures, unconfigures or validates network profiles on nodes grouped by manager. Lock and
 * Invoke both call GetParameter, which reads the node type, the request and a dictionary from each
 * Manager to its target nodes. Lock maps the request to a lock action and locks each manager and
 * its nodes. Invoke builds a profile list for each manager with NetworkOperationUtl and runs a
 * ConfigureNetwork operation for it. The operation being run is kept in a field so that Cancel can
 * pass a cancel request on to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using ZenvoNor.ActionSequence;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class ConfigureVirtualTenantNetwork : PartBase
    {
        #region PartBase実装

        /// \~japanese <summary>ネットワーク設定対象リストのキー文字列</summary>
        /// \~english <summary>The key of the network configured target list</summary>
        private const string KEY_TARGET_NODE_LIST = "targetNodelist";

        /// \~japanese <summary>ネットワーク設定の対象とするデバイスのタイプのキー文字列
        /// .Net,Serviceのみ</summary>
        /// \~english <summary>The key of the network device type configured target.
        /// Only .Net,Service</summary> 
        private const string KEY_TYPE = "type";

        /// \~japanese <summary>実施するネットワーク設定を表す文字列</summary>
        /// \~english <summary>A character that represents a network configuration</summary>
        private const string KEY_REQUEST = "request";

        #endregion

        #region Event定義

        /// <summary>
        /// Event numbers 3411 to 3414, assigned as the part's events in the constructor.
        /// </summary>
        private const int EVENT_START = 3411;
        private const int EVENT_END = 3412;
        private const int EVENT_CANCEL = 3413;
        private const int EVENT_ERROR = 3414;

        #endregion

        #region メンバ変数定義

        /// \~japanese <summary>操作オブジェクト</summary>
        /// \~english <summary>A operation object</summary>
        private IConfigureNetwork IConfigureNetwork;
        /// \~japanese <summary>ネットワーク設定タイプ</summary>
        /// \~english <summary>Network node type</summary>
        private NetworkNodeType Type;
        /// \~japanese <summary>ネットワーク設定リクエスト</summary>
        /// \~english <summary>Profile Request</summary>
        private ProfileRequest Request;

        /// <summary>
        /// The key is the manager that owns the nodes, and the value lists the nodes to handle
        /// under it. Null after GetParameter is reported as a missing argument.
        /// </summary>
        private Dictionary<Manager, List<ModelBase>> TargetNodeList;
       
        #endregion

        #region メソッド

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ConfigureVirtualTenantNetwork()
        {
            this.SetDescription();
            this.AddParameterList();

            this.EventStart  = EVENT_START;
            this.EventEnd    = EVENT_END;
            this.EventCancel = EVENT_CANCEL;
            this.EventError  = EVENT_ERROR;
        }

      
        #region description/parameter設定

        private void SetDescription()
        {
            //説明文
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.ConfigurePFlow_PartsDescription;
            this.PartsParamsDescription.Add(KEY_TARGET_NODE_LIST, 
                new ParamsDescription(ZenvoNor.ActionSequence.Resource.ConfigurePFlow_ParamDescription_TargetList));
            this.PartsParamsDescription.Add(KEY_TYPE, 
                new ParamsDescription(ZenvoNor.ActionSequence.Resource.ConfigurePFlow_ParamDescription_Type));
            this.PartsParamsDescription.Add(KEY_REQUEST, 
                new ParamsDescription(ZenvoNor.ActionSequence.Resource.ConfigurePFlow_ParamDescription_Request));
        }

        private void AddParameterList()
        {
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_TARGET_NODE_LIST, typeof(Dictionary<Manager,List<ModelBase>>)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_TYPE, typeof(NetworkNodeType)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_REQUEST, typeof(ProfileRequest)));
        }

        private void GetParameter()
        {
            // Direct casts: a value of the wrong type throws InvalidCastException here instead of
            // being reported as a missing argument the way the node list is.
            Type    = (NetworkNodeType)PartsParams[KEY_TYPE];
            Request = (ProfileRequest)PartsParams[KEY_REQUEST];
            TargetNodeList = PartsParams[KEY_TARGET_NODE_LIST] as Dictionary<Manager, List<ModelBase>>;

            if (TargetNodeList == null)
            {
                ThrowArgumentNullException(KEY_TARGET_NODE_LIST);
            }
        }

        #endregion

        #region lock実装

        public override void Lock()
        {
            // Lock reads the parameters itself and does not rely on Invoke having run.
            GetParameter();

            // リクエストタイプに応じて適切なロックタイプを取得します
            var lockType = LockAction.ERROR;
            switch (Request)
            {
                case ProfileRequest.Configure:
                    {
                        lockType = LockAction.UpdateChild;
                        break;
                    }

                case ProfileRequest.Unconfigure:
                    {
                        lockType = LockAction.Delete;
                        break;
                    }

                case ProfileRequest.Validate:
                    {
                        lockType = LockAction.Read;
                        break;
                    }

                // Any other request returns without adding lock targets and without calling
                // base.Lock.
                default:
                    {
                        return;
                    }
            }

            // 制約: 1つのManager配下に存在するデバイスに対して変更を加える場合は、子供全員をロックする
            foreach (var targetNode in TargetNodeList)
            {
                // Example: Configure with one manager holding two nodes adds three targets, the
                // manager's Identifier and both nodes' ElementId, all with UpdateChild; with
                // Unconfigure the two nodes get Delete instead.
                LockTarget.AddLockTargetId(targetNode.Key.Identifier, LockAction.UpdateChild);
                foreach (var node in targetNode.Value)
                {
                    LockTarget.AddLockTargetId(node.ElementId, lockType);
                }
            }
            // Base locking runs only after every target id has been added.
            base.Lock();
        }

        #endregion

        /// <summary>
        /// 指定したManagerに対して指定したPorfileとRequestに基づき処理を行います
        /// <para>操作の前にリモートに対する情報収集は行いません、事前に行なってください</para>
        /// </summary>
        public override void Invoke()
        {
            // Managers are handled one at a time; an exception for one manager leaves the loop, so
            // managers later in the dictionary are not processed.
            GetParameter();
            foreach (var targetNode in TargetNodeList)
            {
                var profileList = NetworkOperationUtl.GetNetworkProfile(targetNode.Value, Type, Request);
                TryOperation(targetNode.Key, profileList);
            }
        }

        #region サブ機能(Invoke)

        /// <summary>
        /// 指定したManagerに対して指定したPorfileとRequestに基づく処理を行います
        /// </summary>
        /// <param name="manager">マネージャ</param>
        private void TryOperation(Manager manager, List<NetworkProfile> profileList)
        {
            // A manager whose nodes give no profiles is skipped without creating an operation or
            // checking for cancel.
            if (profileList.Count < 1)
            {
                return;
            }

            // プロバイダの作成
            this.IConfigureNetwork = OperationFactory.ConfigureNetwork(manager, null, null, null, profileList);
            // The factory gets only the manager and the profile list; the three other arguments
            // are null.
            if (this.IConfigureNetwork == null)
            {
                this.ThrowNotSupportedException(Resource.ApplyVirtualTenantNetwork_Error_NotSupport);
            }

            // The cancel check comes after the operation is created and before the provider runs
            // it, so a part canceled by this point does not start the provider.
            if (IsCanceled)
            {
                this.ThrowCancelException();
            }

            //プロバイダ処理実行
            try
            {
                ProviderOperation provider = new ProviderOperation(this, true, true);
                provider.InvokeOperation(this.IConfigureNetwork, this);
            }
            catch (ConnectionException e)
            {
                // Connection failures keep their own type. Every other exception is wrapped in an
                // OperationException that keeps the same message and holds the original as its
                // inner exception.
                throw e;
            }
            catch (Exception e)
            {
                throw new OperationException(e.Message, e);
            }
        }
        #endregion

        #region Cancelサポート

        public override void Cancel()
        {
            base.Cancel();
            // base.Cancel runs first. The operation is told to cancel only when it exists,
            // supports cancel and is busy, so an idle or finished operation is left alone.
            if ((this.IConfigureNetwork != null)
                && this.IConfigureNetwork.CancelSupported
                && this.IConfigureNetwork.IsBusy)
            {
                this.IConfigureNetwork.Cancel();
            }
        }
        #endregion

        #region イベント

        private void ProgressChanged(object source, System.EventArgs args)
        {
            IConfigureNetwork operation = source as IConfigureNetwork;
            if (operation == null)
            {
                PartsLog.Logger(DLevel.TRACE, "Operation is not set");
                return;
            }
            // Progress is the operation's percentage divided by the number of managers; for
            // example, 80 percent with two managers gives 40.
            this.Progress = operation.ProgressPercentage/TargetNodeList.Count;
        }
        #endregion

        #endregion

    }
}
