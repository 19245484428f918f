/*
 * Captures a thumbnail of a running Hyper-V VM's console and returns it encoded in the requested
 * image format. The constructor fixes width, height and format. WorkerImpl finds the VM and asks
 * Hyper-V for raw RGB565 pixel data at that size. ConvertBmp then places the bytes in a bitmap and
 * encodes it. When the VM is not running or no data comes back, ConsoleThumbnailImage stays null
 * and no error is raised. The base receives the timeout setting, or 60 when it is absent,
 * multiplied by 1000.
 */
using System.Drawing.Imaging;
using ZenvoNor;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
	internal class GetConsoleThumbnailImage : HyperVMachineOperation, IGetConsoleThumbnailImage
    {
        #region IGetConsoleThumbnailImage member

		/// <summary>IGetConsoleThumbnailImage.Width</summary>
        public int Width {get; private set;}

		/// <summary>IGetConsoleThumbnailImage.Height</summary>
        public int Height {get; private set;}

		/// <summary>IGetConsoleThumbnailImage.ImageFormat</summary>
        public ImageFormat ImageFormat {get; private set;}

		/// <summary>IGetConsoleThumbnailImage.ConsoleThumbnailImage</summary>
        public byte[] ConsoleThumbnailImage {get; private set;}

        #endregion IGetConsoleThumbnailImage member

        /// <summary>VM GC情報取得タイムアウトの設定キー</summary>
        private static readonly string KEY_TIMEOUT = "GetConsoleThumbnailImage";

        /// <summary>VM GC情報取得のデフォルトタイムアウト</summary>
        private static readonly int defaultTimeout = 60;

        /// <summary>
		/// I: サムネイル画像取得パラメータ
		/// </summary>
		/// <param name="manager">ホストマネージャ</param>
		/// <param name="vm">対象仮想マシン</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <param name="imageFormat">画像フォーマット</param>
        public GetConsoleThumbnailImage(Manager manager, Machine vm, int width, int height, ImageFormat imageFormat)
            : base(manager, vm, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            this.Width = width;
            this.Height = height;
            this.ImageFormat = imageFormat;
            // The image starts as null and is set only when a thumbnail is actually retrieved and
            // converted.
            this.ConsoleThumbnailImage = null;
        }

        /// <summary>
        /// O: サムネイル画像取得処理
        /// </summary>
        protected override void WorkerImpl()
        {
            //check vm。
            CheckVM();

            // VM情報取って来る。
            HyperVVM hvvm = SearchVM(RequiredVMInfo.None);

            ProgressPercentage = 30;

            PowerStatus current_power = hvvm.GetPowerStatus();
            // A VM that is not on is not an error here: the method returns early and leaves the
            // image null.
            if (current_power != PowerStatus.ACPI_power_state_S0_working)
            {
                HyperVOperation.Debug.Log("PowerStatus is not On");
                return;
            }

            ProgressPercentage = 60;

            //サムネイル画像取得
            byte[] imageData;
            // Width and Height are narrowed to ushort for the call. The return code goes through
            // WaitForJobCompleted before imageData is checked.
            uint error = hvvm.GetVirtualSystemThumbnailImage((ushort)Width, (ushort)Height, out imageData);
            WaitForJobCompleted(error);

            //取得できなかった場合は終了
            if (null == imageData)
            {
                HyperVOperation.Debug.Log("End GetVirtualSystemThumbnailImage: null");
                return;
            }
            HyperVOperation.TraceAll.Log(string.Format("End GetVirtualSystemThumbnailImage: {0:#,0} bytes", imageData.Length));

            ConsoleThumbnailImage = ConvertBmp(imageData);
        }

        /// <summary>
        /// RGB565の画像データを指定フォーマットの画像に変換する
        /// </summary>
        /// <param name="imageData">RGB565の画像データ</param>
        /// <returns>変換後の画像データ</returns>
        private byte[] ConvertBmp(byte[] imageData)
        {
            //ビットマップを作成して画像データを書き込む
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(Width, Height))
            {
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, Width, Height);
                System.Drawing.Imaging.BitmapData bitmapData = bmp.LockBits(rect,
                    System.Drawing.Imaging.ImageLockMode.WriteOnly,
                    System.Drawing.Imaging.PixelFormat.Format16bppRgb565); //RGB565BitMapで作成

                try
                {
                    // RGB565 uses 2 bytes per pixel, so Width × Height × 2 bytes are copied. For
                    // 80 × 60 that is 9600 bytes, and imageData must hold at least that many.
                    System.Runtime.InteropServices.Marshal.Copy(imageData, 0, bitmapData.Scan0, Width * Height * 2);
                }
                finally
                {
                    // UnlockBits sits in finally so the bitmap is unlocked even when the copy
                    // throws.
                    bmp.UnlockBits(bitmapData);
                }

                // Encoding to ImageFormat happens inside the using block, before the bitmap is
                // disposed.
                return ZenvoNor.Utility.ImageToBytes(bmp, this.ImageFormat);
            }
        }
	}
}
