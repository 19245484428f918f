/*
 * Registers a datacenter, given as a PhysicalGroup, under a manager by handing a provider
 * operation to ProviderOperation. The constructor declares both parameters and a write lock on the
 * manager. Invoke first fills the datacenter and manager fields through ValidateParameter, then
 * asks OperationFactory for a matching operation and runs it, so the fields must be set before the
 * factory call. A failure while the provider runs is logged, recorded in StatusDescription with
 * the datacenter name, and rethrown.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using static ZenvoNor.ActionSequence.ASLockManager;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class AddDataCenter : PartBase
    {
        #region 構造体、列挙体

        private const string DATACENTER = "datacenter";
        private const string TARGET_MANAGER = "target_manager";

        #endregion

        #region プロパティ

        /// <summary>
        /// Filled from PartsParams by ValidateParameter on each Invoke; the failure message in
        /// Invoke also reads its Name.
        /// </summary>
        private PhysicalGroup datacenter;
        private Manager manager;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="AddDataCenter"/>クラスのインスタンスを初期化します。
        /// </summary>
        public AddDataCenter()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.AddDataCenter_PartsDescription;
            this.PartsParamsDescription.Add(DATACENTER, new ParamsDescription(ZenvoNor.ActionSequence.Resource.AddDataCenter_Param_DATACENTER));
            this.PartsParamsDescription.Add(TARGET_MANAGER, new ParamsDescription(ZenvoNor.ActionSequence.Resource.AddDataCenter_Param_TARGET_MANAGER));

            //パラメータのkeyとvalueの型を登録
            ParamKeyList.Add(new KeyValuePair<string, Type>(DATACENTER, typeof(PhysicalGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TARGET_MANAGER, typeof(Manager)));

            //Lock対象設定
            //Dataceneterは親がManagerのためManagerをロック(クラスタ同時追加に対する対応)
            LockTarget.AddLockTargetKey(TARGET_MANAGER, ASLockManager.LockAction.Write, true);

            // Event numbers 3000 to 3003 for start, end, cancel and error; the following add parts
            // continue the sequence from 3004.
            EventStart = 3000;
            EventEnd = 3001;
            EventCancel = 3002; 
            EventError = 3003;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// データセンター登録の操作を後続プロバイダへ依頼します。
        /// </summary>
        public override void Invoke()
        {
            this.ValidateParameter();

            // Created outside the try block, so an exception thrown by the factory is not logged
            // here and does not set StatusDescription.
            this.Operation = OperationFactory.CreateDatacenter(this.datacenter, this.manager);
            // A null operation means no provider offered an operation for this datacenter and
            // manager pair.
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.AddDataCenter_NotSupport);
            }
            try
            {
                ProviderOperation provider = new ProviderOperation(this);
                provider.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name);
                this.Logger(DLevel.ERROR, ex.Message);
                // Example: a datacenter named DC1 puts DC1 into the AddDataCenter_Fail format; the
                // original exception is then rethrown unchanged by the bare throw.
                this.StatusDescription = string.Format(Resource.AddDataCenter_Fail, datacenter.Name);
                throw;
            }
        }

        /// <summary>
        /// パラメータの値を取得し未入力ならば例外
        /// すでに入力されていた場合は何もしない
        /// </summary>
        private void ValidateParameter()
        {
            //データセンター情報
            this.datacenter = this.PartsParams[DATACENTER] as PhysicalGroup;
            // A missing value and a value that is not a PhysicalGroup both give null from the as
            // cast, and both are reported as missing datacenter information.
            if (this.datacenter == null)
            {
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_DatacenterInfo);
            }
            this.manager = this.PartsParams[TARGET_MANAGER] as Manager;
            if (this.manager == null)
            {
                //マネージャ情報
                this.ThrowArgumentException(ZenvoNor.ActionSequence.Resource.Part_ManagerInfo);
            }
        }
        #endregion
    }
}
