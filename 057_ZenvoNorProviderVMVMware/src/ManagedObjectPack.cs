/*
 * Holds the managed objects of one connection, grouped first by reference type string and then by
 * reference value, and refreshes their cached properties in batched RetrieveProperties calls. Add
 * accepts an object only when its Conn matches the pack's connection, and it ignores duplicates.
 * Each refresh method builds one ObjectSpec per stored object and one PropertySpec per type. The
 * shared private Refresh then sends them and pushes each returned property set back into the
 * matching stored object. The buckets are the only state, and a bucket is created the first time
 * its type is looked up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class ManagedObjectPack
    {
        #region Logger

        internal static LoggerAdapter Error { get { return VMwareLogger.Error; } }

        internal static LoggerAdapter Warning { get { return VMwareLogger.Warning; } }

        internal static LoggerAdapter Info { get { return VMwareLogger.Info; } }

        internal static LoggerAdapter Trace { get { return VMwareLogger.Trace2; } }

        internal static LoggerAdapter Sdk { get { return VMwareLogger.Trace4; } }

        internal static LoggerAdapter Verbose { get { return VMwareLogger.Trace5; } }

        #endregion

        #region Members

        private Connection conn;

        public Connection Conn
        {
            get { return conn; }
        }

        #endregion

        #region Private Fields

        private Dictionary<string, Dictionary<string, ManagedObject>> _items =
            new Dictionary<string, Dictionary<string, ManagedObject>>();

        #endregion

        #region Construct

        public ManagedObjectPack(Connection conn)
        {
            this.conn = conn;
        }

        #endregion

        #region Retrieve

        /// <summary>
        /// Creates an empty bucket on first use, so even a lookup such as Get or Contains on an
        /// unseen type adds an empty entry to _items.
        /// </summary>
        private Dictionary<string, ManagedObject> Items(string type)
        {
            if (!_items.ContainsKey(type))
            {
                _items.Add(type, new Dictionary<string, ManagedObject>());
            }
            return _items[type];
        }

        /// <summary>
        /// Throws KeyNotFoundException when the value is not stored; call Contains first if the
        /// object may be absent.
        /// </summary>
        public ManagedObject Get(ManagedObjectReference mor)
        {
            return Items(mor.type)[mor.Value];
        }

        public IEnumerator<ManagedObject> GetEnumerator()
        {
            foreach (string type in _items.Keys)
            {
                foreach (ManagedObject mo in Items(type).Values)
                {
                    yield return mo;
                }
            }
        }

        public T[] GetAll<T>()
            where T : ManagedObject
        {
            List<T> retVal = new List<T>();

            // Buckets are keyed by the reference's type string, so this finds objects only when
            // that string equals T's simple class name. For example, GetAll<VirtualMachine>()
            // reads the "VirtualMachine" bucket, and the is-check drops anything of another class
            // stored there.
            foreach (ManagedObject mo in Items(typeof(T).Name).Values)
            {
                if (mo is T)
                {
                    retVal.Add((T)mo);
                }
            }
            return retVal.ToArray();
        }

        #endregion

        #region Storing

        public void Add(ManagedObject mo)
        {
            Verbose.AssertNotNull(mo, "mo");

            // An object from another connection is logged and silently skipped rather than
            // rejected with an exception.
            if (conn != mo.Conn)
            {
                Trace.Log("mo.Conn != mor.conn");
                return;
            }
            // A second object with the same reference is ignored, so the first instance stays the
            // one that refreshes update.
            if (!Contains(mo))
            {
                Items(mo.Self.type).Add(mo.Self.Value, mo);
            }
        }

        #endregion

        #region Check

        public bool Contains(ManagedObjectReference mor)
        {
            return Items(mor.type).ContainsKey(mor.Value);
        }

        public bool Contains(ManagedObject mo)
        {
            return Contains(mo.Self);
        }

        #endregion

        #region Propery Refreshing

        // Common Method
        private void Refresh(PropertySpec[] pSpecs, ObjectSpec[] oSpecs)
        {
            if (oSpecs == null || oSpecs.Length == 0)
            {
                Verbose.Log("Refresh target is empty.");
                return;
            }

            ObjectContent[] objContents = conn.RetrieveProperties(pSpecs, oSpecs);

            // A returned content is skipped when its reference or property set is null, or when
            // its object is not in the pack.
            foreach (ObjectContent objContent in objContents)
            {
                if (objContent != null && objContent.obj != null && objContent.propSet != null &&
                    Contains(objContent.obj))
                {
                    Get(objContent.obj).UpdateProperties(objContent.propSet);
                }
            }
        }

        public void RefreshAll()
        {
            Verbose.Log("called");

            // Make PropertySpec
            List<PropertySpec> pSpecList = new List<PropertySpec>();
            // Make ObjectSpec
            List<ObjectSpec> oSpecList = new List<ObjectSpec>();
            // For each type, every object gets an ObjectSpec, but the property paths come only
            // from the first object enumerated. Objects of that type whose property table differs
            // are still refreshed with these paths.
            foreach (string type in _items.Keys)
            {
                string[] names = null;
                foreach (ManagedObject mo in _items[type].Values)
                {
                    ObjectSpec oSpec = new ObjectSpec();
                    oSpec.obj = mo.Self;
                    oSpecList.Add(oSpec);

                    if (names == null)
                    {
                        names = mo.GetAllPropertyNames();
                    }
                }

                if (names != null)
                {
                    PropertySpec pSpec = new PropertySpec();
                    pSpec.all = false;
                    pSpec.type = type;
                    pSpec.pathSet = names;
                    pSpecList.Add(pSpec);
                }
            }

            // Skips the server call when the pack is empty; the private Refresh also guards
            // against an empty object list.
            if (oSpecList.Count > 0)
            {
                Refresh(pSpecList.ToArray(), oSpecList.ToArray());
            }
        }

        public void RefreshTouched()
        {
            Verbose.Log("called");

            List<PropertySpec> pSpecList = new List<PropertySpec>();
            List<ObjectSpec> oSpecList = new List<ObjectSpec>();
            foreach (string type in _items.Keys)
            {
                // Unlike RefreshAll, the paths are the union of each object's current property
                // names, de-duplicated in first-seen order. For example, objects reporting {a,b}
                // and {b,c} give the path set {a,b,c}.
                List<string> names = new List<string>();
                foreach (ManagedObject mo in _items[type].Values)
                {
                    string[] moNames = mo.GetCurrentPropertyNames();
                    foreach (string name in moNames)
                    {
                        if (!names.Contains(name))
                        {
                            names.Add(name);
                        }
                    }

                    ObjectSpec oSpec = new ObjectSpec();
                    oSpec.obj = mo.Self;
                    oSpecList.Add(oSpec);
                }

                // A type with no touched names still contributes its ObjectSpecs, but it gets no
                // PropertySpec.
                if (names.Count > 0)
                {
                    PropertySpec pSpec = new PropertySpec();
                    {
                        pSpec.all = false;
                        pSpec.type = type;
                        pSpec.pathSet = names.ToArray();
                    }
                    pSpecList.Add(pSpec);
                }
            }

            if (oSpecList.Count > 0)
            {
                Refresh(pSpecList.ToArray(), oSpecList.ToArray());
            }
        }

        public void Refresh(string type, string name)
        {
            Refresh(type, new string[] { name });
        }

        public void Refresh(string type, string[] names)
        {
            Verbose.Log("called");

            // Make PropertySpec
            List<PropertySpec> pSpecList = new List<PropertySpec>();
            List<ObjectSpec> oSpecList = new List<ObjectSpec>();
            // Refreshes the given paths on every stored object of the type. An unknown type yields
            // an empty bucket, and the method returns early below without a server call.
            foreach (ManagedObject mo in Items(type).Values)
            {
                ObjectSpec oSpec = new ObjectSpec();
                oSpec.obj = mo.Self;
                oSpecList.Add(oSpec);
            }

            PropertySpec pSpec = new PropertySpec();
            {
                pSpec.all = false;
                pSpec.type = type;
                pSpec.pathSet = names;
            }
            pSpecList.Add(pSpec);

            if (oSpecList.Count <= 0)
            {
                return;
            }
            Refresh(pSpecList.ToArray(), oSpecList.ToArray());
        }

        #endregion
    }
}
