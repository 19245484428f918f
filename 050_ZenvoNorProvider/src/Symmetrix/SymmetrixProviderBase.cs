using System;

namespace ZenvoNor.Provider.Symmetrix
{
    public abstract class SymmetrixProviderBase : OperationBase
    {
        protected SymmetrixProviderBase(Model.Manager manager, bool cancelSupported)
            : base(manager, cancelSupported)
        {
        }
    }
}
