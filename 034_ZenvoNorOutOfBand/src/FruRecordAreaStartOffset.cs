namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// FRU common header (Platform Management FRU spec section 8): the index of each area's
	/// starting offset byte, the checksum byte at the tail, and the size of the header. Offsets are
	/// given in multiples of SIZE_COEFFICIENT bytes.
	/// </summary>
	internal static class FruRecordAreaStartOffset
	{
		public const int COMMON = 0;
		public const int INTERNAL = 1;
		public const int CHASSIS = 2;
		public const int BOARD = 3;
		public const int PRODUCT = 4;
		public const int MULTIRECORD = 5;
		public const int TAIL = 7;
		public const int SIZE = 8;
		public const int SIZE_COEFFICIENT = 8;
	}
}
