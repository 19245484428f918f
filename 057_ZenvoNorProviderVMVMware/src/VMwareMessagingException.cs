/*
 * Exception tagged with an EventHistoryLevel that survives runtime serialization.
 */
using System;
using System.Runtime.Serialization;
using ZenvoNor;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
	internal class VMwareMessagingException : Exception, ISerializable
	{
		public readonly EventHistoryLevel Level;

		public VMwareMessagingException(EventHistoryLevel level, string message)
			: base(message)
		{
			Level = level;
		}

		public VMwareMessagingException(EventHistoryLevel level, string message, Exception e)
			: base(message, e)
		{
			Level = level;
		}

		public VMwareMessagingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Reads back the value that GetObjectData stores under "Level"; both sides must use
			// the same name, or deserialization throws.
			Level = (EventHistoryLevel)info.GetValue("Level", typeof(EventHistoryLevel));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Level", Level);
			base.GetObjectData(info, context);
		}
	}
}
