namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// <para>
    /// NetvisorPro API ErrorCodeクラス
    /// </para>
    /// </summary>
    public enum NetvisorProErrorCode
    {
        /// <summary>
        /// <para>クラスが見つからない</para>
        /// </summary>
        ClassIsNotFound = 1,

        /// <summary>
        /// <para>メソッドが見つからない</para>
        /// </summary>
        MethodIsNotFound = 2,

        /// <summary>
        /// <para>引数の数が不正</para>
        /// </summary>
        ArgumentNumberIsInvalid = 3,

        /// <summary>
        /// <para>引数の型が不正</para>
        /// </summary>
        ArgumentTypeIsInvalid = 4,

        /// <summary>
        /// <para>接続に失敗</para>
        /// </summary>
        ConnectionTime = 5,

        /// <summary>
        /// <para>いずれかのサーバーに接続していない、SQLサーバーとの通信障害のためクエリが失敗、など</para>
        /// </summary>
        SqlServerError = 103,

        /// <summary>
        /// <para>Openメソッド未発行で、Execメソッドが発行された（万が一のコーディング間違いのためのプログラム名を返すことを想定）</para>
        /// </summary>
        NotExecuteOpenMethod = 104,

        /// <summary>
        /// <para>要素、規定名の重複（オブジェクトマネージャを含むため、各モジュールで主に使用されるエラー）</para>
        /// </summary>
        DuplicateObjectName = 301,

        /// <summary>
        /// <para>要素、規定名が未登録（オブジェクトマネージャを含むため、各モジュールで主に使用されるエラー）</para>
        /// </summary>
        ObjectNotFound = 302,

        /// <summary>
        /// <para>内部コマンドの実行中にエラーが返された</para>
        /// </summary>
        ErrorInCimManager = 303,

        /// <summary>
        /// <para>要素が他の要素で参照されているため削除できない</para>
        /// </summary>
        CanNotDeleteObject = 304,

        /// <summary>
        /// <para>BootP等のSet/Get/Deleteの失敗</para>
        /// </summary>
        ErrorInPolicyManagerApi = 305,

        /// <summary>
        /// <para>オブジェクトマネージャSetObjectAPIのエラー</para>
        /// </summary>
        ErrorInObjectManagerApi = 306,

        /// <summary>
        /// <para>特定VLAN名（VLAN_ID）が未登録</para>
        /// </summary>
        NotFoundVlan = 401,

        /// <summary>
        /// <para>VLANが既に使用されているため削除できない</para>
        /// </summary>
        DeleteVlan = 402,

        /// <summary>
        /// <para>SetVlanMembersのエラー</para>
        /// </summary>
        ErrorInVlanApi = 403,

        /// <summary>
        /// <para>VLAN名（VLAN_ID）の重複</para>
        /// </summary>
        DuplicateVlan = 404,

        /// <summary>
        /// <para>対象VLANがアクティブ</para>
        /// </summary>
        AllreadyVlanApplied = 405,

        /// <summary>
        /// <para>対象VLANが適用中</para>
        /// </summary>
        ErrorInVlanApplying = 406,
        
        /// <summary>
        /// <para>別の処理において対象のVLANが適用中</para>
        /// </summary>
        NowVlanApplying = 407,

        /// <summary>
        /// <para>特定IP名（IP-Address）が未登録</para>
        /// </summary>
        NotFoundIp = 501,

        /// <summary>
        /// <para>IP名（IP-Address）の重複</para>
        /// </summary>
        DuplicateIp = 502,
        
        /// <summary>
        /// <para>IPが既に使用されているため削除できない</para>
        /// </summary>
        CanNotDeleteIp = 503,

        /// <summary>
        /// <para>対象IPがアクティブ</para>
        /// </summary>
        AllreadyIpApplied = 504,

        /// <summary>
        /// <para>対象IPが適用中</para>
        /// </summary>
        ErrorInIpApplying = 505,
        
        /// <summary>
        /// <para>別の処理において対象のIPが適用中</para>
        /// </summary>
        NowIpApplying = 506,

        /// <summary>
        /// <para>VS-RSバインド情報（ID）が未登録</para>
        /// </summary>
        VsRsBindKeyIsFound = 701,

        /// <summary>
        /// <para>VS, RSが仮想/実サーバー間の組み合わせが変更できない場合</para>
        /// </summary>
        VsRsBindChangingType = 702,

        /// <summary>
        /// <para>VS, RSが仮想/実サーバー間のプロトコル（TCP/UDP）が変更できない場合</para>
        /// </summary>
        VsRsBindChangingProtocol = 703,

        /// <summary>
        /// <para>VS、RSが仮想/実サーバー間のセッション保持の種類（送信元IP、クッキー）が変更できない場合</para>
        /// </summary>
        VsRsBindChangingTypeSessionTypeAndCookie = 704,

        /// <summary>
        /// <para>VS、RSが仮想/実サーバー間の重みが変更できない場合</para>
        /// </summary>
        VsRsBindChangingWeight = 705,

        /// <summary>
        /// <para>VS、RSが同じRSが異なるLBにて使用された場合</para>
        /// </summary>
        VsRsBindRsFoundInDifferentLb = 706,

        /// <summary>
        /// <para>VS、RSが他のLBに割り当てられている場合のPUTメソッドの実行</para>
        /// </summary>
        VsRsBindChangeLb = 707,

        /// <summary>
        /// <para>VS、RSの仮想サーバー名称と仮想サーバーIPアドレスの連携が取れていない場合</para>
        /// </summary>
        VsRsBindChangeVsNameAndVsIp = 708,

        /// <summary>
        /// <para>VS、RSの実サーバー名称と実サーバーIPアドレスの連携が取れていない場合</para>
        /// </summary>
        VsRsBindChangeRsNameAndRsIp = 709,

        /// <summary>
        /// <para>VS-RSバインド情報(ID)の削除に失敗した（VS-RSバインド情報(ID)未登録）</para>
        /// </summary>
        DeleteVsRsBindDataNotFound = 710,

        /// <summary>
        /// <para>LBへの反映処理が行われていた場合</para>
        /// </summary>
        DeleteVsRsBindInvalidStatus = 711,

        /// <summary>
        /// <para>VS-RSバインド情報(ID)の設定に失敗した（VS-RSバインド情報(ID)未登録）</para>
        /// </summary>
        UpdateVsRsBindDataNotFound = 720,

        /// <summary>
        /// <para>LBの反映処理が行われていた場合</para>
        /// </summary>
        UpdateVsRsBindInvalidStatus = 721,

        /// <summary>
        /// <para>VS-RSバインド情報(ID)の反映に失敗した（VS-RSバインド情報(ID)未登録）</para>
        /// </summary>
        ApplyVsRsBindDataNotFound = 730,

        /// <summary>
        /// <para>LBの反映処理が行われていた場合</para>
        /// </summary>
        ApplyVsRsBindInvalidStatus = 731,

        /// <summary>
        /// <para>VS-RSバインド情報(ID)の取消に失敗した（VS-RSバインド情報(ID)未登録）</para>
        /// </summary>
        CancelVsRsBindDataNotFound = 740,

        /// <summary>
        /// <para>LBの反映処理が行われていた場合</para>
        /// </summary>
        CancelVsRsBindInvalidStatus = 741,

        /// <summary>
        /// <para>新規のグループ名がDBに登録されている場合</para>
        /// </summary>
        CreateGroupGroupNameFound = 750,

        /// <summary>
        /// <para>14に対応</para>
        /// </summary>
        CreateGroupOver32 = 751,

        /// <summary>
        /// <para>デバイスがDBに登録されていない場合</para>
        /// </summary>
        CreateGroupDeviceNotFound = 752,

        /// <summary>
        /// <para>マルチセグメント型の場合に複数のデバイスの場合 CreateGroup メソッドの実行</para>
        /// </summary>
        CreateGroupDifferentDevicesFound = 753,

        /// <summary>
        /// <para>指定デバイスががEC18に適用済みリソースとして登録されている場合</para>
        /// </summary>
        CreateGroupDeviceIsUsed = 754,

        /// <summary>
        /// Update group failure, matching the create group case of code 750.
        /// </summary>
        UpdateGroupGroupNameFound = 760,

        /// <summary>
        /// <para>グループがLBに反映で無い場合に、UpdateGroupメソッドの実行</para>
        /// </summary>
        UpdateGroupInvalidStatus = 761,

        /// <summary>
        /// <para>14に対応</para>
        /// </summary>
        UpdateGroupOver32 = 762,

        /// <summary>
        /// <para>デバイスがDBに登録されていない場合</para>
        /// </summary>
        UpdateGroupDeviceNotFound = 763,

        /// <summary>
        /// <para>マルチセグメント型の場合に他のデバイスを指定した UpdateGroup メソッドの実行</para>
        /// </summary>
        UpdateGroupDifferentDevicesFound = 764,

        /// <summary>
        /// <para>指定デバイスがLBグループに登録されていない場合に他のデバイスを指定した UpdateGroup メソッドの実行</para>
        /// </summary>
        UpdateGroupDeviceIsUsed = 765,

        /// <summary>
        /// Delete group failure: the named group is not registered.
        /// </summary>
        DeleteGroupGroupNameNotFound = 770,

        /// <summary>
        /// <para>グループがLBに反映済みの時に、DeleteGroupメソッドの実行</para>
        /// </summary>
        DeleteGroupInvalidStatus = 771,

        /// <summary>
        /// <para>EC17 対象デバイス未登録</para>
        /// </summary>
        DeviceIsNotFound = 780,

        /// <summary>
        /// <para>SERIAL通信に失敗した</para>
        /// </summary>
        LbApiConnection = 790,

        /// <summary>
        /// <para>SERIALコマンドの実行に失敗／実行に失敗する（SERIAL通信は正常）／装置がアクセスを拒否する／装置上で処理がエラーとなる／「VsRsBindConfigurationCollection get()」メソッドに不正なパラメータが渡された／想定外の処理に進んでいる</para>
        /// </summary>
        LbApiError = 791,

        /// <summary>
        /// <para>反映情報の反映に失敗した＆未反映の内部情報が存在する</para>
        /// </summary>
        LbApiApplyError = 792,

        /// <summary>
        /// <para>反映情報の取消に失敗し、未反映の内部情報が存在する</para>
        /// </summary>
        LbApiCancelError = 793,
    }
}
