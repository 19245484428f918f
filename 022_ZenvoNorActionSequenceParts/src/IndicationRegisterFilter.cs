/*
 * Registers this part's MessageNotified callback with every listener that the registry returns for
 * the IIndicationFilter type. A failed registry lookup is logged at trace level and rethrown, and
 * a null or empty listener list is reported as not supported. Each listener is registered
 * separately, so one failure is logged and posted as an error status while the remaining filters
 * are still tried. The part fails only when no registration succeeded.
 */
using System;
using ZenvoNor.ActionSequence;
using ZenvoNor;
using ZenvoNor.Core;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// [ID:0000658][ID:0000698]代表IndicationFilter の登録操作に対応する部品を定義
    /// </summary>
    [Accessible]
    public class IndicationRegisterFilter : PartBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IndicationRegisterFilter()
            : base()
        {
            base.PartsDescription = ZenvoNor.ActionSequence.Resource.IndicationRegisterFilter_PartsDescription;
            EventStart = 3380;
            EventEnd = 3381;
            EventCancel = 3382;
            EventError = 3383;
        }

        /// <summary>
        /// 呼び出し
        /// </summary>
        public override void Invoke()
        {
            IListenerRegistry registry = null;
            IEventListener[] listeners = null;
            // IndicationFilterの取得
            try
            {
                registry = ListenerRegistry.GetInstance(typeof(IIndicationFilter));
                listeners = registry.Listeners();
            }
            catch (Exception e)
            {
                // After logging, the exception is rethrown unchanged, so the caller sees the
                // original type and stack.
                this.Logger(DLevel.TRACE, e.ToString());
                //通知
                throw;
            }

            if ((listeners == null) || (listeners.Length == 0))
            {
                this.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.IndicationRegisterFilter_NotSupport);
            }

            //IndicationFilterの数だけ、登録を行う
            bool IndicationRegFlg = false;
            foreach (IIndicationFilter indicationFilter in listeners)
            {
                try
                {
                    indicationFilter.Register(this.MessageNotified);
                    IndicationRegFlg = true;
                }
                catch (Exception e)
                {
                    this.Logger(DLevel.ERROR, e.ToString());
                    //通知
                    String innerErrorMessage = (e.InnerException == null) ? e.Message : e.InnerException.Message;
                    // The inner exception's message is used when one exists, so a wrapped failure
                    // shows its cause rather than the outer wrapper's text.
                    this.StatusDescriptionWithLevel(this, new MessageEventArgs(innerErrorMessage, EventHistoryLevel.ERROR, this.Progress));
                }
            }
            // Any single successful Register sets the flag. With three filters where two throw,
            // the flag is still true and no exception is raised.
            if (!IndicationRegFlg)
            {
                this.ThrowFailOperationException(ZenvoNor.ActionSequence.Resource.FailedToIndicationRegisterFilter);
            }
        }
    }
}
