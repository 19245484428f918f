/*
 * Base for spec builder parameters. PrepareObject fills and logs the subclass's values, Validate
 * runs the subclass check under a given error mode, and SortPriority orders instances by ascending
 * Priority. A failed check marks SuccessValidate false and then rethrows, warns or only logs,
 * depending on the ErrorProcessType passed to Validate.
 */
using System;
using ZenvoNor.Provider;
using VimApi;
using ZenvoNor.Model;
using ZenvoNor;


namespace ZenvoNor.Provider.VM.VMware
{
	abstract class VirtualMachineConfigSpecBuilderParam
	{
		private VMwareOperation.NotifyMessageMethod notifyMessage;
		private bool doValidate = true;
		private bool successValidate = true;
		private int priority = Int32.MaxValue;
		/// <summary>
		/// Stays Exception until Validate stores the caller's mode.
		/// </summary>
		private ErrorProcessType errorProcessType = ErrorProcessType.Exception;

		internal bool DoValidate
		{
			get
			{
				return doValidate;
			}
		}
		internal bool SuccessValidate
		{
			get
			{
				return successValidate;
			}
		}
		internal int Priority
		{
			get
			{
				return priority;
			}
		}

		internal VirtualMachineConfigSpecBuilderParam(VMwareOperation.NotifyMessageMethod method, int priority, bool doValidate)
		{
			this.notifyMessage = method;
			this.priority = priority;
			this.doValidate = doValidate;
		}
		internal VirtualMachineConfigSpecBuilderParam(VMwareOperation.NotifyMessageMethod method)
			: this(method, Int32.MaxValue, true)
		{}

		protected void PrintLog(String messageFormat, params object[] args)
		{
			PrintLog(EventHistoryLevel.Information, messageFormat, args);
		}

		protected void PrintLog(EventHistoryLevel level, String messageFormat, params object[] args)
		{
			String vmsgCache = String.Format(messageFormat, args);
			VMwareLogger.Trace1.Log(vmsgCache);
			if (notifyMessage != null)
			{
				// The callback receives the unformatted message and its arguments, not the
				// formatted text.
				notifyMessage(level, messageFormat, args);
			}
		}

		/// <summary>
		/// Warning logs and notifies, Exception logs and throws OperationException, and any other
		/// mode only logs.
		/// </summary>
		protected void ErrorProcess(String messageFormat, params object[] args)
		{
			if (Equals(this.errorProcessType, ErrorProcessType.Warning))
			{
				PrintLog(messageFormat, args);
				return;
			}
			if (Equals(this.errorProcessType, ErrorProcessType.Exception))
			{
				String vmsgCache = String.Format(messageFormat, args);
				VMwareLogger.Trace1.Log(vmsgCache);
				throw new OperationException(vmsgCache);
			}
			String vmsgCache_2 = String.Format(messageFormat, args);
			VMwareLogger.Trace1.Log(vmsgCache_2);
		}

		protected void ErrorProcess(Exception e)
		{
			if (Equals(this.errorProcessType, ErrorProcessType.Exception))
			{
				VMwareLogger.Trace1.Log(e.Message);
				throw e;
			}
			// Non-exception modes pass the message through the string overload with the same mode
			// rules.
			ErrorProcess("{0}", e.Message);
		}

		internal void PrepareObject()
		{
			try
			{
				PrepareObjectImpl();
				PrintLogObject();
			}
			catch (Exception e)
			{
				VMwareLogger.Trace1.Log(e.Message);
				throw;
			}
		}

		/// <summary>
		/// Errors raised while logging are only traced, so logging never stops preparation.
		/// </summary>
		internal void PrintLogObject()
		{
			try
			{
				PrintLogObjectImpl();
			}
			catch (Exception e)
			{
				VMwareLogger.Trace1.Log(e.Message);
			}
		}

		internal void Validate(ErrorProcessType errorProcessType)
		{
			try
			{
				this.errorProcessType = errorProcessType;
				ValidateImpl();
			}
			catch (Exception e)
			{
				// successValidate is never set back to true, so one failure marks the instance as
				// failed for good.
				successValidate = false;
				ErrorProcess(e);
			}
		}
		internal static Comparison<VirtualMachineConfigSpecBuilderParam> SortPriority()
		{
			// Lower Priority sorts first; instances built with the default Int32.MaxValue sort
			// last.
			return delegate(VirtualMachineConfigSpecBuilderParam a, VirtualMachineConfigSpecBuilderParam b) { return a.Priority - b.Priority; } ;
		}

		protected abstract void PrepareObjectImpl();
		protected abstract void PrintLogObjectImpl();
		protected abstract void ValidateImpl();
	}
}
