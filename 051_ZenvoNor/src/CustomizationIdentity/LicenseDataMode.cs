namespace ZenvoNor.CustomizationIdentity
{
    /// <summary>
    /// The values are implicit, so PerSeat is 0 and PerServer is 1. Reordering the members changes
    /// any value that has already been stored.
    /// </summary>
    public enum LicenseDataMode
    {
        PerSeat,
        PerServer,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        perServer = PerServer,
        personalOrPreviousRelease = 800,
    };
}
