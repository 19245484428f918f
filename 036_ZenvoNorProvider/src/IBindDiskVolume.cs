/*
 * Operation contract exposing a storage profile and a Guid named CreatedId, both read-only.
 */
using ZenvoNor.Model;
using System;

namespace ZenvoNor.Provider
{
    public interface IBindDiskVolume : IOperation
    {
        StorageProfile StorageProfile { get; }
        Guid CreatedId { get; }
    }
}
