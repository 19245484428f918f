/*
 * Reads every tag under a parent identifier and returns them as one keyword string through
 * Tag.ToKeywords. The caller chooses both the ParameterList key for the parent id and the name the
 * operation reports. InvokeImpl opens its own transaction, while GetTagKeywordImpl works inside a
 * transaction the caller already holds.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ConfigurationManagement;
    using Model;
    using TagDao = ConfigurationManagement.Dao.Tag;

    class GetTagKeyword : OperationContract<string>
    {
        string parentIdentifierKey;
        string calledUcApiName;

        protected Guid ParentIdentifier
        {
            // This casts back to Guid and works only because the constructor stored the Guid under
            // this same caller-supplied key.
            get { return (Guid)ParameterList[parentIdentifierKey]; }
        }

        protected override string Name
        {
            // Reports the API name handed to the constructor instead of a fixed name.
            get { return calledUcApiName; }
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        internal GetTagKeyword(Guid parentIdentifier, string parentIdentifierKey, string ucApiName)
        {
            ParameterList[parentIdentifierKey] = parentIdentifier;
            this.parentIdentifierKey = parentIdentifierKey;
            this.calledUcApiName = ucApiName;
        }

        protected override string InvokeImpl()
        {
            Logger.DebugLogging(DLevel.DEBUG, "ParentId             : " + ParentIdentifier);
            using (Transaction cmdb = Cmdb.Default.GetTransaction())
            {
                return GetTagKeywordImpl(cmdb);
            }
        }

        /// <summary>
        /// Takes an already open transaction and does not commit, so a caller can run it inside its
        /// own transaction.
        /// </summary>
        internal string GetTagKeywordImpl(Transaction cmdb)
        {
            TagDao tagDao = cmdb.GetDao<TagDao>();
            // Enumerate's results are copied into a List before ToKeywords receives them.
            List<Tag> tagList = new List<Tag>(tagDao.Enumerate(ParentIdentifier));

            return Tag.ToKeywords(tagList);
        }
    }
}
