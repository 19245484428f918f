namespace ZenvoNor.Provider {

    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンに登録されているホットプラグ・デバイスの情報を取得する操作の規定です。
    /// </summary>
    public interface IGetDeviceProfiles : IOperation {

        /// <summary>
        /// 操作対象の仮想マシンモデルオブジェクトを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// 取得したデバイスプロファイルのコレクションを取得します。
        /// </summary>
        IList<DeviceProfile> DeviceProfiles { get; }

        /// <summary>
        /// 要求するデバイスリソースの種別です。
        /// </summary>
        ResourceType RequestType { get; }

    }

    /// <summary>
    /// IGetDeviceProfilesを作成する方法を規定します。
    /// </summary>
    public interface IGetDeviceProfilesFactory : IOperationFactory {

        /// <summary>
        /// GetDeviceProfilesを作成します。
        /// </summary>
        /// <param name="manager">操作対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        /// <param name="requestType">取得するデバイスリソースの種別です。null が指定された場合、ドライブとメディアのデバイスを取得します。</param>
        IGetDeviceProfiles GetDeviceProfiles( Manager manager, Machine vm, ResourceType requestType );

    }

}
