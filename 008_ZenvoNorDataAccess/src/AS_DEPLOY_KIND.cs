namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// The kinds of deployment request (DeploymentUtl): a scenario point of a group (G_, its parent
    /// PARE_ or sub-group SUB_), a physical server (P_) or a logical server (L_), powering on or off,
    /// before (PRE), as (DEF) or after (POST) the main step, assign and replace steps, and the sets
    /// ALL_ON, ALL_OFF and ALL.
    /// </summary>
    public enum AS_DEPLOY_KIND
    {
        UNKNOWN = 0,
        G_PARE_ON,
        G_SUB_ON,
        G_ON,
        G_PARE_OFF,
        G_SUB_OFF,
        G_OFF,
        P_ON_PRE,
        P_ON_POST,
        P_OFF_PRE,
        P_OFF_POST,
        L_ON_PRE,
        L_ON_DEF,
        L_ON_POST,
        L_OFF_PRE,
        L_OFF_DEF,
        L_OFF_POST,
        ALL_ON,
        ALL_OFF,
        ALL,
        NOTHING_CONCERNED,
        G_ON_ASSIGN,
        G_SUB_ON_ASSIGN,
        L_ON_ASSIGN,
        G_ON_REPLACE,
        G_SUB_ON_REPLACE,
        L_ON_REPLACE,
        /// <summary>Setting the machine to DHCP (the SetDHCP scenario).</summary>
        SET_DHCP,
    }

    /// <summary>
    /// The direction of a deployment line: the power-on or the power-off order of deployment kinds.
    /// </summary>
    public enum AS_DEPLOY_LINE
    {
        Unknown = 0,
        ON,
        OFF,
        // 053 server pieces: another version's line of the deployment (chosen by the deployment itself)
        AUTO = 3,
    }
}
