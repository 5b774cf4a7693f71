/*
 * Builds the rich-text header and body of an outpost tooltip. The header pairs the localized type
 * name with a two-digit level. For outposts other than Exile Citadels, the body lists state,
 * hitpoints and influence for any viewer. When the local player owns the outpost, it then adds
 * upkeep and the stats for that type. It always ends with the localized short description. Every
 * helper appends lines to one shared StringBuilder, and each type-specific helper appends nothing
 * when its subtype cast gave null.
 */
using Assets.UI_Resources.UI_Scripts;

using Prosper;
using Prosper.Attributes;

using Prosper.Entities;

using Prosper.Entities.Outposts;

using Prosper.GamePieces;

using Prosper.GamePieces.Structures;

using Starborne.Commons;


using System;


using System.Text;

using UnityEngine;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility
{
    public static class OutpostInfoHelper
    {
        public static string GetTooltipHeader(this Outpost outpost)
        {
            // The level uses format "00", so level 3 shows as " L-03" and level 12 as " L-12",
            // styled through Extras.Secondary.
            return Prosper.Localization.Localize.OutpostName(outpost.OPType) + Extras.Secondary(" L-" + outpost.Level.ToString("00"));
        }
        public static string GetTooltipBody(this Outpost outpost)
        {
            var s = new StringBuilder();
            // Exile Citadels skip all stat lines and the blank separator, so their body is only
            // the short description.
            if (outpost.OPType != OutpostType.ExileCitadel)
            {
                GetVisibleOutpostString(outpost, s);
                // Upkeep and type-specific stats appear only for outposts the local player owns;
                // other viewers see just the state, hitpoints and influence lines.
                if (outpost.Owner == Player.Me)
                {
                    // Stats are read once here and handed to every helper, so all owned-outpost
                    // lines come from the same stats object.
                    var stats = outpost.Stats;
                    // What Player has control over is what Outpost displays
                    GetOwnedOutpostString(outpost, stats, s);
                    // The type checks are separate ifs rather than a switch. The "as" cast returns
                    // null when the runtime class does not match Type, and each helper then
                    // returns without appending.
                    if (outpost.Type == StructureType.MiningFacility)
                        GetMiningFacilityString(outpost as MiningOutpost, stats, s);
                    if (outpost.Type == StructureType.TradePost)
                        GetTradePostString(outpost as TradePost, stats, s);
                    if (outpost.Type == StructureType.MiningColony)
                        GetMiningColonyString(outpost as MiningColony, stats, s);
                    if (outpost.Type == StructureType.MissileBattery)
                        GetMissileBatteryString(outpost as MissileBattery, stats, s);
                    if (outpost.Type == StructureType.NavyBase)
                        GetNavyBaseString(outpost as NavyBase, stats, s);
                    if (outpost.Type == StructureType.Fortress)
                        GetFortressString(outpost as Fortress, stats, s);
                    if (outpost.Type == StructureType.Scanner)
                        GetScannerString(outpost as Scanner, stats, s);
                    if (outpost.Type == StructureType.Stargate)
                        GetStargateString(outpost as Stargate, stats, s);
                    if (outpost.Type == StructureType.HabitationDome)
                        GetHabitationDomeString(outpost as HabitationDome, stats, s);
                }

                // appending an empty line at the end of the generic desc
                s.AppendLine();
            }
            // Appended last in every case. For non-citadels, the blank line above separates it
            // from the stat lines.
            GetDefaultOutpostString(outpost, s);
            return s.ToString();
        }
        private static void GetVisibleOutpostString(Outpost outpost, StringBuilder sb)
        {
            // The state name goes through UI_Manager.PosNeg with a flag that is true only for the
            // Upgrading state.
            sb.AppendLine(UI_Manager.PosNeg(outpost.State == OutpostState.Upgrading, outpost.State.ToString()));
            // Hitpoints and influence come from the outpost definition at its current level rather
            // than from owner stats, which is why non-owners can see them. The int cast truncates,
            // so 1499.9 shows as 1499.
            sb.AppendLine("Hitpoints: " + (int)outpost.Definition.GetAttribute(Attrib.MaxHP, outpost.Level));
            // Format "#.##" drops trailing zeros and leading zero, so 3.456 shows as "3.46" and
            // 0.4 as ".4".
            sb.AppendLine("Influence: " + outpost.Definition.GetAttribute(Attrib.InfluenceRadius, outpost.Level).ToString("#.##"));
        }
        private static void GetOwnedOutpostString(Outpost outpost, OutpostStats stats, StringBuilder sb)
        {
            sb.AppendLine("Upkeep: " + stats.GetAttribute(Attrib.Upkeep).ToString("#.##"));
        }
        private static void GetDefaultOutpostString(Outpost outpost, StringBuilder sb)
        {
            sb.AppendLine(Prosper.Localization.Localize.OutpostShortDescription(outpost.OPType));
        }
        private static void GetTradePostString(TradePost outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            if (outpost.HasMission)
            {
                sb.AppendLine(Extras.Positive("available traders"));
            }
            else
            {
                // Time left until the next trader mission, shown only while no mission is
                // available.
                var difference = outpost.NextMission - StarTime.Now;
                sb.AppendLine(Extras.Negative("no traders available"));
                // Each of the three components is padded to two digits, so 1, 5 and 9 render as
                // "01:05:09", and the monospace wrapper keeps the digits from shifting as they
                // count down.
                sb.AppendLine(UI_Manager.Monospace(string.Format("{0:00}:{1:00}:{2:00}", difference.Hours, difference.Minutes, difference.Seconds), 2.5f));
            }
        }
        private static void GetMissileBatteryString(MissileBattery outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            sb.AppendLine(string.Format("Suppression damage: {0:0.##}", stats.GetAttribute(Attrib.SuppressionDamage)));
            // Lethal damage is derived, not stored: a suppression damage of 40 with a multiplier
            // of 1.5 shows as 60.
            sb.AppendLine(string.Format("Lethal damage: {0:0.##}", stats.GetAttribute(Attrib.SuppressionDamage) * stats.GetAttribute(Attrib.SuppressionLethalMultiplier)));
            if (!outpost.IsOperational)
                sb.AppendLine(Extras.Negative("Needs repairs in order to assist in combat!"));
        }
        private static void GetFortressString(Fortress outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            // Format P2 multiplies by 100, so a stored 0.15 shows as 15.00 percent with two
            // decimals.
            sb.AppendLine(string.Format("Defense bonus: {0:P2}", stats.GetAttribute(Attrib.FortressDamageReduction)));
            sb.AppendLine(string.Format("Defender hitpoint bonus: {0:P2}", stats.GetAttribute(Attrib.DefenderHpBonusMultiplier)));
            if (!outpost.IsOperational)
                sb.AppendLine(Extras.Negative("Needs repairs in order to assist in combat!"));
        }
        private static void GetScannerString(Scanner outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            sb.AppendLine(string.Format("Scan strength: {0:0.##}", stats.GetAttribute(Attrib.ScanStrength)));
        }
        private static void GetStargateString(Stargate outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            sb.AppendLine(string.Format("Speed boost: +{0:0.##}", stats.GetAttribute(Attrib.MovementSpeedBonus)));
        }

        private static void GetMiningFacilityString(MiningOutpost outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            sb.AppendLine(string.Format("Efficiency: {0:P2}", stats.GetAttribute(Attrib.MiningFacilityGainModifier)));
            // The harvest line is built from the outpost's own GetHarvestValue, not from the stats
            // object.
            sb.AppendLine(UI_Manager.Harvest(outpost.GetHarvestValue()));
        }
        private static void GetMiningColonyString(MiningColony outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            sb.AppendLine(string.Format("Efficiency: {0:P2}", stats.GetAttribute(Attrib.AsteroidDeposit)));
            sb.AppendLine(UI_Manager.Harvest(outpost.GetHarvestValue()));
        }
        private static void GetNavyBaseString(NavyBase outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            // Both navy base strengths are read from properties on the outpost itself; the stats
            // argument is not consulted here.
            sb.AppendLine(string.Format("Defense strength: {0:0.##}", outpost.InterceptorDamage));
            sb.AppendLine(string.Format("Navy Base Gunship Defense Strength: {0:0.##}", outpost.InterceptorDamageBombardmentPhase));
            if (!outpost.IsOperational)
                sb.AppendLine(Extras.Negative("Needs repairs in order to assist in combat!"));
        }
        private static void GetHabitationDomeString(HabitationDome outpost, OutpostStats stats, StringBuilder sb)
        {
            if (outpost == null)
                return;
            // Unlike the P2 lines, this value is printed unscaled with a literal percent sign, so
            // 12 shows as "+12%".
            sb.AppendLine(string.Format("Labor bonus: +{0:0.##}%", stats.GetAttribute(Attrib.ColonyWorkerBonus)));
        }
    }
}
