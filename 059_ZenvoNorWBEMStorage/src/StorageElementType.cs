namespace ZenvoNor.WBEM
{
    /// <summary>
    /// SMI-S の ElementType（CreateOrModifyElementFromStoragePool の引数、
    /// StorageConfigurationCapabilities.SupportedStorageElementTypes の値）
    /// </summary>
    public enum StorageElementType : uint
    {
        Unknown = 0,
        StorageVolume = 2,
        /// <summary>Raw は StorageVolume の別名（2）</summary>
        Raw = StorageVolume,
        StorageExtent = 3,
        StoragePool = 4,
        ThinlyProvisionedVolume = 5,
        /// <summary>ThinlyProvisioned は ThinlyProvisionedVolume の別名（5）</summary>
        ThinlyProvisioned = ThinlyProvisionedVolume,
        ThinlyProvisionedPool = 6,
        ThinlyProvisionedReferenced = 7,
    }
}
