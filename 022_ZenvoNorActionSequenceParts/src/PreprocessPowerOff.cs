/*
 * Forces a shutdown of one machine before a backup. It rereads the machine passed under Machine
 * and republishes the fresh copy as an output. It then sets up and runs a ShutdownTarget part with
 * IsSafe false, relaying that part's status events as its own. The outcome is returned as the
 * boolean shutdown_Result instead of being thrown, and only a cancellation escapes. The inner part
 * is kept in a field so that Cancel can reach it while Invoke runs.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using Model = ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// バックアップ処理の前に行う、シャットダウン処理を定義する。
    /// </summary>
    public class PreprocessPowerOff : PartBase
    {
        #region Fields
        /// <summary>
        /// パーツが取る引数を定義
        /// </summary>
        private const string MACHINE = "Machine";
        /// <summary>
        /// パーツが返す引数を定義
        /// </summary>
        private const string SHUTDOWN_RESULT = "shutdown_Result";
        // Shutdown結果を返却
        /// <summary>
        /// ShutdownTargetをポイントする参照
        /// </summary>
        private ShutdownTarget shutdown;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// PreprocessPowerOff初期化
        /// </summary>
        public PreprocessPowerOff()
        {
            PartsDescription =
                ZenvoNor.ActionSequence.Resource.PreprocessPowerOff_PartsDescription;
            // Input and output keys go into the same list, each paired with the type expected for
            // its value.
            ParamKeyList.Add(new KeyValuePair<string, Type>(
                MACHINE, typeof(ZenvoNor.Model.Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(
                SHUTDOWN_RESULT, typeof(bool)));
            // Requests an edit lock on whatever object is supplied under the Machine key.
            LockTarget.AddLockTargetKey(
                MACHINE, ASLockManager.LockAction.Edit, true);
        }
        #endregion

        #region PartBase members
        /// <summary>
        /// PreprocessPowerOff処理を実行する。
        /// </summary>
        public override void Invoke()
        {
            ZenvoNor.Model.Machine machine =
                (PartsParams[MACHINE] as
                    ZenvoNor.Model.Machine);
            // A missing value and a value of the wrong type both become null through the as-cast
            // and end here.
            if (machine == null)
            {
                base.ThrowArgumentNullException(MACHINE);
            }

            // 情報収集してきた情報を破棄して再取得
            machine = ZenvoNor.DataAccess.Machine.Read(machine.Identifier);
            // A null from the re-read is reported as a failed operation naming the key, not as a
            // null argument.
            if (machine == null)
            {
                base.ThrowFailOperationException(
                    String.Format(
                        ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound,
                        MACHINE));
            }

            // 後続処理で使うために出力パラメータを設定する。
            SetReturnValue(MACHINE, machine);

            // ShutdownTarget呼び出し準備
            shutdown = new ShutdownTarget();
            // パラメータ設定
            Dictionary<string, object> partsParams = new Dictionary<string, object>();
            // Only the single-machine key carries a value, so the inner part is given exactly this
            // one machine.
            partsParams.Add("TargetMachines", null);
            // shutdown対象マシン
            partsParams.Add("TargetMachine", machine);
            partsParams.Add("RequestOnly", false);
            // 以下のパラメータにより、強制シャットダウンを行う。
            partsParams.Add("IsSafe", false);
            // JobId and stage are passed on so the inner part runs under this part's job and
            // stage.
            shutdown.SetPartsParameter(
                JobId, stage, partsParams);
            // ShutdownTarget側のイベントハンドラからパーツに
            // 用意されているイベントを起動するように設定
            shutdown.StatusDescriptionWithLevelEventHandler += new EventHandler(UpdateDescriptionWithLevel);
            // Both handlers are attached before Invoke so that progress messages from the inner
            // part show up as this part's status.
            shutdown.StatusDescriptionEventHandler += new EventHandler(UpdateDescription);
            try
            {
                // A normal return from the inner part is the only path that sets the result to
                // true.
                shutdown.Invoke();
                SetReturnValue(SHUTDOWN_RESULT, true);
            }
            catch (ZenvoNor.ActionSequence.CancelException)
            {
                // Cancellation is rethrown so that the sequence stops instead of recording a false
                // result.
                throw;
            }
            catch (Exception e)
            {
                // Any other error is downgraded: its message goes into the status text, the result
                // becomes false and Invoke returns normally.
                StatusDescription = String.Format(
                    ZenvoNor.ActionSequence.Resource.PreprocessPowerOff_Shutdown_Failed,
                    e.Message);
                SetReturnValue(SHUTDOWN_RESULT, false);
            }
        }

        /// <summary>
        /// PreprocessPowerOffパーツ の実行中のキャンセル操作を行う。
        /// </summary>
        public override void Cancel()
        {
            // shutdown stays null until Invoke reaches its setup, so a cancel before that point
            // only reaches the base.
            if (shutdown != null)
                shutdown.Cancel();
            base.Cancel();
        }
        #endregion

        #region Operation events
        /// <summary>
        /// ポーリング経過通知メッセージを受信した通知するときに呼び出される
        /// </summary>
        /// <param name="sender">event起動オブジェクト</param>
        /// <param name="args">event引数</param>
        private void UpdateDescriptionWithLevel(object sender, EventArgs args)
        {
            // Events whose args are not MessageEventArgs, or whose sender is not a PartBase, are
            // ignored; otherwise the message is relayed together with its level.
            MessageEventArgs messageEventArgs = args as MessageEventArgs;
            if (messageEventArgs == null)
                return; // do nothing
            PartBase part = sender as PartBase;
            if (part == null)
                return; // do nothing

            StatusDescriptionWithLevel(sender, messageEventArgs);
        }

        private void UpdateDescription(object sender, EventArgs args)
        {
            MessageEventArgs messageEventArgs = args as MessageEventArgs;
            if (messageEventArgs == null)
                return; // do nothing
            PartBase part = sender as PartBase;
            if (part == null)
                return; // do nothing

            // Only the message text is copied, so any level carried by the args is dropped here.
            StatusDescription = messageEventArgs.Message;
        }
        #endregion
    }
}
