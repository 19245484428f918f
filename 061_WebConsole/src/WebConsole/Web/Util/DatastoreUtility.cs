/*
 * Helpers for the datastore page. They build name cells, map disk and file types to localized text
 * and image names, and convert string dictionaries to and from JSON through JsonSerializer. Folder
 * name cells register a fresh GUID-to-folder-name pair in the caller's Hashtable and store that
 * table in Session["fileflag"]. The page's clickFolder script receives only the GUID, so the
 * folder name is found through that session table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

using log4net;

using ZenvoNor;
using ZenvoNor.Model;

using WebConsole.Perspective.Common;
using WebConsole.Plugins;
using WebConsole.Serialize;

using Resources;

using System.ServiceModel;

namespace WebConsole.Web.Util
{
    public class DatastoreUtility
    {
        private static ILog logger = LogManager.GetLogger(typeof(DatastoreUtility).Name);

        /// <summary>
        /// 取得綁定在 DatastorePage.aspx 上 TALTANORTableCell 表格內容
        /// </summary>
        /// <param name="file">Datastore 上的檔案</param>
        /// <param name="fileTableFlag">File Table 的 資訊Flag</param>
        /// <returns>
        /// 如果 file == null 回傳 null
        ///     file.Type 不是 Folder 會回傳 TALTANORTableCell.CreateImageTextCell(file.Name, string.Empty, file.Name);
        ///             如果是 Folder 則會回傳 TALTANORTableCell.CreateImageLinkCell(file.Name, actionJavascript, imageLink, tooltip) 物件
        ///     
        /// </returns>
        public static TALTANORTableCell GetDatastoreNameTableCell(DatastoreFile file, Hashtable fileTableFlag)
        {
            TALTANORTableCell nameCell = null;
            if (file != null)
            {
                // Only folders become clickable links with an icon. Every other file type gets a
                // plain text cell with an empty image.
                if (file.Type.Equals(DatastoreFileType.Folder))
                {
                    // A new GUID per folder row gives each row its own key, so Hashtable.Add does
                    // not throw on a duplicate. fileTableFlag must be non-null whenever a folder
                    // is passed.
                    string guid = TALTANORUtility.GuidToString(Guid.NewGuid());//要給 javasccript 作 flag 用
                    fileTableFlag.Add(guid, file.Name);
                    // The same table is stored again on each folder row, so the session always
                    // holds every pair added so far.
                    HttpContext.Current.Session["fileflag"] = fileTableFlag;
                    // For example, a GUID string g yields javascript:clickFolder('g'); as the link
                    // action.
                    string actionJavascript = "javascript:clickFolder('" + guid + "');";

                    nameCell = TALTANORTableCell.CreateImageLinkCell(file.Name, actionJavascript, GetDatastoreImg(file.Type), file.Name);
                }
                else
                {
                    nameCell = TALTANORTableCell.CreateImageTextCell(file.Name, string.Empty, file.Name);
                }
            }
            return nameCell;
        }

        /// <summary>
        /// 轉換 DiskType 成為 Datastore InterpreterType 的字串
        /// </summary>
        /// <param name="type">DataStore 類型</param>
        /// <returns></returns>
        public static string GetDatastoreTypeToString(DiskType type)
        {
            string typeName = Resources.Messages.Text_DatastoreFileType_Unknown;

            // DiskType is tested as a bit flag, so any value with the DataStore bit set maps to
            // the datastore text, even when combined with other bits. Anything else keeps the
            // unknown file-type text.
            if ((type & DiskType.DataStore) == DiskType.DataStore)
            {
                typeName = Resources.Messages.Text_DiskType_Datastore;
            }

            return typeName;
        }

        #region Private Method
        /// <summary>
        /// 轉換 DatastoreFIleType 成為要載入圖型的文字
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetDatastoreImg(DatastoreFileType type)
        {
            string image = string.Empty;
            // Only Folder gets the category image. File, Unknown and every other type share the
            // unknown blade image.
            switch (type)
            {
                case DatastoreFileType.File:
                    image = Resources.Images.Img_Blade_Unknown;
                    break;
                case DatastoreFileType.Folder:
                    image = Resources.Images.Img_Category;
                    break;
                case DatastoreFileType.Unknown:
                    image = Resources.Images.Img_Blade_Unknown;
                    break;
                default:
                    image = Resources.Images.Img_Blade_Unknown;
                    break;
            }
            return image;
        }

        /// <summary>
        /// 轉換 DatastoreFIleType 成為 <see cref="System.String"/> 的詠大資
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string ConvertDatastoreFileTypeToString(DatastoreFileType type)
        {
            string typeName = Resources.Messages.Text_DatastoreFileType_Unknown;

            // Types without a case here, such as Unknown, keep the default unknown text set above.
            switch (type)
            {
                case DatastoreFileType.File:
                    typeName = Resources.Messages.Text_DatastoreFileType_File;
                    break;
                case DatastoreFileType.FloppyImage:
                    typeName = Resources.Messages.Text_DatastoreFileType_FloppyImage;
                    break;
                case DatastoreFileType.Folder:
                    typeName = Resources.Messages.Text_DatastoreFileType_Folder;
                    break;
                case DatastoreFileType.IsoImage:
                    typeName = Resources.Messages.Text_DatastoreFileType_IsoImage;
                    break;
                case DatastoreFileType.TemplateConfig:
                    typeName = Resources.Messages.Text_DatastoreFileType_TemplateConfig;
                    break;
                case DatastoreFileType.VirtualDisk:
                    typeName = Resources.Messages.Text_DatastoreFileType_VirtualDisk;
                    break;
                case DatastoreFileType.VmConfig:
                    typeName = Resources.Messages.Text_DatastoreFileType_VmConfig;
                    break;
                case DatastoreFileType.VmDisk:
                    typeName = Resources.Messages.Text_DatastoreFileType_VmDisk;
                    break;
                case DatastoreFileType.VmLog:
                    typeName = Resources.Messages.Text_DatastoreFileType_VmLog;
                    break;
                case DatastoreFileType.VmNvram:
                    typeName = Resources.Messages.Text_DatastoreFileType_VmNvram;
                    break;
                case DatastoreFileType.VmSnapshot:
                    typeName = Resources.Messages.Text_DatastoreFileType_VmSnapshot;
                    break;
            }
            return typeName;
        }
        #endregion

        /// <summary>
        /// 將 String 轉成 Dictionary 若是空的則會回傳為 new Dictionary() 物件。
        /// </summary>
        /// <param name="jsonDicString">KEY/VALUE 組合的 Dictionary JSON 字串</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<string, string> ConvertJsonDicStringToDictionary(string jsonDicString)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Null or empty input gives a new empty dictionary instead of calling the
            // deserializer. Otherwise the deserializer's result is returned as is.
            if (!string.IsNullOrEmpty(jsonDicString))
            {
                dic = JsonSerializer.GetInstance().ObjectFromJson<Dictionary<string, string>>(jsonDicString);
            }
            return dic;
        }

        /// <summary>
        /// 將 Dictionary 轉成 JSON String。
        /// </summary>
        /// <param name="input">Dictionary</param>
        /// <return>JSON 字串</return>
        public static string ConvertDictionaryToJsonString(Dictionary<string, string> input)
        {
            string returnString = string.Empty;
            // Null input gives string.Empty, not a JSON null literal.
            if (input != null)
            {
                returnString = JsonSerializer.GetInstance().ToJson(input);
            }
            return returnString;
        }

        public DatastoreUtility() { }
    }
}
