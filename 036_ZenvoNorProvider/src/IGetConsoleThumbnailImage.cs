namespace ZenvoNor.Provider {

    using System.Drawing.Imaging;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetConsoleThumbnailImageの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetConsoleThumbnailImage : IOperation {

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// コンソール(VMのディスプレイ)の縮小サムネイル画像に設定する幅をpixelで返します。
        /// </summary>
        int Width { get; }

        /// <summary>
        /// コンソール(VMのディスプレイ)の縮小サムネイル画像に設定する高さをpixelで返します。
        /// </summary>
        int Height { get; }

        /// <summary>
        /// コンソール(VMのディスプレイ)の縮小サムネイル画像のフォーマットを返します。
        /// </summary>
        ImageFormat ImageFormat { get; }

        /// <summary>
        /// コンソール(VMのディスプレイ)の情報を返します。
        /// </summary>
        byte[] ConsoleThumbnailImage { get; }

    }

    /// <summary>
    /// IGetConsoleThumbnailImageの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetConsoleThumbnailImageFactory : IOperationFactory {

        /// <summary>
        /// IGetConsoleThumbnailImageを作成します。
        /// </summary>
        IGetConsoleThumbnailImage GetConsoleThumbnailImage( Manager manager, Machine machine, int width, int height, ImageFormat imageFormat );

    }

}
