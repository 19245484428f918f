/*
 * Returns a CustomProfile built by VMOperationUtil.GetHostProfile from the server group and server
 * definition parameters. The result is stored as the part's return value under the customProfile
 * key. Invoke checks that both inputs are non-null before building the profile.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /*
	 * 名称：原本情報取得
	 *
	 * 概要：
	 * サーバーグループまたはサーバーの情報を取得します。
	 * 
	 */

    // Partに対してアクセスする場合のみ付与する。Partから呼び出すoperationクラスには付与しない。
    [Accessible]
    public class GetCustomProfile : PartBase
    {
        #region パラメータキー

        /// <summary>
        /// Keys of the part parameters. The same customProfile key is used to return the result.
        /// </summary>
        public const string MODEL_GROUP = "modelGroup";
        public const string SERVER_DEFINITION = "serverDefinition";
        public const string CUSTOM_PROFILE = "customProfile";

        #endregion

        #region グルーパティ

        private ZenvoNor.Model.ServerGroup modelGroup
        {
            get
            {
                // Like the other getters, returns null when the value is null or of another type,
                // which ValidateParameter then rejects.
                return PartsParams[MODEL_GROUP] as ZenvoNor.Model.ServerGroup;
            }
        }
        private ZenvoNor.Model.ServerDefinition serverDefinition
        {
            get
            {
                return PartsParams[SERVER_DEFINITION] as ZenvoNor.Model.ServerDefinition;
            }
        }
        private ZenvoNor.Model.CustomProfile customProfile
        {
            get
            {
                return PartsParams[CUSTOM_PROFILE] as ZenvoNor.Model.CustomProfile;
            }
        }

        #endregion

        public GetCustomProfile()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(MODEL_GROUP, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(SERVER_DEFINITION, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(CUSTOM_PROFILE, typeof(CustomProfile)));

            PartsDescription = Resource.GetCustomProfile_PartsDescription;
            PartsParamsDescription.Add(MODEL_GROUP, new ParamsDescription(Resource.GetCustomProfile_Param_ModelGroup));
            PartsParamsDescription.Add(SERVER_DEFINITION, new ParamsDescription(Resource.GetCustomProfile_Param_ServerDefinition));
            PartsParamsDescription.Add(CUSTOM_PROFILE, new ParamsDescription(Resource.GetCustomProfile_Param_Profile));
        }

        /// <summary>
        /// 処理の実行を行います。
        /// </summary>
        public override void Invoke()
        {
            // Validation must come first, since InvokeImple passes both values on without checking
            // them.
            ValidateParameter();
            InvokeImple();
        }

        /// <summary>
        /// パラメータのチェックを行います。
        /// </summary>
        private void ValidateParameter()
        {
            // The message passed on failure is the parameter key itself, such as "modelGroup", not
            // a resource text.
            CheckParameterIsNotNull(modelGroup, MODEL_GROUP);
            CheckParameterIsNotNull(serverDefinition, SERVER_DEFINITION);
        }

        /// <summary>
        /// 原本情報取得
        /// </summary>
        private void InvokeImple()
        {
            ZenvoNor.Model.CustomProfile cp = VMOperationUtil.GetHostProfile(serverDefinition, modelGroup);
            // The result is returned whether or not GetHostProfile produced a profile; nothing
            // here checks it for null.
            SetReturnValue(CUSTOM_PROFILE, cp);
        }

        /// <summary>
        /// nullの場合、例外スローする。
        /// </summary>
        /// <param name="value">チェックしたいパラメータ値</param>
        /// <param name="errorMessage">エラー場合、エラーログのメッセージ</param>
        private void CheckParameterIsNotNull(object value, string errorMessage)
        {
            // Throws through the base class as an argument error, so a missing input stops Invoke
            // before any profile lookup.
            if (value == null)
            {
                base.ThrowArgumentException(errorMessage);
            }
        }
    }
}
