/*
 * Represents the association from a storage pool to an allocated element, carrying only the space
 * consumed.
 */
using System;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
	internal class AllocatedFromStoragePoolObj : SMISObjectBase
	{
		public const string CIM_NAME = "CIM_AllocatedFromStoragePool";
		public override string CIM_CLASS_NAME { get { return CIM_NAME; } }

		public UInt64 SpaceConsumed;

	}
}
