/*
 * Implements the logging interface by finding the caller's class and method on the stack,
 * formatting the message, and passing both to an abstract output hook. A lock shared by every
 * instance makes all logging calls run one at a time, and any failure while formatting or writing
 * is swallowed.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace ZenvoNor.Core.CacheManager {
internal abstract class LoggerBase : ILogger {

/// <summary>
/// Also caps how many exceptions in an inner-exception chain get full details.
/// </summary>
private const int SkipFrames = 3;

internal abstract void PutLogImpl (string className, string methodName, DLevel level, string message);
private static readonly object syncRoot = new object();

public void Error (string format, params object[] args) {
lock (syncRoot) {
PutLog(DLevel.ERROR, format, args);
}
}

public void Warn (string format, params object[] args) {
lock (syncRoot) {
PutLog(DLevel.WARN, format, args);
}
}

public void Info (string format, params object[] args) {
lock (syncRoot) {
PutLog(DLevel.INFO, format, args);
}
}

public void Trace (string format, params object[] args) {
lock (syncRoot) {
PutLog(DLevel.TRACE, format, args);
}
}

public void Debug (string format, params object[] args) {
lock (syncRoot) {
PutLog(DLevel.DEBUG, format, args);
}
}

public void Exception (Exception e, string format, params object[] args) {
lock (syncRoot) {
var level = DLevel.ERROR;
PutLog(level, format, args);
if (e == null) {
return;
}
// With four nested exceptions, levels 0 to 2 get details at 0, 2 and 4 spaces of indent, and the
// fourth gets only a snip note.
for (var i = 0; i < SkipFrames; i++) {
var indent = new string(' ', i * 2);
PutLog(level, indent +  "Type       : {0}", e.GetType().Name);
PutLog(level, indent +  "Source     : {0}", e.Source);
PutLog(level, indent +  "Message    : {0}", e.Message);
if (e.StackTrace != null) {
PutLog(level, indent +  "StackTrace :");
// Trimming each piece after the newline split also drops any carriage return left by CRLF line
// ends.
foreach (var x in e.StackTrace.Split('\n')) {
PutLog(level, indent +  "  {0}", x.Trim());
}
}
if (e.InnerException == null) {
break;
}
PutLog(level, indent +  "InnerException :");
if (i + 1 < SkipFrames) {
e = e.InnerException;
} else {
PutLog(level, indent +  "  <Snip InnerException details>");
break;
}
}
}
}
private void PutLog (DLevel level, string format, params object[] args) {
try {
// Frame 3 skips GetMethod, PutLog and the public logging method, so the names are those of the
// method that called it.
var method = GetMethod(SkipFrames);
var classNameSpace = method == null ? string.Empty : method.DeclaringType.Name;
var methodName = method == null ? string.Empty : method.Name;
// Without args the format is written as-is, so braces in the message need no escaping.
var msg = args.Length == 0 ? format : string.Format(format, args);
PutLogImpl(classNameSpace, methodName, level, msg);
} catch (ThreadAbortException) {
throw;
} catch {
}
}

protected static MethodBase GetMethod (int skipFrames) {
try {
var stackFrame = new StackFrame(skipFrames);
return stackFrame.GetMethod();
} catch (ThreadAbortException) {
throw;
} catch {
}
return null;
}
}
}
