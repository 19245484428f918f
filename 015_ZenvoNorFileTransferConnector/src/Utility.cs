/*
 * Connects an upload's StreamUtility events to its FileTransferInfo and guards the copy against
 * low disk space. SetupStreamUtility keeps one fragment that every handler updates in place and
 * passes on to info. CheckFreeSpace throws when the working folder's free space falls below the
 * bound.
 */
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferService;
using System;
using System.Resources;
using System.ServiceModel;

namespace ZenvoNor.FileTransferConnector
{
    internal static class Utility
    {
        internal static void SetupStreamUtility(StreamUtility utility, UploadRequest request, FileTransferInfo info, long boundSize)
        {

            // All the handlers below share this single fragment, so each report sees the fields
            // that earlier events set, such as Progress.
            FileTransferFragment fragment = new FileTransferFragment
            {
                FileName = request.FileName,
                Bytes = request.Size,
                Progress = 0,
                IsCompleted = false,
                ErrorMessage = null,
            };

            utility.OnProcessStarted += () =>
            {
                info.TransferStarted(fragment);
            };

            utility.OnProgressChanged += (i) =>
            {
                fragment.Progress = i;
                info.ProgressChanged(fragment);
                CheckFreeSpace(info.FolderFullPath, boundSize);
            };

            // The argument is not used; this event only triggers the space check.
            utility.OnReportProgress += (dummy) =>
            {
                CheckFreeSpace(info.FolderFullPath, boundSize);
            };

            utility.OnProcessSuccessed += () =>
            {
                fragment.IsCompleted = true;
                info.TransferSuccessed(fragment);
            };

            utility.OnProcessFailed += (e) =>
            {
                fragment.IsCompleted = true;
                fragment.ErrorMessage = e.Message;
                info.TransferFailed(fragment);
            };

            utility.OnProcessCompleted += () =>
            {
                fragment.IsCompleted = true;
                info.TransferCompleted(fragment);
            };

            // When info.RequestedCancel is set, this records Canceled on info and throws an
            // exception with the message "Canceled".
            utility.ThrowIfCanceled += () =>
            {
                if (info.RequestedCancel)
                {
                    info.Canceled();
                    throw new Exception("Canceled");
                }
            };

        }

        internal static void CheckFreeSpace(string fullPath, long boundSize)
        {
            long total = 0;
            long free = global::ZenvoNor.Utility.GetAvailableFreeSpace(fullPath, out total);
            // A negative free value skips the check. A value equal to the bound still passes, so
            // the exception comes only when free is strictly below boundSize.
            if (free < 0)
            {
                return;
            }
            if (free >= boundSize)
            {
                return;
            }

            string sufix = null;
            double value = global::ZenvoNor.Utility.GetHumanizeValue(boundSize, out sufix, true, false);
            // value.ToString(".0") shows one decimal place. That text fills
            // MSG_NotEnoughFreeSpace, and the resulting reason fills Aborted's {0}.
            string boundSizeStr = string.Format("{0}{1}{2}", value.ToString(".0"), sufix, "B");
            string reason = string.Format(Resource.MSG_NotEnoughFreeSpace, boundSizeStr);
            throw new Exception(string.Format(Resource.Aborted, reason));
        }
    }
}
