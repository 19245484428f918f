/*
 * Checks the job named by the "Job" output parameter of a CIM method response against a target job
 * state fixed at construction. Each Check call resolves the job reference, loads the job through
 * the client, logs its progress, and returns true once the job state equals the target.
 * Completed-with-errors, killed and terminated states raise OperationException instead. Any
 * exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;
using System.Xml.Serialization;
using System.IO;

namespace ZenvoNor.Provider.Smis
{
	/// <summary>
	/// Processing of checking the execution status, such as invoke.
	/// </summary>
	public class InvokeStatusWatcher : WatcherBase
	{
		private JobState _targetStatus;
		private CIM _res;
		private WbemStorageClient _client;

		/// <summary>
		/// client.
		/// </summary>
		public WbemStorageClient Client
		{
			get { return _client; }
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="client"></param>
		/// <param name="res"></param>
		/// <param name="targetStatus"></param>
		/// <param name="timeout"></param>
		public InvokeStatusWatcher(Manager manager, WbemStorageClient client, CIM res, JobState targetStatus, int timeout)
			: base(manager, timeout)
		{
			_client = client;
			_res = res;
			_targetStatus = targetStatus;
		}

		/// <summary>
		/// Operation check
		/// </summary>
		/// <returns></returns>
		protected override bool Check()
		{
			try
			{
				// Takes the first reference in the Job parameter, which may be a full instance
				// path or a bare instance name; any other form returns false without loading a
				// job.
				VALUEREFERENCE outJobObj = _res._Message._SimpleRsp._MethodResponse._ParamVals["Job"]._RefValues[0];
				INSTANCENAME jobInsName = null;
				if (outJobObj.Item is INSTANCEPATH)
				{
					jobInsName = ((INSTANCEPATH)outJobObj.Item).INSTANCENAME;
				}
				else if (outJobObj.Item is INSTANCENAME)
				{
					jobInsName = (INSTANCENAME)outJobObj.Item;
				}
				else
				{
					return false;
				}
				JobObj job = JobObj.GetInstance(this.Client, jobInsName);
				SmisProviderLog.DebugLog(this.GetType().Name, DLevel.DEBUG, string.Format(">>>> {0}... [{1}] progress({2}%)", job.Description, job.JobState, job.PercentComplete));
			
				// The target test runs before the error tests, so a target of
				// Completed_With_Errors returns true instead of throwing.
				if (job.JobState == (int)_targetStatus)
				{
					SmisProviderLog.DebugLog(this.GetType().Name, DLevel.DEBUG, string.Format(">>>> {0}... {1} [{2}]", job.Description, job.StatusDescriptions, job.OperationalStatus));
					return true;
				}
				// Exceptional error stop postprocessing
				if (job.JobState == (int)JobState.Completed_With_Errors)
				{
					// GetErrors is called with no parameters; a null reply falls back to the job's
					// own error description and code.
					CIM ret = this.Client.InvokeMethod(job.InstanceName, "GetErrors", new List<PARAMVALUE>());
					if (ret == null)
					{
						throw new OperationException(string.Format(Resources.SMIS_OperationError, string.Format("{0} [{1}]", job.ErrorDescription, job.ErrorCode)));
					}
					if (ret._Message._SimpleRsp._MethodResponse._ParamVals["Errors"] != null && ret._Message._SimpleRsp._MethodResponse._ParamVals["Errors"]._Values.Count != 0)
					{
						// The first Errors value is an XML-serialized INSTANCE whose Message
						// property becomes the exception text.
						XmlSerializer serializer = new XmlSerializer(typeof(INSTANCE));
						string values = ret._Message._SimpleRsp._MethodResponse._ParamVals["Errors"]._Values[0];
						INSTANCE wqlException = serializer.Deserialize(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(values))) as INSTANCE;
						throw new OperationException(string.Format(Resources.SMIS_OperationError, wqlException._Properties["Message"].ConvertToString()));
					}
					else
					{
						throw new OperationException(string.Format(Resources.SMIS_OperationError, string.Format("{0} [{1}]", job.ErrorDescription, job.ErrorCode)));
					}
				}
				if (job.JobState == (int)JobState.Killed || job.JobState == (int)JobState.Terminated)
				{
					throw new OperationException(string.Format(Resources.SMIS_OperationError, job.StatusDescriptions));
				}
				
				// Any other state, such as a job still running, returns false.
				return false;
			}
			catch (Exception ex)
			{
				SmisProviderLog.DebugLog(this.GetType().Name, DLevel.DEBUG, ex);
				// A bare throw keeps the original stack trace after logging.
				throw;
			}
		}
	}
}
