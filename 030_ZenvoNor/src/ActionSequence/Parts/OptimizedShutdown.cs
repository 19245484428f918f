/*
 * Public shutdown part that adds an optional IsSafe parameter and passes it to the internal part
 * it creates.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
    [AccessibleAttribute]
    public class OptimizedShutdown : OptimizedPowerControlDownParts<OptimizedShutdownInternal>
    {
        public const string keyIsSafe = "IsSafe";

        public OptimizedShutdown()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyIsSafe, typeof(bool)));
            PartsDescription = Resource.PartsDescription_Shutdown;
        }

        private bool isSafe;

        protected override bool IsSafe
        {
            get { return this.isSafe; }
        }

        protected override string ActionType
        {
            get { return Resource.Action_Type_Shutdown; }
        }

        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();
            // The result of TryGetValueParameter is ignored, so an absent IsSafe is not treated as
            // an error here; false is passed as the third argument.
            TryGetValueParameter<bool>(keyIsSafe, out this.isSafe, false);
        }

        protected override OptimizedShutdownInternal CreateInternalParts()
        {
            // The base builds the internal part; IsSafe is copied onto it so every shutdown it
            // schedules uses the same flag.
            var parts = base.CreateInternalParts();
            parts.IsSafe = this.isSafe;
            return parts;
        }
    }
}
