using System;
using System.Collections;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// The session's stack of exceptions waiting for the client (TALTANORExceptionHandler): the last
    /// pushed comes out first, and Pop on an empty stack throws InvalidOperationException.
    /// </summary>
    [Serializable]
    public class TALTANORStack : Stack
    {
        public void push(object item)
        {
            Push(item);
        }
    }
}
