/*
 * Builds rich-text tooltip content for buildings, fleet movements, outpost and structure
 * construction, cards and caches by appending to a StringBuilder the caller passes in; nothing
 * here clears it. The building path runs from ToTooltip into BuildingLevelToTooltip. That method
 * simulates queued upgrades, gathers effects for two levels, collapses them per attribute through
 * EffectInfoGrouping and EffectTotal, and prints before-to-after values. Each movement tooltip
 * creates its mover and checks IsValid. A valid move prints stats plus the shared travel block
 * from EstimatedCompletionTimetoTooltip; an invalid one prints the failure reason in red. Text is
 * styled with rich-text style, size and sprite tags and the UI_Manager helpers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Prosper.GamePieces.Structures.Buildings;
using System.Xml.Serialization;
using DravaRix;
using DravaRix.UnityExtensions;
using Prosper;
using Prosper.UI;

using Starborne.Commons.Attributes;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Starborne.Commons.Attributes.Calculators;
using Starborne.GameRules.Structures;

using Prosper.Board;
using Prosper.Entities.Stations;
using Prosper.Entities.Outposts;
using Prosper.Entities.Empires;
using Prosper.ClientObjects.Requests;
using Prosper.Attributes.RestrictionsConditions;

using Assets.UI_Resources.UI_Scripts;
using Prosper.Client.Localization;
using Prosper.Localization;
using Starborne.Commons.Entities.Caches;
public static class TooltipHelper
{
    /// <summary>
    /// Key used to group effects that touch the same attribute with the same operation and target.
    /// As a struct holding only these three fields, it compares by field values, so effects with
    /// equal attribute, type and target fall into one group in GroupBy, Distinct and dictionary
    /// lookups.
    /// </summary>
    public struct EffectInfoGrouping
    {
        public Attrib TargetAttribute;
        public EffectType Type;
        public EffectTarget Target;

        public EffectInfoGrouping(Effect e)
        {
            TargetAttribute = e.TargetAttribute;
            Type = e.Type;
            Target = e.Target;
        }
    }

    /// <summary>
    /// Sum of one effect group at the current level and at the compared level, with methods that
    /// format each side as a signed value for display.
    /// </summary>
    public struct EffectTotal
    {
        public Attrib TargetAttribute;
        public EffectType Type;
        public EffectTarget Target;
        public double ValueBefore;
        public double ValueAfter;


        public EffectTotal(EffectInfoGrouping grouping, Effect[] before, Effect[] after)
        {
            TargetAttribute = grouping.TargetAttribute;
            Type = grouping.Type;
            Target = grouping.Target;
            // With no effects on the current side, the value falls back to the default from the
            // attribute's definition instead of zero.
            ValueBefore = before.Any() ? before.Sum(e => e.Modifier) : GameAttributes.GetDefinition(TargetAttribute).Default;
            // An empty after side copies ValueBefore so the two values are equal and callers print
            // no " to" part. For example, before modifiers 2 and 3 with no after effects give 5
            // and 5.
            ValueAfter = after.Any() ? after.Sum(e => e.Modifier) : ValueBefore;
        }

        /// <summary>
        /// Renders ValueBefore according to Type. Any type other than Add, Multiply or Percentage
        /// yields an empty string, which would print as a bare attribute name.
        /// </summary>
        public string BeforeToString()
        {
            string result = string.Empty;
            if (Type == EffectType.Add)
            {
                string valueString = string.Empty;
                // Integer attributes are rounded to whole numbers regardless of size.
                if(GameAttributes.GetDefinition(TargetAttribute).Type == AttributeType.Integer)
                {
                    valueString = ValueBefore.ToString("F0");
                } 
                else
                {
                    double absolute = Math.Abs(ValueBefore);
                    double remainder = absolute - (int)absolute;
                    // Non-integer values above 10 in magnitude, or exactly 1, print rounded with
                    // no decimals, so 12.7 prints 13. Smaller values keep up to four decimals with
                    // trailing zeros dropped, so 0.25 prints 0.25 and 3.5 prints 3.5.
                    if(absolute > 10.0 || absolute == 1)
                    {
                        valueString = ValueBefore.ToString("F0");
                    }
                    else
                    {
                        valueString = ValueBefore.ToString("0.####");
                    }
                }

                // Zero and positive values get an explicit plus. Negative values already carry
                // their minus sign from the numeric format.
                result = string.Format("{0}{1}", ValueBefore >= 0.0 ? "+" : string.Empty, valueString);
            }
            else if (Type == EffectType.Multiply)
            {
                // Uses default double formatting, so 1.5 shows as x1.5 with no sign and no
                // rounding rule.
                result = "x" + ValueBefore;
            }
            else if (Type == EffectType.Percentage)
            {
                // The "P" format multiplies by 100 and appends a percent sign with two decimals by
                // default, so 0.15 shows as +15.00 followed by the culture's percent symbol and
                // spacing.
                result = (ValueBefore >= 0.0 ? "+" : string.Empty) + ValueBefore.ToString("P");
            }

            return result;
        }

        /// <summary>
        /// Mirror of BeforeToString working on ValueAfter. The two must be changed together, or the
        /// before and after halves of a line will be formatted differently.
        /// </summary>
        public string AfterToString()
        {
            string result = string.Empty;
            if (Type == EffectType.Add)
            {
                string valueString = string.Empty;
                if (GameAttributes.GetDefinition(TargetAttribute).Type == AttributeType.Integer)
                {
                    valueString = ValueAfter.ToString("F0");
                }
                else
                {
                    double absolute = Math.Abs(ValueAfter);
                    double remainder = absolute - (int)absolute;
                    if (absolute > 10.0 || absolute == 1)
                    {
                        valueString = ValueAfter.ToString("F0");
                    }
                    else
                    {
                        valueString = ValueAfter.ToString("0.####");
                    }
                }

                result = string.Format("{0}{1}", ValueAfter >= 0.0 ? "+" : string.Empty, valueString);
            }
            else if (Type == EffectType.Multiply)
            {
                result = "x" + ValueAfter;
            }
            else if (Type == EffectType.Percentage)
            {
                result = (ValueAfter >= 0.0 ? "+" : string.Empty) + ValueAfter.ToString("P");
            }

            return result;
        }
    }

    /// <summary>
    /// Writes the header, then the cost of the next upgrade when one remains, then the level
    /// details from BuildingLevelToTooltip inside a ternary style block.
    /// </summary>
    public static void ToTooltip(this Building building, StringBuilder sb, Station station)
    {
        sb.AppendFormat(UI_Manager.Primary("<size=+4>{0} - Level {1}</size>\n\n"), building.Type.Name, building.Level);

        if (!building.IsMaxLevel)
        {
            // The level is raised on a new Building constructed from this one, so the building
            // being shown keeps its own Level.
            Building levelPlusOne = new Building(building);
            levelPlusOne.Level++;

            // simulate building queue (in case user clicks upgrade button multiple times)
            int constructionQueueCount = station.BuildingHandler.ConstructionQueue.Count(x => x.BuildingDefinition == building.Type);
            // Each queued construction of this same building type pushes the simulated level one
            // higher, stopping at max level. For example, a level 2 building with two queued
            // upgrades is costed at level 5, or lower if max level is reached first.
            for (int i = 0; i < constructionQueueCount; i++)
            {
                if (!levelPlusOne.IsMaxLevel)
                    levelPlusOne.Level++;
            }

            DynamicResource cost = levelPlusOne.GetCost();
            // Cost is compared against the station's current resources so each amount gets the
            // positive or negative style depending on the comparison.
            string costString = cost.MatState(station.CurrentResources, 
                UI_Manager.CompareOp.Less, " ", null, "<style=\"positive\">", "<style=\"negative\">");
            // Level 0 means the building does not yet exist, so the label reads Build cost instead
            // of Upgrade cost.
            sb.AppendFormat("<line-height=150%>{1}:\n<size=+2>{0}</size>\n\n", costString, building.Level == 0 ? "Build cost" : "Upgrade cost");
        }


        sb.Append("<style=\"ternary\">");
        BuildingLevelToTooltip(building, sb, station);
        sb.Append("</style>");
    }

    /// <summary>
    /// Lists hit points, upkeep, scan resolution, unlocked outposts, effects and yields. It shows
    /// them either as a from-to comparison between the simulated target level and the level just
    /// below it, or as plain values for a single level.
    /// </summary>
    private static void BuildingLevelToTooltip(Building building, StringBuilder sb, Station station)
    {
        // The heading depends only on the building's real level, not on the simulated queue.
        if (building.Level == 0)
        {
            sb.AppendLine("<style=\"primary\"><size=+2>At Level 1:</size></style>");
        }
        else if (building.IsMaxLevel)
        {
            sb.AppendLine("<style=\"primary\"><size=+2>Max Level:</size></style>");
        }
        else
        {
            sb.AppendLine("<style=\"primary\"><size=+2>Next Upgrade:</size></style>");
        }

        // At max level no simulation happens, and the details describe the building at its current
        // level.
        Building nextLevelBuilding = building;
        var buildingDef = Starborne.GameRules.Structures.BuildingRules.GetDefinition(building.TypeId);
        if (!building.IsMaxLevel)
        {
            nextLevelBuilding = new Building(building);
            // Same queue simulation as in ToTooltip, so the figures below match the cost shown
            // above them.
            nextLevelBuilding.Level++;

            // simulate building queue (in case user clicks upgrade button multiple times)
            int constructionQueueCount = station.BuildingHandler.ConstructionQueue.Count(x => x.BuildingDefinition == building.Type);
            for (int i = 0; i < constructionQueueCount; i++)
            {
                if (!nextLevelBuilding.IsMaxLevel)
                    nextLevelBuilding.Level++;
            }
        }

        // The comparison baseline is one level below the simulated target, not the current level.
        // With queued upgrades only the last step is compared: current level 2 with one queued
        // upgrade compares 3 to 4.
        Building buildingLevelBelow = new Building(nextLevelBuilding);
        buildingLevelBelow.Level--;

        // nextEffects and nextYields stay null in the single-level case; the effect and yield
        // sections below test for that null.
        List<Effect> nextEffects = null;
        List<Effect> nextYields = null;
        List<Effect> effects = null;
        List<Effect> yields = null;

        // next case:   has upgrades
        if (nextLevelBuilding.Level != 1 && !(nextLevelBuilding.IsMaxLevel && building.IsMaxLevel))
        {
            // Both yield lists are requested with the same zeroed HarvestValue, so they differ
            // only by level.
            nextYields = buildingDef.GetYieldEffects(nextLevelBuilding.Level, new HarvestValue(0, 0, 0, 0)).ToList();
            // Only effects whose every condition holds for that simulated building are kept.
            nextEffects = nextLevelBuilding.GetBaseEffects().Where(e => e.Conditions.All(c => c.IsValid(nextLevelBuilding))).ToList();

            yields = buildingDef.GetYieldEffects(buildingLevelBelow.Level, new HarvestValue(0, 0, 0, 0)).ToList();
            effects = buildingLevelBelow.GetBaseEffects().Where(e => e.Conditions.All(c => c.IsValid(buildingLevelBelow))).ToList();

            sb.AppendLine(string.Format("{0} Hit Points", (buildingLevelBelow.HitPoints + " to " + nextLevelBuilding.HitPoints).Secondary()));
            sb.AppendLine(string.Format("{0} Labor Upkeep", (buildingLevelBelow.Upkeep + " to " + nextLevelBuilding.Upkeep).Secondary()));
            // Scan resolution is read through the current building with an explicit level, once at
            // one below the target and once at the target, each with one decimal.
            sb.AppendLine(string.Format("{3}{0:F1} to {1:F1}{4} {2}",
                building.GetAttribute(Attrib.ScanResolution, nextLevelBuilding.Level - 1),
                building.GetAttribute(Attrib.ScanResolution, nextLevelBuilding.Level),
                Localize.GetAttributeName(Attrib.ScanResolution),
                "<style=\"secondary\">", "</style>"));
        }
        // base case:   no upgrades OR at max level and already at max level
        else
        {
            // This branch covers a building at level 0, whose simulated target is level 1, and a
            // building already at max level. Only one set of effects and yields is gathered here.
            yields = buildingDef.GetYieldEffects(building.Level, new HarvestValue(0, 0, 0, 0)).ToList();
            effects = nextLevelBuilding.GetBaseEffects().Where(e => e.Conditions.All(c => c.IsValid(nextLevelBuilding))).ToList();

            // Values are printed alone, without a from-to range.
            sb.AppendLine(string.Format("{0} Hit Points", nextLevelBuilding.HitPoints.ToString().Secondary()));
            sb.AppendLine(string.Format("{0} Labor Upkeep", nextLevelBuilding.Upkeep.ToString().Secondary()));
            sb.AppendLine(string.Format("{2}{0:F1}{3} {1}",
                building.GetAttribute(Attrib.ScanResolution, nextLevelBuilding.Level),
                Localize.GetAttributeName(Attrib.ScanResolution),
                "<style=\"secondary\">", "</style>"));
        }

        #region Unlocks
        // Lists every outpost whose required-building list contains this type at a level no higher
        // than the target level. Outposts whose requirement was already met at lower levels are
        // included.
        var unlockedOutposts = Starborne.GameRules.Structures.OutpostRules.Current.Definitions.Values
            .Where(o => o.RequiredBuildings.Any(b => b.Id == nextLevelBuilding.TypeId && b.Level <= nextLevelBuilding.Level));

        foreach(var outpost in unlockedOutposts)
        {
            sb.AppendLine(string.Format("unlocks {0}", outpost.Name.Secondary()));
        }
        #endregion

        #region Effects
        // Get unique effects
        var allEffectsBefore = effects.GroupBy(e => new EffectInfoGrouping(e)).ToDictionary(g => g.Key, g => g.ToArray());
        // In the single-level case nextEffects is null, so this dictionary is null too and only
        // the current keys are iterated.
        var allEffectsAfter = nextEffects?.GroupBy(e => new EffectInfoGrouping(e)).ToDictionary(g => g.Key, g => g.ToArray());
        // Distinct relies on EffectInfoGrouping's field-wise equality to merge groups present at
        // both levels into one key.
        var combinedKeys = allEffectsAfter == null ? allEffectsBefore.Keys : allEffectsBefore.Keys.Concat(allEffectsAfter.Keys).Distinct();

        foreach (var item in combinedKeys)
        {
            var effectsBefore = allEffectsBefore.ContainsKey(item) ? allEffectsBefore[item].ToArray() : new Effect[0];
            var effectsAfter = allEffectsAfter == null ? new Effect[0] : (allEffectsAfter.ContainsKey(item) ? allEffectsAfter[item] : new Effect[0]);
            // EffectTotal sums modifiers per side, so several effects on the same attribute appear
            // as one combined line.
            EffectTotal total = new EffectTotal(item, effectsBefore, effectsAfter);

            string effectString = string.Empty;
            // A group present before prints its value, and adds " to" plus the next value only
            // when the two sums differ. A group that appears only at the next level prints its
            // after value alone.
            if(effectsBefore.Length > 0)
            {
                effectString += total.BeforeToString();
                if (total.ValueBefore != total.ValueAfter)
                {
                    effectString += " to " + total.AfterToString();
                }
            }
            else
            {
                if (effectsAfter.Length == 0)
                    continue;
                effectString += total.AfterToString();
            }

            // The styled value comes first, followed by the localized attribute name.
            sb.AppendLine(string.Format("{0} {1}", effectString.Secondary(), Localize.GetAttributeName(total.TargetAttribute)));
        }
        #endregion

        #region Yield
        // Yields are paired with nextYields by index. Both lists must be in the same order, and
        // nextYields must have at least as many entries as yields whenever it is not null.
        for (int i = 0; i < yields.Count; i++)
        {
            Effect prev = yields[i];
            Effect cur = (nextYields == null) ? null : nextYields[i];

            // Conditions are checked against the real building rather than the simulated levels.
            // Each value is printed through Effect's own string form.
            if (prev.Conditions.All(c => c.IsValid(building)))
            {
                sb.AppendLine(string.Format("{0} {1}", 
                    string.Format("{0}{1}", prev, (cur == null ? string.Empty : " to " + cur)).Secondary(),
                    Localize.GetAttributeName(prev.TargetAttribute)));
            }
        }
        #endregion
    }

    public static void AttackMoveTooltip(HexIndex from, HexIndex to, Formation formation, StringBuilder sb)
    {
        // setup mover
        Attack move = new Attack(formation, formation.Position, to);

        // check move validity
        MovementValidity validity = move.IsValid();

        // A MovementValidity of zero marks a valid move. Any other value is printed in red after
        // passing its enum name through XString.SplitCamelCase.
        if (validity == 0)
        {
            sb.AppendLine("Attack " + Cell.At(to).Name);
            EstimatedCompletionTimetoTooltip(move, sb);
            sb.AppendLine();
            sb.AppendLine(formation.TotalUnits + " ships in " + formation.Count + " fleets.");
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.OffenseFirepower) + ": ") + UI_Manager.Primary(formation.OffenseFirepower.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.BombardmentFirepower) + ": ") + UI_Manager.Primary(formation.BombardmentFirepower.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.BombDamage) + ": ") + UI_Manager.Primary(formation.BombDamage.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.SuppressionFirepower) + ": ") + UI_Manager.Primary(formation.SuppressionFirepower.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.CapitalFirepower) + ": ") + UI_Manager.Primary(formation.CapitalFirepower.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.HitPoints) + ": ") + UI_Manager.Primary(formation.HitPoints.ToString()));
            // Cargo capacity is shown in negative style, followed by a localized note that it does
            // not apply to this move.
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.CargoSpace) + ": ") + UI_Manager.Negative(formation.CargoCapacity + " " + Extensions.Loc("not_used_in_assault_move")));
        }
        else
        {
            sb.AppendLineWithColor(Color.red, DravaRix.XString.SplitCamelCase(validity.ToString()));
        }
    }

    /// <summary>
    /// Same layout as the attack tooltip, except bombardment firepower and bomb damage are marked
    /// as unused while cargo capacity is shown normally.
    /// </summary>
    public static void RaidMoveTooltip(HexIndex from, HexIndex to, Formation formation, StringBuilder sb)
    {
        // setup mover
        Raid move = Raid.Create(formation, to);

        // check move validity
        MovementValidity validity = move.IsValid();

        if (validity == 0)
        {
            sb.AppendLine("Raid " + Cell.At(to).Name);
            EstimatedCompletionTimetoTooltip(move, sb);
            sb.AppendLine();
            sb.AppendLine(formation.TotalUnits + " ships in " + formation.Count + " fleets.");
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.OffenseFirepower) + ": ") + UI_Manager.Primary(formation.OffenseFirepower.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.BombardmentFirepower) + ": ") + UI_Manager.Negative(formation.BombardmentFirepower + " " + Extensions.Loc("not_used_in_raid_move")));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.BombDamage) + ": ") + UI_Manager.Negative(formation.BombDamage + " " + Extensions.Loc("not_used_in_raid_move")));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.SuppressionFirepower) + ": ") + UI_Manager.Primary(formation.SuppressionFirepower.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.CapitalFirepower) + ": ") + UI_Manager.Primary(formation.CapitalFirepower.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.HitPoints) + ": ") + UI_Manager.Primary(formation.HitPoints.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.CargoSpace) + ": ") + UI_Manager.Primary(formation.CargoCapacity.ToString()));
        }
        else
        {
            sb.AppendLineWithColor(Color.red, DravaRix.XString.SplitCamelCase(validity.ToString()));
        }
    }

    public static void MoveToTooltip(HexIndex from, HexIndex to, Formation formation, StringBuilder sb)
    {
        // setup mover
        Deployment move = Deployment.Create(formation, to);

        // check move validity
        MovementValidity validity = move.IsValid();

        // Deployment also proceeds when the result is ReconRequired, so that case shows the normal
        // tooltip instead of a red error.
        if (validity == 0 || validity == MovementValidity.ReconRequired)
        {
            sb.Append("Deploy units to ").AppendLine(Cell.At(to).Name);
            EstimatedCompletionTimetoTooltip(move, sb);
            sb.AppendLine();
            sb.AppendLine(formation.TotalUnits + " ships in " + formation.Count + " fleets.");
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.HitPoints) + ": ") + UI_Manager.Primary(formation.HitPoints.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.DefenseFirepower) + ": ") + UI_Manager.Primary(formation.DefenseFirepower.ToString()));
        }
        else
        {
            sb.AppendLineWithColor(Color.red, DravaRix.XString.SplitCamelCase(validity.ToString()));
        }
    }

    /// <summary>
    /// Recon strength is read from the mover, not the formation, while signal interference comes
    /// from the formation.
    /// </summary>
    public static void ReconToTooltip(HexIndex from, HexIndex to, Formation formation, StringBuilder sb)
    {
        sb.AppendLine(UI_Manager.Primary("Recon"));

        // setup mover
        Recon move = Recon.Create(formation, to);

        // check move validity
        MovementValidity validity = move.IsValid();
        if (validity == 0)
        {
            sb.AppendLine("Infiltrate the station and gather intelligence on its inner workings");
            EstimatedCompletionTimetoTooltip(move, sb);
            sb.AppendLine();
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.ReconStrength) + ": ") + UI_Manager.Primary(move.ReconStrength.ToString()));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.SignalInterference) + ": ") + UI_Manager.Primary(formation.SignalInterference.ToString()));
        }
        else
        {
            sb.AppendLineWithColor(Color.red, DravaRix.XString.SplitCamelCase(validity.ToString()));
        }
    }

    public static void SabotageTooltip(HexIndex from, HexIndex to, Formation formation, StringBuilder sb)
    {
        sb.AppendLine(UI_Manager.Primary("Sabotage")); 

        // setup mover
        Sabotage move = Sabotage.Create(formation, to);

        // check move validity
        MovementValidity validity = move.IsValid();
        if (validity == 0)
        {
            // Firepower is evaluated through GetAttribute with a Sabotage MovementContext, not
            // read from a formation property like the other stats.
            double sabotageFirepower = formation.GetAttribute(new MovementContext(MovementType.Sabotage), Attrib.SabotageFirepower);
            double hitPoints = Cell.At(to).Outpost.HitPoints;
            
            sb.AppendLine("Attempt to sabotage the outpost. If successful the outpost will be disabled.");
            EstimatedCompletionTimetoTooltip(move, sb);
            sb.AppendLine();
            // The firepower is styled positive only when it strictly exceeds the outpost's hit
            // points. The "##.00" format drops a leading zero, so 0.5 prints as .50 and 12 as
            // 12.00.
            sb.AppendLine(UI_Manager.Ternary("Sabotage firepower: ") + UI_Manager.PosNeg(sabotageFirepower > hitPoints, sabotageFirepower.ToString("##.00")) );
            sb.AppendLine(UI_Manager.Ternary("Estimated hitpoints: ") + UI_Manager.Primary(hitPoints.ToString("##.00")));
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.SignalInterference) + ": ") + UI_Manager.Primary(formation.SignalInterference.ToString()));
        }
        else
        {
            sb.AppendLineWithColor(Color.red, DravaRix.XString.SplitCamelCase(validity.ToString()));
        }
    }

    /// <summary>
    /// Reports only the formation's scan strength after the shared travel block.
    /// </summary>
    public static void ScanToTooltip(Formation formation, HexIndex to, StringBuilder sb)
    {
        sb.AppendLine(UI_Manager.Primary("Scan")); 

        // setup mover
        Scan move = Scan.Create(formation, to);

        // check move validity
        MovementValidity validity = move.IsValid();
        if (validity == 0)
        {
            sb.AppendLine("Scan the surrounding area for anomalies.");
            EstimatedCompletionTimetoTooltip(move, sb);
            sb.AppendLine();
            sb.AppendLine(UI_Manager.Ternary(Localize.GetAttributeName(Attrib.ScanStrength) + ": ") + UI_Manager.Primary(formation.ScanStrength.ToString()));
        }
        else
        {
            sb.AppendLineWithColor(Color.red, DravaRix.XString.SplitCamelCase(validity.ToString()));
        }
    }

    /// <summary>
    /// Shared travel block for all movement and construction tooltips. It asks TravelTimeCalculator
    /// for an estimate on behalf of the local player from the mover's position to its destination.
    /// </summary>
    public static void EstimatedCompletionTimetoTooltip(IMover mover, StringBuilder sb)
    {
        TravelTimeResult estimatedCompletionTimeInSeconds = TravelTimeCalculator.GetEstimatedTravelTime(
            Prosper.Player.Me, mover, 
            mover.Position, 
            mover.Destination);

        double distance = mover.Position.DistanceTo(mover.Destination);
        sb.AppendLine();
        // The "#.##" format drops trailing zeros and a leading zero, so a speed of 0.5 prints .5
        // and 2 prints 2. Distance is printed with default double formatting.
        sb.AppendLine(UI_Manager.Ternary("Distance: ") + $"{distance} hexes at {estimatedCompletionTimeInSeconds.GetSpeed():#.##} hexes/hour");
        // The stargate line appears only when the bonus is positive.
        if(estimatedCompletionTimeInSeconds.StargateBonus > 0)
        {
            sb.AppendLine($"  +{estimatedCompletionTimeInSeconds.StargateBonus} speed {Extras.Ternary("from nearby")} {Extras.Primary("stargate")}");
        }
        sb.AppendLine();
        sb.AppendLine(UI_Manager.Ternary("Travel Time: ") + $"{UI_Manager.Primary(estimatedCompletionTimeInSeconds.GetTravelTime().ToStringAsTime())}");
        sb.AppendLine();

        // Current time comes from the local clock and arrival time from the estimate. Both rows
        // use the same Monospace widths so their labels and values line up.
        sb.AppendLine(Extras.Monospace(UI_Manager.Ternary("Current Time: "), 1.8f) + Extras.Monospace(DateTime.Now.ToString("dd MMM HH:mm:ss"), 2f));
        sb.AppendLine(Extras.Monospace(UI_Manager.Ternary("Arrival Time: "), 1.8f) + Extras.Monospace(estimatedCompletionTimeInSeconds.GetArrivalTime().ToString("dd MMM HH:mm:ss"), 2f));
    }

    public static void ToTooltip(this HarvestValue value, StringBuilder sb)
    {
        // Writes the four harvest amounts on one line, each followed by its resource sprite.
        sb.AppendLine($"{value.MR}<sprite=\"ResIcons\" name=\"Metal\"> {value.GR}<sprite=\"ResIcons\" name=\"Gas\"> {value.CR}<sprite=\"ResIcons\" name=\"Crystal\"> {value.LQ}<sprite=\"ResIcons\" name=\"Labor\">");
    }

    /// <summary>
    /// Describes an outpost build, upgrade, demolish or unbuild move. It looks up the outpost at
    /// the destination and the station at the origin, then prints a header, the travel block,
    /// requirements and cards.
    /// </summary>
    public static void OutpostUpgradeToTooltip(OutpostUpgrade mover, StringBuilder sb)
    {
        Outpost upgradedTargetOutpost = Prosper.Managers.OutpostManager.At(mover.Destination);
        string outpostName = DravaRix.XString.SplitCamelCase(upgradedTargetOutpost.Name);

        Station originStation = Prosper.GamePieces.Structures.StationManager.At(mover.Position);

        switch (mover.UPType)
        {
            case OutpostUpgradeType.Build:
            case OutpostUpgradeType.Upgrade:
                // Upgrade prints one below the outpost's level, and Build prints one above. For an
                // outpost at level 3 that is 2 for Upgrade and 4 for Build. Types other than
                // Build, Upgrade and Demolish print no header.
                int oldLevel = mover.UPType == OutpostUpgradeType.Upgrade ? upgradedTargetOutpost.Level - 1 : upgradedTargetOutpost.Level + 1;
                sb.AppendLine($"{mover.UPType} {outpostName.Primary()} to level: {oldLevel.ToString().Primary()}\n");
                break;
            case OutpostUpgradeType.Demolish:
                sb.AppendLine($"{mover.UPType} {outpostName.Primary()}\n");
                break;
        }

        EstimatedCompletionTimetoTooltip(mover, sb);

        // UnBuild and Build use the resources carried by the mover. Upgrade and Demolish use the
        // outpost's cost at its current level multiplied by the reclamation scale.
        DynamicResource cost = mover.UPType == OutpostUpgradeType.UnBuild || mover.UPType == OutpostUpgradeType.Build
            ? mover.Resources
            : upgradedTargetOutpost.CostFor(upgradedTargetOutpost.Level) * OutpostRules.GetResourceReclamationScale();

        string cargoText = string.Format(_cargoSpace,
            UI_Manager.DefNeg(mover.CargoSpace > cost.Total, $"{cost.Total}"),
            mover.CargoSpace);

        // Both strings compare the cost with the origin station's resources; they differ only in
        // the style tag applied to matching amounts.
        string stateNeg = cost.MatState(originStation.CurrentResources, UI_Manager.CompareOp.More, " ", null, "<style=\"negative\">", "");
        string statePos = cost.MatState(originStation.CurrentResources, UI_Manager.CompareOp.More, " ", null, "<style=\"positive\">", "");

        switch (mover.UPType)
        {
            // UnBuild adds nothing beyond the header-less travel block and the card list.
            case OutpostUpgradeType.UnBuild:
                break;
            case OutpostUpgradeType.Build:
                sb.AppendLine(_requirements);
                sb.AppendLine(cargoText);
                sb.AppendLine(stateNeg);
                break;
            case OutpostUpgradeType.Upgrade:
            case OutpostUpgradeType.Demolish:
                sb.AppendLine(_requirements);
                sb.AppendLine(cargoText);
                // Upgrade and Demolish list what is returned: the expansion point amount from the
                // outpost rules and the reclaimed resources.
                sb.AppendLine("\nYou will receive:");
                sb.AppendLine($"{"ID_ep".Loc()}: {OutpostRules.Current.ExpansionPointCost}");
                sb.AppendLine(statePos);
                break;
        }
        // Carried cards are listed with their required amounts only when the load is non-empty.
        if (mover.Materials.Load.Count > 0)
        {
            sb.AppendLine(UI_Manager.GetRequiredCardAmountString(mover.Materials.Load));
        }
    }

    private const string _rareMaterialsUsed = "Rare Materials:";
    /// <summary>
    /// Format string: {0} is the cost total and {1} the available cargo space.
    /// </summary>
    private const string _cargoSpace = "Cargo Space: {0} ({1})";
    /// <summary>
    /// The leading newline separates the requirements section from the block above it.
    /// </summary>
    private const string _requirements = "\nRequirements: ";

    /// <summary>
    /// Describes building a station or outpost. The expansion point cost comes from the station
    /// rules for BuildStation movers and from the outpost rules for all others.
    /// </summary>
    public static void BuildStructureTooltip(ACargoMover mover, StringBuilder sb)
    {
        Station station = Prosper.GamePieces.Structures.StationManager.At(mover.Position);
        DynamicResource cost = mover.Cargo.Resources;

        MovementValidity validity = mover.IsValid();

        Empire currentEmpire = Prosper.Player.Me.Empire;
        var expansionPointCost = mover is BuildStation
                    ? StationRules.Current.ExpansionPointCost
                    : OutpostRules.Current.ExpansionPointCost;

        // Available points are total minus used, truncated toward zero: 7.9 minus 2 gives 5.
        int currentExpansionPoints = (int)(currentEmpire.ExpansionPoints - currentEmpire.ExpansionPointsUsed);

        string cargoText = string.Format(_cargoSpace,
            UI_Manager.DefNeg(mover.Cargo.CargoSpace > cost.Total, $"{cost.Total}"),
            mover.Cargo.CargoSpace);

        // Valid moves show the travel block and the plain cost. Invalid moves skip the travel
        // block and show expansion points and resources compared against the station.
        if (validity == 0)
        {
            EstimatedCompletionTimetoTooltip(mover, sb);
            sb.AppendLine(_requirements);
            sb.AppendLine(cargoText);
            sb.AppendLine($"{"ID_ep".Loc()}: {expansionPointCost} ({currentExpansionPoints})");
            sb.AppendLine(UI_Manager.Mat(cost));
        }
        else
        {
            sb.AppendLine(_requirements);
            sb.AppendLine(cargoText);
            // The comparison is a strict less-than, so a cost equal to the available points makes
            // the condition false.
            sb.AppendLine($"{"ID_ep".Loc()}: {UI_Manager.DefNeg(expansionPointCost < currentExpansionPoints, $"{expansionPointCost}")} ({currentExpansionPoints})");
            sb.AppendLine(cost.MatState(station.CurrentResources, UI_Manager.CompareOp.More, " ", null, "<style=\"negative\">", ""));
        }
    }

    /// <summary>
    /// Prints the localized card name, a blank line, then each effect's description.
    /// </summary>
    public static void ToToolTip(this AttachedCard attachedCard, StringBuilder sb)
    {
        var cardInfo = Localize.Card(attachedCard.CardId);
        sb.AppendLine(cardInfo.Name);
        sb.AppendLine();

        foreach (var effect in cardInfo.Effects)
        {
            sb.AppendLine(effect.Description);
            // The detail line is added only when non-empty, prefixed with " - " on its own line
            // below the description.
            if (!string.IsNullOrEmpty(effect.Details))
                sb.Append(" - ").Append(effect.Details).AppendLine();
        }
    }

    /// <summary>
    /// Prints name, rarity, attachment group, duration, breakdown worth, effects and restrictions
    /// in that order, with blank lines between sections.
    /// </summary>
    public static void ToToolTip(this Card card, StringBuilder sb)
    {
        var cardInfo = Localize.Card(card);
        sb.AppendLine(cardInfo.Name);
        sb.AppendLine($" - {card.Rarity}");
        sb.AppendLine($" - {card.AttachmentGroup} card");
        sb.AppendLine($" - Duration: {card.Duration}");

        card.BreakdownToString(sb);
        sb.AppendLine();

        foreach (var effect in cardInfo.Effects)
        {
            sb.AppendLine(effect.Description);
            if (!string.IsNullOrEmpty(effect.Details))
                sb.Append(" - ").Append(effect.Details).AppendLine();
        }

        sb.AppendLine();
        card.RestrictionsToString(sb);
        sb.AppendLine();
    }

    public static void BreakdownToString(this Card card, StringBuilder sb)
    {
        // Both checks are independent; a Breakdown of neither type prints nothing.
        if (card.Breakdown is PrestigeGiver p)
        {
            sb.AppendLine($" - Worth {p.Prestige} Prestige");
        }

        if (card.Breakdown is ResourceGiver r)
        {
            // The first DynamicResource argument is zero, followed by metals, gas and crystals.
            sb.AppendLine($" - Worth " + UI_Manager.Res(new DynamicResource(0, r.Metals, r.Gas, r.Crystals)));
        }
    }

    /// <summary>
    /// When restrictions exist, writes an optional Unique line and then each restriction separated
    /// by newlines, with no newline after the last one. Without restrictions it writes Unique or
    /// None, also without a newline, so the caller's AppendLine ends the line.
    /// </summary>
    public static void RestrictionsToString(this Card card, StringBuilder sb)
    {
        if (card.Restrictions.Count > 0)
        {
            if (card.Unique)
                sb.AppendLine(" - Unique");

            for (int i = 0; i < card.Restrictions.Count; i++)
            {

                if (i > 0)
                    sb.AppendLine();

                var restriction = card.Restrictions[i];
                var title = restriction.ToString();
                // AllowedShipTypes replaces the restriction's default text with a heading and
                // tab-indented localized ship class names.
                if (restriction is AllowedShipTypes allowedShipTypes)
                {
                    title = $" - Allowed {"global_officer".Loc()} types:";
                    foreach (var shipType in allowedShipTypes.Types)
                    {
                        var shipName = Localize.ShipClass(shipType).ClassName;
                        title += $"\n\t - {shipName}";
                    }
                }

                // Minimum and maximum level restrictions get a station label when the card
                // attaches to a player station and an officer label otherwise.
                if (restriction is MinimumLevel minLevel)
                {
                    title += $" ({(card.AttachmentGroup == CardAttachmentGroup.PlayerStation ? "global_station".Loc() : "global_officer".Loc())})";
                }
                if (restriction is MaximumLevel maxLevel)
                {
                    title += $" ({(card.AttachmentGroup == CardAttachmentGroup.PlayerStation ? "global_station".Loc() : "global_officer".Loc())})";
                }
                sb.Append(title);
            }
        }
        else if (card.Unique)
        {
            sb.Append(" - Unique");
        }
        else
        {
            sb.Append("None");
        }
    }

    public static void ToTooltip(this ACache cache, StringBuilder sb)
    {
        // Writes a single line with the cache name followed by its rarity and type in parentheses.
        sb.AppendLine($"{cache.Name} ({cache.CacheRarity}, {cache.CacheType})");
    }
}
