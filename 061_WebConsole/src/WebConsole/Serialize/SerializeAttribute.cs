/*
 * Attribute with one flag marking whether an element takes part in serialization; it can be
 * applied to any target, once per target, and is not inherited; the constructor always sets the
 * flag.
 */
using System;

namespace WebConsole.Serialize
{
    /// <summary>
    /// 是否需要序列化的属性类
    /// </summary>
    [AttributeUsage(AttributeTargets.All,
        AllowMultiple = false,
        Inherited = false)]
    public class SerializeAttribute : Attribute
    {
        private bool isSerialization = true;

        /// <summary>
        /// SerializeAttribute
        /// </summary>
        /// <param name="attr0">是否序列化打开</param>
        public SerializeAttribute(bool attr0)
        {
            this.isSerialization = attr0;
        }

        public bool IsSerialization
        {
            get
            {
                return isSerialization;
            }
        }
    }
}
