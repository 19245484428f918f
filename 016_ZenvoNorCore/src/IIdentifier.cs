/*
 * Contracts for identifying a target: one by log text and two GUIDs, the other by IP address and
 * model.
 */
using System;
using System.Xml.Serialization;
using ZenvoNor.Model;
using System.Net;

namespace ZenvoNor.Core
{
    public interface ITargetIdentifier{
        string LogMessage{get;}
        Guid Guid{get;set;}
        Guid Uuid{get;}
    }
    
    public interface ITargetDeviceIdentifier{
        IPAddress Ip{get;set;}
        ModelBase TargetModel{get;}
    }
}
