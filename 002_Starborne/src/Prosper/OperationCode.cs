namespace Prosper {
    /// <summary>
    /// Members after RequestCurrentTime take implicit sequential values. Inserting, removing or
    /// reordering a member shifts the byte code of every later operation. New codes go at the end,
    /// and a byte allows at most 256 codes.
    /// </summary>
    public enum OperationCode : byte {
        ///<summary>
        /// RequestCurrentTime OperationCode
        /// Operation Requests the server’s current time.
        /// </summary>
        RequestCurrentTime = 0,

        ///<summary>
        /// RuleUpdateRequest OperationCode
        /// Operation Requests the current ruleset version number.
        /// </summary>
        RequestRuleset,

        /// <summary>
        /// AddPlayer OperationCode
        /// Operation Adds saved player info to the request.
        /// </summary>
        AddPlayer,

        ///<summary>
        /// JoinGame OperationCode
        /// Operation Joins the game.
        /// </summary>
        JoinGame,

        ///<summary>
        /// StartGame OperationCode
        /// Operation Starts the game.
        /// </summary>
        StartGame,

        ///<summary>
        /// InitializeData OperationCode
        /// Operation Initializes the client.
        /// </summary>
        InitializeData,

        ///<summary>
        /// EnterGame OperationCode
        /// Operation Enters the game.
        /// </summary>
        EnterGame,

        ///<summary>
        /// Disconnect OperationCode
        /// Operation Disconnects the player.
        /// </summary>
        Disconnect,

        ///<summary>
        /// Debug OperationCode
        /// Operation Handles debug commands.
        /// </summary>
        DebugOperation,

        /// <summary>
        /// GetPlayers OperationCode
        /// Operation Gets the list of players.
        /// </summary>
        GetPlayers,

        /// <summary>
        /// GetEmpires OperationCode
        /// Operation Gets the list of empires.
        /// </summary>
        GetEmpires,

        /// <summary>
        /// GetStations OperationCode
        /// Operation Gets the list of stations.
        /// </summary>
        GetStations,

        /// <summary>
        /// GetOutposts OperationCode
        /// Operation Gets the list of outposts.
        /// </summary>
        GetOutposts,

        /// <summary>
        /// GetFleets OperationCode
        /// Operation Gets the list of fleets.
        /// </summary>
        GetFleets,

        /// <summary>
        /// GetAlliances OperationCode
        /// Operation Gets the list of alliances.
        /// </summary>
        GetAlliances,

        ///<summary>
        /// GetClaimProviders OperationCode
        /// Operation Get claim providers.
        /// </summary>
        GetClaimProviders,

        /// <summary>
        /// GetSecondaryData OperationCode
        /// Operation Get the list of secondary data.
        /// </summary>
        GetSecondaryData,

        ///<summary>
        /// ToggleClaim OperationCode
        /// Operation toggles the claims of a station or outpost.
        /// </summary>
        ToggleClaim,

        /// <summary>
        /// AssembleFleet OperationCode
        /// Operation assembles a fleet.
        /// </summary>
        AssembleFleet,

        /// <summary>
        /// DisbandFleet OperationCode
        /// Operation disbands the fleet.
        /// </summary>
        DisbandFleet,

        /// <summary>
        /// Transfer OperationCode
        /// Operation transfers units between fleets
        /// </summary>
        TransferUnits,

        /// <summary>
        /// SetDefenseTacticOperation OperationCode
        /// Operation sets station defense tactic
        /// </summary>
        SetDefenseTactic,

        ///<summary>
        /// RenameStationOperation OperationCode
        /// Operation renames a station
        /// </summary>
        RenameStation,

        ///<summary>
        /// RenameFleetOperation OperationCode
        /// Operation renames a fleet
        /// </summary>
        RenameFleet,

        /// <summary>
        /// DesigateCapitalStationOperation OperationCode
        /// Operation sets the station as the empire's capital.
        /// </summary>
        DesignateCapital,

        ///<summary>
        /// CancelMovementOperation
        /// Operation to cancel a fleet's movement
        /// </summary>
        CancelMovement,

        /// <summary>
        /// SendMessage OperationCode
        /// Operation creates and sends a message
        /// </summary>
        SendMessage,

        ///<summary>
        /// DisableOutpost OperationCode
        /// Operation disables an outpost
        /// </summary>
        DisableOutpost,

        ///<summary>
        /// DestroyStation OperationCode
        /// Operation destroys a Station
        /// </summary>
        DestroyStation,

        ///<summary>
        /// IgnoreFleetEvent OperationCode
        /// Operation ignores a fleet event
        /// </summary>
        IgnoreFleetEvent,

        ///<summary>
        /// SetSupplier OperationCode
        /// Operation for changing what a fleet draws resources from
        /// </summary>
        SetSupplier,

        ///<summary>
        /// GetInvites OperationCode
        /// Operation for retrieving a player's invites to an alliance
        /// </summary>    
        GetInvites,

        /// <summary>
        /// GetRecruitmentInvites OperationCode
        /// Operation for retrieving recruitment invites
        /// </summary>
        GetRecruitmentInvites,

        /// <summary>
        /// CreateAlliance OperationCode
        /// Operation for creating a new alliance
        /// </summary>
        CreateAlliance,

        ///<summary>
        /// Invite OperationCode
        /// Operation for inviting a player to an alliance
        /// </summary>    
        Invite,
        ///<summary>
        /// CancelInvitation OperationCode
        /// Operation for canceling a player's invitation to an alliance
        /// </summary>
        CancelInvitation,

        ///<summary>
        /// ApplyToAlliance OperationCode
        /// Operation for applying to an alliance
        /// </summary>  
        ApplyToAlliance,

        ///<summary>
        /// InviteDecision OperationCode
        /// Operation for accepting or declining an invite
        /// </summary>
        InviteDecision,

        ///<summary>
        /// ApplicationDecision OperationCode
        /// Operation for accepting or declining an application 
        /// </summary>
        ApplicationDecision,

        ///<summary>
        /// LeaveAlliance OperationCode
        /// Operation for leaving an alliance
        /// </summary>
        LeaveAlliance,

        ///<summary>
        /// DisbandAlliance OperationCode
        /// Operation for disbanding an alliance
        /// </summary>
        DisbandAlliance,

        ///<summary>
        /// ChangePermissions OperationCode
        /// Operation for changing permissions in an alliance
        /// </summary>
        ChangePermissions,

        ///<summary>
        /// ChangeTitle OperationCode
        /// Operation for changing a title in an alliance
        /// </summary>
        ChangeTitle,

        ///<summary>
        /// ExpelMember OperationCode
        /// Operation for expelling a member from an alliance
        /// </summary>
        ExpelMember,

        ///<summary>
        /// SetAllianceDescription OperationCode
        /// Operation for setting an alliance's public description
        /// </summary>
        SetAllianceDescription,

        ///<summary>
        /// SetAllianceMotd OperationCode
        /// Operation for setting an alliance's private motd description
        /// </summary>
        SetAllianceMotd,

        ///<summary>
        /// SetAllianceAvailability OperationCode
        /// Operation for setting an alliance's availability
        /// </summary>
        SetAllianceAvailability,

        ///<summary>
        /// RequestAllianceRelationById OperationCode
        /// Operation for requesting an alliance's status with another alliance by id
        /// </summary>
        RequestAllianceRelationById,

        ///<summary>
        /// AllianceRelationByName OperationCode
        /// Operation for requesting an alliance's status with another alliance by name
        /// </summary>
        RequestAllianceRelationByName,

        ///<summary>
        /// AddRelation OperationCode
        /// Operation for setting an alliance's agression status to another alliance
        /// </summary>
        AddRelation,

        ///<summary>
        /// RemoveRelation OperationCode
        /// Operation for removing an alliance relation
        /// </summary>
        RemoveRelation,

        ///<summary>
        /// SetTargetAllianceColor OperationCode
        /// Operation setting an alliance's color for another alliance
        /// </summary>
        SetTargetAllianceColor,

        ///<summary>
        /// BreakAllianceRelation OperationCode
        /// Operation for breaking an alliance' status with another alliance
        /// </summary>
        BreakAllianceRelation,

        ///<summary>
        /// SetAllianceMemberRole OperationCode
        /// Operation for setting an alliance member's role
        /// </summary>
        SetAllianceMemberRole,

        ///<summary>
        /// PlaceAllianceFlag OperationCode
        /// OPeration for placing a flag
        /// </summary>
        PlaceAllianceFlag,

        ///<summary>
        /// GetAllianceMemberList OperationCode
        /// Operation for requesting detaield information about alliance members
        /// </summary>
        GetAllianceMemberList,

        ///<summary>
        /// SetAllianceLeader OperationCode
        /// Operation for setting an alliance leader
        /// </summary>
        SetAllianceLeader,

        ///<summary>
        /// CreateAllianceRole OperationCode
        /// Operation for creating an alliance role
        /// </summary>
        CreateAllianceRole,

        ///<summary>
        /// SetAllianceRolePermissions OperationCode
        /// Operation for setting the permissions for an alliance role
        /// </summary>
        SetAllianceRolePermissions,

        ///<summary>
        /// SetAllianceRoleName OperationCode
        /// Operation for setting the name of an alliance role
        /// </summary>
        SetAllianceRoleName,

        ///<summary>
        /// DeleteAllianceRole OperationCode
        /// Operation for deleting an alliance role
        /// </summary>
        DeleteAllianceRole,

        ///<summary>
        /// UpdateAllianceRole OperationCode
        /// Operation for updating an alliance role
        /// </summary>
        UpdateAllianceRole,

        ///<summary>
        /// GetCaches OperationCode
        /// Operation for getting the list of caches.
        /// </summary>
        GetCaches,

        /// <summary>
        /// Its value is one greater than GetCaches, so moving it shifts ClaimCache and everything
        /// after it.
        /// </summary>
        GetCacheCount,

        ///<summary>
        /// ClaimCache OperationCode
        /// Operation for claiming caches
        /// </summary>
        ClaimCache,

        ///<summary>
        /// CreateMail OperationCode
        /// Operation creates and sends a mail
        /// </summary>
        CreateMail,

        ///<summary>
        /// DeleteMail OperationCode
        /// Operation deletes mail
        /// </summary>
        DeleteMail,

        ///<summary>
        /// GetNotifications OperationCode
        /// Operation for getting notifications
        /// </summary>
        GetNotifications,

        ///<summary>
        /// MarkAsRead OperationCode
        /// OperationCode for marking a notification, mail, or message as read
        /// </summary>
        MarkAsRead,

        ///<summary>
        /// RequestCellDetails OperationCode
        /// Operation for requesting details about a hex cell
        /// </summary>
        RequestCellDetails,

        ///<summary>
        /// GetPlayerProfile OperationCode
        /// Operation for getting the profile for a player
        /// </summary>
        GetPlayerProfile,

        ///<summary>
        /// GetAllianceProfile OperationCode
        /// Operation for getting the profile for an alliance
        /// </summary>
        GetAllianceProfile,

        ///<summary>
        /// GetMessageHeaders OperationCode
        /// Operation for getting message headers
        /// </summary>
        GetMessageHeaders,

        ///<summary>
        /// GetMessage OperationCode
        /// Operation for getting a specific message
        /// </summary>
        GetMessage,

        ///<summary>
        /// GetMessageCount OperationCode
        /// Operation for getting mail counts
        /// </summary>
        GetMessageCount,

        ///<summary>
        /// GetStationRank OperationCode
        /// Operation for getting the ranking of a station
        /// </summary>
        GetStationRank,

        ///<summary>
        /// GetRankings OperationCode
        /// Operation for getting the rankings for multiple stations
        /// </summary>
        GetRankings,

        ///<summary>
        /// GetAllianceRankings OperationCode
        /// Operation for getting the rankings for alliances
        /// </summary>
        GetAllianceRankings,

        ///<summary>
        /// ConfirmResearch OperationCode
        /// OPeration for confirming availability of cards
        /// </summary>
        ConfirmResearch,

        ///<summary>
        /// ConfirmSkillPoints OperationCode
        /// OPeration for confirming availability of Skill points
        /// </summary>
        ConfirmSkillPoints,

        ///<summary>
        /// AssignCardToFleetEvent OperationCode
        /// Operation for assigning a cadr to a fleet event
        /// </summary>
        AssignCardToFleetEvent,

        ///<summary>
        /// AssignCardToStation OperationCode
        /// Operation for assigning a cadr to a station
        /// </summary>
        AssignCardToStation,

        ///<summary>
        /// AssignCardToFleet OperationCode
        /// Operation for assigning a cadr to a fleet
        /// </summary>
        AssignCardToFleet,

        ///<summary>
        /// RemoveCardFromFleet OperationCode
        /// Operation for Remove a cadr to a fleet event
        /// </summary>
        RemoveCardFromFleet,

        ///<summary>
        /// RemoveCardFromStation OperationCode
        /// Operation for Remove a cadr from a station
        /// </summary>
        RemoveCardFromStation,

        /// <summary>
        /// Generate1000Resources OperationCode
        /// Operatio for giving Debug Resources
        /// </summary>
        Generate1000Resources,
        /// <summary>
        /// Like every undocumented member here, its position fixes its wire value.
        /// </summary>
        Generate1000Starpoints,
        CheatsAllowed,
        UpdateSettings,
        ChangeCapital,

        ///<summary>
        /// RushConstruction OperationCode
        /// Operation for Rushing station construction.
        /// </summary>
        RushConstruction,

        /// <summary>
        /// AssignBuilderToConstuction OperationCode
        /// Operation for Assigning a unit created for an industrial production event, and assigning them for use cunstruction.
        /// </summary>
        AssignBuilderToConstruction,

        /// <summary>
        /// CancelConstruction OperationCode
        /// Operation for Cancel station construction.
        /// </summary>
        CancelConstruction,

        /// <summary>
        /// CancelUnitProduction OperationCode
        /// Operation for Cancel Unit Production.
        /// </summary>
        CancelUnitProduction,

        ///<summary>
        /// ExchangeResources OperationCode
        /// Operation for exchanging actual resources for in-game resources
        /// </summary>
        ExchangeResources,

        ///<summary>
        /// SendHome OperationCode
        /// Operation for sending the fleet home.
        /// </summary>
        SendHome,

        /// <summary>
        /// OperativeSpy OperationCode
        /// Operation for operatives to perform spying actions.
        /// </summary>
        OperativeSpy,

        /// <summary>
        /// OperativeFakeAttack OperationCode
        /// Operation for operatives to perform fake attack actions.
        /// </summary>
        OperativeFakeAttack,

        /// <summary>
        /// RequestMovement OperationCode
        /// Operation for request a fleet start moving.
        /// </summary>
        RequestMovement,

        /// <summary>
        /// Construct OperationCode
        /// Operation for constructing buildings.
        /// </summary>
        Construct,
        UpgradeOutpost,
        UpgradeDefense,

        /// <summary>
        /// ProduceUnit OperationCode
        /// Operation for constructing a unit.
        /// </summary>
        ProduceUnit,

        /// <summary>
        /// DeployOp OperationCode
        /// Operation for for turning a miner into a wormhole.
        /// </summary>
        DeployOp,

        /// <summary>
        /// AttackOp OperationCode
        /// Operation for for attacking things.
        /// </summary>
        AttackOp,

        /// <summary>
        /// RaidOp OperationCode
        /// OpeationCode for raiding.
        /// </summary>
        RaidOp,

        /// <summary>
        /// ScanOp OperationCode
        /// OperationCode for scanning stuff.
        /// </summary>
        ScanOp,
        FreightOp,

        /// <summary>
        /// SendOnMission OperationCode
        /// OperationCode for embarking on a mission.
        /// </summary>
        SendOnMission,

        /// <summary>
        /// TradeOp OperationCode
        /// OperationCode for a fleet to trade.
        /// </summary>
        TradeOp,
        FleetEventOp,

        /// <summary>
        /// ReconROp OperationCode
        /// OperationCode for scouting.
        /// </summary>
        ReconOp,

        ///<summary>
        /// DeliverUnits OperationCode
        /// Operation for delivering units to construct Stargate and Fortress
        /// </summary>
        DeliverUnits,

        /// <summary>
        /// BuildStationOp OperationCode
        /// Operation for building a station
        /// </summary>
        BuildStationOp,

        BuildOutpostOp,

        /// <summary>
        /// SabotageOp OperationCode
        /// Operation for Sabotaging an industrial  outpost, facility, or building.
        /// </summary>
        SabotageOp,

        /// <summary>
        /// AdminTakeEmpire OperationCode
        /// Operation for Admins to Take over an empire.
        /// </summary>
        AdminTakeOver,

        /// <summary>
        /// AdminReleasePlayer OperationCode
        /// Operation for Admins to Promote a player back to Human.
        /// </summary>
        AdminReleasePlayer,

        /// <summary>
        /// AdminCreateResources OperationCode
        /// Operation for Admins to Create resources for an empire.
        /// </summary>
        AdminCreateResources,

        /// <summary>
        /// AdminConstruct OperationCode
        /// Operation for Admins to Construct buildings for an empire.
        /// </summary>
        AdminConstruct,

        /// <summary>
        /// AdminDowngradeBuilding OperationCode
        /// Operation for Admins to Downgrade buildings for an empire.
        /// </summary>
        AdminDowngradeBuilding,

        /// <summary>
        /// AdminProduceUnits OperationCode
        /// Operation for Admins to Produce units for an empire.
        /// </summary>
        AdminProduceUnits,

        /// <summary>
        /// AdminCreateNPC OperationCode
        /// Operation for Admins to Create an NPC.
        /// </summary>
        AdminCreateNPC,

        /// <summary>
        /// AdminConvertToNPC OperationCode
        /// Operation for Admins to Promote a player to an NPC.
        /// </summary>
        AdminConvertToNPC,

        /// <summary>
        /// AdminRemoveNPC OperationCode
        /// Operation for Admins to Remove an NPC.
        /// </summary>
        AdminRemoveNPC,

        ///<summary>
        /// AdminRemoveNpcStation OperationCode
        /// Operation for Admins to Remove an NPC Station.
        /// </summary>
        AdminRemoveNpcStation,

        /// <summary>
        /// These admin codes sit between documented ones, so their positions fix the codes that
        /// follow.
        /// </summary>
        AdminFetchMissions,

        AdminCreateOutpost,

        AdminUpgradeOutpost,

        AdminIsAdmin,

        /// <summary>
        /// AdminGiveCardToPlayer OperationCode
        /// Operation for Admins to give a card to a player.
        /// </summary>
        AdminGiveCardToPlayer,

        /// <summary>
        /// AdminRemoveCardFromPlayer OperationCode
        /// Operation for Admins to remove card from player.
        /// </summary>
        AdminRemoveCardFromPlayer,

        AdminCreateStation,

        ///<summary>
        /// AdminDepositExpansionPoints OperationCode
        /// Operation for Admins to deposit Expansion points to a player's base.
        /// </summary>
        AdminDepositExpansionPoints,

        /// <summary>
        /// AdminModifyPrestige OperationCode
        /// Operation for Admins to modify prestige.
        /// </summary>
        AdminModifyPrestige,
        AdminModifyGarrison,
        AdminToggleRude,
        AdminSendMessage,
        AdminModifyOperatives,
        AdminUpdateJsonFiles,
        AdminOperation,

        CraftCard,
        BreakDownCard,
        UpgradeStation,
        GetPlayerInfo,

        ClaimCommanderPack,
        GetCommanderPack,

        GetPlayerPreferences,
        SavePlayerPreferences,

        GetAvatarImagesPermitted,
        AssignAvatarImage,

        GetRecentPointsOfInterest,

        GetTopBattles,
        GetTopRecentBattles,
        GetDestroyedStations,

        SpawnStations,
        AddPacks,
        ClaimAchievementReward,
        SetResources,
        TestFailure,
        TestNotProcessed,

        /// <summary>
        /// Appended after the test codes so that no earlier value changes.
        /// </summary>
        AdminRemovePlayer,
        AdminListIdlePlayers,

        /// <summary>
        /// Operations the client sends that had no code yet; appended so no earlier value changes.
        /// </summary>
        AchievementCacheClaim,
        AcquireUnit,
        AdminActionInput,
        AdminGivePackDebug,
        AllianceInviteResponse,
        CHAT_MESSAGE,
        ChatMessage,
        ClaimDrop,
        Command,
        CovertOpDeposit,
        CraftAttachment,
        CraftCardDebug,
        Create,
        DebugDamageStructure,
        DebugDestroyStation,
        DepositExpansionPoints,
        DepositPrestige,
        DismissClientNotification,
        ExchangeStationMaterials,
        FindAllianceMembers,
        GameEventSetToInvalid,
        GetAllMissionHints,
        GetAllProbes,
        GetAllTradeLinks,
        GetCommanderPackUsed,
        GetGlobalEmpireRankings,
        GetPendingOfferTransactions,
        GetPrestigeRankings,
        LeaveStation,
        MessageCollectionRequest,
        MovementsGetAll,
        OpenCache,
        PromoteAllianceMember,
        RequestBattleInfo,
        RequestFormationData,
        RequestLeaderbordData,
        RequestOwnUnitData,
        RequestPackPurchase,
        RequestPurchasePlatSpending,
        RequestSpawnpackage,
        RequestStartOperationData,
        RequestTradeInformation,
        SalvageAttachment,
        SendAdminAnnouncement,
        SendInvite,
        SetFleetCount,
        SetPlayerSetting,
        StarmissionStarted,
        StartStationConstruction,
        StopStationConstruction,
        TransferFleet,
        UnitTransfer,
        UpdateAlliance,
        WorldLoadComplete,
        /// <summary>
        /// Marks persistent notifications read; the mail's MessageRead is MarkAsRead.
        /// </summary>
        MarkRead,

        /// <summary>
        /// The client's other names for operations above; each is the same code as the one it names.
        /// </summary>
        ADMIN_ACTION = AdminOperation,
        ALL_PLAYER_CLAIMS = GetClaimProviders,
        AllEmpires = GetEmpires,
        OBTAIN_PLAYERS = GetPlayers,
        OBTAIN_SECONDARY_PLAYER_DATA = GetSecondaryData,
        OutpostsGetAll = GetOutposts,
        AllianceProfile = GetAllianceProfile,
        AssignBuilderToActiveConstruction = AssignBuilderToConstruction,
        AssignStationCard = AssignCardToStation,
        RemoveStationCard = RemoveCardFromStation,
        BREAKDOWN_CARD = BreakDownCard,
        CRAFT_CARD = CraftCard,
        BuildOutpost = BuildOutpostOp,
        BuildStation = BuildStationOp,
        CreateFleet = AssembleFleet,
        CreateResources = AdminCreateResources,
        GET_RANKINGS = GetRankings,
        GetRecentDestroyedStations = GetDestroyedStations,
        GetAllianceInvites = GetInvites,
        RequestAllianceInvites = GetInvites,
        RequestAllianceRecruitmentInvites = GetRecruitmentInvites,
        InvitePlayerToAlliance = Invite,
        KickMemberFromAlliance = ExpelMember,
        RespondToInvitation = InviteDecision,
        RespondToAllianceApplication = ApplicationDecision,
        ToggleAllianceAvailability = SetAllianceAvailability,
        SetAllianceRelationWith = AddRelation,
        RemoveRelationWithAlliance = RemoveRelation,
        MessagesCreateMail = CreateMail,
        MessageRead = MarkAsRead,
        MovementCancel = CancelMovement,
        Omega = SabotageOp,
        OutpostUpgrade = UpgradeOutpost,
        Recon = ReconOp,
        Scan = ScanOp,
        RequestAssault = AttackOp,
        RequestRaid = RaidOp,
        RequestDeployment = DeployOp,
        RequestConstruction = Construct,
        SendFleetHome = SendHome,
        SendSpyMission = OperativeSpy,
        SendFakeAttack = OperativeFakeAttack,
        SetResourcesDebug = SetResources,
        SpawnRandomStations = SpawnStations,
        TestApiNotProcessed = TestNotProcessed,
        UNIT_PRODUCE = ProduceUnit,
        UNIT_PRODUCTION_CANCEL = CancelUnitProduction,
        PRODUCTION_CANCEL = CancelUnitProduction,
        PRODUCTION_DELIVER = DeliverUnits,
        UpdateJsonFiles = AdminUpdateJsonFiles,
        UpdateStationSettings = UpdateSettings,
        UpdateUserPreference = SavePlayerPreferences,
        ToggleDebugMode = DebugOperation,
        NewTrade = TradeOp,
        }
}
