using System.Collections.Generic;

namespace ZenvoNor.WBEM.Storage
{
    /// <summary>
    /// One step of a CIM relation: an Associators call from the current instances over AssocClass
    /// to ResultClass (Role / ResultRole optional).
    /// </summary>
    public class Element
    {
        public string AssocClass { get; set; }
        public string ResultClass { get; set; }
        public string Role { get; set; }
        public string ResultRole { get; set; }

        public Element(string assocClass, string resultClass)
        {
            AssocClass = assocClass;
            ResultClass = resultClass;
        }
    }

    /// <summary>
    /// A relation from one CIM instance to the instances of an ElementType: the association steps
    /// walked in order.
    /// </summary>
    public class ElementList : List<Element>
    {
    }
}
