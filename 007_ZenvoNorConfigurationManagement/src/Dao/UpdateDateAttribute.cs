using System;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Marks whether the update date of a DAO's records is maintained.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class UpdateDateAttribute : Attribute
    {
        /// <summary>
        /// This is read-only after construction, so the attribute's value is fixed for each class
        /// it is applied to.
        /// </summary>
        private readonly bool updateDate;

        internal UpdateDateAttribute(bool updateDate)
        {
            this.updateDate = updateDate;
        }

        internal bool UpdateDate
        {
            get
            {
                return updateDate;
            }
        }
    }
}
