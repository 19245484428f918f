/*
 * Holds a password value and a flag marking it as plain text.
 */
using System;

namespace ZenvoNor.CustomizationIdentity
{
    public class Password
    {
        public Boolean IsPlainText { get; set; }
        public String Value { get; set; }
    }
}
