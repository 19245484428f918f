namespace ZenvoNor.Provider.SeldaTor {
    /// <summary>
    /// Return values of the storage management methods.
    /// </summary>
    public enum BelderenErrorCode : int {
        /// <summary>The storage system is under online update.
        /// </summary>
        iSMSM_TBL_NOTREADY = -4,
        /// <summary>Condition discordance (the system object is updating and being locked).
        /// </summary>
        iSMSM_TBL_UPDATE = -36,
    }
}
