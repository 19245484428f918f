/*
 * Represents a CIM_PhysicalPackage instance with manufacturer, model, serial number and tag
 * fields. GetManufacturerId turns the manufacturer string into a numeric vendor ID string for
 * three recognized manufacturers and otherwise returns the string as is.
 */
using System;
using System.Text.RegularExpressions;
using ZenvoNor.Provider.Smis;

namespace ZenvoNor.Provider.Smis
{
    class PhysicalPackageObj : SMISObjectBase
    {
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        new public const string CIM_NAME = "CIM_PhysicalPackage";

        //===========================================================+
        // プロパティ定義											|
        //===========================================================+
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        public override string CIM_CLASS_NAME { get { return CIM_NAME; } }
        public string Manufacturer = null;
        public string Model = null;
        public string SerialNumber = null;
        /// <summary>
        /// Stays null when the instance does not set the property.
        /// </summary>
        public string Tag = null;

        /// <summary>
        /// ﾃﾞﾌｫﾙﾄ・ｺﾝｽﾄﾗｸﾀ
        /// </summary>
        public PhysicalPackageObj()
        {

        }

        /// <summary>
        /// The result is always a string. Numeric IDs are decimal text, and unrecognized
        /// manufacturers are returned unchanged.
        /// </summary>
        public string GetManufacturerId()
        {
            if (String.IsNullOrEmpty(this.Manufacturer))
            {
                // A null or empty manufacturer yields "0".
                return 0.ToString();
            }
            else if (this.Manufacturer.Equals("CALTETIX", StringComparison.CurrentCultureIgnoreCase))
            {
                // int.ToString prints decimal, so 0x77 comes out as "119", 0x315 below as "789"
                // and 0x47B as "1147".
                return 0x00000077.ToString();
            }
            else if (this.Manufacturer.Equals("NetApp Inc.", StringComparison.CurrentCultureIgnoreCase))
            {
                return 0x00000315.ToString();
            }
            else if (Regex.IsMatch(this.Manufacturer, "^EMC Corp", RegexOptions.IgnoreCase))
            {
                return 0x0000047B.ToString();
            }
            else
            {
                return this.Manufacturer;
            }
        }
    }
}
