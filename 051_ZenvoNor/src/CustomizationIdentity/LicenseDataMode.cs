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
    };
}
