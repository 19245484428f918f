/*
 * Fails the sequence when either the ErrorCount or the CancelCount parameter is non-zero, using
 * the same message and counts that LoopProcess can return instead of throwing; when both are zero
 * it does nothing.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Core;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.ActionSequence.Parts
{
    public class ReportActionResult : PartBase
    {
        const string ERRORCOUNT = "ErrorCount";
        const string CANCELCOUNT = "CancelCount";

        public ReportActionResult()
            : base()
        {
            this.PartsDescription = Resource.ReportActionResult_PartsDescription;

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ERRORCOUNT, typeof(int)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(CANCELCOUNT, typeof(int)));
        }

        public override void Invoke()
        {
            int errorCount = (int)this.PartsParams[ERRORCOUNT];
            int cancelCount = (int)this.PartsParams[CANCELCOUNT];

            // Both counts must be present as ints; for example, 0 errors and 1 cancel is enough to
            // throw.
            if (errorCount != 0 || cancelCount != 0)
            {
                base.ThrowFailOperationException(string.Format(Resource.LoopProcess_SetParentActionFailed,
                        errorCount, cancelCount));
            }
        }
    }
}
