/*
 * Registers a disk array under a manager through a provider operation. Invoke reads and
 * null-checks both parameters, builds the operation with OperationFactory.AddDiskArray and runs it
 * with ProviderOperation. Exceptions from the factory and from the provider are each logged by
 * type name and message and then rethrown. Unlike AddDataCenter, no lock target is declared and no
 * StatusDescription is set.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class AddDiskArray : PartBase
    {
        #region 構造体、列挙体

        private const string MANAGER = "manager";
        private const string DISKARRAY = "diskArray";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="AddDiskArray"/>クラスのコンストラクタです。
        /// </summary>
        public AddDiskArray()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.AddDiskArray_PartsDescription;
            PartsParamsDescription.Add(MANAGER, new ParamsDescription(ZenvoNor.ActionSequence.Resource.AddDiskArray_ParamDescription_Manager));
            PartsParamsDescription.Add(DISKARRAY, new ParamsDescription(ZenvoNor.ActionSequence.Resource.AddDiskArray_ParamDescription_DiskArray));

            //パラメータの型登録
            ParamKeyList.Add(new KeyValuePair<string, Type>(MANAGER, typeof(Manager)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(DISKARRAY, typeof(DiskArray)));

            // Event numbers 3004 to 3007, directly after those of AddDataCenter.
            EventStart = 3004;
            EventEnd = 3005;
            EventCancel = 3006; 
            EventError = 3007;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// DiskArray登録の操作を後続プロバイダへ依頼します。
        /// </summary>
        public override void Invoke()
        {
            // A missing or wrongly typed value gives null and is reported with the parameter key
            // as the argument name.
            Manager manager = PartsParams[MANAGER] as Manager;
            if (manager == null)
            {
                ThrowArgumentNullException(MANAGER);
            }

            DiskArray diskArray = PartsParams[DISKARRAY] as DiskArray;
            if (diskArray == null)
            {
                ThrowArgumentNullException(DISKARRAY);
            }

            // A thrown factory exception is rethrown after logging, while a null factory result
            // falls through to the not-supported error below.
            try
            {
                this.Operation = OperationFactory.AddDiskArray(manager, diskArray);
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);
                throw;
            }

            if (this.Operation == null)
            {
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.AddDiskArray_NotSupport);
            }

            try
            {
                // The provider is built with only the part, unlike AddManager, which turns on
                // error retry and SSH retry.
                ProviderOperation provider = new ProviderOperation(this);
                provider.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                Logger(DLevel.ERROR, ex.GetType().Name);
                Logger(DLevel.ERROR, ex.Message);
                throw;
            }
        }
        #endregion
    }
}
