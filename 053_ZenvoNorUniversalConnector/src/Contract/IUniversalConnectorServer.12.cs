// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.12.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        CustomProfile GetHostProfile(ElementType type, Guid targetId);

        [OperationContract]
        CustomProfile SetHostProfile(ElementType type, Guid targetId, CustomProfile hostProfile, Dictionary<string, bool> updatePasswords);

        [OperationContract]
        void ControlFeature(Guid machineIdentifier, TALTANORSupportFeatures funcValue, bool enable);

        [OperationContract]
        IEnumerable<NotSupportedFeature> GetDisabledFeature(Guid machineId);

        [OperationContract]
        string ComprehensiveDiagnosisHardwarePartsStatus(Guid machineId, bool isFlagForHWStutas);

        [OperationContract]
        IEnumerable<CustomProfile> EnumerateHostProfile();

        [OperationContract]
        IEnumerable<CustomProfile> EnumerateReferenceHostProfile(Guid targetId, ElementType targetType);

        [OperationContract]
        CustomProfile CreateHostProfile(CustomProfile hostProfile, Dictionary<string, bool> updatePasswords);

        [OperationContract]
        void DeleteHostProfile(List<Guid> hostProfileIdList);

        [OperationContract]
        CustomProfile UpdateHostProfile(CustomProfile hostProfile, Dictionary<string, bool> updatePasswords);
    }
}
