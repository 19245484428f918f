/*
 * Reports whether a machine profile names an existing disk, and publishes the answer as the
 * boolean specifiedExistDisk return value. Invoke passes a non-null profile to
 * CheckMachineProfileImpl. That method asks VMOperationUtil.GetSpecifiedExistDisk for the disk and
 * turns its presence into true or false. With no profile, nothing is returned.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;

    /// <summary>
    /// マシンプロファイルの情報を取得する。
    /// </summary>
    [Accessible]
    public class CheckMachineProfile : PartBase
    {
        /// <summary>
        /// マシンプロファイル
        /// </summary>
        public const string MACHINE_PROFILE = "machineProfile";

        public const string SPECIFIED_EXIST_DISK = "specifiedExistDisk";

        /// <summary>
        /// マシンプロファイル情報
        /// </summary>
        private MachineProfile machineProfile
        {
            get { return this.PartsParams[MACHINE_PROFILE] as MachineProfile; }
        }

        private bool specifiedExistDisk
        {
            // The direct (bool) cast needs the parameter to hold a boxed bool, so a null or
            // non-bool value throws instead of defaulting to false.
            get { return (bool)this.PartsParams[SPECIFIED_EXIST_DISK]; }
        }

        /// <summary>
        /// CheckMachineProfile クラスのインスタンスを初期化する。
        /// </summary>
        public CheckMachineProfile()
        {
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE_PROFILE, typeof(MachineProfile)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SPECIFIED_EXIST_DISK, typeof(bool)));

            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CheckMachineProfile_PartsDescription;

            this.PartsParamsDescription.Add(MACHINE_PROFILE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.CheckMachineProfile_Param_Profile));
            this.PartsParamsDescription.Add(SPECIFIED_EXIST_DISK, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.CheckMachineProfile_Param_SpecifiedExistDisk));
        }

        /// <summary>
        ///  このパーツが実行する機能
        /// </summary>
        public override void Invoke()
        {
            if (machineProfile != null)
            {
                CheckMachineProfileImpl(machineProfile);
            }
        }

        /// <summary>
        /// マシンプロファイルの情報を取得する。
        /// </summary>
        private void CheckMachineProfileImpl(MachineProfile machineProfile)
        {
            // 既存ディスクテンプレート
            bool isExistDisk = VMOperationUtil.GetSpecifiedExistDisk(machineProfile) != null;

            // Only null counts as absent: any non-null result from GetSpecifiedExistDisk gives
            // true, and a null result gives false.
            this.SetReturnValue(SPECIFIED_EXIST_DISK, isExistDisk);
        }
    }
}
