/*
 * Base for objects that stand for a server-side reference: it keeps the connection, the reference
 * and a name-to-value property cache that subclasses read through GetProperty and fill by
 * constructor property sets, Refresh or Touch. Touch stores null so a name is remembered for
 * RefreshTouched, and refreshes merge only non-null values. InvokeMethod gives subclasses one
 * error path for remote calls. Scan runs a fixed order of PreScan, ScanNext, PostScan, a pack-wide
 * refresh and PostRefresh, and ScanNext must be overridden.
 */
using System;



namespace ZenvoNor.Provider.VM.VMware {
	
	public abstract class ManagedObject : ManagedClass {
		private Connection _conn;
		private VimApi.ManagedObjectReference _self;
		/// <summary>
		/// Created on first access through Properties; null until then.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, object> _properties;

		public static string CLASS { get { return "ManagedObject"; } }

		public string TypeName { get { return GetType().Name; } }

		internal Connection Conn { get { return _conn; } }
		internal VimApi.ManagedObjectReference Self { get { return _self; } }

		private System.Collections.Generic.Dictionary<string, object> Properties {
			get {
				if (_properties == null) {
					_properties = new System.Collections.Generic.Dictionary<string, object>();
				}
				return _properties;
			}
		}

		protected ManagedObject(Connection conn, VimApi.ManagedObjectReference self)
		{
			_conn = conn;
			_self = self;
			_properties = null;
			//ここでのプロパティの初期化は行わない。
		}

		protected object GetProperty(string name)
		{
			// Absent and touched names both read as null, so callers cannot tell them apart.
			if (Properties.ContainsKey(name)) {
				return Properties[name];
			} else {
				return null;
			}
		}

		protected void SetProperty(string name, object val)
		{
			Properties[name] = val;
		}

		internal string[] GetCurrentPropertyNames()
		{
			System.Collections.Generic.Dictionary<string, object> dic = Properties;
			string[] keys = new string[dic.Keys.Count];
			dic.Keys.CopyTo(keys, 0);
			// The structure object's cache key is no property path of the server's.
			return Array.FindAll(keys, delegate(string n) { return n != "*StructureObject"; });
		}

		internal void UpdateProperties(VimApi.DynamicProperty[] dps)
		{
			if (dps == null) {
				return;
			}
			foreach (VimApi.DynamicProperty dp in dps) {
				// Null values are skipped, so a null never clears an earlier value and a touched
				// entry stays null.
				if (dp.val != null) {
					try {
						CheckProperty(dp.name, dp.val);
						Properties[dp.name] = dp.val;
					} catch(Exception ex) {
						Trace.Log(ex.Message + " : " + dp.name);
					}
				}
			}
		}

		internal void Refresh(params string[] names)
		{
			VimApi.ObjectContent[] objs = _conn.RetrieveProperties(_self, names);
			foreach (VimApi.ObjectContent oc in objs) {
				if (oc.missingSet != null) {
					foreach (VimApi.MissingProperty mp in oc.missingSet) {
						// Missing paths are only logged; their cached entries keep whatever they
						// held.
						Trace.Log("missing : " + mp.path);
					}
				}
				UpdateProperties(oc.propSet);
			}
		}

		internal object Refresh(string name)
		{
			// If the server omitted the name, the earlier cached value, or null, is returned.
			Refresh(new string[] { name });
			if (Properties.ContainsKey(name)) {
				return Properties[name];
			} else {
				return null;
			}
		}

		internal void RefreshTouched()
		{
			// Requests every cached key, touched or loaded; after only TouchConfig on an empty
			// cache, just "config" is fetched.
			Refresh(GetCurrentPropertyNames());
		}

		internal void RefreshAll()
		{
			Refresh(GetAllPropertyNames());
		}

		internal void Touch(string name)
		{
			Properties[name] = null;
		}

		internal void Touch(string[] names)
		{
			Array.ForEach(names, Touch);
		}

		internal void TouchAll()
		{
			Touch(GetAllPropertyNames());
		}

		internal bool MorEquals(VimApi.ManagedObjectReference mor)
		{
			// A null mor throws NullReferenceException.
			return Self.type.Equals(mor.type) && Self.Value.Equals(mor.Value);
		}

		public override string ToString()
		{
			string text = GetType().ToString();
			// Keeps the text after the last dot, so a type named A.B.Datastore prints as
			// Datastore.
			text = text.Substring(text.LastIndexOf(".") + 1) + "\n";
			foreach (string key in Properties.Keys) {
				text = text + "  " + key + " = " + Properties[key] + "\n";
			}
			return text;
		}

		protected void InvokeMethod(Action method)
		{
			// Wraps the Action as a Func returning true so both overloads share one error path.
			this.InvokeMethod( delegate {
				method();
				return true;
			});
		}
		protected T InvokeMethod<T>(Func<T> method)
		{
			try {
				return method();
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(System.Web.Services.Protocols.SoapException ex ) {
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError, ex.Message);
				VmwareSdkException.ThrowException(message, ex);
				throw;
			}
			catch(System.Net.WebException ex) {
				string message = string.Format(Provider.VM.VMware.Resource.VimApiExecutionError , ex.Message);
				VmwareSdkException.ThrowException( message, ex );
				throw;
			}
			catch( System.Exception ) {
				// Other exceptions pass unchanged, unlike the per-method catches that turn them
				// into OperationException.
				throw;
			}
		}

		public object StructureObject {
			get {
				return GetProperty("*StructureObject");
			}
			internal set {
				SetProperty("*StructureObject" , value);
			}
		}

		public void Scan() {
			Logger.Information.Trace5("called");
			// Order matters: hooks run around ScanNext, then RefreshAll loads the pack before
			// PostRefresh reads it.
			ManagedObjectPack pack = new ManagedObjectPack(Conn);
			this.PreScan(pack);
			this.ScanNext(pack);
			this.PostScan(pack);

			pack.RefreshAll();
			this.PostRefresh(pack);
			Logger.Information.Trace5("end");
		}

		protected virtual void PreScan(ManagedObjectPack pack) {
		}

		protected virtual void PostScan(ManagedObjectPack pack) {
		}

		public void Scan(ManagedObjectPack pack) {
			// Joins a caller's pack and walks on, without the hooks or the refresh that Scan()
			// performs.
			pack.Add(this);
			this.ScanNext(pack);
		}

		protected virtual void PostRefresh(ManagedObjectPack pack) {
		}

		protected virtual void ScanNext(ManagedObjectPack pack) {
			// Types without their own ScanNext fail here when scanned.
			Trace.Fail("not supported : " + TypeName);
		}
	}
}
