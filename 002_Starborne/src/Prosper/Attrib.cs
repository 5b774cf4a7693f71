namespace Prosper
{
   public enum Attrib
   {
      /// <summary>
      /// PLACEHOLDER_ATTRIBUTE is set explicitly to 999, far above every other value, so it is not
      /// confused with a real attribute.
      /// </summary>
      PLACEHOLDER_ATTRIBUTE = 999,
      /// <summary>
      /// Offensive combat attribute
      /// </summary>
      UNIT_OFFENSE_FIREPOWER = 0,



      UNIT_DEFENSIVE_FIREPOWER = 1,



      UNIT_SUPPRESSION_FIREPOWER = 2,



      UNIT_BOMBARDMENT_FIREPOWER = 3,



      UNIT_CAPITAL_FIREPOWER = 4,



      /// <summary>
      /// Values 5 to 7 are unused, so BOMB follows CAPITAL_FIREPOWER at 8.
      /// </summary>
      UNIT_BOMB = 8,



      UNIT_INVADE = 9,



      UNIT_HP = 10,



      UNIT_SPD = 11,



      UNIT_FSIZE = 12,



      UNIT_CARGO = 13,



      UNIT_SCANSTR = 14,



      UNIT_SCANSTR_INCREMENT = 15,



      UNIT_RECSTR = 16,



      UNIT_RECSTR_INCREMENT = 17,



      UNIT_SIGINT = 18,




      UNIT_FUEL = 19,



      UNIT_XPVAL = 20,



      UNIT_XP = 21,



      UNIT_SUPPRESSED_DURATION = 22,



      UNIT_SUPPRESSION_IMMUNITY = 23,



      UNIT_CARD_SPACE = 24,



      UNIT_PROBE_LIFETIME = 25,



      UNIT_XP_GAIN = 26,



      UNIT_SPD_RETURN = 27,



      UNIT_ENEMY_SUPPRESSED_DURATION = 28,



      UNIT_ESCORT_COUNT = 29,



      UNIT_PLASMA_HARVESTING = 30,



      /// <summary>
      /// Values 31 to 36 are unused before SHIELDS.
      /// </summary>
      UNIT_SHIELDS = 37,



      UNIT_SABOTAGE_FIREPOWER = 38,



      UNIT_SABOTAGE_DEFENSE = 39,



      /// <summary>
      /// The four mimic roles take 50 to 53.
      /// </summary>
      UNIT_MIMIC_ROLE_OFFENSE = 50,



      UNIT_MIMIC_ROLE_DEFENSE = 51,



      UNIT_MIMIC_ROLE_INDUSTRIAL = 52,



      UNIT_MIMIC_ROLE_RECON = 53,




      /// <summary>
      /// Attributes are grouped by hundreds: units below 100, stats from 100, operations from 200,
      /// costs from 300, production from 400.
      /// </summary>
      STAT_BUILDING_CONSTRUCTION_TIME = 100,



      STAT_SHIP_PRODUCTION_TIME = 101,



      STAT_SHIP_PRODUCTION_TIME_SMALL = 102,



      STAT_SHIP_PRODUCTION_TIME_LARGE = 103,



      STAT_SIGINT = 104,



      STAT_SCANSTR = 105,



      STAT_PRODQ = 106,



      STAT_CONSTRQ = 107,




      /// <summary>
      /// Used to Limit
      /// </summary>
      STAT_FLEETLIM = 108,



      STAT_SUPPLEFF = 109,



      STAT_OCT = 110,



      STAT_SSPACE = 111,



      STAT_GARRLIM = 112,



      /// <summary>
      /// 113 is skipped, so INVRESIST is 114.
      /// </summary>
      STAT_INVRESIST = 114,



      STAT_FREIGHTCOUNT = 115,



      STAT_OP_BUILDCOST = 116,



      STAT_OP_UPGRCOST = 117,



      STAT_OP_REPAIRCOST = 118,



      STAT_RESHIDDEN = 119,



      STAT_B_HP = 120,



      STAT_INFLTHRESH = 121,



      /// <summary>
      /// S_CLAIMSTR keeps a shorter prefix than its STAT_ neighbours; 123 to 126 follow unused.
      /// </summary>
      S_CLAIMSTR = 122,



      /// <summary>
      /// Values 123 to 126 are unused.
      /// </summary>
      STAT_FLEET_BASEXP = 127,



      STAT_INFLRADIUS = 128,



      /// <summary>
      /// Used to modifiy the speed of a fleet performing a raid
      /// </summary>
      STAT_FLEET_RAID_SPD = 129,



      /// <summary>
      /// Used to modify the cargo of a fleet performing a raid
      /// </summary>
      STAT_FLEET_RAID_CARGO = 130,



      /// <summary>
      /// Used to modify the speed of a fleet performing a delivery
      /// </summary>
      STAT_FLEET_MISSION_SPD = 131,



      /// <summary>
      /// Used to modify the cargo of a fleet performing a delivery
      /// </summary>
      STAT_FLEET_MISSION_CARGO = 132,



      /// <summary>
      /// Used to modify the event interval in seconds of a fleet sent by an empire or mission
      /// </summary>
      STAT_FLEET_EVENT_INTERVAL = 133,



      /// <summary>
      /// Used to modify the boost to units related to Mobility over Firepower
      /// and vice versa
      /// </summary>
      STAT_DEFBOOST = 134,



      /// <summary>
      /// Used to modify the amount of space ships can occupy in a deck of cards
      /// </summary>
      STAT_CARDSPACE = 135,



      STAT_LABOR_CONVERSION_RATIO = 136,



      STAT_MAX_LABOR_CONVERSION_RATE = 137,



      STAT_COMMODITY_BREAKDOWN_MODIFIER = 138,



      STAT_RESOURCE_YIELD_BONUS = 139,



      STAT_FLEET_STARMISSION_SPD = 140,



      STAT_FLEET_STARMISSION_CARGO = 141,




      STAT_FLEET_RETAINED_XP_MULTIPLIER = 142,



      STAT_FLEET_OUTPOSTOPERATION_SPD = 143,



      STAT_FLEET_OUTPOSTOPERATION_CARGO = 144,



      STAT_DEFENSE_DAMAGE_SOAK = 145,



      STAT_LOCAL_HARVEST_MODIFIER = 146,



      STAT_LOCAL_HARVEST_RADIUS = 147,



      STAT_LABOR_MULTIPLIER = 148,



      STAT_RESOURCE_EXCHANGE_RATE = 149,




      OP_STACKPENALTY = 200,



      OP_SG_MOVESPDBOOST = 201,



      OP_SG_SPGPERCELL = 202,



      OP_FORT_DEFBOOST = 203,



      OP_FORT_INTCEPTCHANGE = 204,



      OP_NAVY_DEFMOD = 205,



      OP_NAVY_DEF = 206,



      OP_MINING_OUTPOST_MAX_COUNT = 207,



      OP_MOP_YIELD = 208,



      /// <summary>
      /// Time between last delivery + now. Min. time between ui requestint trades/deliveries.
      /// </summary>
      OP_TRDP_MISINTERVAL = 209,



      /// <summary>
      /// Discount given to empire upon further purchases
      /// </summary>
      OP_MC_DISCRATE = 210,

      /// <summary>
      /// OP_MC_YIELD is 226, out of listing order; enum values come from the numbers, not from the
      /// order of declaration.
      /// </summary>
      OP_MC_YIELD = 226,


      /// <summary>
      /// Numbering resumes at 211 after the out-of-order entry, so no value is duplicated.
      /// </summary>
      OP_INTSPH_TIMEOFFSET = 211,



      OP_OPERATIONAL = 212,



      OP_SCAN_SCANSTR = 213,



      OP_SCAN_RECONSTR = 214,



      OP_HITPOINTS = 215,



      OP_HABIT_OUTPOST_MAX_COUNT = 216,



      OP_SUPPLY_DEPOT_MAX_COUNT = 217,



      OP_SUPPLY_DEPOT_STORAGE = 218,



      OP_MBAT_LETHAL_RATIO = 219,



      OP_MBAT_SDEF = 220,




      OP_FORT_INFLUENCE_ADJACENT_ADD = 221,



      OP_RADIUS = 222,



      OP_STATION_LABOR = 223,



      OP_SCANNER_STRENGTH = 224,



      OP_SIGINT = 225,



      /// <summary>
      /// 227 follows 225 because 226 is taken by OP_MC_YIELD.
      /// </summary>
      OP_MBAT_MAX_COUNT = 227,




      OP_FORT_COMBAT_HPBONUS = 228,



      COST_TIME = 300,



      COST_UPKEEP = 301,



      COST_MAT = 302,



      COST_MTL = 303,



      COST_GAS = 304,



      COST_CRS = 305,



      COST_SP = 306,



      PROD_ENERGY = 400,



      PROD_MTL = 401,



      PROD_GAS = 402,



      PROD_CRS = 403,



      PROD_RPG = 404,



      PROD_SPG = 405,




      PROD_CAP = 406,



      PROD_EFFMOD = 407,




      /// <summary>
      /// STAT_PROD_ entries from 408 and OP_PROD_ entries from 416 repeat the PROD_ group in the
      /// same order at offsets of 8 and 16.
      /// </summary>
      STAT_PROD_ENERGY = 408,



      STAT_PROD_MTL = 409,



      STAT_PROD_GAS = 410,



      STAT_PROD_CRS = 411,



      STAT_PROD_RPG = 412,



      STAT_PROD_SPG = 413,




      STAT_PROD_CAP = 414,




      STAT_PROD_EFFMOD = 415,




      OP_PROD_ENERGY = 416,



      OP_PROD_MTL = 417,



      OP_PROD_GAS = 418,



      OP_PROD_CRS = 419,



      OP_PROD_RPG = 420,



      OP_PROD_SPG = 421,




      OP_PROD_CAP = 422,



      OP_PROD_EFFMOD = 423,




      /// <summary>
      /// 500s are GE_ modifiers, 600s operatives, 700s per-role modifiers and 800 empire
      /// experience.
      /// </summary>
      GE_REQUIRED_ESCORT_MODIFIER = 500,



      GE_MISSION_RECOMMENDED_TOTAL_MODIFIER = 501,



      GE_FLEETEVENT_RECOMMENDED_TOTAL_MODIFIER = 502,





      OPERATIVES_COUNT = 600,



      OPERATIVES_STRENGTH = 601,




      MERCENARY_FLEETEVENT_PENDING_TIME_REDUCTION = 700,



      /// <summary>
      /// Add a fraction of this value to completion when the fleetevent is done.
      /// Multiply this number with the current wing-size ready to fight the pirate fleetevent.
      /// </summary>
      MERCENARY_FLEETEVENT_LEVEL_COMPLETION = 701,



      /// <summary>
      /// Calculate current queue, filter out construction
      /// </summary>
      BUILDER_CONSTRUCTION_TIME_REDUCTION = 702,



      /// <summary>
      /// Maximum amount of resource units able to be requested and commited at a time
      /// </summary>
      TRADER_EXCHANGE_RESOURCE_UNIT_MAXIMUM = 703,




      /// <summary>
      /// EMPIRE_XP_YIELD is the highest of the original attributes; the names the client reads follow
      /// it from 801, all below the placeholder at 999.
      /// </summary>
      EMPIRE_XP_YIELD = 800,
      ActivationDuration = 801,
      AsteroidDeposit = 802,
      BombDamage = 803,
      BombardmentFirepower = 804,
      COST_MULTIPLIER = 805,
      CapitalFirepower = 806,
      CargoSpace = 807,
      ColonyWorkerBonus = 808,
      ConvertsCrystalsFromLabor = 809,
      ConvertsDeuteriumFromLabor = 810,
      ConvertsGasesFromLabor = 811,
      ConvertsMetalsFromLabor = 812,
      DefenderHpBonusMultiplier = 813,
      DefenseFirepower = 814,
      EventRiskRewardMultiplier = 815,
      FortressDamageReduction = 816,
      Freight_Capacity = 817,
      HARVESTING_PRIM = 818,
      HitPoints = 819,
      InfluenceRadius = 820,
      MaxHP = 821,
      Max_Trade_Amount_For_Free = 822,
      MiningFacilityGainModifier = 823,
      MissionDurationCostMultiplier = 824,
      MovementModifier = 825,
      MovementSpeed = 826,
      MovementSpeedBonus = 827,
      OffenseFirepower = 828,
      OutpostSpawnDistanceMax = 829,
      OutpostSpawnDistanceMin = 830,
      PRODUCTION_QUEUE_SIZE = 831,
      ReconDeployment = 832,
      ReconScanStrength = 833,
      ReconStrength = 834,
      RefiningEfficiency = 835,
      ResourceFromStars = 836,
      ResourceMax = 837,
      SabotageFirepower = 838,
      ScanResolution = 839,
      ScanStrength = 840,
      SignalInterference = 841,
      Speed = 842,
      SuppressionDamage = 843,
      SuppressionFirepower = 844,
      SuppressionLethalMultiplier = 845,
      Trading_Ratio = 846,
      Upkeep = 847,
      mStationConstructionQueue = 848,
      xConstructionTime = 849
   }
}
