/*
 * Clears the SEL record of one machine through a provider operation. The constructor declares a
 * single "Machine" parameter of type Machine, puts a write lock on it and sets the start, end,
 * cancel and error event IDs. Invoke checks the parameter, asks OperationFactory for an operation
 * for that machine, raises a not-supported exception when none is returned, and then runs the
 * operation through a ProviderOperation bound to this part.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Brief description of ClearSELRecord.
    /// </summary>
    [AccessibleAttribute]
    public class ClearSELRecord : PartBase 
    {
        // パラメータ名
        private const string MACHINE = "Machine";

        /// <summary>
        ///Constructor.
        /// </summary>
        public ClearSELRecord()
        {
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.ClearSELRecord_PartsDescription; 
            #region パラメータ

            this.PartsParamsDescription.Add(MACHINE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.ClearSELRecord_ParamDescription_Machine, true));
         
            #endregion

            // Invoke and ValidatePartsParams read the value back under this same MACHINE key.
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));

            // Lock target.
            LockTarget.AddLockTargetKey(MACHINE, ActionSequence.ASLockManager.LockAction.WRITE, true);

            #region Event
            this.EventStart = (int)ZenvoNor.EventID.ClearSELRecordStart;
            this.EventEnd = (int)ZenvoNor.EventID.ClearSELRecordEnd;
            this.EventCancel = (int)ZenvoNor.EventID.ClearSELRecordCancel;
            this.EventError = (int)ZenvoNor.EventID.ClearSELRecordError;
            #endregion
        }

        /// <summary>
        /// The process logic.
        /// </summary>
        public override void Invoke()
        {
            // Execute parameter validation.
            ValidatePartsParams();

            //コントロールを実行
            Model.Machine machine = this.PartsParams[MACHINE] as Model.Machine;
            // Uses the `as` cast on the line above, so a value of another type arrives here as
            // null.
            this.Operation = OperationFactory.ClearSELRecord(machine);
            if(this.Operation == null)
            {
                // Raised when the factory yields no operation for this machine.
                ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.ClearSELRecord_PartsDescription);
            }

            // Execute provider control.
            ProviderOperation provOp = new ProviderOperation(this);
            // The cast to IClearSELRecord throws InvalidCastException if the factory returned an
            // operation of another kind.
            provOp.InvokeOperation((IClearSELRecord)this.Operation);
        }

        /// <summary>
        /// Parameter validation.
        /// </summary>
        protected void ValidatePartsParams()
        {
            //Require machine
            if (this.PartsParams[MACHINE] == null)
            {
                // A missing machine is reported with the parameter's own description text.
                ThrowArgumentException(ZenvoNor.ActionSequence.Resource.ClearSELRecord_ParamDescription_Machine);
            }

        }
    }
}
