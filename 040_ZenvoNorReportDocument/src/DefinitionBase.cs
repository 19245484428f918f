/*
 * Base for the XML definition classes, sharing a text-to-flag helper.
 */
using System;
using System.Xml.Serialization;


namespace ZenvoNor.ReportDocument
{
    public class DefinitionBase
    {
        protected Boolean IsTrue(String s)
        {
            // Only "true" in any letter case counts; null, "1" or "yes" give false.
            return (s != null) && (s.ToLower() == @"true");
        }
    }
}
