using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Xunit;
using ZenvoNor.Core;
using ZenvoNor.WBEM;

namespace ZenvoNor.Tests.Core
{
    // The indication manager turns each CIM-XML indication a WBEM provider exports into a
    // ResourceEvent: the rule files (IndicationRuleList) name the managed target and, through the
    // format strings of their ResourceEventProperties, the event id, log text and message of each Event.
    public class IndicationRuleTests
    {
        private const string RuleFile =
@"<IndicationRuleList>
  <IndicationRule>
    <DestinationBaseAddress>http://127.0.0.1</DestinationBaseAddress>
    <ManagementTarget><Address>https://127.0.0.1:5989</Address></ManagementTarget>
    <ResourceEventProperties>
      <ResourceEventProperty><PropertyName>EventId</PropertyName><FormatString>{0}</FormatString>
        <Params><Param>MessageID</Param></Params></ResourceEventProperty>
      <ResourceEventProperty><PropertyName>LogMessage</PropertyName><FormatString>{0} {1} on {2}</FormatString>
        <Params><Param Type=""className"">SourceInstance</Param><Param Name=""ElementName"">SourceInstance</Param><Param>SourceAddress</Param></Params></ResourceEventProperty>
      <ResourceEventProperty><PropertyName>Text</PropertyName><FormatString>[{0}] {1}</FormatString>
        <Params><Param>EventId</Param><Param>Message</Param></Params></ResourceEventProperty>
    </ResourceEventProperties>
    <Events>
      <Event eventId=""PLAT0001""><Message>Fan failed</Message><Category>TargetDown</Category><MessageRef>Text</MessageRef></Event>
    </Events>
  </IndicationRule>
</IndicationRuleList>";

        private const string Export =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<CIM CIMVERSION=""2.0"" DTDVERSION=""2.0""><MESSAGE ID=""1007"" PROTOCOLVERSION=""1.0""><SIMPLEEXPREQ>
  <EXPMETHODCALL NAME=""ExportIndication""><EXPPARAMVALUE NAME=""NewIndication"">
    <INSTANCE CLASSNAME=""CIM_AlertIndication"">
      <PROPERTY NAME=""IndicationTime"" TYPE=""datetime""><VALUE>20261213173000.000000+000</VALUE></PROPERTY>
      <PROPERTY NAME=""MessageID"" TYPE=""string""><VALUE>{0}</VALUE></PROPERTY>
      <PROPERTY NAME=""PerceivedSeverity"" TYPE=""uint16""><VALUE>6</VALUE></PROPERTY>
      <PROPERTY NAME=""Message"" TYPE=""string""><VALUE>Fan 2 stopped</VALUE></PROPERTY>
      <PROPERTY NAME=""SourceInstance"" TYPE=""string"" EmbeddedObject=""instance""><VALUE>&lt;INSTANCE CLASSNAME=""CIM_Fan""&gt;&lt;PROPERTY NAME=""ElementName"" TYPE=""string""&gt;&lt;VALUE&gt;Fan 2&lt;/VALUE&gt;&lt;/PROPERTY&gt;&lt;/INSTANCE&gt;</VALUE></PROPERTY>
    </INSTANCE>
  </EXPPARAMVALUE></EXPMETHODCALL>
</SIMPLEEXPREQ></MESSAGE></CIM>";

        // As IndicationEventReader reads a rule file: deserialized, each target's address parsed.
        private static IndicationRuleList ReadRules()
        {
            var rules = (IndicationRuleList)new XmlSerializer(typeof(IndicationRuleList)).Deserialize(XmlReader.Create(new StringReader(RuleFile)));
            foreach (var rule in rules.IndicationRule)
            {
                foreach (var target in rule.ManagementTarget)
                {
                    target._Uri = new Uri(target.Address);
                }
            }
            return rules;
        }

        // As IndicationListener builds the data from a received export request.
        private static IndicationData Receive(string messageId)
        {
            string raw = string.Format(Export, messageId);
            var cim = (CIM)new XmlSerializer(typeof(CIM)).Deserialize(new StringReader(raw));
            var inst = (INSTANCE)((SIMPLEEXPREQ)cim._Message.Item).EXPMETHODCALL.EXPPARAMVALUE[0].Item;
            return new IndicationData(inst, "/indication/", "127.0.0.1", raw);
        }

        [Fact]
        public void AnIndicationMatchingARuleEventBecomesItsResourceEventAndOtherIndicationsNone()
        {
            IndicationRuleList rules = ReadRules();

            ResourceEvent ev = rules.GetEvent(Receive("PLAT0001"));
            Assert.NotNull(ev);
            Assert.Equal("PLAT0001", ev.Detail.Id);
            Assert.Equal("[PLAT0001] Fan 2 stopped", ev.Detail.Messages);
            Assert.Equal("CIM_Fan Fan 2 on 127.0.0.1", ev.Target.ToString());
            Assert.Equal("127.0.0.1", ev.TargetDevice.ToString());
            Assert.Equal(Severity.Critical, ev.Detail.Severity);
            Assert.Equal(EventCategory.TargetDown, ev.Category);

            Assert.Null(rules.GetEvent(Receive("PLAT0002")));
        }
    }
}
