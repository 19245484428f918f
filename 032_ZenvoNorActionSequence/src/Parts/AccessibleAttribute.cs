/*
 * Class-only attribute, not inherited and allowed once, carrying an Accessible flag; the
 * parameterless constructor leaves the flag false.
 */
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

        /// <summary>Constructor</summary>
        public AccessibleAttribute(bool accessible)
        {
            Accessible = accessible;
        }

        public bool Accessible { get; private set; }
    }
}
