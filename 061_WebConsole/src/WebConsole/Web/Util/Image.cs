/*
 * Pairs a scenario template image with a count of VMs that refer to it, so both can travel
 * together. It is a plain data holder: each of its two properties reads and writes its own backing
 * field.
 */
using ZenvoNor.Model;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// イメージ情報
    /// </summary>
    public class Image
    {
        /// <summary>
        /// テンプレートイメージ情報
        /// </summary>
        private ZenvoNor.Model.ScenarioImage TemplateImageField;

        /// <summary>
        /// テンプレートイメージ情報
        /// </summary>
        public ZenvoNor.Model.ScenarioImage TemplateImage
        {
            get
            {
                return this.TemplateImageField;
            }
            set
            {
                this.TemplateImageField = value;
            }
        }

        /// <summary>
        /// 参照VM数
        /// </summary>
        private int ReferVMNumField;

        /// <summary>
        /// 参照VM数
        /// </summary>
        public int ReferVMNum
        {
            get
            {
                return this.ReferVMNumField;
            }
            set
            {
                // There is no range check, so any int, negatives included, is stored as given.
                this.ReferVMNumField = value;
            }
        }
    }
}
