/*
 * Carries the descriptive data of one switch, namely host name, description, location, contact and
 * model name, as an immutable object filled by its constructor and read through getters. All five
 * values are plain strings taken without validation.
 */
namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// <para>スイッチ情報</para>
    /// </summary>
    public class SwitchBladeInfo
    {
        private string name;
        private string description;
        private string location;
        private string contact;
        private string model;

        /// <summary>
        /// <para>コンストラクタ</para>
        /// </summary>
        /// <param name="name">ホスト名</param>
        /// <param name="description">詳細</param>
        /// <param name="location">ロケーション</param>
        /// <param name="contact">コンタクト</param>
        /// <param name="model">機器名</param>
        public SwitchBladeInfo(string name, string description, string location,
            string contact, string model)
        {
            // These five assignments are the only writes, so the object never changes afterwards;
            // null or empty strings are kept exactly as given.
            this.name = name;
            this.description = description;
            this.location = location;
            this.contact = contact;
            this.model = model;
        }

        /// <summary>
        /// <para>ホスト名</para>
        /// </summary>
        public string Name
        {
            // Each getter returns the stored string directly, with no defaulting or trimming, so a
            // null passed to the constructor comes back as null.
            get { return name; }
        }

        /// <summary>
        /// <para>詳細</para>
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// <para>ロケーション</para>
        /// </summary>
        public string Location
        {
            get { return location; }
        }

        /// <summary>
        /// <para>コンタクト</para>
        /// </summary>
        public string Contact
        {
            get { return contact; }
        }

        /// <summary>
        /// <para>機器名</para>
        /// </summary>
        public string Model
        {
            get { return model; }
        }
    }
}
