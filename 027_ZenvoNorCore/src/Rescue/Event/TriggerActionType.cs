using System;

namespace ZenvoNor.Core.Rescue.Event {
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    public enum TriggerActionType {
        none,
        self,
        related
    }
}
