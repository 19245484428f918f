// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.Event.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
// The server operations of the resource-event list that the clients call (SendEvent, EnumerateEventInfoList,
// EnumerateCategoryEventInfoList, SetEventInfoList, DummyPolicyActionCondition): no server piece of the tree
// held them. Written from the clients' calls and the pieces they hand on to: the event filters that the
// core registers (IResourceEventFilter.AllEvents), the host's event catalog data and the Target that
// identifies the machine a ResourceEventInformation names.
using System;
using System.Collections.Generic;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        void SendEvent(ResourceEventInformation[] resourceEventInformationList);

        [OperationContract]
        EventInfo[] EnumerateEventInfoList();

        [OperationContract]
        EventInfo[] EnumerateCategoryEventInfoList(EventCategory category);

        [OperationContract]
        void SetEventInfoList(EventInfo[] items);

        [OperationContract]
        PolicyActionCondition DummyPolicyActionCondition(PolicyActionCondition c);
    }
}
