/*
 * Resolves the machine profile for a server definition within a server group and hands it back as
 * this part's return value. The constructor registers three typed parameter keys with their
 * descriptions. Invoke then checks that the group and the definition were supplied, asks
 * VMOperationUtil for the profile and stores the result under the machineProfile key. All
 * parameters are read through typed getters over the shared PartsParams collection, so a value of
 * the wrong type reads as null.
 */
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// <para>サーバ定義情報(優先)よりハードウェア情報プロフィールを取得します。</para>
    /// <para>該当する優先情報がない場合、サーバ群構成情報よりハードウェア情報プロフィールを取得します。</para>
    /// <locale name="ja-JP">
    /// <para>サーバ定義情報(優先)よりマシンプロフィールを取得し返却します。</para>
    /// <para>該当する優先情報がない場合、サーバ群構成情報よりマシンプロフィールを取得し返却します。</para>
    /// </locale>
    /// </summary>
    [Accessible]
    public class GetMachineProfile : ZenvoNor.ActionSequence.Parts.PartBase
    {
        /// <summary>
        /// <locale name="ja-JP">サーバ群構成情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string MODEL_GROUP = "modelGroup";
        /// <summary>
        /// <locale name="ja-JP">サーバ定義情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string SERVER_DEFINITION = "serverDefinition";
        /// <summary>
        /// <locale name="ja-JP">マシンプロフィールを格納する引数名を表します。</locale>
        /// </summary>
        public const string MACHINE_PROFILE = "machineProfile";

        /// <summary>
        /// <locale name="ja-JP">サーバ群構成情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.ServerGroup modelGroup
        {
            get
            {
                // The as cast yields null when the stored value is not a ServerGroup, so
                // validation treats a mistyped argument the same as a missing one.
                return ( this.PartsParams[MODEL_GROUP] as ZenvoNor.Model.ServerGroup );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">サーバ定義情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.ServerDefinition serverDefinition
        {
            get
            {
                return ( this.PartsParams[SERVER_DEFINITION] as ZenvoNor.Model.ServerDefinition );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">マシンプロフィールを取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.MachineProfile machineProfile
        {
            get
            {
                return ( this.PartsParams[ MACHINE_PROFILE ] as ZenvoNor.Model.MachineProfile );
            }
        }

        /// <summary>
        /// <locale name="ja-JP">GetMachineProfile オブジェクトのインスタンスを初期化します。</locale>
        /// </summary>
        public GetMachineProfile()
        {
            // Each key is paired with the type its value must have; MACHINE_PROFILE is listed with
            // the inputs because the result is written back under that same key.
            this.ParamKeyList.Add( new System.Collections.Generic.KeyValuePair<string, System.Type>(MODEL_GROUP, typeof(ZenvoNor.Model.ServerGroup)) );
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(SERVER_DEFINITION, typeof(ZenvoNor.Model.ServerDefinition)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(MACHINE_PROFILE, typeof(ZenvoNor.Model.MachineProfile)));

            // Descriptions come from the resource class and are keyed by the same names as
            // ParamKeyList, so adding a parameter means adding an entry in both collections.
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetMachineProfile_PartsDescription;
            this.PartsParamsDescription.Add(MODEL_GROUP, new ParamsDescription( ZenvoNor.ActionSequence.Resource.GetMachineProfile_Param_ModelGroup ) );
            this.PartsParamsDescription.Add(SERVER_DEFINITION, new ParamsDescription(ZenvoNor.ActionSequence.Resource.GetMachineProfile_Param_ServerDefinition));
            this.PartsParamsDescription.Add(MACHINE_PROFILE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.GetMachineProfile_Param_Profile));
        }

        /// <summary>
        /// <locale name="ja-JP">ハードウェア情報プロフィールを取得します。</locale>
        /// </summary>
        public override void Invoke()
        {
            // Validation comes before the lookup, so a missing group or definition is reported
            // through ThrowArgumentException before VMOperationUtil is called.
            this.ValidateParameter();
            this.InvokeImple();
        }

        private void ValidateParameter()
        {
            this.CheckParameterIsNotNull(modelGroup , MODEL_GROUP);
            // Only the two inputs are checked; the machineProfile key is where the output goes.
            this.CheckParameterIsNotNull(serverDefinition, SERVER_DEFINITION);
        }

        private void InvokeImple()
        {
            // The definition and group are passed in that order, and the choice between them is
            // made inside VMOperationUtil.GetMachineProfile; whatever it returns is passed
            // unchanged to SetReturnValue.
            MachineProfile profile = VMOperationUtil.GetMachineProfile(serverDefinition, modelGroup);
            this.SetReturnValue(MACHINE_PROFILE, profile);
        }

        #region private method

        /// <summary>
        /// The second argument is the parameter key, not a full message: callers pass MODEL_GROUP
        /// or SERVER_DEFINITION, and that string goes to ThrowArgumentException as is.
        /// </summary>
        private void CheckParameterIsNotNull(object value, string errorMessage)
        {
            if (value == null)
            {
                ThrowArgumentException(errorMessage);
            }
        }
        #endregion
    }
}
