using System;
using System.Collections.Generic;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Factory
    /// </summary>
    public class ObjectFactory
    {
        /// <summary>
        /// Create.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="created"></param>
        /// <returns></returns>
        internal object Create<T>(out bool created)
        {
            // Creates one instance per requested type T and returns that same instance on later
            // calls until Purge. created is true only on the call that built it. The Dictionary
            // has no locking.
            Type key = typeof(T);
            created = false;
            if (!TypeRegistry.ContainsKey(key))
            {
                TypeRegistry[key] = CreateInstance(key);
                created = true;
            }
            return TypeRegistry[key];
        }

        /// <summary>
        /// Create.
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        private object CreateInstance(Type targetType)
        {
            // For an interface, the implementation is found by naming convention: drop the first
            // letter of the interface name and look in the same namespace. For example, IMock
            // becomes Mock.
            if(targetType.IsInterface)
            {   // IMock --> Mock

                var implName = targetType.Name.Substring(1);
                var implFull = string.Format("{0}.{1}", targetType.Namespace, implName);
                // Type.GetType with a name that is not assembly-qualified searches only the
                // calling assembly and mscorlib. The implementation must therefore live in this
                // assembly.
                var implType = Type.GetType(implFull); 
                if(implType == null)
                {
                    throw new ArgumentException(string.Format("Impl class not found: interface={0}, class={1}", targetType.Name, implFull));
                }
                targetType = implType;
            }

            // The target type needs a public parameterless constructor.
            return Activator.CreateInstance(targetType);
        }

        /// <summary>
        /// Purge.
        /// </summary>
        internal void Purge()
        {
            TypeRegistry.Clear();
        }

        /// <summary>
        /// Type registry.
        /// </summary>
        public Dictionary<Type, object> TypeRegistry = new Dictionary<Type, object>();
    }

    /// <summary>
    /// Cache
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public class ObjectCache<TValue>
    {
        private bool initialized = false;
        private TValue value;

        /// <summary>
        /// Get.
        /// </summary>
        /// <param name="initializer">función para generar el cacheo </param>
        public TValue Get(Func<TValue> initializer)
        {
            // A null or default result still counts as cached, because the flag is tracked
            // separately from the value. This class has no locking.
            if (!initialized)
            {
                value = initializer();
                initialized = true;
            }
            return value;
        }

        /// <summary>
        /// Purge.
        /// </summary>
        public void Purge()
        {
            // Clearing the value makes the next Get run its initializer again.
            value = default(TValue);
            initialized = false;
        }
    }

    /// <summary>
    /// Cache
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class ObjectCache<TKey, TValue>
    {
        #region Variables

        /// <summary>
        /// Dictionary.
        /// </summary>
        private Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();

        #endregion Variables

        /// <summary>
        /// Get.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="initializer">función para generar el cacheo </param>
        public TValue Get(TKey key, Func<TValue> initializer) 
        {
            // Adapts the parameterless initializer to the key-taking overload.
            return this.Get(key, (x) => { return initializer.Invoke(); });
        }

        /// <summary>
        /// Get.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="initializer">función para generar el cacheo </param>
        public TValue Get(TKey key, Func<TKey, TValue> initializer)
        {
            // The initializer runs once per key; a null TValue result is still cached. This class
            // has no locking.
            if (!values.ContainsKey(key))
            {
                values[key] = initializer(key);
            }
            return values[key];
        }

        /// <summary>
        /// Purge.
        /// </summary>
        public void Purge()
        {
            values.Clear();
        }
    }
}
