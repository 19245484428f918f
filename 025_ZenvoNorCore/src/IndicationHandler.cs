/*
 * Declares the callback type that receives each incoming IndicationData.
 */
namespace ZenvoNor.Core
{
    internal delegate void IndicationHandler(IndicationData data);
}
