using System;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>アクセス可能アクションの属性</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class AccessibleAttribute : Attribute
    {
        /// <summary>Constructor</summary>
        public AccessibleAttribute()
        {
        }
    }
}
