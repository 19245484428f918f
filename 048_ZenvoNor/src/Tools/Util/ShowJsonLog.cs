/*
 * Holds one record as plain string fields: timestamp, level, job, event, login IP address, user
 * name and message.
 */
using System;

namespace ZenvoNor.Tools.Util
{
  /// <summary>
  /// ShowJsonLogクラスを定義する。
  /// </summary>
    public class ShowJsonLog
    {
        public string DateTime;
        public string Level;
        public string JobId;
        public string Event;
        public string LoginIPAddress;
        public string UserName;
        public string Message;
    }
}
