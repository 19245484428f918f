/*
 * Starts an LDAP user synchronization as a job, for admins holding the "LDAPSynchronyOperation"
 * privilege on the system resource. The constructor wraps the login name and password, and
 * ValidateParameter checks both. InvokeImpl builds a job from the single order made by
 * GetActionOrder, runs it in the mode IsSync selects, and passes the job to GetResult. GetResult
 * returns the job id; in synchronous mode it first rethrows any exception recorded on the first
 * action frame.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using Model = ZenvoNor.Model;


namespace ZenvoNor.UniversalConnector
{
    internal class ReflectLDAPUserInformation : JobOperation<String>
    {
        private Model.SyncLDAPLoginUserInfo ldaplogininfo;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Admin; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID };
            }
        }

        protected override String PrivilegeKeyword
        {
            get { return "LDAPSynchronyOperation"; }
        }

        public ReflectLDAPUserInformation(String userName, String password)
        {
            this.ldaplogininfo = new Model.SyncLDAPLoginUserInfo(userName, password);
        }

        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> orderList = new List<ActionOrder>();
            // The list holds exactly one order, and its condition is set to the name of the
            // CompleteStatus value.
            ActionOrder order = ActionOrder.SyncLDAPUserOrder(Guid.Empty, 0, this.ldaplogininfo);
            order.Condition = PolicyActionCondition.CompleteStatus.ToString();
            orderList.Add(order);
            return orderList.ToArray();
        }

        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // The pattern accepts 1 to 32 characters and forbids double quote, *, +, comma, /, :,
            // ;, <, =, >, ?, [, backslash, ] and |. For example, "taro.yamada" passes, while "a/b"
            // and an empty name fail with an ArgumentException naming UserName.
            Regex reg = new Regex("^[^\"*+,/:;<=>?\\[\\\\\\]|]{1,32}$");
            if (!reg.Match(this.ldaplogininfo.LoginUserName).Success)
            {
                throw new ArgumentException(
                    String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Resource.ArgumentExceptionMessage, "UserName"));
            }
            // Password rules are checked only after the name has passed.
            Utility.ValidateUserPasswod(this.ldaplogininfo.LoginPassword);
        }

        protected override string InvokeImpl()
        {
            EventBase[] events = new EventBase[] { this.EventData };
            ActionOrder[] actionOrder = GetActionOrder();

            // The job combines this operation's event data with the order list built just above.
            Job job = new Job(events, actionOrder);
            OutputInformationLog();

            // Non Actionの場合はそのままエラーにして終了
            if (actionOrder.Length == 0)
            {
                Logger.DebugLogging(DLevel.FATAL_ERROR, "Target == null");
                throw new ArgumentException(
                    String.Format(CultureInfo.CurrentCulture,
                    Resource.ExecuteExceptionNotUsed));
            }

            job.ThreadCountLimit = 0;
            job.ActionInterval = 0;
            job.ActionIntervalDisableTime = null;
            job.DoJob(IsSync);
            if (Logging)
            {
                Logger.DebugLogging(DLevel.FATAL_ERROR, "JobId : " + job.JobId);
            }
            return GetResult(job);
        }

        /// <summary>
        /// 処理結果を取得する
        /// </summary>
        /// <param name="job"></param>
        /// <returns>処理結果JobId</returns>
        protected override String GetResult(Job job)
        {
            // An asynchronous run returns the job id without looking at any frame; a synchronous
            // run with no frames does the same.
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    // Rethrowing lets a synchronous caller see the action's failure instead of
                    // receiving a job id.
                    throw ex;
                }
            }
            return job.JobId;
        }
    }
}
