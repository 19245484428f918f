namespace ZenvoNor.Provider.NetApp

{
    using global::NetApp.Manage;


    /// <summary>
    /// The interface of the volume information operating side.
    /// </summary>
    internal interface IVolumeMember
    {
        /// <summary>
        /// It is a member which holds the Name property.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// It is a member which holds the Uuid property.
        /// </summary>
        string Uuid { get; set; }
        /// <summary>
        /// It is a member which holds the Size property.
        /// </summary>
        int Size { get; set; }
        /// <summary>
        /// It is a member which holds the Usage property.
        /// </summary>
        int Usage { get; set; }
        /// <summary>
        /// It is a member which holds the IsRoot property.
        /// </summary>
        bool IsRoot { get; set; }

        /// <summary>
        /// It arranges the interface of member arrangement of the session information.
        /// </summary>
        /// <param name="session">Session information</param>
        void SetSession(ONTAP session);
    }

}
