using System.Xml.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20151201 {
}
