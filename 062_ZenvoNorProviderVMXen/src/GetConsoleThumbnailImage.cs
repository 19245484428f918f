/*
 * Captures a thumbnail screenshot of a running Xen virtual machine's console. WorkerImpl gets a
 * session and factory, runs PreCheck to obtain the VM, and stops early unless the VM is running.
 * It then resolves the VM's RFB location and passes it to CaptureConsole, which connects over VNC
 * with the manager's credentials and encodes one screenshot at the stored width, height and
 * format. ProgressPercentage moves through 0, 10, 20, 60 and 100, and VNC errors are rethrown as
 * provider exceptions.
 */
namespace ZenvoNor.Provider.VM.Xen
{
    using System;
    using System.Drawing.Imaging;
    using System.IO;
    using XenAPI;
    using ZenvoNor.Net.Rfb;
    using ZenvoNor.Net.Vnc;
    using ZenvoNor.Provider;
    using Encoding = ZenvoNor.Encoding;

    /// <summary>
    /// サムネイルイメージ取得オペレーション
    /// </summary>
    public class GetConsoleThumbnailImage : XenVMConsoleOperation, ZenvoNor.Provider.IGetConsoleThumbnailImage
    {
        private static readonly System.TimeSpan VncConnectTimeout = TimeSpan.FromSeconds(20.0);
        /// <summary>
        /// 22 seconds: the 20-second connect allowance plus 2, so the overall capture limit is
        /// longer than the connect limit.
        /// </summary>
        private static readonly System.TimeSpan VncScreenCaptorTimeout = VncConnectTimeout + TimeSpan.FromSeconds(2.0);

        #region プロパティ

        /// <summary>
        /// 幅
        /// </summary>
        public int Width { get; private set; }
        /// <summary>
        /// 高さ
        /// </summary>
        public int Height { get; private set; }
        /// <summary>
        /// イメージフォーマット
        /// </summary>
        public ImageFormat ImageFormat { get; private set; }

        /// <summary>
        /// コンソールサムネイルイメージ
        /// </summary>
        public byte[] ConsoleThumbnailImage { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンソールサムネイルイメージ取得オペレーションクラス　コンストラクタ
        /// </summary>
        /// <param name="manager">コンソール取得対象マネージャ情報</param>
        /// <param name="machine">コンソール取得対象マシン情報</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <param name="imageFormat">イメージフォーマット</param>
        public GetConsoleThumbnailImage(
            ZenvoNor.Model.Manager manager,
            ZenvoNor.Model.Machine machine,
            int width,
            int height,
            ImageFormat imageFormat)
            : base(manager, machine, XenOperation.GetTimeout("GetConsoleThumbnailImage", 60) * 1000)
        {
            // Width, Height and ImageFormat are passed unchanged to SaveScreenshot when the
            // capture runs.
            this.Width = width;
            this.Height = height;
            this.ImageFormat = imageFormat;
            // Null means no image was captured, which is still the case after a run that finds the
            // VM not running.
            this.ConsoleThumbnailImage = null;
        }
        #endregion

        #region ワーカ処理
        /// <summary>
        /// ワーカ処理
        /// </summary>
        protected override void WorkerImpl()
        {
            Logger.Debug.Log("start.");

            this.ProgressPercentage = 0;

            // セッション取得
            this.GetSession();
            // XenServerに接続するためのFactoryメソッドを取得
            this.GetFactory();

            // プログレス設定
            this.ProgressPercentage = 10;

            // 前処理
            VM vm = this.PreCheck();

            this.ProgressPercentage = 20;


            // A VM that is not running is not an error: the method returns with ProgressPercentage
            // left at 20 and ConsoleThumbnailImage still null.
            if (vm.power_state != vm_power_state.Running)
            {
                Logger.Debug.Log(string.Format("Power Status : {0}", vm.power_state));
                return;
            }

            this.ProgressPercentage = 60;

            // The returned Uri's Host is what the error messages below report.
            var vnc = this.GetVmRfbLocation(vm);

            // スクリーンショット取得
            try
            {
                this.ConsoleThumbnailImage = CaptureConsole(vnc);
            }
            catch (VncConnectionException e)
            {
                // The two VNC-specific catches come before the general one, so connection and
                // certificate failures map to their own provider exceptions.
                Logger.Error.Log("VncClient error: " + e.Message);
                throw new ConnectionException(string.Format(Resources.XENSERVER_CONNECTFAILED, vnc.Host), e);
            }
            catch (VncCertificationException e)
            {
                Logger.Error.Log("VncClient error: " + e.Message);
                throw new CertificationException(string.Format(Resources.XENSERVER_CERTIFICATIONFAILED, vnc.Host), e);
            }
            catch (System.Exception e)
            {
                // Any other failure, including one from the capture itself, is wrapped as an
                // OperationException with the original as inner exception.
                Logger.Error.Log(e.Message);
                throw new OperationException("Failed to capture console.", e);
            }

            // プログレス設定
            this.ProgressPercentage = 100;

            Logger.Debug.Log("end.");
        }

        private byte[] CaptureConsole(Uri rfbLocation)
        {
            // The stored password is decoded before being handed to the channel factory.
            var factory = VncChannelFactory.CreateXenVirtualConsoleChannelFactory(
                rfbLocation, this.Manager.UserId, Encoding.Decode(this.Manager.Password));

            var array = new byte[]{};
            using (var output = new MemoryStream())
            {
                using (var captor = new VncScreenCaptor(factory, RfbPixelFormats.Bit24Rgb888))
                {
                    // 20000 ms.
                    captor.ConnectTimeout = Convert.ToInt32(VncConnectTimeout.TotalMilliseconds);
                    // 22000 ms.
                    captor.Timeout = Convert.ToInt32(VncScreenCaptorTimeout.TotalMilliseconds);

                    Logger.Debug.Log("Start console capture: " + rfbLocation);
                    captor.SaveScreenshot(output, this.Width, this.Height, this.ImageFormat);
                    // MemoryStream.ToArray still returns the written bytes after Close, so closing
                    // first does not lose the image.
                    output.Close();
                    array = output.ToArray();
                }
            }
            return array;
        }
        #endregion
    }
}
