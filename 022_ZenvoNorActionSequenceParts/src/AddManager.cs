/*
 * Registers a manager. It marks the given Manager as pre-added, asks OperationFactory for an
 * add-manager operation, and runs it through ProviderOperation with error retry and SSH retry
 * enabled. Exceptions from the factory or the provider reach the caller without being logged here.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class AddManager : PartBase
    {
        #region 構造体、列挙体

        private const string MANAGER = "Manager";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="AddManager"/>クラスのインスタンスを初期化します。
        /// </summary>
        public AddManager()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.AddManager_PartsDescription;
            this.PartsParamsDescription.Add(MANAGER, new ParamsDescription(ZenvoNor.ActionSequence.Resource.AddManager_ParamDescription_Manager));

            //パラメータの型登録
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MANAGER, typeof(Manager)));

            // Event numbers 3008 to 3011, following those of AddDiskArray.
            this.EventStart = 3008;
            this.EventEnd = 3009;
            this.EventCancel = 3010; 
            this.EventError = 3011;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Managerの登録
        /// </summary>
        public override void Invoke()
        {
            Manager manager = this.PartsParams[MANAGER] as Manager;
            if (manager == null)
            {
                this.ThrowArgumentNullException(MANAGER);
            }

            //add時はmanagerドライバは使用できない
            manager.ManagedStatus = ManagedStatus.PreAdded;

            //ManagerProviderの取得
            this.Operation = OperationFactory.AddManager(manager);
            // By now the caller's Manager object already has ManagedStatus PreAdded, and it keeps
            // that status even when no operation is found.
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.AddManager_NotSupport);
            }

            //プロバイダ処理実行
            ProviderOperation provider = new ProviderOperation(this, errorRetry:true, retryWithSSH:true);
            provider.InvokeOperation(this.Operation as IAddManager);
        }
        #endregion
    }
}
