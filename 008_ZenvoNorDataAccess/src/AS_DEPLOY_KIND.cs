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
        // 022 parts: members of another version
        AS_DEPLOY_DEFAULT = 151,
        AS_DEPLOY_RAID = 152,
        DataLUN = 153,
        DeployColoring = 154,
        MachineImageAllocationNewPhysicalServer = 155,
        MachineImageAllocationNormal = 156,
        MachineImageAllocationReplace = 157,
        MachineImageChange = 158,
        MachineImageChangeMachineVXinParts = 159,
        MachineImageChangeRecovery = 160,
        MachineRecoveryChangeSideA = 161,
        MachineScenarioAllocationChange = 162,
        MachineScenarioAllocationRecovery = 163,
        Module = 164,
        OSImage = 165,
        OSUpdate = 166,
        RAID = 167,
        SchedulePowerOff = 168,
        SchedulePowerOn = 169,
        Unknown = UNKNOWN,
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
        // 022 parts: members of another version
        AS_DEPLOY_DEFAULT = 730,
        AS_DEPLOY_LINE_isVM = 731,
        AS_DEPLOY_NORMAL = 732,
        Active = 733,
        COMPULSION = 734,
        DHCP = 735,
        ExpandOrWait = 736,
        Passive = 737,
        R = 738,
        deploylineUnknown = 739,
    }
}
