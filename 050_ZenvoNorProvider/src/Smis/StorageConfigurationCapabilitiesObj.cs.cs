/*
 * Holds one CIM_StorageConfigurationCapabilities instance and turns its
 * SupportedStorageElementTypes string into a typed list. Entries are comma-separated unsigned
 * integers, each cast to StorageElementType.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.WBEM;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>
    /// CapabilitySetting動的形成のためのサポートプロファイルのデータを格納したオブジェクトです。
    /// </summary>
    internal class StorageConfigurationCapabilitiesObj : SMISObjectBase
    {
        /// <summary>SMIS上のクラス名です。</summary>
        public const string CIM_NAME = "CIM_StorageConfigurationCapabilities";

        /// <summary>
        /// This field stays null until SupportedStorageElementTypeList is first read. After that it
        /// keeps the parsed result for the life of the object.
        /// </summary>
        private List<StorageElementType> supportedStorageElementTypeList = null;

        /// <summary>プロパティ:構成操作でサポートされているストレージオブジェクトのタイプを定義します。</summary>
        public string SupportedStorageElementTypes;

        /// <summary>SMIS上のクラス名を返します。</summary>
        public override string CIM_CLASS_NAME
        {
            get { return CIM_NAME; }
        }

        /// <summary>
        /// The list is parsed once and then returned as is, so later changes to
        /// SupportedStorageElementTypes have no effect. Null or empty input gives an empty list.
        /// For example, "2,5" gives two entries cast from 2 and 5 with no check that they are
        /// defined. A bad token throws from Convert.ToUInt32 and leaves a partly filled list
        /// cached.
        /// </summary>
        public List<StorageElementType> SupportedStorageElementTypeList
        {
            get
            {
                if (supportedStorageElementTypeList != null)
                {
                    return supportedStorageElementTypeList;
                }

                supportedStorageElementTypeList = new List<StorageElementType>();
                if (string.IsNullOrEmpty(SupportedStorageElementTypes))
                {
                    return supportedStorageElementTypeList;
                }

                string[] types = SupportedStorageElementTypes.Split(',');

                foreach (string s in types)
                {
                    supportedStorageElementTypeList.Add((StorageElementType)Convert.ToUInt32(s));
                }

                return supportedStorageElementTypeList;
            }
        }
    }
}
