/*
 * Wraps the guest operations manager, whose three properties each hold a ManagedObjectReference to
 * a further manager. CreatePropertyTable registers the three property names with that type. Each
 * property then has three accessors: a getter that reads the value through GetProperty, a Refresh
 * method that returns the result of Refresh, and a Touch method that passes the name to Touch. The
 * PROP_ constants tie the table entries to these accessors, so renaming a constant changes both at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class GuestOperationsManager : ManagedObject
    {
        public static string CLASS { get { return "GuestOperationsManager"; } }

        public GuestOperationsManager(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public GuestOperationsManager(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> dict = base.CreatePropertyTable();

            // Dictionary.Add throws ArgumentException if the base table already holds one of these
            // keys, so these names must not overlap with those registered by ManagedObject.
            dict.Add(PROP_AuthManager, typeof(ManagedObjectReference));
            dict.Add(PROP_FileManager, typeof(ManagedObjectReference));
            dict.Add(PROP_ProcessManager, typeof(ManagedObjectReference));

            return dict;
        }


        /// <summary>
        /// The new modifier hides the ManagedObject version, so a call made through the base type
        /// still reaches the base method, not this one.
        /// </summary>
        public static new GuestOperationsManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, GuestOperationsManager>(mors, conn.CreateGuestOperationsManager);
        }
        public static new GuestOperationsManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, GuestOperationsManager>(ocs, conn.CreateGuestOperationsManager);
        }

        public static string PROP_AuthManager { get { return "authManager"; } }
        public ManagedObjectReference AuthManager
        {
            get
            {
                object obj = GetProperty(PROP_AuthManager);
                // A null value passes through the cast as null, while a value of any other type
                // throws InvalidCastException.
                return (ManagedObjectReference)obj;
            }
        }
        public ManagedObjectReference RefreshAuthManager()
        {
            object obj = Refresh(PROP_AuthManager);
            return (ManagedObjectReference)obj;
        }
        public void TouchAuthManager()
        {
            Touch(PROP_AuthManager);
        }

        public static string PROP_FileManager { get { return "fileManager"; } }
        public ManagedObjectReference FileManager
        {
            get
            {
                object obj = GetProperty(PROP_FileManager);
                return (ManagedObjectReference)obj;
            }
        }
        public ManagedObjectReference RefreshFileManager()
        {
            object obj = Refresh(PROP_FileManager);
            return (ManagedObjectReference)obj;
        }
        public void TouchFileManager()
        {
            Touch(PROP_FileManager);
        }

        public static string PROP_ProcessManager { get { return "processManager"; } }
        public ManagedObjectReference ProcessManager
        {
            get
            {
                object obj = GetProperty(PROP_ProcessManager);
                return (ManagedObjectReference)obj;
            }
        }
        public ManagedObjectReference RefreshProcessManager()
        {
            object obj = Refresh(PROP_ProcessManager);
            return (ManagedObjectReference)obj;
        }
        public void TouchProcessManager()
        {
            Touch(PROP_ProcessManager);
        }
    }
}
