/*
 * Gives managed object wrappers a per-class table that maps property names to expected types. The
 * table is built once per runtime type by the overridable CreatePropertyTable and cached in a
 * static dictionary shared by all subclasses. Callers read it through PropertyTable, which returns
 * a filtered copy, and use it to list property names or to type-check values. The logging
 * shortcuts forward to the shared VMwareLogger levels.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
    public abstract class ManagedClass
    {
        #region Logger

        internal static LoggerAdapter Error { get { return VMwareLogger.Error; } }

        internal static LoggerAdapter Warning { get { return VMwareLogger.Warning; } }

        internal static LoggerAdapter Info { get { return VMwareLogger.Info; } }

        internal static LoggerAdapter Trace { get { return VMwareLogger.Trace2; } }

        internal static LoggerAdapter Sdk { get { return VMwareLogger.Trace4; } }

        internal static LoggerAdapter Verbose { get { return VMwareLogger.Trace5; } }

        #endregion

        #region Property Table Handling

        protected virtual Dictionary<string, Type> CreatePropertyTable()
        {
            return new Dictionary<string, Type>();
        }

        /// <summary>
        /// The default filter keeps every entry and copies it into a new dictionary, so callers can
        /// change the result without touching the cached table.
        /// </summary>
        protected virtual Dictionary<string, Type> FilterPropertyTable(Dictionary<string, Type> table)
        {
            Dictionary<string, Type> retVal = new Dictionary<string, Type>();

            foreach (KeyValuePair<string, Type> pair in table)
            {
                retVal.Add(pair.Key, pair.Value);
            }

            return retVal;
        }
        protected Dictionary<string, Type> PropertyTable
        {
            get
            {
                Type t;
                // The lock guards the shared static cache, so CreatePropertyTable runs at most
                // once per runtime type even when callers run concurrently; each call still
                // returns a fresh copy.
                lock (_propertyTables)
                {
                    t = this.GetType();
                    if (!_propertyTables.ContainsKey(t))
                    {
                        _propertyTables.Add(t, CreatePropertyTable());
                    }
                    return FilterPropertyTable(_propertyTables[t]);
                }
            }
        }
        protected void CheckProperty(string name, object val)
        {
            // name must be a key in the table, or the indexer throws KeyNotFoundException before
            // any type check happens.
            if (!this.PropertyTable[name].IsInstanceOfType(val))
            {
                string message = "Type check failed : " + "expected=" + val.GetType() +
                    " but retrieved=" + this.PropertyTable[name];

                throw new OperationException(message);
            }
        }

        public string[] GetAllPropertyNames()
        {
            Dictionary<string, System.Type> props = this.PropertyTable;
            string[] names = new string[props.Keys.Count];
            props.Keys.CopyTo(names, 0);
            return names;
        }

        #endregion

        #region Inner Fields

        private static Dictionary<Type, Dictionary<string, Type>> _propertyTables = new Dictionary<Type, Dictionary<string, Type>>();

        #endregion
    }
}
