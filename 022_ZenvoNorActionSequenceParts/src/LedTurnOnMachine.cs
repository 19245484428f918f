/*
 * LED turn-on part: it passes OperationFactory's LEDTurnOnRequest operations to the base class's
 * per-machine fallback loop and sets its own description and event IDs.
 */
using System.Diagnostics.CodeAnalysis;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 機器のLEDを点灯するパーツ
    /// </summary>
    [AccessibleAttribute]
    public class LedTurnOnMachine : LedOperationBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public LedTurnOnMachine()
        {
            // ASパーツ説明文言を設定
            this.PartsDescription = Resource.LEDTurnOnMachine_PartsDescription;

            // 開始終了キャンセルエラーイベントID設定
            this.EventStart = 3172;
            // The start, end, cancel and error IDs form a consecutive block separate from the
            // turn-off part.
            this.EventEnd = 3173;
            this.EventCancel = 3174;
            this.EventError = 3175;
        }

        /// <summary>
        /// 指定された機器に対してLED点灯を行うオペレーションを返す
        /// </summary>
        /// <param name="machine">LED制御を行う機器</param>
        /// <returns>オペレーションを返す</returns>
        protected override IOperation[] getOperationList(Machine machine)
        {
            // The base class wraps this result in a List, so the factory must return an array; an
            // empty array counts as having no operation for that machine.
            return OperationFactory.LEDTurnOnRequest(machine);
        }
    }
}
