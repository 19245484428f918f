/*
 * Fetches a virtual machine's image over HTTP from the given endpoint, authenticating with the
 * user and the password passed through Encoding.Decode. It then scales the image to the requested
 * width and height and returns it as bytes in the requested image format.
 */
using System.Net;
using System.Drawing.Imaging;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 仮想マシンのサムネイル情報作成(ベンダ：VMware専用)
    /// </summary>
    class ThumbnailUtil
    {
        /// <summary>
        /// VMWare仮想マシンのサムネイル情報を取得する
        /// </summary>
        /// <param name="url">サムネイル取得先のエンドポイント情報</param>
        /// <param name="user">ESXに接続可能なユーザID情報</param>
        /// <param name="passwd">ESXに接続可能なユーザのパスワード(エンコード済み)</param>
        /// <param name="vm">サムネイルを取得する仮想マシンの情報</param>
        /// <param name="width">サムネイル画像の幅</param>
        /// <param name="height">サムネイル画像の高さ</param>
        /// <param name="imageFormat">返却するバイト配列形式のサムネイルイメージのフォーマットタイプ</param>
        /// <returns>サムネイル情報(バイト配列)</returns>
        public static byte[] GetThumbnailImage(
           string url, string user, string passwd, VirtualMachine vm
            ,int width, int height, ImageFormat imageFormat)
        {
            //リクエストURL
            using (WebClient client = new WebClient())
            {
                //クエリ情報を指定して取得
                System.Collections.Specialized.NameValueCollection values
                    = new System.Collections.Specialized.NameValueCollection();
                // The VM's managed object reference value is sent as the id query parameter.
                values.Add("id", vm.Self.Value);
                client.QueryString = values;
                //認証情報
                client.Credentials = new NetworkCredential(user, Encoding.Decode(passwd));
                //アクセス
                //文字列でなくバイナリ(image)要求
                using (System.IO.Stream stream = client.OpenRead(url))
                using (System.Drawing.Bitmap fullSizeImage = new System.Drawing.Bitmap(stream))
                using (System.Drawing.Bitmap thumbnail
                    = ZenvoNor.Utility.ResizeImage(fullSizeImage, width, height))
                {
                    // The using blocks dispose the response stream and both bitmaps once the bytes
                    // are produced; network and image decoding errors propagate to the caller.
                    return ZenvoNor.Utility.ImageToBytes(thumbnail, imageFormat);
                }
            }
        }
    }
}
