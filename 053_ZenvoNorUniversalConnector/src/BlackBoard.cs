// The service's blackboard: messages that one job posts and another reads while both run in the
// service (not in the tree; written from its callers: 053's MultiActionJobControl posts a
// RunningAsyncJobReport for a job it starts asynchronously, 022's InformationCollectPartsBase
// takes that report for its parent job to know it runs asynchronously, and the connector's
// collect operations look for a RunningCollectionReport of a target before starting another).
// Readers and writers hold BlackBoardManager.BlackBoard while they read and change the board.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ZenvoNor.DataAccess
{
    /// <summary>A message on the blackboard; two messages are the same when their keys are.</summary>
    public abstract class BlackBoardMessage
    {
        protected abstract string Key { get; }

        public override bool Equals(object obj)
        {
            BlackBoardMessage other = obj as BlackBoardMessage;
            return other != null && other.GetType() == GetType() && other.Key == Key;
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }
    }

    public static class BlackBoardManager
    {
        private static readonly List<BlackBoardMessage> messages = new List<BlackBoardMessage>();

        /// <summary>The board itself; callers lock it around a read and the change that follows.</summary>
        public static object BlackBoard
        {
            get { return messages; }
        }

        public static void WriteMessage(BlackBoardMessage message)
        {
            lock (messages)
            {
                if (!messages.Contains(message))
                {
                    messages.Add(message);
                }
            }
        }

        /// <summary>The posted message that is the same as the given one; null when none is.</summary>
        public static BlackBoardMessage GetMessageData(BlackBoardMessage message)
        {
            lock (messages)
            {
                int index = messages.IndexOf(message);
                return index < 0 ? null : messages[index];
            }
        }

        public static void DeleteMessage(BlackBoardMessage message)
        {
            lock (messages)
            {
                messages.Remove(message);
            }
        }
    }

    /// <summary>Posted for a job that the connector started asynchronously.</summary>
    public class RunningAsyncJobReport : BlackBoardMessage
    {
        private readonly string jobId;

        public RunningAsyncJobReport(string jobId)
        {
            this.jobId = jobId;
        }

        protected override string Key
        {
            get { return jobId; }
        }

        /// <summary>
        /// The job a child job belongs to: a job's id is "yyyyMMddHHmmss-NNNNN" (ManagementLog.AssignJobId)
        /// and a child's id its parent's id and "-NN" (AssignChildJobId); an id without that suffix is
        /// returned as it is.
        /// </summary>
        public static string GetParentJobId(string jobId)
        {
            if (jobId == null)
            {
                return null;
            }
            Match match = Regex.Match(jobId, @"^(\d{14}-\d{5}(?:-\d{2,})*)-\d{2,}$");
            return match.Success ? match.Groups[1].Value : jobId;
        }
    }

    /// <summary>Posted while a collection of a target, of one kind and priority, runs.</summary>
    public class RunningCollectionReport : BlackBoardMessage
    {
        private readonly string key;

        public RunningCollectionReport(Guid targetId, CollectTargetMap target, CollectPriority priority)
        {
            key = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", targetId, (int)target, (int)priority);
        }

        protected override string Key
        {
            get { return key; }
        }
    }
}
