/*
 * File areas keyed by a file id: creating one returns the id through an out parameter, and the id
 * is then used for listing, validating, resolving paths and deleting.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Models.Responses.v20130406;

namespace ZenvoNor.WebConnector.Logics
{
	public interface IFileLogic : ILogic
	{

		ZenvoNor.Model.DirectoryContents GetDirectoryContents(string fileId);
		string CreateFileIdDirectory(out string fileId);
		void DeleteFile(string fileId);
		void ValidateFileId(string fileId);
		FileList GetFileList(string fileId);
		string GetFullPath(string fileId, string file);
	}
}
