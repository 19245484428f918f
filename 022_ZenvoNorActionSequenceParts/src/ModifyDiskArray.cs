/*
 * Runs one disk-array change as a single action-sequence part. The constructor registers two
 * parameters, a DiskArray model and an update-password flag, and asks for an update lock on the
 * disk-array parameter. Invoke checks that parameter, confirms that the array can still be read
 * from the data store, and builds a provider operation from the passed-in model and flag. It then
 * runs that operation through ProviderOperation. Any exception from building or running the
 * operation is logged at trace level and rethrown unchanged.
 */
using System;
using System.Collections.Generic;

using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 正・副ディスクアレイパートクラスです。
    /// </summary>
    [AccessibleAttribute]
    public class ModifyDiskArray : PartBase
    {
        #region パート定義定数
        /// <summary>パラメタキー DiskArray</summary>
        private const string DISKARRAY = "diskArray";

        /// <summary>パラメタキー UpdatePassword</summary>
        private const string UPDATE_PASSWORD = "updatePassword";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 正・副ディスクアレイパートが使用するパートのパラメタの
        /// 説明の設定をします。
        /// </summary>
        public ModifyDiskArray()
        {
            this.PartsDescription = Resource.ModifyDiskArray_PartsDescription;          // 正・副ディスクアレイ作成/変更の引数

            PartsParamsDescription.Add(DISKARRAY, new ParamsDescription(Resource.ModifyDiskArray_ParamDescription_DiskArray));
            PartsParamsDescription.Add(UPDATE_PASSWORD, new ParamsDescription(Resource.ParamDescription_UpdatePassword));

            // ParamKeyList pairs each key with its expected type. UPDATE_PASSWORD is later unboxed
            // straight to Boolean, so it has to be supplied as a bool.
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(DISKARRAY, typeof(Model.DiskArray)));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(UPDATE_PASSWORD, typeof(Boolean)));

            LockTarget.AddLockTargetKey(DISKARRAY, LockAction.Update, true);

            EventStart = 3176;      // 正・副ディスクアレイ作成開始（3176）
            EventEnd = 3177;        // 正・副ディスクアレイ作成終了（3177）
            EventCancel = 3178;     // 正・副ディスクアレイ作成中断（3178）
            EventError = 3179;      // 正・副ディスクアレイ作成異常終了（3179）
        }
        #endregion

        #region オーバーライドされた処理
        /// <summary>
        /// AS実行によって呼び出される正・副ディスクアレイ作成メソッドです。
        /// </summary>
        public override void Invoke()
        {
            // The as cast gives null both when the key holds null and when it holds another type,
            // so both cases end at the null check below.
            Model.DiskArray diskArray = PartsParams[DISKARRAY] as Model.DiskArray;

            if (diskArray == null)
            {
                ThrowArgumentNullException(DISKARRAY);
            }

            // 最新の物理装置情報を取得する
            Model.DiskArray latestDiskArray = ZenvoNor.DataAccess.DiskArray.Read(diskArray.Identifier);
            // The freshly read record is used only for this null check. The operation below is
            // still built from the caller's diskArray, not from latestDiskArray.
            if (latestDiskArray == null)
            {
                ThrowFailStatusException(Resource.DataRead_InformationNotFound, DISKARRAY);
            }
            // Unboxing to Boolean throws InvalidCastException if the value is another type, and
            // NullReferenceException if it is null.
            Boolean isUpdatePassword = (Boolean)(PartsParams[UPDATE_PASSWORD]); // APIがputのときはtrue、パートからの呼び出しの場合はfalse

            try
            {
                // オペレーションを生成
                Operation = OperationFactory.ModifyDiskArray(diskArray, isUpdatePassword);
            }
            catch (System.Exception e)
            {
                Logger(DLevel.Trace, e.GetType().Name);
                Logger(DLevel.Trace, e.Message);
                // A bare throw rethrows the same exception with its original stack trace once the
                // trace lines are written.
                throw;
            }

            // When the factory returns null instead of throwing, the target is treated as not
            // supporting this change.
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.ModifyDiskArray_NotSupport);
            }

            try
            {
                // オペレーションを実行
                var providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(Operation);
            }
            catch (System.Exception e)
            {
                Logger(DLevel.Trace, e.GetType().Name);
                Logger(DLevel.Trace, e.Message);
                throw;
            }
        }
        #endregion
    }
}
