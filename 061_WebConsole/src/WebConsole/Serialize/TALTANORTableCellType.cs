using System;
using System.Web.UI;
using WebConsole.Web.Util;
using log4net;

namespace WebConsole.Serialize
{
    /// <summary>
    /// String names of table cell types, sent to the client as they stand; some names differ from
    /// their constants, for example progress is "progressBar" and combox is "combobox".
    /// </summary>
    public class TALTANORTableCellType
    {
        /// <summary>
        /// text
        /// </summary>
        public const string text = "text";
        /// <summary>
        /// number
        /// </summary>
        public const string number = "number";
        /// <summary>
        /// imageText
        /// </summary>
        public const string imageText = "imageText";
        /// <summary>
        /// checkbox
        /// </summary>
        public const string checkBox = "checkBox";
        /// <summary>
        /// radioButton
        /// </summary>
        public const string radioButton = "radioButton";
        /// <summary>
        /// image
        /// </summary>
        public const string image = "image";
        /// <summary>
        /// link
        /// </summary>
        public const string link = "link";
        /// <summary>
        /// button
        /// </summary>
        public const string button = "button";
        /// <summary>
        /// menu
        /// </summary>
        public const string menu = "menu";
        /// <summary>
        /// Progress Bar
        /// </summary>
        public const string progress = "progressBar";
        /// <summary>
        /// ComboBox
        /// </summary> 
        public const string combox = "combobox";
        /// <summary>
        /// container
        /// </summary>
        public const string container = "container";
        /// <summary>
        /// input
        /// </summary> 
        public const string input = "input";
        /// <summary>
        /// validInput
        /// </summary>
        public const string validInput = "validInput";
        /// <summary>
        /// breakLine
        /// </summary>
        public const string breakLine = "breakLine";
        /// <summary>
        /// datetime
        /// </summary>
        public const string datetime = "datetime";
        /// <summary>
        /// textarea
        /// </summary>
        public const string textarea = "textarea";


    }
}
