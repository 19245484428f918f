namespace ZenvoNor.ActionSequence {
    // The parts' strings that no designer piece holds, written from the parts that read them
    // (the entries are in 030's Resource.resx, which this one ResourceManager reads).
    internal partial class Resource {

        internal static string VirtualNetworkControlBase_ConnectionException {
            get {
                return ResourceManager.GetString("VirtualNetworkControlBase_ConnectionException", resourceCulture);
            }
        }
    }
}
