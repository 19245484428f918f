/*
 * Declares one parameter of a part: its type, key, position, requirement kind and description.
 * AllowMultiple lets one part carry several declarations, and Inherited passes them on to derived
 * classes.
 */
using System;

namespace ZenvoNor.ActionSequence
{
    /// <summary>
    /// パーツのパラメータやステータスなどを設定するためのAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = true)]
    public class PartParameterAttribute : System.Attribute
    {
        public enum RequireTypeDefinition
        {
            IN,
            OPTION,
            OUT
        }

        public Type ParameterType { get { return this.parameterType; } }
        public RequireTypeDefinition RequireType { get { return this.requireType; } }
        public string Key { get { return this.key; } }
        public int Index { get { return this.index; } }
        public string Description { get { return this.description; } }

        private Type parameterType;
        private RequireTypeDefinition requireType;
        private string key;
        private int index;
        private string description;

        /// <summary>
        /// All values come from the attribute arguments and cannot change afterwards, because the
        /// properties have no setters.
        /// </summary>
        public PartParameterAttribute(Type type, string key, int index, RequireTypeDefinition requireType, string description)
        {
            this.parameterType = type;
            this.key = key;
            this.index = index;
            this.requireType = requireType;
            this.description = description;

            return;
        }
    }
}
