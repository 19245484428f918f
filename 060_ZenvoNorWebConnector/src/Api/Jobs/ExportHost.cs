/*
 * Exports a virtual machine to a newly created file-id directory and reports the file id with the
 * job detail. ExecuteJob resolves the host to a VM, picks an export format for the requested Type,
 * creates the directory, and starts the export job. It stores the new file id in FileId, and
 * GetJobDetail later copies it into the export job detail.
 */
namespace ZenvoNor.WebConnector.Api.Jobs
{
	using ZenvoNor.Model;
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Requests.v20130406;
	using ZenvoNor.WebConnector.Models.Responses.v20110902;
	using ZenvoNor.WebConnector.Models.Responses.v20130406;
	using ZenvoNor.WebConnector.Models.Validator;


	[SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
	class ExportHost : ExecuteJobOperationBase
	{
		/// <summary>
		/// Set only by ExecuteJob, so it stays null until that method has run to completion.
		/// </summary>
		public string FileId { get; set; }

		public ExportHost(Models.Requests.v20130406.ExportHost req)
		{
			this.Request = req;
		}
		public Models.Requests.v20130406.ExportHost Request { get; set; }

		protected override string ExecuteJob()
		{
			if (this.Request == null)
			{
				throw new HttpBadRequestException("Missing request body.");
			}
			ExportHostValidator.Validate(this.Request);

			var hostLogic = LogicFactory.Get<IHostLogic>();
			var fileLogic = LogicFactory.Get<IFileLogic>();
			var importExportLogic = LogicFactory.Get<IImportExportLogic>();

			var vm = hostLogic.GetVMByHostDesignator(this.Request.Host);
			Logger.Info("Type = {0}", this.Request.Type);
			Logger.Info("Host = {0}", vm);

			// The export format depends on both the VM's machine and the requested Type; its Type
			// is then passed to the export call.
			var format = importExportLogic.GetVirtualMachineExportFormat(vm.Machine, this.Request.Host, this.Request.Type);

			string fileId;
			// CreateFileIdDirectory returns the directory path and hands back the new id through
			// the out parameter.
			var exportDir = fileLogic.CreateFileIdDirectory(out fileId);
			Logger.Info("Export Directory: {0}", exportDir.MapBackSlashToSlash());

			var jobId = Client.ExportVirtualMachine(vm.Machine.Identifier, format.Type, exportDir, null);
			// FileId is assigned only after the export call returns, so an export that throws
			// leaves it unset.
			FileId = fileId;

			return jobId;
		}

		/// <summary>
		/// Loads the job detail as an ExportJobDetail and attaches the stored FileId, so the
		/// response names the export directory's id.
		/// </summary>
		protected override JobDetail GetJobDetail(string jobId)
		{
			var jobLogic = LogicFactory.Get<IJobLogic>();
			var detail = jobLogic.GetJobDetail<ExportJobDetail>(jobId);
			detail.FileID = this.FileId;
			return detail;
		}
	}
}
