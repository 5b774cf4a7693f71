/*
 * Holds a fixed table of interface text rows, each pairing a string id with its English display
 * text, built once in a lazily created single instance and then read by id. The rowIds enum, the
 * rowNames array and the Rows list give the same ids in the same order, so an enum value's integer
 * is the position of its row in Rows. Lookups take either an enum value or the member name as a
 * string. A string is parsed to the enum first, then both paths index Rows directly. A string that
 * names no row logs an error and returns null rather than throwing, so callers must be ready for a
 * null row.
 */
using UnityEngine;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
    public sealed class Localization : IGoogle2uDB
    {
        /// <summary>
        /// Row ids as plain strings, one per row, in the same order as rowIds and as the Adds in
        /// the constructor. The lookups below go through rowIds rather than this array, but it is
        /// public and must stay in step: adding a row means adding its id here at the same
        /// position.
        /// </summary>
        public string[] rowNames = new string[]
        {
            "ID_ep",
            "ID_influence",
            "navy_createFleet",
            "navy_createFleet_nameLabel",
            "navy_createFleet_reloadLabel",
            "navy_createFleet_transferUnits",
            "navy_management_transferUnitsDescription",
            "navy_createFleet_transferUnitsDescription",
            "navy_createFleet_willGoOutOfSupply",
            "navy_createFleet_isOutOfSupply",
            "navy_createFleet_maxFleetCountReached",
            "navy_createFleet_noType",
            "navy_createFleet_noReserve",
            "navy_createFleet_targetCount",
            "navy_panel_name",
            "navy_fleetCount",
            "navy_selectSupplier",
            "navy_selectType",
            "navy_fleetCount_maxFleetCountExceeded",
            "navy_fleetCount_maxFleetCountExceeded_details",
            "menu_stations",
            "menu_fleets",
            "menu_movements",
            "menu_inventory",
            "menu_inventory_bundle_details",
            "menu_inventory_bundle_details_cost",
            "menu_inventory_bundle_details_available",
            "menu_inventory_termsAndConditions_text",
            "menu_freighters",
            "menu_achievements",
            "menu_messages",
            "menu_alliance",
            "menu_rankings",
            "menu_search",
            "menu_resources_prestige_title",
            "menu_resources_prestige_details",
            "menu_resources_covertOps_title",
            "menu_resources_covertOps_details",
            "menu_resources_covertOps_maxReached",
            "menu_resources_expansionPoints_title",
            "menu_resources_expansionPoints_details",
            "menu_resources_freighters_title",
            "menu_resources_freighters_details",
            "menu_resources_gameMoney_title",
            "menu_resources_gameMoney_details",
            "menu_details",
            "menu_orders",
            "global_station",
            "global_refineries",
            "global_outposts",
            "resources_tooltip_other",
            "resources_tooltip_converted",
            "global_atStation",
            "global_visiting",
            "global_supplied",
            "global_officer",
            "global_officers",
            "global_unit",
            "global_units",
            "global_visitor",
            "global_visitors",
            "global_fleet",
            "global_garrison",
            "global_yes",
            "global_no",
            "global_cards",
            "global_metal",
            "global_gas",
            "global_crystal",
            "global_labor",
            "unit_category_offense",
            "unit_category_defense",
            "unit_category_utility",
            "unit_name_lightassault",
            "unit_name_lightdefense",
            "unit_name_heavyassault",
            "unit_name_heavydefense",
            "unit_name_dreadnought",
            "unit_name_carrier",
            "unit_name_bomber",
            "unit_name_industrial",
            "unit_name_scout",
            "fleet_movement_oos_warning",
            "ge_fleetevent",
            "ge_fleetevent_difficulty",
            "ge_fleetevent_activeIn",
            "ge_fleetevent_expiresIn",
            "ge_fleetevent_canSpeedUp",
            "ge_mission",
            "ge_starmission",
            "mover_assault",
            "mover_raid",
            "help_ui_dialogue",
            "alliance_full",
            "alliance_need_invite_privileges",
            "fleet_panel_suppliedOfficers",
            "fleet_panel_opperatingOfficers",
            "fleet_panel_operatingOfficersFromStation",
            "hangar_hangarPenalty",
            "GodLayer",
            "AllianceLayer",
            "WarMapLayer",
            "BoardLayer",
            "StationLayer",
            "StandardMode",
            "ExplorationMode",
            "ResourceMode",
            "PoliticalMode",
            "TacticalMode",
            "level_tooltip",
            "icon_metal",
            "icon_gas",
            "icon_crystal",
            "icon_labor",
            "icon_time",
            "icon_plat",
            "building_queue_cancel_warning",
            "ship_queue_cancel_warning",
            "station_upgrade_card_warning",
            "icon_corvette_tooltip",
            "login_client_is_outdated",
            "login_reconnect_failed",
            "login_quit_and_run_patcher",
            "Yes",
            "No",
            "leave_game",
            "quit",
            "fleetOp_error_noFleets",
            "fleetOp_error_noIndustrials",
            "fleetOp_error_noScouts",
            "fleetOp_error_notAtHome",
            "fleetOp_Deployment",
            "fleetOp_Assault",
            "fleetOp_Raid",
            "fleetOp_CompleteEvent",
            "fleetOp_BuildStation",
            "fleetOp_BuildOutpost",
            "fleetOp_UpgradeOutpost",
            "fleetOp_Scan",
            "fleetOp_Recon",
            "npc_tooltips_heavy_title",
            "npc_tooltips_heavy_body",
            "npc_tooltips_capital_title",
            "npc_tooltips_capital_body",
            "MissileBattery",
            "Fortress",
            "Scanner",
            "TradePost",
            "Stargate",
            "MiningOutpost",
            "MiningColony",
            "HeavyShipAssembly",
            "NavyBase",
            "HabitationDome",
            "CapitalShipAssembly",
            "event_panel_click_slot_pending",
            "event_panel_pending_mercenary_description",
            "station_build_description",
            "not_used_in_assault_move",
            "not_used_in_raid_move",
        };
        /// <summary>
        /// Rows in enum order: position i holds the row whose rowIds value is i. Every lookup
        /// indexes this list by position, so inserting, removing or reordering an entry shifts each
        /// later id onto the wrong text unless rowIds is changed the same way.
        /// </summary>
        public List<LocalizationRow> Rows = new List<LocalizationRow>();
        /// <summary>
        /// Private, so the only instance is the one Instance hands out. Fills Rows with 160 rows,
        /// one per rowIds member and in exactly the enum's order; each row is built from the id
        /// string and its displayed text.
        /// </summary>
        private Localization()
        {
            Rows.Add(new LocalizationRow("ID_ep", "Infrastructure Points"));
            Rows.Add(new LocalizationRow("ID_influence", "Influence"));
            Rows.Add(new LocalizationRow("navy_createFleet", "New Fleet"));
            Rows.Add(new LocalizationRow("navy_createFleet_nameLabel", "Officer Candidate"));
            Rows.Add(new LocalizationRow("navy_createFleet_reloadLabel", "Request New Candidate"));
            Rows.Add(new LocalizationRow("navy_createFleet_transferUnits", "Assign Ships"));
            // These two rows differ only in their last words, "this officer" against "the new
            // officer", so the management and creation screens can show different text for the
            // same action.
            Rows.Add(new LocalizationRow("navy_management_transferUnitsDescription", "Place ships from the Hangar \nunder the command of this officer"));
            Rows.Add(new LocalizationRow("navy_createFleet_transferUnitsDescription", "Place ships from the Hangar \nunder the command of the new officer"));
            Rows.Add(new LocalizationRow("navy_createFleet_willGoOutOfSupply", "The selected station will go Out-of-Supply."));
            Rows.Add(new LocalizationRow("navy_createFleet_isOutOfSupply", "The selected station is Out-of-Supply."));
            Rows.Add(new LocalizationRow("navy_createFleet_maxFleetCountReached", "Unable to create new fleet\nmax fleet number has been reached"));
            Rows.Add(new LocalizationRow("navy_createFleet_noType", "Select a ship type."));
            Rows.Add(new LocalizationRow("navy_createFleet_noReserve", "Selected station has no available ships"));
            Rows.Add(new LocalizationRow("navy_createFleet_targetCount", "Ship Count: "));
            Rows.Add(new LocalizationRow("navy_panel_name", "Fleet Management"));
            // Stored with its {0} and {1} slots unfilled; the lookups return the text as written.
            // Worked lookup: navy_fleetCount is the sixteenth rowIds member, value 15, and this is
            // the sixteenth Add, so Rows[15] is this row.
            Rows.Add(new LocalizationRow("navy_fleetCount", "Fleets: {0} / {1}"));
            Rows.Add(new LocalizationRow("navy_selectSupplier", "Select Home Base:"));
            Rows.Add(new LocalizationRow("navy_selectType", "Select Ship Type:"));
            // Texts may carry inline markup tags such as style, size, link, u and sprite; they are
            // stored verbatim and come back as part of the text.
            Rows.Add(new LocalizationRow("navy_fleetCount_maxFleetCountExceeded", "<style=negative>Fleet capacity exceeded</style>"));
            Rows.Add(new LocalizationRow("navy_fleetCount_maxFleetCountExceeded_details", "All fleets have been grounded until fleet count is reduced."));
            Rows.Add(new LocalizationRow("menu_stations", "Stations"));
            Rows.Add(new LocalizationRow("menu_fleets", "Fleets"));
            Rows.Add(new LocalizationRow("menu_movements", "Movements"));
            Rows.Add(new LocalizationRow("menu_inventory", "Inventory"));
            Rows.Add(new LocalizationRow("menu_inventory_bundle_details", "Pack Details"));
            Rows.Add(new LocalizationRow("menu_inventory_bundle_details_cost", "Cost"));
            Rows.Add(new LocalizationRow("menu_inventory_bundle_details_available", "Available"));
            // The link target sits inside the text's own link tag, so changing where it points
            // means changing this string; the escaped quotes keep the tag's argument quoted.
            Rows.Add(new LocalizationRow("menu_inventory_termsAndConditions_text", "I accept the <u><link=\"url(http://game.example/Index/TermsAndConditions)\">Terms & Conditions</link></u>"));
            Rows.Add(new LocalizationRow("menu_freighters", "Freighters"));
            Rows.Add(new LocalizationRow("menu_achievements", "Achievements"));
            Rows.Add(new LocalizationRow("menu_messages", "Messages"));
            Rows.Add(new LocalizationRow("menu_alliance", "Alliance"));
            Rows.Add(new LocalizationRow("menu_rankings", "Rankings"));
            Rows.Add(new LocalizationRow("menu_search", "Search"));
            Rows.Add(new LocalizationRow("menu_resources_prestige_title", "Prestige"));
            Rows.Add(new LocalizationRow("menu_resources_prestige_details", "Allows you to acquire new cards. Breakdown Cards in the Inventory to increase your prestige"));
            Rows.Add(new LocalizationRow("menu_resources_covertOps_title", "Covert Operatives"));
            // The \n escapes become real newline characters in the stored string, so this text
            // spans three lines when shown.
            Rows.Add(new LocalizationRow("menu_resources_covertOps_details", "Next ETA\n<size=24>{0}</size>\nMaximum: {1}"));
            Rows.Add(new LocalizationRow("menu_resources_covertOps_maxReached", "Maximum Operative Capacity Reached"));
            // Shares its text with ID_ep, the first row; the two ids stay separate rows with
            // separate indexes.
            Rows.Add(new LocalizationRow("menu_resources_expansionPoints_title", "Infrastructure Points"));
            Rows.Add(new LocalizationRow("menu_resources_expansionPoints_details", "In use: {0}\nTotal: {1}\n\nInfrastructure Points are used to build stations and outposts."));
            // Same text as menu_freighters; either id can be changed without touching the other.
            Rows.Add(new LocalizationRow("menu_resources_freighters_title", "Freighters"));
            Rows.Add(new LocalizationRow("menu_resources_freighters_details", "Allow you to transfer resources between your stations"));
            Rows.Add(new LocalizationRow("menu_resources_gameMoney_title", "Plat"));
            Rows.Add(new LocalizationRow("menu_resources_gameMoney_details", "Plat, short for Platinum, is the premier currency in the world of Starborne."));
            Rows.Add(new LocalizationRow("menu_details", "details"));
            Rows.Add(new LocalizationRow("menu_orders", "orders"));
            Rows.Add(new LocalizationRow("global_station", "station"));
            Rows.Add(new LocalizationRow("global_refineries", "refineries"));
            Rows.Add(new LocalizationRow("global_outposts", "outposts"));
            Rows.Add(new LocalizationRow("resources_tooltip_other", "other"));
            Rows.Add(new LocalizationRow("resources_tooltip_converted", "converted"));
            Rows.Add(new LocalizationRow("global_atStation", "operating"));
            Rows.Add(new LocalizationRow("global_visiting", "visiting"));
            Rows.Add(new LocalizationRow("global_supplied", "supplied"));
            // The displayed words do not follow the ids: global_officer shows "fleet" and
            // global_officers shows "fleets", while global_fleet below shows "Squadron" and
            // global_garrison shows "hangar". Pick rows by id, not by guessing the text from the
            // id name.
            Rows.Add(new LocalizationRow("global_officer", "fleet"));
            Rows.Add(new LocalizationRow("global_officers", "fleets"));
            Rows.Add(new LocalizationRow("global_unit", "unit"));
            Rows.Add(new LocalizationRow("global_units", "units"));
            Rows.Add(new LocalizationRow("global_visitor", "visitor"));
            Rows.Add(new LocalizationRow("global_visitors", "visitors"));
            Rows.Add(new LocalizationRow("global_fleet", "Squadron"));
            Rows.Add(new LocalizationRow("global_garrison", "hangar"));
            Rows.Add(new LocalizationRow("global_yes", "Yes"));
            Rows.Add(new LocalizationRow("global_no", "No"));
            Rows.Add(new LocalizationRow("global_cards", "cards"));
            Rows.Add(new LocalizationRow("global_metal", "metal"));
            Rows.Add(new LocalizationRow("global_gas", "gas"));
            Rows.Add(new LocalizationRow("global_crystal", "crystal"));
            Rows.Add(new LocalizationRow("global_labor", "labor"));
            Rows.Add(new LocalizationRow("unit_category_offense", "Offense Ship"));
            Rows.Add(new LocalizationRow("unit_category_defense", "Defense Ship"));
            Rows.Add(new LocalizationRow("unit_category_utility", "Utility Ship"));
            // The unit_name ids use internal type names; the text is the name shown instead, for
            // example lightassault shows as Corvette and bomber as Gunship.
            Rows.Add(new LocalizationRow("unit_name_lightassault", "Corvette"));
            Rows.Add(new LocalizationRow("unit_name_lightdefense", "Patrol Ship"));
            Rows.Add(new LocalizationRow("unit_name_heavyassault", "Destroyer"));
            Rows.Add(new LocalizationRow("unit_name_heavydefense", "Frigate"));
            Rows.Add(new LocalizationRow("unit_name_dreadnought", "Dreadnought"));
            Rows.Add(new LocalizationRow("unit_name_carrier", "Carrier"));
            Rows.Add(new LocalizationRow("unit_name_bomber", "Gunship"));
            Rows.Add(new LocalizationRow("unit_name_industrial", "Industrial"));
            Rows.Add(new LocalizationRow("unit_name_scout", "Scout"));
            // One row holding several paragraphs split by \n\n; {0} is its only slot.
            Rows.Add(new LocalizationRow("fleet_movement_oos_warning", "WARNING!\n\nSpeed is reduced to {0} hexes/hour.\n\nAt least one of your selected fleets is supplied by a station that is out of supply.\n\nAre you sure you want to continue?"));
            Rows.Add(new LocalizationRow("ge_fleetevent", "Fleet Event"));
            Rows.Add(new LocalizationRow("ge_fleetevent_difficulty", "Difficulty:"));
            Rows.Add(new LocalizationRow("ge_fleetevent_activeIn", "Active in:"));
            Rows.Add(new LocalizationRow("ge_fleetevent_expiresIn", "Expires in:"));
            // A hint line rather than a label; it sits with the other ge_fleetevent rows in both
            // this list and the enum.
            Rows.Add(new LocalizationRow("ge_fleetevent_canSpeedUp", "View event to send Mercenaries"));
            Rows.Add(new LocalizationRow("ge_mission", "Mission"));
            Rows.Add(new LocalizationRow("ge_starmission", "Solar Flare"));
            Rows.Add(new LocalizationRow("mover_assault", "Assault"));
            Rows.Add(new LocalizationRow("mover_raid", "Raid"));
            // A long welcome text stored as one row, with its bold, style and link tags all
            // inline; editing any link or paragraph means editing this single literal.
            Rows.Add(new LocalizationRow("help_ui_dialogue", "Welcome to the <b>2017 October Starborne Alpha</b>!\n\nThank you space-settler for joining and may your stay see the rise of a massive space-empire!\n\n<style=primary><link=\"url(https://youtu.be/qd70u6Smv3A?t=255)\">Tutorial video!</link></style>  A walk through guide of the first hour of gameplay.\n\nCheck out <style=primary><link=\"url(http://www.game.example/alpha-vii)\">the release page</link></style> to review the new features!\n\nThe Starborne community lives on <style=primary><link=\"url(https://discord.gg/bgRp32g)\">Discord</link></style>! Ask your questions and find allies there, or head on over to our <style=primary><link=\"url(https://www.reddit.com/r/starbornegame/)\">subreddit</link></style> for a more slow-paced discussion.\n\nFurther information and discussion can be found on our forums: <style=primary><link=\"url(http://forum.example/)\">forum.example</link></style>\n\nPlease help the devs out and report bugs to us or sumbit your suggestions!\nThe devs make a solemn oath to read every single submission.\n\nBugs & suggestions submitted <style=primary><link=\"url(https://goo.gl/aIQ1wk)\">here</link></style>.\nList of already known issues are found <style=primary><link=\"url(https://goo.gl/t2vIUV)\">here</link></style>."));
            Rows.Add(new LocalizationRow("alliance_full", "Your alliance is full. You can not recruit more members."));
            Rows.Add(new LocalizationRow("alliance_need_invite_privileges", "Currently, only the leader of the alliance can recruit other players."));
            Rows.Add(new LocalizationRow("fleet_panel_suppliedOfficers", "Supplied fleets"));
            Rows.Add(new LocalizationRow("fleet_panel_opperatingOfficers", "Operating fleets "));
            Rows.Add(new LocalizationRow("fleet_panel_operatingOfficersFromStation", " fleets operating from this station"));
            // The text is empty, but the row still takes its slot; removing this Add would move
            // every following row back by one against rowIds.
            Rows.Add(new LocalizationRow("hangar_hangarPenalty", ""));
            // These ids have no prefix and are named like layer and mode identifiers. Lookups by
            // string need the exact case, since Enum.Parse as called below is case-sensitive.
            Rows.Add(new LocalizationRow("GodLayer", "God Layer"));
            Rows.Add(new LocalizationRow("AllianceLayer", "Overview Layer"));
            Rows.Add(new LocalizationRow("WarMapLayer", "Strategic Layer"));
            Rows.Add(new LocalizationRow("BoardLayer", "Board Layer"));
            Rows.Add(new LocalizationRow("StationLayer", "Station Layer"));
            Rows.Add(new LocalizationRow("StandardMode", "Standard"));
            Rows.Add(new LocalizationRow("ExplorationMode", "Exploration"));
            Rows.Add(new LocalizationRow("ResourceMode", "Resources"));
            Rows.Add(new LocalizationRow("PoliticalMode", "Politics"));
            Rows.Add(new LocalizationRow("TacticalMode", "Tactics"));
            // Uses four slots, {0} to {3}, in one text.
            Rows.Add(new LocalizationRow("level_tooltip", "{0} / {1} XP\n{2} XP yield per hour\n\nETA of next level: {3}\n\nThe XP yield is the sum of the influence of your stations.\n\nWith each level your empire gains 1 Infrastructure Point."));
            // Rows whose whole text is a sprite tag, so the id stands for an inline icon rather
            // than words.
            Rows.Add(new LocalizationRow("icon_metal", "<sprite=\"ResIcons\" name=\"Metal\">"));
            Rows.Add(new LocalizationRow("icon_gas", "<sprite=\"ResIcons\" name=\"Gas\">"));
            Rows.Add(new LocalizationRow("icon_crystal", "<sprite=\"ResIcons\" name=\"Crystal\">"));
            Rows.Add(new LocalizationRow("icon_labor", "<sprite=\"ResIcons\" name=\"Labor\">"));
            Rows.Add(new LocalizationRow("icon_time", "<sprite=\"ResIcons\" name=\"Time\">"));
            Rows.Add(new LocalizationRow("icon_plat", "<sprite=\"ResIcons\" name=\"Currency\">"));
            // The two cancel warnings differ by one word and a space before the question mark;
            // they are separate rows, so each can be edited on its own.
            Rows.Add(new LocalizationRow("building_queue_cancel_warning", "Are you sure you want to cancel the construction? You will only receive half of the resources back."));
            Rows.Add(new LocalizationRow("ship_queue_cancel_warning", "Are you sure you want to cancel the production ? You will only receive half of the resources back."));
            Rows.Add(new LocalizationRow("station_upgrade_card_warning", "You have cards on the station that requre the current level, by upgradeing you will lose those cards. Are you sure you want to proceed?"));
            // Doubled braces are the escape for a literal brace in .NET composite formatting: if
            // this text goes through string.Format, {{unit_name_lightassault}} becomes
            // {unit_name_lightassault}. Without formatting, the doubled braces stay as written.
            Rows.Add(new LocalizationRow("icon_corvette_tooltip", "<link=\"{{unit_name_lightassault}}\"><sprite=\"ShipTypeIcons\" name=\"LightAssault\"></link>"));
            Rows.Add(new LocalizationRow("login_client_is_outdated", "Your Client is out of date and must be updated before connecting to this Server."));
            Rows.Add(new LocalizationRow("login_reconnect_failed", "Reconnect failed"));
            Rows.Add(new LocalizationRow("login_quit_and_run_patcher", "Quit and run the patcher, then login again to reconnect"));
            // Yes and No repeat the texts of global_yes and global_no under different ids; both
            // pairs exist, and each has its own index.
            Rows.Add(new LocalizationRow("Yes", "Yes"));
            Rows.Add(new LocalizationRow("No", "No"));
            Rows.Add(new LocalizationRow("leave_game", "Leave Game?"));
            Rows.Add(new LocalizationRow("quit", "Quit"));
            // The error rows wrap their whole text in a negative style tag, while the fleetOp
            // descriptions that follow are plain text.
            Rows.Add(new LocalizationRow("fleetOp_error_noFleets", "<style=negative>No fleets selected</style>"));
            Rows.Add(new LocalizationRow("fleetOp_error_noIndustrials", "<style=negative>No industrial fleets selected</style>"));
            Rows.Add(new LocalizationRow("fleetOp_error_noScouts", "<style=negative>No scouts selected</style>"));
            Rows.Add(new LocalizationRow("fleetOp_error_notAtHome", "<style=negative>Can only be performed from own station.</style>"));
            Rows.Add(new LocalizationRow("fleetOp_Deployment", "Deploy fleets to another station."));
            Rows.Add(new LocalizationRow("fleetOp_Assault", "Send fleets to assault a station."));
            Rows.Add(new LocalizationRow("fleetOp_Raid", "Send fleets to raid a station."));
            // A single description covers missions, events and solar flares for the one
            // CompleteEvent id.
            Rows.Add(new LocalizationRow("fleetOp_CompleteEvent", "Send fleets to complete missions, events and to harvest solar flares."));
            Rows.Add(new LocalizationRow("fleetOp_BuildStation", "Build a new station."));
            Rows.Add(new LocalizationRow("fleetOp_BuildOutpost", "Build an outpost within your station's influence."));
            Rows.Add(new LocalizationRow("fleetOp_UpgradeOutpost", "Upgrade an outpost."));
            Rows.Add(new LocalizationRow("fleetOp_Scan", "Send scouts to explore deepspace."));
            Rows.Add(new LocalizationRow("fleetOp_Recon", "Send scouts to spy on other players."));
            // Same text as the HeavyShipAssembly row further down, but under a separate id.
            Rows.Add(new LocalizationRow("npc_tooltips_heavy_title", "Heavy Ship Assembly"));
            Rows.Add(new LocalizationRow("npc_tooltips_heavy_body", "Attacking and wiping the defending ships on this station will give the Storage Ring card as reward. Storage Ring allows construction of a Particle Accelerator building in a station."));
            Rows.Add(new LocalizationRow("npc_tooltips_capital_title", "Capital Ship Assembly"));
            Rows.Add(new LocalizationRow("npc_tooltips_capital_body", "Attacking and wiping the defending ships on this station will give the Isotope Adapter card as reward. Isotope Adapter allows construction of a Fusion Reactor building in a station."));
            // The building rows use type-like ids as they stand; the text can differ from the id,
            // as MiningOutpost shows "Mining Facility".
            Rows.Add(new LocalizationRow("MissileBattery", "Missile Battery"));
            Rows.Add(new LocalizationRow("Fortress", "Fortress"));
            Rows.Add(new LocalizationRow("Scanner", "Scanner"));
            Rows.Add(new LocalizationRow("TradePost", "Trade Post"));
            Rows.Add(new LocalizationRow("Stargate", "Stargate"));
            Rows.Add(new LocalizationRow("MiningOutpost", "Mining Facility"));
            Rows.Add(new LocalizationRow("MiningColony", "Mining Colony"));
            Rows.Add(new LocalizationRow("HeavyShipAssembly", "Heavy Ship Assembly"));
            Rows.Add(new LocalizationRow("NavyBase", "Navy Base"));
            Rows.Add(new LocalizationRow("HabitationDome", "Habitation Dome"));
            Rows.Add(new LocalizationRow("CapitalShipAssembly", "Capital Ship Assembly"));
            Rows.Add(new LocalizationRow("event_panel_click_slot_pending", "Click the card slot to use mercenaries to speed up the activation of this event."));
            // {0} appears twice in this text, so one argument fills both places; {1} and {2} are
            // also used once each.
            Rows.Add(new LocalizationRow("event_panel_pending_mercenary_description", "Using a Mercenary card to reduce pending time will add the time reduced to the pending time of the next level {0} Fleet Event that spawns. The time added to level {0} Fleet Events will not exceed {1} minutes, and the total duration will never exceed {2} hours. "));
            // Two slots: {0} sits inside the sentence just before a plural "s", and {1} comes
            // after the final blank line.
            Rows.Add(new LocalizationRow("station_build_description", "Build a station to expand your operation.\n\nNew stations are vulnerable and easily destroyed by hostile {0}s, so it is recommended that you start constructing new buildings as soon as possible.\n\nThe station will be built with the following:\n\n{1}"));
            Rows.Add(new LocalizationRow("not_used_in_assault_move", "(Not used in Assaults)"));
            // Last row, index 159, matching the last rowIds member not_used_in_raid_move. A new
            // row must go at the same position in all three lists.
            Rows.Add(new LocalizationRow("not_used_in_raid_move", "(Not used in Raids)"));
        }

        /// <summary>
        /// Returns the single shared table. Reading NestedLocalization.instance triggers that
        /// class's type initialization on first use, so the constructor and its 160 Adds run at
        /// that point and once only.
        /// </summary>
        public static Localization Instance
        {
            get
            {
                return NestedLocalization.instance;
            }
        }

        /// <summary>
        /// GetGenRow for generic usage in code
        /// </summary>
        /// <param name="in_RowString">Row id string</param>
        public IGoogle2uRow GetGenRow(string in_RowString)
        {
            // Stays null unless the lookup succeeds, so a name that is not a row id gets null back
            // after the error is logged.
            IGoogle2uRow gen_row = null;
            try
            {
                // Enum.Parse maps the exact, case-sensitive member name to a boxed rowIds value,
                // which is unboxed to int and used as the list index. Example: "ID_influence"
                // parses to value 1 and returns Rows[1], the Influence row. A numeric string such
                // as "1" also parses, to that value.
                gen_row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
            }
            catch (System.ArgumentException)
            {
                // ArgumentException also covers a null name (ArgumentNullException) and a parsed
                // number past the end of Rows (ArgumentOutOfRangeException from the list indexer),
                // so all of these log this same message and return null.
                Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
            }
            return gen_row;
        }
        /// <summary>
        /// GetGenRow for generic usage in code 
        /// </summary>
        /// <param name="in_RowID">Row id enum lookup</param>
        public IGoogle2uRow GetGenRow(rowIds in_RowID)
        {
            // Returns the row typed as the interface. Rows holds LocalizationRow objects, so
            // callers that need that type's own members can use GetRow instead.
            IGoogle2uRow gen_row = null;
            try
            {
                // The enum value is the index into Rows, with no parsing; rowIds.ID_ep is 0 and
                // returns Rows[0], the Infrastructure Points row.
                gen_row = Rows[(int)in_RowID];
            }
            catch(KeyNotFoundException e)
            {
                Debug.LogError(in_RowID + " not found: " + e.Message);
            }
            return gen_row;
        }


        /// <summary>
        /// Get row data for autocompletion, use this function when spelling the id
        /// </summary>
        /// <param name="in_RowID">Row id</param>
        public LocalizationRow GetRow(rowIds in_RowID)
        {
            // Same index lookup as GetGenRow(rowIds), but typed as LocalizationRow, so the row's
            // own members are reachable without a cast.
            LocalizationRow row = null;
            try
            {
                row = Rows[(int)in_RowID];
            }
            catch (KeyNotFoundException e)
            {
                Debug.LogError(in_RowID + " not found: " + e.Message);
            }
            return row;
        }
        /// <summary>
        /// Get row data for autocompletion, use this function when spelling the id
        /// </summary>
        /// <param name="in_RowString">Row id</param>
        public LocalizationRow GetRow(string in_RowString)
        {
            // Same parse-then-index path as GetGenRow(string), with the same null result and
            // logged error when the name is not a rowIds member.
            LocalizationRow row = null;
            try
            {
                // Example: "navy_fleetCount" parses to 15, and Rows[15] holds "Fleets: {0} / {1}".
                row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
            }
            catch (System.ArgumentException)
            {
                Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
            }
            return row;
        }

        /// <summary>
        /// Holder for the lazily created instance. The empty static constructor matters: a type
        /// with an explicit static constructor is not marked beforefieldinit, so its static field
        /// is initialized at the first access to it, from Instance, and not earlier.
        /// </summary>
        private class NestedLocalization
        {
            static NestedLocalization()
            {
            }

            /// <summary>
            /// Created by the runtime's type initializer, which runs once even if several threads
            /// reach Instance at the same time.
            /// </summary>
            internal static readonly Localization instance = new Localization();
        }

        /// <summary>
        /// Members take implicit values from 0 upward in declaration order, so each value is its
        /// row's index in Rows: ID_ep is 0, navy_fleetCount 15, not_used_in_raid_move 159. Renaming
        /// a member breaks string lookups that use the old name; reordering breaks the mapping to
        /// Rows.
        /// </summary>
        public enum rowIds
        {
            ID_ep,
            ID_influence,
            navy_createFleet,
            navy_createFleet_nameLabel,
            navy_createFleet_reloadLabel,
            navy_createFleet_transferUnits,
            navy_management_transferUnitsDescription,
            navy_createFleet_transferUnitsDescription,
            navy_createFleet_willGoOutOfSupply,
            navy_createFleet_isOutOfSupply,
            navy_createFleet_maxFleetCountReached,
            navy_createFleet_noType,
            navy_createFleet_noReserve,
            navy_createFleet_targetCount,
            navy_panel_name,
            navy_fleetCount,
            navy_selectSupplier,
            navy_selectType,
            navy_fleetCount_maxFleetCountExceeded,
            navy_fleetCount_maxFleetCountExceeded_details,
            menu_stations,
            menu_fleets,
            menu_movements,
            menu_inventory,
            menu_inventory_bundle_details,
            menu_inventory_bundle_details_cost,
            menu_inventory_bundle_details_available,
            menu_inventory_termsAndConditions_text,
            menu_freighters,
            menu_achievements,
            menu_messages,
            menu_alliance,
            menu_rankings,
            menu_search,
            menu_resources_prestige_title,
            menu_resources_prestige_details,
            menu_resources_covertOps_title,
            menu_resources_covertOps_details,
            menu_resources_covertOps_maxReached,
            menu_resources_expansionPoints_title,
            menu_resources_expansionPoints_details,
            menu_resources_freighters_title,
            menu_resources_freighters_details,
            menu_resources_gameMoney_title,
            menu_resources_gameMoney_details,
            menu_details,
            menu_orders,
            global_station,
            global_refineries,
            global_outposts,
            resources_tooltip_other,
            resources_tooltip_converted,
            global_atStation,
            global_visiting,
            global_supplied,
            global_officer,
            global_officers,
            global_unit,
            global_units,
            global_visitor,
            global_visitors,
            global_fleet,
            global_garrison,
            global_yes,
            global_no,
            global_cards,
            global_metal,
            global_gas,
            global_crystal,
            global_labor,
            unit_category_offense,
            unit_category_defense,
            unit_category_utility,
            unit_name_lightassault,
            unit_name_lightdefense,
            unit_name_heavyassault,
            unit_name_heavydefense,
            unit_name_dreadnought,
            unit_name_carrier,
            unit_name_bomber,
            unit_name_industrial,
            unit_name_scout,
            fleet_movement_oos_warning,
            ge_fleetevent,
            ge_fleetevent_difficulty,
            ge_fleetevent_activeIn,
            ge_fleetevent_expiresIn,
            ge_fleetevent_canSpeedUp,
            ge_mission,
            ge_starmission,
            mover_assault,
            mover_raid,
            help_ui_dialogue,
            alliance_full,
            alliance_need_invite_privileges,
            fleet_panel_suppliedOfficers,
            fleet_panel_opperatingOfficers,
            fleet_panel_operatingOfficersFromStation,
            hangar_hangarPenalty,
            GodLayer,
            AllianceLayer,
            WarMapLayer,
            BoardLayer,
            StationLayer,
            StandardMode,
            ExplorationMode,
            ResourceMode,
            PoliticalMode,
            TacticalMode,
            level_tooltip,
            icon_metal,
            icon_gas,
            icon_crystal,
            icon_labor,
            icon_time,
            icon_plat,
            building_queue_cancel_warning,
            ship_queue_cancel_warning,
            station_upgrade_card_warning,
            icon_corvette_tooltip,
            login_client_is_outdated,
            login_reconnect_failed,
            login_quit_and_run_patcher,
            Yes,
            No,
            leave_game,
            quit,
            fleetOp_error_noFleets,
            fleetOp_error_noIndustrials,
            fleetOp_error_noScouts,
            fleetOp_error_notAtHome,
            fleetOp_Deployment,
            fleetOp_Assault,
            fleetOp_Raid,
            fleetOp_CompleteEvent,
            fleetOp_BuildStation,
            fleetOp_BuildOutpost,
            fleetOp_UpgradeOutpost,
            fleetOp_Scan,
            fleetOp_Recon,
            npc_tooltips_heavy_title,
            npc_tooltips_heavy_body,
            npc_tooltips_capital_title,
            npc_tooltips_capital_body,
            MissileBattery,
            Fortress,
            Scanner,
            TradePost,
            Stargate,
            MiningOutpost,
            MiningColony,
            HeavyShipAssembly,
            NavyBase,
            HabitationDome,
            CapitalShipAssembly,
            event_panel_click_slot_pending,
            event_panel_pending_mercenary_description,
            station_build_description,
            not_used_in_assault_move,
            not_used_in_raid_move,
        }
    }
}
