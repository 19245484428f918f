using System.Xml.Serialization;

namespace ZenvoNor.ActionSequence.Xsd
{
    /// <summary>
    /// Root element of an ActionSequence definition file (StandardActionSequence.xsd): read by
    /// ActionSequenceExecution.ReadXml through ActionSequenceJobMain.Serializer.
    /// </summary>
    [XmlRoot("ActionSequence", IsNullable = false)]
    public class ActionSequence
    {
        [XmlElement("Description")]
        public Description[] Description;

        public ActionSequenceSummary Summary;

        [XmlElement("Action")]
        public Action[] Action;

        [XmlArrayItem("Action", IsNullable = false)]
        public Action[] Exception;

        [XmlArrayItem("Record", IsNullable = false)]
        public ActionSequenceRecord[] Archives;
    }

    /// <summary>Syntax (arguments given by the caller) and Variable (values of the sequence).</summary>
    public class ActionSequenceSummary
    {
        [XmlArrayItem("Parameter", IsNullable = false)]
        public Parameter[] Syntax;

        [XmlArrayItem("Parameter", IsNullable = false)]
        public Parameter[] Variable;
    }

    /// <summary>A text in one culture.</summary>
    public class Description
    {
        [XmlAttribute]
        public string CultureInfo;

        [XmlText]
        public string[] Text;
    }

    /// <summary>An argument or variable of the sequence; Text is its initial value.</summary>
    public class Parameter
    {
        [XmlElement("Description")]
        public Description[] Description;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Category;

        [XmlAttribute]
        public string Usage;

        [XmlAttribute]
        public string LogTarget;

        [XmlText]
        public string[] Text;
    }

    /// <summary>One step: a part (Method "Parts") or a sub sequence (Method "ActionSequence"), or a condition.</summary>
    public class Action
    {
        public ActionFunction Function;

        [XmlElement("Parameter")]
        public string[] Parameter;

        public ActionCondition Condition;

        public string True;

        public string False;

        public ActionTrueAction TrueAction;

        [XmlAttribute]
        public string Method;

        [XmlAttribute]
        public string Stage;

        [XmlAttribute]
        public string Label;

        [XmlAttribute]
        public string ModifyMachineType;
    }

    /// <summary>Name of the part or sequence an Action calls.</summary>
    public class ActionFunction
    {
        [XmlText]
        public string Value;
    }

    /// <summary>Comparison (EQ, NE) of two arguments, or LOOP over the given arguments.</summary>
    public class ActionCondition
    {
        [XmlElement("Parameter")]
        public string[] Parameter;

        [XmlAttribute]
        public string logic;
    }

    /// <summary>The action a LOOP condition repeats.</summary>
    public class ActionTrueAction
    {
        public Action Action;
    }

    /// <summary>Event log entry written at START, END, ERROR or CANCEL of the sequence.</summary>
    public class ActionSequenceRecord
    {
        [XmlElement("Argument")]
        public ActionSequenceRecordArgument[] Argument;

        [XmlAttribute]
        public string Category;

        [XmlAttribute]
        public int EventID;

        [XmlAttribute]
        public string Level;
    }

    /// <summary>Name of an argument whose value goes into the record.</summary>
    public class ActionSequenceRecordArgument
    {
        [XmlAttribute]
        public string Name;
    }
}
