/*
 * Holds the client's launch arguments: the required Id, Operation and RemoteHostOrIp, plus the
 * session and the list of files to transfer. Every constructor creates a fresh Session and an
 * empty file list. It then tries to fill RemoteHostOrIp from ClickOnce activation data when the
 * host was not given. ValidateImpl rejects a blank Id or host and any Operation other than Upload
 * or Download, throwing ApplicationExit with the name of the failing argument.
 */
using ZenvoNor.Gui.Models;
using System;
using System.Collections.Generic;
using System.Deployment.Application;

namespace ZenvoNor.Gui.FileTransferClient
{
    sealed class FileTransferClientArguments : ConsoleArgumentsWrapper, IArguments, IEndpoint
    {
        [Argument(Required = true)]
        public string Id { get; set; }

        [Argument(Required = true)]
        public string Operation { get; set; }

        [Argument(Required = true)]
        public string RemoteHostOrIp { get; set; }

        public bool IsUpload
        {
            // The comparison ignores case, so "upload" also matches. A null Operation compares as
            // less and matches neither property.
            get { return 0 == string.Compare(Operation, "Upload", true); }
        }

        public bool IsDownload
        {
            get { return 0 == string.Compare(Operation, "Download", true); }
        }

        public ISession Session { get; private set; }

        private List<IFileInfo> fileInfoList;

        public IEnumerable<IFileInfo> FileInfo
        {
            get { return fileInfoList; }
        }

        public IDirectoryInfo WorkingDirecotry { get; set; }

        public FileTransferClientArguments() : base()
        {
            InitializeFileTransferClientArgument();
            SetRemoteHostOrIp();
        }

        public FileTransferClientArguments(Uri startupUri) : base(startupUri)
        {
            InitializeFileTransferClientArgument();
            SetRemoteHostOrIp();
        }

        public FileTransferClientArguments(string[] arguments) : base(arguments)
        {
            InitializeFileTransferClientArgument();
            SetRemoteHostOrIp();
        }

        private void InitializeFileTransferClientArgument()
        {
            Session = new Session();
            fileInfoList = new List<IFileInfo>();
        }

        private void SetRemoteHostOrIp()
        {
            // An explicit argument wins. The activation data is read only when the host is blank
            // and the app was started as a network deployment.
            if (!string.IsNullOrWhiteSpace(RemoteHostOrIp)) { return; }
            if (!ApplicationDeployment.IsNetworkDeployed) { return; }

            var activationArguments = AppDomain.CurrentDomain.SetupInformation.ActivationArguments;
            string[] param = null != activationArguments ? activationArguments.ActivationData : null;
            if (null == param || 0 == param.Length) { return; }
            // Only the first activation value is used, and only its host part, so a URI with host
            // server01 yields server01. A value that is not an absolute URI makes the Uri
            // constructor throw.
            Uri uri = new Uri(param[0]);

            Arguments["RemoteHostOrIp"] = uri.Host;
            // Writes the host into the raw argument table and binds again, so the property takes
            // the new value.
            BindProperties(Arguments);
        }

        protected sealed override void ValidateImpl()
        {
            base.ValidateImpl();

            ValidateId();
            ValidateOperation();
            ValidateRemoteHostOrIp();
        }

        private void ValidateId()
        {
            if (string.IsNullOrWhiteSpace(Id))
            {
                throw new ApplicationExit(ExitStatus.Fail_InvalidArgument, "Id");
            }
        }

        private void ValidateOperation()
        {
            if (!IsUpload && !IsDownload)
            {
                throw new ApplicationExit(ExitStatus.Fail_InvalidArgument, "Operation");
            }
        }

        private void ValidateRemoteHostOrIp()
        {
            if (string.IsNullOrWhiteSpace(RemoteHostOrIp))
            {
                throw new ApplicationExit(ExitStatus.Fail_InvalidArgument, "RemoteHostOrIp");
            }
        }

        public void Add(IFileInfo fileInfo)
        {
            fileInfoList.Add(fileInfo);
        }
    }
}
