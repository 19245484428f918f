/*
 * Creates a datastore on a VMware host and optionally applies storage I/O control settings,
 * leaving the kind-specific work to subclasses. WorkerImpl first validates the input, having the
 * subclass build spec through CreateCreateDatastoreSpec. It then connects, resolves the host with
 * its datastore and storage systems into protected fields, and calls CreateDatastoreImpl.
 * Afterwards it finds the new datastore by name, applies spec.IormSpec when one exists and the
 * manager version allows it, and updates the CMDB for the host.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// データストアの作成処理
	/// </summary>
	/// <typeparam name="specType">仕様</typeparam>
	internal abstract class CreateDatastore<specType> : EntityOperation, ICreateDatastore where specType : CreateDatastoreSpec
	{
		private Model.Manager vmServerManager;
		private Model.Machine vmServerMachine;
		private Model.StorageProfile datastoreInfo;
		internal CustomPropertyUtils Properties;
		/// <summary>
		/// Machine name and datastore name, used in the start and end trace lines.
		/// </summary>
		private string paramString;
		
		/// <summary>
		/// VMwareコネクション
		/// </summary>
		protected Connection conn;

		/// <summary>
		/// ホストシステム
		/// </summary>
		protected HostSystem targetHost;

		/// <summary>
		/// データストアシステム
		/// </summary>
		protected HostDatastoreSystem targetDatastoreSystem;

		/// <summary>
		/// ストレージシステム
		/// </summary>
		protected HostStorageSystem targetStorageSystem;

		/// <summary>
		/// vmware サーバ用の マネージャを返します。
		/// </summary>
		public Model.Manager VMServerManager { get { return vmServerManager; } }

		/// <summary>
		/// vmware サーバのホストを返します。
		/// </summary>
		public Model.Machine VMServerMachine { get { return vmServerMachine; } }
		/// <summary>
		/// データストア情報を返します。
		/// </summary>
		public Model.StorageProfile DatastoreInfo { get { return datastoreInfo; } }

		/// <summary>
		/// 操作仕様
		/// </summary>
		internal specType spec = default(specType);
		/// <summary>
		/// データストア作成操作
		/// </summary>
		/// <param name="manager">マネージャ</param>
		/// <param name="vmServerManager">サーバマネージャ</param>
		/// <param name="vmServerMachine">ホスト</param>
		/// <param name="datastoreInfo">データストア情報</param>
		/// <param name="properties">他プロパティ</param>
		public CreateDatastore(Model.Manager manager, Model.Manager vmServerManager, Model.Machine vmServerMachine, 
			Model.StorageProfile datastoreInfo, Model.CustomProperty[] properties)
			: base(manager, VMwareOperation.GetTimeout("CreateDatastore", 600))
		{
			this.vmServerManager = vmServerManager;
			this.vmServerMachine = vmServerMachine;
			this.datastoreInfo = datastoreInfo;
			this.Properties = new CustomPropertyUtils(properties);
			// A null datastoreInfo gives an empty name here and is rejected later by
			// ValidateParamter. vmServerMachine, however, must not be null, because its Name is
			// read on the next line.
			string dsName = this.datastoreInfo != null ? this.datastoreInfo.Name : string.Empty;
			this.paramString = this.vmServerMachine.Name + "  --> " + dsName;
		}

		/// <summary>
		/// データストア作成操作の開始
		/// </summary>
		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + this.paramString);
			// Validation runs before connecting, so bad input fails without contacting the server.
			ValidateParamter();

			ProgressPercentage = 5;
			conn = GetConnection(this.Manager);
			ProgressPercentage = 10;
			targetHost = FindHostSystem(conn, this.VMServerMachine);
			targetDatastoreSystem = targetHost.GetHostDatastoreSystem();
			targetStorageSystem = targetHost.GetHostStorageSystem();

			ProgressPercentage = 20;
			CreateDatastoreImpl();
			// The datastore is looked up again by the requested name, so CreateDatastoreImpl must
			// create it under DatastoreInfo.Name.
			Datastore datastore = FindDatastore(conn, datastoreInfo.Name);
			SetDatastoreIORM(conn, datastore);

			ProgressPercentage = 90;
			UpdateCmdbWithLock(conn, this.VMServerManager, this.VMServerMachine, targetHost, true);
			ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok : " + this.paramString);
		}

		private void ValidateParamter()
		{
			if (this.DatastoreInfo == null)
				throw new OperationException("DatastoreInfo");

			if (string.IsNullOrEmpty(this.DatastoreInfo.Name))
				throw new OperationException(Resource.DatastoreNotSpecified);

			// The subclass builds spec here, after the name checks. Check returning false is
			// reported as a missing LUN.
			CreateCreateDatastoreSpec();

			if (this.spec.Check() == false)
				throw new OperationException(Resource.LunNotSpecified);

			Logger.Out.Trace1("target lun : {0}", this.spec);
			foreach(KeyValuePair<string, string> prop in this.Properties.ToDictionary())
				Logger.Out.Trace1("prop {0} = {1}", prop.Key, prop.Value);
		}

		/// <summary>
		/// 仕様の作成
		/// </summary>
		protected abstract void CreateCreateDatastoreSpec();

		/// <summary>
		/// データストア作成実処理
		/// </summary>
		protected abstract void CreateDatastoreImpl();

		/// <summary>
		/// ストレージIO情報仕様の作成
		/// </summary>
		/// <returns>ストレージIO情報仕様</returns>
		protected VimApi.StorageIORMConfigSpec CreateStorageIORMConfigSpec()
		{
			// Builds an I/O control spec from the custom properties, setting only the fields whose
			// properties are present. It returns null when none of them are present.
			VimApi.StorageIORMConfigSpec iormSpec = new VimApi.StorageIORMConfigSpec();
			bool isConfigured = false;

			bool? enable = Properties.EnableStorageIoc();
			if (enable.HasValue)
			{
				isConfigured = true;
				
				iormSpec.enabled = enable.Value;
				iormSpec.enabledSpecified = true;
			}

			string unit = null;
			int? threshold = Properties.StorageIocThreshold(out unit);
			// An empty unit rejects the threshold even when no threshold value is present.
			if (unit == string.Empty)
				throw new ArgumentException("DATASTORE.IOC.THRESHOLD");
			if (threshold.HasValue)
			{
				// A threshold is accepted only when control is explicitly enabled in the same
				// properties.
				if (iormSpec.enabledSpecified.Not() || iormSpec.enabled.Not())
					throw new ArgumentException("DATASTORE.IOC.THRESHOLD");

				isConfigured = true;

				if (unit == "ms")
				{
					iormSpec.congestionThresholdMode = "manual";
					iormSpec.congestionThreshold = threshold.Value;
					iormSpec.congestionThresholdSpecified = true;
				}
				else if (unit == "%")
				{
					// Percent thresholds must be between 50 and 100 inclusive. For example, 75%
					// sets percentOfPeakThroughput to 75 in automatic mode, while 40% throws. A
					// unit other than ms or % marks the spec as configured but sets no threshold
					// field.
					if (threshold.Value < 50 || 100 < threshold.Value)
						throw new ArgumentException("DATASTORE.IOC.THRESHOLD");

					iormSpec.congestionThresholdMode = "automatic";
					iormSpec.percentOfPeakThroughput = threshold.Value;
					iormSpec.percentOfPeakThroughputSpecified = true;
				}
			}

			bool? iostatCollect = Properties.EnableStorageIocIostatCollect();
			if (iostatCollect.HasValue)
			{
				// Stats collection may be set only when control is not explicitly enabled.
				if (iormSpec.enabledSpecified && iormSpec.enabled)
					throw new ArgumentException("DATASTORE.IOC.IOSTAT.COLLECT");

				isConfigured = true;
				iormSpec.statsCollectionEnabled = iostatCollect.Value;
				iormSpec.statsCollectionEnabledSpecified = true;
			}

			bool? sdrsStat = Properties.EnableStorageIocSdrsIostat();
			if (sdrsStat.HasValue)
			{
				isConfigured = true;
				// The property turns aggregation on, while the spec field turns it off, so the
				// value is inverted: true gives statsAggregationDisabled false.
				iormSpec.statsAggregationDisabled = sdrsStat.Value.Not();
				iormSpec.statsAggregationDisabledSpecified = true;
			}

			if (isConfigured.Not())
				return null;

			return iormSpec;
		}


		/// <summary>
		/// IORM プロパティの設定
		/// </summary>
		/// <param name="conn">コネクション オブジェクト</param>
		/// <param name="datastore">データストア オブジェクト</param>
		private void SetDatastoreIORM(Connection conn, Datastore datastore)
		{
			// Nothing is done when no I/O control spec was built, or when
			// ValidateManagerVersion50Under returns true for the manager.
			if (this.spec.IormSpec == null)
				return;

			if (conn.ValidateManagerVersion50Under(conn.ServiceContent.about))
				return;

			StorageResourceManager srm = new StorageResourceManager(conn, conn.ServiceContent.storageResourceManager);
			Task task = srm.ConfigureDatastoreIorm(datastore, this.spec.IormSpec);
			WaitFor(task);
		}
	}
}
