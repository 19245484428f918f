namespace ZenvoNor.Model
{
    /// <summary>
    /// Carries the name, target and reference object to be read back at callback time.
    /// </summary>
    public class JobReference
    {

        /// <summary>
        /// コールバック時に格納する名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// コールバック時に格納する識別名称
        /// </summary>
        public ModelBase Target { get; set; } 

        /// <summary>
        /// コールバック時に取得する参照オブジェクト
        /// </summary>
        public object Reference { get; set; }
    }
}
