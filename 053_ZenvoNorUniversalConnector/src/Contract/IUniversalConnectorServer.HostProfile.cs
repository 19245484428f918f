// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.HostProfile.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CustomProfile GetHostProfile(ElementType type, Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CustomProfile SetHostProfile(ElementType type, Guid targetId, CustomProfile hostProfile, Dictionary<string, bool> updatePasswords);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ControlFeature(Guid machineIdentifier, TALTANORSupportFeatures funcValue, bool enable);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<NotSupportedFeature> GetDisabledFeature(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ComprehensiveDiagnosisHardwarePartsStatus(Guid machineId, bool isFlagForHWStutas);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<CustomProfile> EnumerateHostProfile();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<CustomProfile> EnumerateReferenceHostProfile(Guid targetId, ElementType targetType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CustomProfile CreateHostProfile(CustomProfile hostProfile, Dictionary<string, bool> updatePasswords);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteHostProfile(List<Guid> hostProfileIdList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CustomProfile UpdateHostProfile(CustomProfile hostProfile, Dictionary<string, bool> updatePasswords);
    }
}
