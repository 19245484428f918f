/*
 * Transfers files over HTTP with progress reporting. Download streams one response body into a
 * local file, and Upload posts several local files as one request body. Both build a short-lived
 * HttpAccessClient from the supplied credentials and timeout and dispose it before returning.
 */
using ZenvoNor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class HttpFileAccess
    {
        private const int SIZE = 4096;

        public long Download(string url, string user, string passwd, string filePath,
                             long size, int timeoutSecond, Action<int> progressChanged)
        {
            using (var http = new HttpAccessClient(user, passwd, timeoutSecond, null))
            {
                var copiedSize = (long)0;
                http.Get(new Uri(url),
                    (reader) =>
                    {
                        // The report interval and the write chunk size are read from registry
                        // values, with 180 and SIZE passed as fallbacks. Both progress events feed
                        // the same callback.
                        var rw = new StreamUtility(reader, size, RegistryUtility.TryGetDword("ReportInterval", 180));

                        rw.OnProgressChanged += progressChanged;
                        rw.OnReportProgress += progressChanged;
                        Logger.Out.Trace1("Downloading {0} bytes", rw.Size);

                        // File.Create replaces any existing file at the path. copiedSize is
                        // captured here and returned after Get has finished.
                        using (var output = File.Create(filePath))
                        {
                            copiedSize = rw.CopyByteTo(output, RegistryUtility.TryGetDword("PerWriteForHttp", SIZE));
                            Logger.Out.Trace1("Downloaded {0} bytes", copiedSize);
                        }
                    }
                );
                return copiedSize;
            }
        }

        public long Upload(string[] filePath, string url,
                           string user, string passwd, int timeoutSecond, Action<int> progressChanged)
        {
            /// Enterprise版のクライアント・サーバ通信許可が2から10に増えてはいるが、
            /// ポートフォワードしている場合ローカルとリモートで競合する可能性がある。
            /// 最悪エラーかポートが変わるかだが、大した影響はない。
            var parsedUrl = new Uri(url);
            SdkUtils.SetConnectionLimit(parsedUrl);

            using (var http = new HttpAccessClient(user, passwd, timeoutSecond, null))
            {
                var inputs = new List<FileStream>();
                // All files are opened before the request starts. The finally block closes every
                // stream that was opened, including those opened before a later OpenRead failed.
                try
                {
                    foreach (var i in filePath.Select((p) => File.OpenRead(p)))
                        inputs.Add(i);

                    Action logger = null;
                    using (
                    var cxt = new MultiStreamContent(
                                     inputs
                                 )
                    )
                    {
                        Logger.Out.Trace1("Uploading [{0}, {1}]", url, cxt.Length);
                        // The polling callback reports the percentage of the combined content sent
                        // so far; for example, position 512 of 2048 bytes reports 25.
                        http.Post(parsedUrl, cxt, logger ?? (logger = () => progressChanged((int)(cxt.Position * 100 / cxt.Length))));
                        Logger.Out.Trace1("Uploaded [{0}]", url);
                        // Returns the content's final position as the number of bytes sent.
                        return cxt.Position;
                    }
                }
                finally
                {
                    foreach (var i in inputs)
                        i.Dispose();
                }
            }
        }
    }
}
