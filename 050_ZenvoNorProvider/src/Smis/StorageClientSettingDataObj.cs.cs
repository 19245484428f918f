/*
 * Holds one CIM_StorageClientSettingData instance and turns its comma-separated ClientTypes string
 * into a typed list. ComputerSystemObj.GetStorageClientSettingData reads that list to pick the
 * setting that matches a client type.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>
    /// A0StorageClientSettingDataのデータを格納したオブジェクトです。
    /// </summary>
    internal class StorageClientSettingDataObj : SMISObjectBase
    {
        /// <summary>SMIS上のクラス名です。</summary>
        public const string CIM_NAME = "CIM_StorageClientSettingData";

       
        /// <summary>
        /// Caches the parsed ClientTypes. It stays null until ClientTypeList is first read.
        /// </summary>
        private List<ClientType> clientTypeList = null;

        /// <summary>プロパティ:エレメント名を表す文字列（表示上で参照される予定の名前）です。</summary>
        public string ElementName; 
        /// <summary>プロパティ:クライアントのタイプを表します。</summary>
        public string ClientTypes;
        /// <summary>プロパティ:クライアントのタイプが7(Other)の場合の説明文です。</summary>
        public string OtherClientTypeDescriptions;

        /// <summary>SMIS上のクラス名を返します。</summary>
        public override string CIM_CLASS_NAME
        {
            get { return CIM_NAME; }
        }

        /// <summary>
        /// The list is parsed once, on first access, and cached. Later changes to ClientTypes are
        /// not reflected. For example, "2,3" gives (ClientType)2 and (ClientType)3, and the cast
        /// does not check that the values are defined. A non-numeric token throws FormatException
        /// and leaves a partly filled list cached.
        /// </summary>
        public List<ClientType> ClientTypeList
        {
            get
            {
                if (clientTypeList != null)
                {
                    return clientTypeList;
                }

                clientTypeList = new List<ClientType>();
                if (string.IsNullOrEmpty(ClientTypes))
                {
                    return clientTypeList;
                }

                string[] types = ClientTypes.Split(',');

                foreach (string s in types)
                {
                    clientTypeList.Add((ClientType)Convert.ToUInt32(s));
                }

                return clientTypeList;
            }
        }
    }
}
