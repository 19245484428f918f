/*
 * Captures a screenshot of a running KVM VM's console over VNC and exposes it as a byte array.
 * WorkerImpl checks and looks up the VM, requires it to be powered on and refreshes the console
 * details. CaptureConsole then connects with the host, port and password and saves one frame at
 * the requested size and format. VNC connection and authentication errors become
 * ConnectionException and CertificationException; any other capture error becomes
 * OperationException.
 */
using System;
using System.Linq;
using ZenvoNor.Net.Vnc;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using System.Drawing.Imaging;
using System.IO;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    /// <summary>
    /// コンソール画面のスクリーンショットを取得する
    /// </summary>
    public class GetConsoleThumbnailImage : KvmConsoleOperation, IGetConsoleThumbnailImage
    {
        /// <summary>
        /// VNCのSession確立に必要とする時間
        /// </summary>
        private static readonly TimeSpan VncConnectTimeout = TimeSpan.FromSeconds(20);

        /// <summary>
        /// SessionのTimeoutに必要とする時間
        /// </summary>
        private static readonly TimeSpan VncScreenCaptorTimeout = VncConnectTimeout + TimeSpan.FromSeconds(2);

        /// <summary>
        /// 画面横幅
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// 画面縦幅
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// スクリーンショットのフォーマット
        /// </summary>
        public ImageFormat ImageFormat { get; private set; }

        /// <summary>
        /// Stays null until a capture succeeds, so a failed WorkerImpl leaves it null.
        /// </summary>
        public byte[] ConsoleThumbnailImage { get; private set; }

        /// <summary>
        /// GetConsoleThumbnailImageインスタンスを初期化する
        /// </summary>
        /// <param name="manager">マネージャ情報</param>
        /// <param name="machine">対象の仮想サーバ情報</param>
        /// <param name="width">画面横幅</param>
        /// <param name="height">画面縦幅</param>
        /// <param name="imageFormat">スクリーンショットのフォーマット</param>
        public GetConsoleThumbnailImage(Manager manager, Machine machine, int width, int height, ImageFormat imageFormat)
            : base(manager, machine)
        {
            Width = width;
            Height = height;
            ImageFormat = imageFormat;
            ConsoleThumbnailImage = null;
        }

        /// <summary>
        /// GetConsoleThumbnailImage操作の処理本体を実行する
        /// </summary>
        protected override void WorkerImpl()
        {
            CheckVM();

            ProgressPercentage = 30;
            SearchVM();

            ProgressPercentage = 40;
            CheckPowerOn();

            ProgressPercentage = 60;

            // This runs before CaptureConsole, which reads HostName, Port and Password.
            UpdateConsoleInfo();

            try
            {
                ConsoleThumbnailImage = CaptureConsole();
            }
            catch (VncConnectionException ex)
            {
                Logger.Error.Log("VncClient error: " + ex.Message);
                throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, HostName), ex);
            }
            catch (VncCertificationException ex)
            {
                Logger.Error.Log("VncClient error: " + ex.Message);
                throw new CertificationException(string.Format(Resources.MSG_ACCESS_DENIED, HostName), ex);
            }
            catch (Exception ex)
            {
                Logger.Error.Log(ex.Message);
                throw new OperationException("Failed to capture console.", ex);
            }
        }

        /// <summary>
        /// ビデオアダプタから、スクリーンショットを取得する
        /// </summary>
        /// <returns>スクリーンショットデータのバイト列</returns>
        private byte[] CaptureConsole()
        {
            VncChannelFactory vcf =
                VncChannelFactory.CreateVncChannelFactory(HostName, Port, Password);

            // capture
            byte[] ret = null;
            using (MemoryStream ms = new MemoryStream())
            using (VncScreenCaptor capt = new VncScreenCaptor(vcf))
            {
                // The TimeSpan values become whole milliseconds: 20000 for connecting and 22000
                // for the capture.
                capt.ConnectTimeout = (int)VncConnectTimeout.TotalMilliseconds;
                capt.Timeout = (int)VncScreenCaptorTimeout.TotalMilliseconds;

                Logger.Debug.Log("Start console capture: {0}:{1}", HostName, Port);
                capt.SaveScreenshot(ms, Width, Height, ImageFormat);

                // MemoryStream.ToArray still returns the written bytes after Close, so closing the
                // stream first does not lose the image.
                ms.Close();

                ret = ms.ToArray();
            }

            return ret;
        }
    }
}
