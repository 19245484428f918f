namespace ZenvoNor.Provider.Storage
{
    /// <summary>
    /// Implements base for Command for pool.
    /// </summary>
    public abstract class beldeRenPoolCommand : iSMCLICommand
    {
        /// <summary>
        /// Holds a pool name.
        /// </summary>
        public string PoolName { get; private set; }

        /// <summary>
        /// Initializes a new instance of the beldeRenPoolCommand class.
        /// </summary>
        /// <param name="conn">An beldeRen connection.</param>
        /// <param name="poolName">A pool name.</param>
        public beldeRenPoolCommand(iSMCLISshConnection conn, string poolName) : base(conn)
        {
            // The pool name is set only here and cannot be changed afterwards.
            this.PoolName = poolName;
        }
    }
}
