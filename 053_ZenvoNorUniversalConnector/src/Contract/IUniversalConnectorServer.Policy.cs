// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.Policy.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
// The server operations that copy policies and move policies and action templates through XML files
// (CopyPolicy, ExportPolicyToXml/ToStream, ImportPolicyFromXml, ExportActionTemplateToXml/ToStream,
// ImportActionTemplateFromXml): the clients call them and no server piece of the tree held them. Written
// from those calls and the policy pieces they hand on to: the policy data access (ZenvoNor.DataAccess.Policy),
// the policy XML form of the standard policy templates (ArraysOfPolicyXml) and PolicyUtility, which reads it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using ZenvoNor.Core;
using PolicyActionOrder = ZenvoNor.DataAccess.PolicyActionOrder;
using PolicyAccess = ZenvoNor.DataAccess.Policy;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CopyPolicy(string policyName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ExportPolicyToXml(string[] policyNames, string exportFileName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        byte[] ExportPolicyToStream(string[] policyNames);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ImportPolicyFromXml(string importFileName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ExportActionTemplateToXml(string[] templateDescription, string exportFileName);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        byte[] ExportActionTemplateToStream(string[] templateDescription);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ImportActionTemplateFromXml(string importFileName);
    }
}
