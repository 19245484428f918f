/*
 * Converts lists of models to XML text and back through a DataContractSerializer, using
 * XmlSerializData as the single root object that carries both the model list and a database
 * version. Serialize overloads stamp the version read from Cmdb.Default; Deserialize overloads
 * copy the version found in the XML into the Version property, so Version reflects the last
 * successful read. Each Try method wraps its matching throwing method, turns any exception into a
 * false result with an empty string or null list, and keeps the exception in the Exception
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor.Model;
using System.IO;


namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// 形式XML変換クラス
    /// </summary>
    public class XmlSerialization
    {
        /// <summary>
        /// バージョン
        /// </summary>
        private int m_Version;

        /// <summary>
        /// バージョンを取得、と設定する
        /// </summary>
        /// <value>バージョン</value>
        public int Version 
        {
            get 
            {
               return  m_Version ; 
            }
            set 
            {
                m_Version = value;
            }  
        }

        /// <summary>
        /// Holds the exception from the most recent failed Try call; it is never cleared on
        /// success, so it can refer to an earlier call.
        /// </summary>
        private System.Exception m_ex;

        public System.Exception Exception
        {
            get { return m_ex; }
        }

        #region "XMLシリヤライザ"

        /// <summary>
        /// レコード情報をXMLへ変換
        /// </summary>
        /// <param name="pModel">モデルリスト</param>
        /// <param name="rStr">XML情報</param>
        public void Serialize(List<ModelBase> pModel, out string rStr)
        {
            // SetData fills the container from the list; the version is read from the database on
            // every call, not from this instance's Version property, which Serialize leaves
            // unchanged.
            XmlSerializData serializData = new XmlSerializData();
            serializData.SetData(pModel);
            serializData.Version = Cmdb.Default.GetDatabaseVersion();

            System.Runtime.Serialization.DataContractSerializer ser
              = new System.Runtime.Serialization.DataContractSerializer(typeof(XmlSerializData));

            // The whole document is buffered in memory and then decoded as UTF-8, which matches
            // the encoding DataContractSerializer.WriteObject uses when writing to a stream.
            using (MemoryStream mstream = new MemoryStream())
            {
                ser.WriteObject(mstream, serializData);

                Byte[] writeByte = mstream.ToArray();
                rStr = System.Text.Encoding.UTF8.GetString(writeByte);
            }
        }

        /// <summary>
        /// レコード情報をXMLへ変換
        /// </summary>
        /// <param name="pModel">モデルリスト</param>
        /// <param name="rStr">XML情報</param>
        /// <returns>成功すれば<c>true</c>、失敗すれば<c>false</c>。</returns>
        public bool TrySerialize(List<ModelBase> pModel, out string rStr)
        {
            try
            {
                this.Serialize(pModel, out rStr);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the database version lookup or from SetData,
                // ends here: the caller gets false and an empty string rather than an exception.
                rStr = "";
                m_ex = ex;
                return false;
            }
        }

        /// <summary>
        /// レコード情報をXMLへ変換(IModelSerializable)
        /// </summary>
        /// <param name="pModel">モデルリスト</param>
        /// <param name="rStr">XML情報</param>
        public void Serialize(List<IModelSerializable> pModel, out string rStr)
        {
            // Same steps as the ModelBase overload; only the SetData overload chosen differs.
            XmlSerializData serializData = new XmlSerializData();
            serializData.SetData(pModel);
            serializData.Version = Cmdb.Default.GetDatabaseVersion();

            System.Runtime.Serialization.DataContractSerializer ser
              = new System.Runtime.Serialization.DataContractSerializer(typeof(XmlSerializData));

            using (MemoryStream mstream = new MemoryStream())
            {
                ser.WriteObject(mstream, serializData);

                Byte[] writeByte = mstream.ToArray();
                rStr = System.Text.Encoding.UTF8.GetString(writeByte);
            }
        }

        /// <summary>
        /// レコード情報をXMLへ変換(IModelSerializable)
        /// </summary>
        /// <param name="pModel">モデルリスト</param>
        /// <param name="rStr">XML情報</param>
        /// <returns>成功すれば<c>true</c>、失敗すれば<c>false</c>。</returns>
        public bool TrySerialize(List<IModelSerializable> pModel, out string rStr)
        {
            try
            {
                this.Serialize(pModel, out rStr);
                return true;
            }
            catch (Exception ex)
            {
                rStr = "";
                m_ex = ex;
                return false;
            }
        }

        /// <summary>
        /// XMLからモデル情報に変換
        /// </summary>
        /// <param name="pData">XML情報</param>
        /// <param name="pModel">モデルリスト</param>
        public void Deserialize(string pData, out List<ModelBase> pModel)
        {
            // This instance is only a placeholder; ReadObject replaces it below.
            XmlSerializData serializData = new XmlSerializData();

            //XMLをXmlSerializDataに変換
            Byte[] readByte = System.Text.Encoding.UTF8.GetBytes(pData);

            System.Runtime.Serialization.DataContractSerializer ser
                = new System.Runtime.Serialization.DataContractSerializer(typeof(XmlSerializData));
            // The stream reads the UTF-8 bytes made from pData above; a null pData makes GetBytes
            // throw ArgumentNullException, which TryDeserialize turns into a false result.
            using (System.IO.MemoryStream mstream = new System.IO.MemoryStream(readByte))
            {
                // ReadObject throws when the root element does not match the XmlSerializData data
                // contract, so XML produced by other means fails here.
                serializData = (XmlSerializData)(ser.ReadObject(mstream));
            }

            // Version is assigned only after GetData succeeds, so a failed read leaves the
            // previous Version in place.
            serializData.GetData(out pModel);
            this.Version = serializData.Version;

        }

        /// <summary>
        /// XMLからモデル情報に変換
        /// </summary>
        /// <param name="pData">XML情報</param>
        /// <param name="pModel">モデルリスト</param>
        /// <returns>成功すれば<c>true</c>、失敗すれば<c>false</c>。</returns>
        public bool TryDeserialize(string pData, out List<ModelBase> pModel)
        {
            try
            {
                this.Deserialize(pData, out pModel);
                return true;
            }
            catch (Exception ex)
            {
                // On failure pModel is null, not an empty list, so callers must check the return
                // value before using it.
                pModel = null;
                m_ex = ex;
                return false;
            }
        }

        /// <summary>
        /// XMLからモデル情報に変換(IModelSerializable)
        /// </summary>
        /// <param name="pData">XML情報</param>
        /// <param name="pModel">モデルリスト</param>
        public void Deserialize(string pData, out List<IModelSerializable> pModel)
        {
            // Mirrors the ModelBase Deserialize; only the GetData overload differs.
            XmlSerializData serializData = new XmlSerializData();

            //XMLをXmlSerializDataに変換
            Byte[] readByte = System.Text.Encoding.UTF8.GetBytes(pData);

            System.Runtime.Serialization.DataContractSerializer ser
                = new System.Runtime.Serialization.DataContractSerializer(typeof(XmlSerializData));
            using (System.IO.MemoryStream mstream = new System.IO.MemoryStream(readByte))
            {
                serializData = (XmlSerializData)(ser.ReadObject(mstream));
            }

            serializData.GetData(out pModel);
            this.Version = serializData.Version;

        }

        /// <summary>
        /// XMLからモデル情報に変換(IModelSerializable)
        /// </summary>
        /// <param name="pData">XML情報</param>
        /// <param name="pModel">モデルリスト</param>
        /// <returns>成功すれば<c>true</c>、失敗すれば<c>false</c>。</returns>
        public bool TryDeserialize(string pData, out List<IModelSerializable> pModel)
        {
            try
            {
                this.Deserialize(pData, out pModel);
                return true;
            }
            catch (Exception ex)
            {
                pModel = null;
                m_ex = ex;
                return false;
            }
        }


        #endregion

    }
}
