/*
 * Static null tests used across the tools: CheckNull throws ArgumentNullException carrying the
 * given name when the object is null, while CheckNotNull throws ArgumentException when the object
 * is not null.
 */
using System;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public static class Assertion
    {
        public static bool IsNull(object obj)
        {
            return obj == null;
        }

        public static bool IsNotNull(object obj)
        {
            return !IsNull(obj);
        }

        public static void CheckNull(object obj, String objName)
        {
            if (IsNull(obj))
            {
                throw new ArgumentNullException(objName);
            }
        }

        public static void CheckNotNull(object obj, String objName)
        {
            if (IsNotNull(obj))
            {
                throw new ArgumentException(objName);
            }
        }
    }
}
