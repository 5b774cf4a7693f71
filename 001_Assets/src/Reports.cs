/*
 * Builds the rich-text report strings that the message UI shows for spy, recon, sabotage and
 * combat report messages, using tags such as <style>, <indent>, <size>, <sprite> and <voffset>.
 * Each public entry point creates its own StringBuilder and calls private helpers that either
 * return one section or append it to a shared builder, then returns the joined text. Calls share
 * no state beyond the read-only constants and lookup tables. Spy and recon output depends on an
 * ordered report tier, where higher tiers unlock more sections. Combat output reads the original
 * and final combat states and the per-round phase history, and arranges the outcome by the local
 * player's role in the fight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Prosper;
using Prosper.Commons.Entities.Messages;
using Prosper.Commons.Entities.Messages.Recon;
using Prosper.Entities.Outposts;
using Prosper.Localization;
using DravaRix;
using DravaRix.UnityExtensions;
using Starborne.Commons.Combat.CombatInstances;
using Starborne.Commons.Combat.Phases;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using Starborne.Commons.Entities;
using Starborne.Commons.GamePieces.Units;
using UnityEngine;

/// <summary>
/// Every member is static or const, so the class is used without instances and holds no per-call
/// state.
/// </summary>
public class Reports
{
    #region Combat Text Constants
    /// <summary>
    /// These fragments carry their own leading and trailing spaces so they can be concatenated
    /// directly between values without extra separators.
    /// </summary>
    private const string _atText = " at ";
    private const string _engagedText = " used ";
    private const string _shipText = " ship ";
    private const string _shipsText = " ships ";
    private const string _ofWhichText = ", of which ";
    private const string _survivedText = " survived";
    private const string _gainingText = ", making a gain of ";
    private const string _wasSupportedByText = " was supported by ";
    private const string _reinforcerText = " ally";
    private const string _reinforcersText = " allies";
    private const string _buildingText = " building";
    private const string _buildingsText = " buildings";
    private const string _wasText = " was";
    private const string _wereText = " were";
    private const string _damagedText = " damaged";
    private const string _damagedPluralText = " damaged";
    private const string _destroyedText = " destroyed";
    private const string _destroyedPluralText = " destroyed";
    private const string _stoleText = " looted ";
    private const string _lostText = " lost ";
    private const string _levelText = " level ";
    private const string _levelsText = " levels ";
    private const string _downToLevelText = ", down to level ";
    private const string _isText = " is ";
    private const string _andText = " and ";
    private const string _notOperationalText = " not operational ";
    private const string _participatingOutpostsText = "Participating Outposts: ";
    private const string _wipedOutFleetErrorText = "Your fleets ships were wiped out before they could report back on the enemy.";
    private const string _wipedOutStructureErrorText = "Your fleets ships were wiped out before they could report on the enemy structure.";
    #endregion

    #region Generic
    /// <summary>
    /// Maps a CombatType, cast to int, to the verb placed between the attacker and defender names.
    /// Only Assault and Raid are present, so CombatReport's indexer throws KeyNotFoundException for
    /// any other combat type.
    /// </summary>
    private static Dictionary<int, string> _combatType = new Dictionary<int, string>
    {
        {(int)Starborne.Commons.Events.CombatType.Assault, " assaulted "},
        {(int)Starborne.Commons.Events.CombatType.Raid, " raided "}
    };
    /// <summary>
    /// Maps a CombatResultType to the clause that closes the headline. A result outside these three
    /// entries throws on lookup in the same way.
    /// </summary>
    private static Dictionary<int, string> _combatResult = new Dictionary<int, string>
    {
        {(int)CombatResultType.Inconclusive, " and nobody prevailed"},
        {(int)CombatResultType.DefenderVictory, " and was defeated"},
        {(int)CombatResultType.AttackerVictory, " and was victorious"},
    };
    /// <summary>
    /// Point size for the &lt;size&gt; tag that wraps the station resource line in SummaryStation.
    /// </summary>
    const int _resourcesFontSize = 12;
    /// <summary>
    /// The opening and closing tags are used as a pair. The close tag also ends the line, so
    /// whatever is appended after it starts on a new line.
    /// </summary>
    private const string _indentOpen = "<indent=4em>";
    private const string _indentClose = "</indent>\n";
    #endregion

    #region Spy Reports
    /// <summary>
    /// In these format strings {0} and {1} are the values, while {2} and {3} receive the opening
    /// and closing style tags. This highlights each value but leaves the surrounding words
    /// unstyled.
    /// </summary>
    private const string _scanStrengthVsSpyDefenseText = "Spies had a total scan strength of {2}{0}{3}, against a spy defense rating of {2}{1}{3}";
    private const string _spyReportTargetAndTimeText = "Spy Report on {2}{0}{3} completed {2}{1} ago{3}";
    private const string _reconReportTargetAndTimeText = "Recon Report on {2}{0}{3} completed {2}{1} ago{3}";
    private const string _attemptUncoveredText = "Our spying attempt was uncovered";
    private const string _attemptUndetectedText = "Our spying operation remained undetected";
    private const string _outpostsText = "Outposts: ";
    private const string _fleetsText = "Fleets: ";
    private const string _garrisonsText = "Hangar: ";
    private const string _noneText = "None";
    private const string _buildingsText2 = "Buildings: ";
    private const string _stationLaborText = "Station Labor: ";
    private const string _stationResourcesText = "Station Resources: ";
    #endregion

    #region Print Resources
    /// <summary>
    /// Appends the material text of a resource bundle wrapped in primary style. CombatReport uses
    /// it for raid loot.
    /// </summary>
    private static void PrintResources(StringBuilder sb, DynamicResource resources)
    {
        sb.Append("<style=\"primary\">");
        sb.Append(UI_Manager.Mat(resources));
        sb.Append("</style>");
    }
    #endregion

    #region Spy Report

    /// <summary>
    /// Writes a header with the target and elapsed time, then scan strength against the target's
    /// signal interference, then whether the target noticed, then a station or outpost summary.
    /// Recon messages are recognised by their runtime type, which changes both the header wording
    /// and where scan strength comes from.
    /// </summary>
    public static string SpyReport(SpyReport report)
    {
        var reportText = new StringBuilder();
        var isReconReport = report is ReconReportMessage;

        reportText.Append(string.Format(isReconReport ? _reconReportTargetAndTimeText : _spyReportTargetAndTimeText, report.TargetName, ElapsedTime(report.TimeCreated), "<style=\"primary\">", "</style>") + "\n");
        string totalScanStrength;
        if (isReconReport)
        {
            var reconReport = (ReconReportMessage)report;
            // For recon, strength is the sum over all recon fleets, e.g. fleets with 40 and 25
            // give 65. An empty fleet list gives 0.
            var scanStrength = reconReport.ReconFleets.Sum(x => x.ScanStrength);
            totalScanStrength = scanStrength.ToString();
        }
        else
        {
            totalScanStrength = report.Strength.ToString();
        }
        reportText.Append(string.Format(_scanStrengthVsSpyDefenseText, totalScanStrength, report.TargetSignalInterference, "<style=\"primary\">", "</style>") + "\n");
        reportText.AppendLine(report.TargetWasNotified ? _attemptUncoveredText : _attemptUndetectedText);
        reportText.Append("\n");
        // Target types ordered below Station get the outpost summary. Station, and anything
        // ordered after it, gets the station summary.
        reportText.Append(report.TargetType < SimpleStructureType.Station ? SummaryOutpost(report) : SummaryStation(report));

        return reportText.ToString();
    }

    /// <summary>
    /// Time since the report was created, measured against local DateTime.Now and rendered by
    /// IntervalTime.
    /// </summary>
    private static string ElapsedTime(DateTime since)
    {
        var elapsedTime = DateTime.Now - since;
        var text = IntervalTime(elapsedTime);
        return text;
    }

    /// <summary>
    /// Picks the largest unit whose total strictly exceeds 1 and shows it together with the finer
    /// components. For example, 2h30m gives "2 hours and 30 minutes" and 3 minutes 20 seconds gives
    /// "3 minutes".
    /// </summary>
    public static string IntervalTime(TimeSpan timeSince)
    {
        if (timeSince.TotalDays > 1)
        {
            return string.Format("{0} days, {1} hours and {2} minutes", timeSince.Days, timeSince.Hours, timeSince.Minutes);
        }
        if (timeSince.TotalHours > 1)
        {
            return string.Format("{0} hours and {1} minutes", timeSince.Hours, timeSince.Minutes);
        }
        if (timeSince.TotalMinutes > 1)
        {
            return string.Format("{0} minutes", timeSince.Minutes);
        }
        // Under one minute, seconds are truncated toward zero by the int cast, so 59.9 seconds
        // shows as 59.
        return (int)timeSince.TotalSeconds + " seconds";
    }

    /// <summary>
    /// Sections are gated by the ordered ReconReportType. CompletionStatus and above show
    /// resources; FleetReport and above add labor, buildings, outposts, fleets and hangar. Exact
    /// building levels, outpost levels and fleet sizes appear only for FullRecon. A closing note
    /// from ReportType says what a lower tier could not read.
    /// </summary>
    private static string SummaryStation(SpyReport report)
    {
        var reportText = new StringBuilder();

        var isFullRecon = report.ReportType == ReconReportType.FullRecon;

        if (report.ReportType >= ReconReportType.CompletionStatus)
        {
            reportText.AppendLine("<style=\"primary\">Station Resources: </style>");
            reportText.Append(_indentOpen);
            var resources = report.Resources;
            // A bundle whose Total is 0 or less prints "None" instead of an empty material line.
            if (resources.Total > 0)
            {
                reportText.Append($"<size={_resourcesFontSize}>");
                reportText.Append(UI_Manager.Mat(report.Resources));
                reportText.AppendLine("</size>");
            }
            else
            {
                reportText.AppendLine(_noneText);
            }
            reportText.Append(_indentClose);
        }

        if (report.ReportType >= ReconReportType.FleetReport)
        {
            reportText.AppendLine("<style=\"primary\">Station Labor: </style>");
            reportText.Append(_indentOpen);
            var resources = report.Resources;
            // Labor is read from the Deuterium field of the same resource bundle and truncated to
            // int, so any value below 1 prints "None".
            if ((int)resources.Deuterium > 0)
            {
                reportText.AppendLine("<sprite=\"ResIcons\" name=\"Labor\"> " + (int)report.Resources.Deuterium);
            }
            else
            {
                reportText.AppendLine(_noneText);
            }
            reportText.Append(_indentClose);

            reportText.AppendLine("<style=\"primary\">Buildings: </style>");
            reportText.Append(_indentOpen);
            foreach (var buildingReport in report.BuildingReports)
            {
                // Below FullRecon the building is still listed, but its level is replaced by
                // "unknown".
                reportText.AppendLine(buildingReport.GetDefinition().Name + " - Level: "+(isFullRecon? buildingReport.Level.ToString():"unknown"));
            }
            reportText.Append(_indentClose);

            reportText.AppendLine("<style=\"primary\">Outposts: </style>");
            reportText.Append(_indentOpen);
            if (report.OutpostReports.Count == 0)
            {
                reportText.AppendLine(_noneText);
            }
            else
            {
                foreach (var outpostReconReport in report.OutpostReports)
                {
                    // Outpost levels are hidden as "??" unless the report is FullRecon.
                    reportText.AppendLine(outpostReconReport.Type + " - Level " +(isFullRecon? $"{outpostReconReport.Level}" : "??"));
                }
            }
            reportText.Append(_indentClose);

            reportText.AppendLine("<style=\"primary\">Fleets: </style>");
            reportText.Append(_indentOpen);
            if (report.FleetReports.Count == 0)
            {
                reportText.AppendLine(_noneText);
            }
            else
            {
                foreach (var fleetReconReport in report.FleetReports)
                {
                    reportText.AppendLine(FleetReconListing(fleetReconReport, isFullRecon));
                }
            }
            reportText.Append(_indentClose);

            reportText.AppendLine("<style=\"primary\">Hangar: </style>");
            reportText.Append(_indentOpen);
            if (report.Garrison.Count == 0)
            {
                reportText.AppendLine(_noneText);
            }
            else
            {
                // Garrison maps a ship key to a count. Each entry shows the chassis name and class
                // name looked up from that key, followed by the count in primary style.
                foreach (var kvp in report.Garrison)
                {
                    var chassis = Localize.ShipChassis(0, kvp.Key);
                    var shipClass = Localize.ShipClass(kvp.Key);
                    reportText.AppendFormat("{0} ({1}) {2}{3}{4}\n", chassis.ChassisName, shipClass.ClassName, "<style=\"primary\">", kvp.Value, "</style>");
                }
            }
            reportText.Append(_indentClose);
        }
        
        // FullRecon is not a case in ReportType and falls to its empty default, so here it only
        // adds a blank line.
        reportText.AppendLine(ReportType(report));

        return reportText.ToString();
    }

    /// <summary>
    /// The outpost summary has no resource, labor or building sections. From FleetReport upward it
    /// lists fleets, then raw garrison key/count pairs with no heading or localisation.
    /// </summary>
    private static string SummaryOutpost(SpyReport report)
    {
        var reportText = new StringBuilder();


        if (report.ReportType >= ReconReportType.FleetReport)
        {
            reportText.AppendLine(_fleetsText);
            if (report.FleetReports.Count == 0)
            {
                reportText.AppendLine(_noneText);
            }
            else
            {
                foreach (var fleetReconReport in report.FleetReports)
                {
                    reportText.AppendLine(FleetReconListing(fleetReconReport, report.ReportType == ReconReportType.FullRecon));
                }
            }
            // Garrison pairs are printed even when FleetReports is empty, directly after the
            // "None" line.
            foreach (var kvp in report.Garrison)
            {
                reportText.AppendLine(kvp.Key + " " + kvp.Value);
            }
        }
        reportText.AppendLine(ReportType(report));

        return reportText.ToString();
    }

    /// <summary>
    /// With full info, the count and a plural suffix are added: N=3 gives "3 " + name + "s", and
    /// N=1 gives "1 " + name. Without full info only the localised type name appears.
    /// </summary>
    private static string FleetReconListing(FleetReconReport fleetReconReport, bool fullInfo)
    {
        var countStr = fullInfo ? $"{fleetReconReport.N} " : string.Empty;
        var type = FleetTypeName(fleetReconReport.Type);
        var s = fullInfo && fleetReconReport.N > 1 ? "s" : string.Empty;

        return countStr + type + s;
    }

    /// <summary>
    /// Builds a localisation key from "unit_name_" plus the lower-cased enum member name and
    /// resolves it through the Loc() extension. Renaming a UnitType member therefore changes the
    /// key that is looked up.
    /// </summary>
    public static string FleetTypeName(UnitType type)
    {
        var key = "unit_name_" + type.ToString().ToLowerInvariant();
        return key.Loc();
    }

    /// <summary>
    /// Returns a note on what intel the tier failed to obtain. None, Existence, CompletionStatus
    /// and FleetReport each have a message; every other value yields an empty string.
    /// </summary>
    private static string ReportType(SpyReport report)
    {
        switch (report.ReportType)
        {
            case ReconReportType.None:
            {
                return "Your recon fleets were unable to gather any intel.";
            }
            case ReconReportType.Existence:
            {
                return "Could not get a reliable reading on station.";
            }
            case ReconReportType.CompletionStatus:
            {
                return "Could not get reliable reading on buildings, outposts, fleets or hangar.";
            }
            case ReconReportType.FleetReport:
            {
                return "Could not get reliable reading on building or outpost levels or ships in fleets.";
            }
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Combines the spy report text, which detects the recon type itself and adjusts the header and
    /// strength, with a per-fleet breakdown and totals.
    /// </summary>
    public static string ReconReport(ReconReportMessage report)
    {
        var reportText = new StringBuilder();

        reportText.AppendLine(SpyReport(report));
        reportText.AppendLine(ReconFleets(report));

        return reportText.ToString();
    }

    private static string ReconFleets(ReconReportMessage report)
    {
        var reportText = new StringBuilder();

        foreach (var reconInfo in report.ReconFleets)
        {
            // Each recon fleet is shown as an enlarged ship-type sprite, then its starting count
            // and, in negative style, its change in count. The voffset lowers the numbers to sit
            // beside the icon.
            reportText.Append($"<size=50><sprite=\"ShipTypeIcons\" name=\"{reconInfo.Type}\"></size><voffset=-30>{reconInfo.UnitsBefore + $" (<style=\"negative\">{reconInfo.UnitsChanged}</style>)"}</voffset>");
        }

        reportText.Append("\n\n");
        reportText.AppendLine($"Total Scan Strength <style=\"primary\">{report.ReconFleets.Sum(x => x.ScanStrength)}</style>");
        reportText.AppendLine($"Total Ships <style=\"primary\">{report.ReconFleets.Sum(x => x.UnitsBefore)}</style>");
        // The unit changes are summed and negated for display, e.g. changes of -2 and -3 show
        // Total Losses 5.
        reportText.AppendLine($"Total Losses <style=\"primary\">{report.ReconFleets.Sum(x => x.UnitsChanged) * -1}</style>");

        return reportText.ToString();
    }
    #endregion

    #region Sabotage Reports
    /// <summary>
    /// Writes a headline with success status, target name and elapsed time, then both party names,
    /// the outpost's condition, and then the saboteur and defender sections, separated by blank
    /// lines.
    /// </summary>
    public static string SabotageReport(SabotageReport report)
    {
        var reportText = new StringBuilder();
        // Success needs the outpost to end Disabled and to have changed state. Healthy to Disabled
        // succeeds, while Disabled to Disabled fails.
        var successful = report.Report.StateAfter == OutpostState.Disabled && report.Report.StateBefore != report.Report.StateAfter;
        var status = !successful ? "Failed".Negative() : "Successful".Positive();

        reportText.AppendLine(
            $"{status} sabotage of {"<style=\"primary\">"}{report.Report.Name}{"</style>"} took place {"<style=\"primary\">"}{ElapsedTime(report.TimeCreated)} ago{"</style>"}");
        reportText.AppendLine();
        reportText.AppendLine($"Attacker: {report.AttackerName}");
        reportText.AppendLine($"Defender: {report.DefenderName}");
        reportText.AppendLine();
        reportText.AppendLine(OutpostReport(report));
        reportText.AppendLine();
        reportText.AppendLine(SabotageAttackers(report));
        reportText.AppendLine();
        reportText.AppendLine(SabotageDefenders(report));

        return reportText.ToString();
    }

    private static string OutpostReport(SabotageReport report)
    {
        var reportText = new StringBuilder();
        // The link text is the localised structure name, the word "level" and the level number,
        // each in its own style. It is turned into a map link at the outpost's position.
        var planetLinkString = $"{Localize.StructureName(report.Report.Type).Primary()} {"level".Ternary()} {report.Report.Level.ToString().Secondary()}";
        reportText.AppendLine(report.Report.Position.ToMapLink(planetLinkString));
        reportText.AppendLine($"Hitpoints: <style=\"primary\">{report.Report.Hitpoints}</style>");
        // Both states are styled positive when Healthy, but the format string references only {1},
        // so the line shows the state after sabotage.
        reportText.AppendLine(string.Format("State: {1}", (report.Report.StateBefore == OutpostState.Healthy).PosNeg(report.Report.StateBefore.ToString()), (report.Report.StateAfter == OutpostState.Healthy).PosNeg(report.Report.StateAfter.ToString())));

        return reportText.ToString();
    }

    /// <summary>
    /// If the report allows attacker fleets to be shown, writes firepower before and after, ship
    /// and loss totals, and one icon row per fleet with tooltips. Otherwise it writes a negative
    /// notice. StartIndent and EndIndent stay paired across both branches.
    /// </summary>
    private static string SabotageAttackers(SabotageReport report)
    {
        var reportText = new StringBuilder();

        reportText.AppendLine($"<size={1.5}em>{"Saboteurs".Primary()}</size>");
        reportText.StartIndent(5f);

        if (report.DisplayAttackersFleetReports())
        {
            reportText.AppendLine(
                $"Initial total sabotage firepower <style=\"primary\">{report.AttackerFleetReports.Sum(x => x.SabotageFirepowerBefore)}</style>");
            reportText.AppendLine(
                $"Final total sabotage firepower <style=\"primary\">{report.AttackerFleetReports.Sum(x => x.SabotageFirepowerAfter)}</style>");
            reportText.AppendLine(
                $"Total ships <style=\"primary\">{report.AttackerFleetReports.Sum(x => x.Count)}</style>");
            reportText.AppendLine(
                $"Total losses <style=\"primary\">{report.AttackerFleetReports.Sum(x => x.Losses)}</style>");
            reportText.Append("\n\n");
            foreach (var attackingFleetReport in report.AttackerFleetReports)
            {
                // ShortRanks is indexed by the rank's integer value, so every rank value must lie
                // within the array's bounds.
                var shortRank = GenericNames.ShortRanks[(int)attackingFleetReport.Rank] + " " +
                                attackingFleetReport.Name;
                // The ship icon carries a tooltip with the rank abbreviation and fleet name. The
                // count and the losses follow, each with its own tooltip, lowered to line up with
                // the icon.
                reportText.Append(UI_Manager.AddTooltip($"<size=30><sprite=\"ShipTypeIcons\" name=\"{attackingFleetReport.Type}\"></size>", shortRank));
                reportText.Append("<voffset=-18>");
                reportText.Append(UI_Manager.AddTooltip(attackingFleetReport.Count.ToString(), "Count"));
                reportText.Append(UI_Manager.AddTooltip($" ({UI_Manager.Negative(attackingFleetReport.Losses.ToString())})", "Ships lost"));
                reportText.Append("</voffset>");
            }
        }
        else
        {
            reportText.AppendLine("NO DEFENDING FLEETS TO REPORT ON ATTACKERS".Negative());
        }
        reportText.EndIndent();
        reportText.Append("\n\n");

        return reportText.ToString();
    }

    /// <summary>
    /// Mirrors the saboteur section, but reports total ships and total damage dealt, and its
    /// fallback notice says there were no survivors.
    /// </summary>
    private static string SabotageDefenders(SabotageReport report)
    {
        var reportText = new StringBuilder();

        reportText.AppendLine($"<size={1.5}em>{"Defenders".Primary()}</size>");
        reportText.StartIndent(5f);

        if (report.DisplayDefendersFleetReports())
        {
            reportText.AppendLine(
                $"Total ships <style=\"primary\">{report.DefenderFleetReports.Sum(x => x.Count)}</style>");
            reportText.AppendLine(
                $"Damage dealt <style=\"primary\">{report.DefenderFleetReports.Sum(x => x.DamageDealt)}</style>");
            reportText.Append("\n\n");
            foreach (var defendingFleetReport in report.DefenderFleetReports)
            {
                var shortRank = GenericNames.ShortRanks[(int)defendingFleetReport.Rank] + " " +
                                defendingFleetReport.Name;
                reportText.Append(UI_Manager.AddTooltip($"<size=30><sprite=\"ShipTypeIcons\" name=\"{defendingFleetReport.Type}\"></size>", shortRank));
                reportText.Append("<voffset=-18>");
                reportText.Append(UI_Manager.AddTooltip(defendingFleetReport.Count.ToString(), "Count"));
                // The custom format "##.00" always prints two decimals but drops a leading zero,
                // e.g. 12.5 gives "12.50" and 0.5 gives ".50".
                reportText.Append(UI_Manager.AddTooltip($" ({UI_Manager.Positive(defendingFleetReport.DamageDealt.ToString("##.00"))})", "Damage dealt"));
                reportText.Append("</voffset>");
            }
        }
        else
        {
            reportText.AppendLine("NO SURVIVORS TO REPORT ON DEFENDING FLEETS".Negative());
        }
        reportText.EndIndent();
        reportText.Append("\n\n");

        return reportText.ToString();
    }
    #endregion

    #region Combat reports
    /// <summary>
    /// Builds the short combat summary: the headline, each side's ships used, survivors and XP, the
    /// reinforcer count, structure damage or loot, and participating outposts. "Used" and
    /// "survived" counts sum CountRemaining over the original state and the final state
    /// respectively.
    /// </summary>
    public static string CombatReport(CombatReportMessage report)
    {
        var combat = report.Results;
        var combatState = report.Results.OriginalState;
        var combatState2 = report.Results.State;
        var att = combatState.Attackers.Sum(u => u.CountRemaining);
        var attAfter = combatState2.Attackers.Sum(u => u.CountRemaining);
        var def = combatState.Defenders.Sum(u => u.CountRemaining);
        var defAfter = combatState2.Defenders.Sum(u => u.CountRemaining);
        // Count() enumerates Reinforcers once. A result of zero suppresses the support sentence.
        var reinforcers = report.Reinforcers.Count();

        var isPlayerAttacker = report.GetRoleOf(PlayerManager.Me.Id) == PlayerCombatRole.Attacker;
        var defendersDestroyed = attAfter == 0;
        var defenseFirstRound = combatState2.Round < 3;
        // This holds only when all three conditions hold: the local player is the attacker, no
        // attacker ship remains in the final state, and the final round value is below 3. When it
        // holds, the defender line and the whole structure section are replaced by error notices.
        var defenseWipedOut = isPlayerAttacker && defendersDestroyed && defenseFirstRound;
        var wipeOutError = defenseWipedOut;

        StringBuilder sb = new StringBuilder();
        sb.Append(report.AttackerName);
        // These lookups throw if the combat type or result is missing from the dictionaries above.
        sb.Append(string.Format("{0}{1}{2} ", "<style=\"secondary\">", _combatType[(int)combat.Type],
            "</style>"));
        sb.Append(report.DefenderName);
        sb.Append(string.Format("{0} at {1} ", "<style=\"secondary\">", "</style>"));
        sb.Append(report.StructureNamedLink);
        sb.Append(string.Format("{0}{1}{2} ", "<style=\"secondary\">", _combatResult[(int)combat.Result],
            "</style>"));
        sb.AppendLine();

        sb.Append(report.AttackerName);
        sb.Append(string.Format("{0}{1}{2}", "<style=\"secondary\">", _engagedText, "</style>"));
        sb.Append(string.Format("{0}{1}{2}", "<style=\"primary\">", att, "</style>"));
        // The plural is chosen only for counts above one, so both 0 and 1 read "ship".
        sb.Append(string.Format("{0}{1}{2}{3}", "<style=\"secondary\">", att > 1 ? _shipsText : _shipText,
            _ofWhichText, "</style>"));
        sb.Append(string.Format("{0}{1}{2}", "<style=\"primary\">", attAfter, "</style>"));
        // The secondary style opened here stays open across "survived" and the gain clause, and is
        // closed by the next append.
        sb.Append(string.Format("{0}{1}", "<style=\"secondary\">", _survivedText));
        sb.Append(string.Format("{0}{1}", _gainingText, "</style>"));
        sb.Append(string.Format("{0}{1}{2}", "<style=\"primary\">", combat.TotalAttackerXp, "</style>"));
        sb.Append(string.Format("{0}{1}", "<style=\"secondary\">", " XP" + "</style>"));
        sb.AppendLine();

        if (defenseWipedOut)
        {
            sb.Append(
                $"{"<style=\"negative\">"}{_wipedOutFleetErrorText}{"</style>"}");
        }
        else
        {
            sb.Append(report.DefenderName);
            sb.Append(string.Format("{0}{1}{2}", "<style=\"secondary\">", _engagedText, "</style>"));
            sb.Append(string.Format("{0}{1}{2}", "<style=\"primary\">", def, "</style>"));
            sb.Append(string.Format("{0}{1}{2}{3}", "<style=\"secondary\">",
                def > 1 ? _shipsText : _shipText, _ofWhichText, "</style>"));
            sb.Append(string.Format("{0}{1}{2}", "<style=\"primary\">", defAfter, "</style>"));
            sb.Append(string.Format("{0}{1}", "<style=\"secondary\">", _survivedText));
            sb.Append(string.Format("{0}{1}", _gainingText, "</style>"));
            sb.Append(string.Format("{0}{1}{2}", "<style=\"primary\">", combat.TotalDefenderXp, "</style>"));
            sb.Append(string.Format("{0}{1}", "<style=\"secondary\">", " XP" + "</style>"));
            if (reinforcers > 0)
            {
                sb.AppendLine();
                sb.Append(report.DefenderName);
                sb.Append(string.Format("{0}{1}{2}", "<style=\"secondary\">", _wasSupportedByText,
                    "</style>"));
                sb.Append(string.Format("{0}{1}{2}", "<style=\"primary\">", reinforcers, "</style>"));
                sb.Append(string.Format("{0}{1}{2}", "<style=\"secondary\">",
                    reinforcers > 1 ? _reinforcersText : _reinforcerText, "</style>"));
            }
        }
        sb.AppendLine();

        var structure = combatState2.CombatStructure;

        // Returning here also skips the structure damage, the loot and the participating outposts
        // list.
        if (wipeOutError)
        {
            sb.Append($"{"<style=\"negative\">"}{_wipedOutStructureErrorText}{"</style>"}");
            return sb.ToString();
        }

        // Any structure that is not a station is cast to OutpostCombatStructure below. A structure
        // of another type would throw InvalidCastException there.
        if (structure is StationCombatStructure)
        {
            var station = (StationCombatStructure) structure;
            if (station.IsDestroyed)
            {
                sb.AppendLine($"{"<style=\"negative\">"}The station was completely destroyed{"</style>"}");
            }
            else
            {
                // Example: buildings going 5→3, 4→0 and 2→2 give one damaged building (level
                // changed and not zero) and one destroyed building (level 0 or less). The
                // unchanged building falls into neither count.
                var damagedBuildings = station.DamagedBuildings.Count(b => b.CurrentLevel != b.OriginalLevel && b.CurrentLevel != 0);
                var destroyedBuildings = station.DamagedBuildings.Count(b => b.CurrentLevel <= 0);
                if (damagedBuildings > 0)
                {
                    sb.AppendLine();
                    sb.Append($"{"<style=\"negative\">"}{damagedBuildings}{"</style>"}");
                    sb.Append(string.Format("{0}{1}{2}", "<style=\"secondary\">",
                        damagedBuildings > 1 ? " buildings were damaged" : " building was damaged",
                        "</style>"));
                }
                if (destroyedBuildings > 0)
                {
                    sb.AppendLine();
                    sb.Append($"{"<style=\"negative\">"}{destroyedBuildings}{"</style>"}");
                    sb.Append(string.Format("{0}{1}{2}", "<style=\"secondary\">",
                        destroyedBuildings > 1 ? " buildings were destroyed" : " building was destroyed",
                        "</style>"));
                }
            }

            // Loot is printed here only for raids; a station assault gets no resource line in this
            // summary.
            if (combat is RaidInstance)
            {
                sb.AppendLine();
                sb.Append("<style=\"primary\">" + report.AttackerName + "</style>");
                sb.Append("<style=\"secondary\"> looted </style>");
                var raid = (RaidInstance) combat;
                PrintResources(sb, raid.ResourcesLooted);
            }
        }
        else
        {
            var outpost = (OutpostCombatStructure) structure;
            var outpostBuildingLevelsLost = outpost.OriginalLevel - outpost.CurrentLevel;

            // Only a disabled outpost adds a line; an operational one adds nothing to this
            // section.
            if (outpost.IsDisabled)
            {
                sb.Append($"{"<style=\"secondary\">"}");
                // The outpost type's enum name is split at case boundaries for display.
                sb.Append(
                    $"{"<style=\"primary\">"}{DravaRix.XString.SplitCamelCase($"{outpost.Type}")}{"</style>"}");
                sb.Append(_isText);
                sb.Append($"{"<style=\"negative\">"}{_notOperationalText}{"</style>"}");
                sb.Append($"{"</style>"}");
            }
        }

        // Outposts from the final state that joined the fight are listed one per line, as type and
        // level, inside secondary style.
        var participatingOutposts = combatState2.ParticipatingOutposts;

        if (participatingOutposts.Count > 0)
        {
            sb.AppendLine($"{"<style=\"secondary\">"}");
            sb.Append(_participatingOutpostsText);
            foreach (var outpost in participatingOutposts)
            {
                sb.Append($"{outpost.Type} Lvl. {outpost.Level}\n");
            }

            sb.Append($"{"</style>"}");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Builds the long combat breakdown: staging (participating outposts, side modifiers and
    /// structure soak hit points), every recorded round phase by phase, then the outcome. All of it
    /// sits inside the ternary style opened first.
    /// </summary>
    public static string CombatDetails(CombatReportMessage report, bool deprecated)
    {
        var sb = new StringBuilder();

        sb.Append($"{"<style=\"ternary\">"}");

        // When deprecated is set, only a short notice is returned and no combat data is read.
        if (deprecated)
        {
            sb.AppendLine($"Your fleets were wiped out before reporting back on the battle.\n");
            return sb.ToString();
        }

        var combat = report.Results;

        sb.AppendLine($"{"<style=\"primary\">"}{"<b><size=+2>Combat Staging</size></b>"}\n{"</style>"}");

        if (combat.State.ParticipatingOutposts.Count > 0)
        {
            sb.AppendLine(
                $"{"<style=\"positive\">"}Nearby outposts take part in the battle:{"</style>"}\n");

            foreach (var outpost in combat.State.ParticipatingOutposts)
            {
                sb.AppendLine(
                    $"Lvl. {outpost.Level} {DravaRix.XString.SplitCamelCase($"{outpost.Type}")}");
            }

            sb.AppendLine();
        }

        sb.AppendLine(
            $"{"<style=\"positive\">"}Modifiers\n{"</style>"}");

        sb.AppendLine("Attack Modifier: x" + combat.State.AttackModifier);
        sb.AppendLine("Attack Hit Point Modifier: x" + combat.State.AttackerHitPointModifier);

        sb.AppendLine("Defense Modifier: x" + combat.State.DefenseModifier);
        sb.AppendLine("Defense Hit Point Modifier: x" + combat.State.DefenderHitPointModifier);

        sb.AppendLine();

        // The structure's soaking hit points are mentioned only when positive.
        if (combat.State.CombatStructure.SoakingHitPoints > 0)
        {
            sb.AppendLine("The defending structure provides " + combat.State.CombatStructure.SoakingHitPoints +
                          " Hit Points to the defender Hit Point Total in the Engagement Phase\n");
        }

        sb.AppendLine(
            $"{"<style=\"primary\">"}{"<b><size=+2>Combat Rounds</size></b>"}\n{"</style>"}");

        // Rounds follow the key enumeration order of CombatHistory, and each key is passed on to
        // render that round.
        foreach (var round in report.Results.CombatHistory.Keys)
        {
            AddCombatRound(sb, round, report);
        }

        AddCombatOutcome(sb, report);

        sb.Append($"{"</style>"}");

        return sb.ToString();
    }

    /// <summary>
    /// Key 0 is shown as "Combat round 1". Round hit-point totals are taken from the first phase's
    /// result, so every round must have at least one phase.
    /// </summary>
    private static void AddCombatRound(StringBuilder sb, int round, CombatReportMessage report)
    {
        var phases = report.Results.CombatHistory[round];
        var firstPhase = phases[0];

        sb.AppendLine(
            $"{"<style=\"primary\">"}Combat round {round + 1}:{"</style>"}\n");

        sb.AppendLine("Total Attacker Hit Points: " + "<style=\"secondary\">" + firstPhase.Result.TotalAttackerHp +
                      "</style>");
        sb.AppendLine("Total Defender Hit Points: " + "<style=\"secondary\">" + firstPhase.Result.TotalDefenderHp +
                      "</style>");
        sb.AppendLine();

        // Phases are rendered in their stored order within the round.
        for (var i = 0; i < phases.Count; i++)
        {
            var phase = phases[i];
            AddCombatPhase(sb, report, phase);
        }
    }

    /// <summary>
    /// Renders one phase: its name, both sides' attributes, each unit before and after, and
    /// structure changes for the two player-action phases. The before and after unit lists are
    /// copies drawn from the final combat state for the phase's start and result snapshots.
    /// </summary>
    private static void AddCombatPhase(StringBuilder sb, CombatReportMessage report, ACombatPhase phase)
    {
        var attackersAfterPhase =
            report.Results.State.GetCopiesOfAllAttackUnits(phase.Result.Attackers).ToList();

        var attackersBeforePhase =
            report.Results.State.GetCopiesOfAllAttackUnits(phase.Beginning.Attackers).ToList();

        var defendersAfterPhase =
            report.Results.State.GetCopiesOfAllDefenseUnits(phase.Result.Defenders).ToList();

        var defendersBeforePhase =
            report.Results.State.GetCopiesOfAllDefenseUnits(phase.Beginning.Defenders).ToList();

        // Each side's entries later receive the opposing side's active ship count and their own
        // side's starting hit-point total. UnitTypeDamages uses these to work out the unit's share
        // of hit points.
        var totalEnemyActive =
            phase.Beginning.Attackers.Sum(unit => unit.CountActive);
        var totalEnemyHitPointsActive = phase.Beginning.TotalAttackerHp;
        var totalPlayerActive =
            phase.Beginning.Defenders.Sum(unit => unit.CountActive);
        var totalPlayerHitPointsActive = phase.Beginning.TotalDefenderHp;

        sb.AppendLine(
            $"{"<style=\"secondary\">"}{phase.Type.ToString().SplitCamelCase()}:{"</style>"}\n");

        sb.Append("<indent=8em>");

        sb.AppendLine("Attack Stats:");
        foreach (var attrib in phase.AttackerAttributes.Keys)
        {
            sb.AppendLine(
                $"{Localize.GetAttributeName(attrib)}: {"<style=\"secondary\">"}{phase.AttackerAttributes[attrib]}{"</style>"}");
        }

        // A blank line follows the attribute list only when it has entries, keeping the headings
        // tight when it is empty.
        if (phase.AttackerAttributes.Any())
        {
            sb.AppendLine();
        }

        sb.AppendLine("Defense Stats:");
        foreach (var attrib in phase.DefenderAttributes.Keys)
        {
            sb.AppendLine(
                $"{Localize.GetAttributeName(attrib)}: {"<style=\"secondary\">"}{phase.DefenderAttributes[attrib]}{"</style>"}");
        }

        if (phase.DefenderAttributes.Any())
        {
            sb.AppendLine();
        }

        sb.AppendLine($"{"<style=\"secondary\">"}Attacking Units: {"</style>"}");

        // Before and after lists are paired by index, so the before list must have at least as
        // many entries, in the same unit order.
        for (var i = 0; i < attackersAfterPhase.Count; i++)
        {
            var attackerBefore = attackersBeforePhase[i];
            var attackerAfter = attackersAfterPhase[i];
            UnitTypePhaseEntry(sb, attackerBefore, attackerAfter, totalPlayerActive, totalEnemyHitPointsActive, phase.Type);
        }

        sb.AppendLine();
        sb.AppendLine($"{"<style=\"secondary\">"}Defending Units: {"</style>"}");

        for (var i = 0; i < defendersAfterPhase.Count; i++)
        {
            var defenderBefore = defendersBeforePhase[i];
            var defenderAfter = defendersAfterPhase[i];
            UnitTypePhaseEntry(sb, defenderBefore, defenderAfter, totalEnemyActive, totalPlayerHitPointsActive, phase.Type);
        }

        // Structure details appear only for a station in PlayerRetaliation (each attacked
        // building's level before and after) or an outpost in PlayerAttack (operational or
        // disabled).
        if (phase.Result.CombatStructure != null)
        {
            if (phase.Type == CombatPhaseType.PlayerRetaliation && phase.Result.CombatStructure is StationCombatStructure)
            {
                var station = (StationCombatStructure) phase.Result.CombatStructure;
                if (station.DamagedBuildings.Any())
                {
                    sb.AppendLineInBold("The following buildings were attacked in this phase:");
                    foreach (var building in station.DamagedBuildings)
                    {
                        sb.AppendLine(building.Type.Name + ": " + building.OriginalLevel + " -> " + building.CurrentLevel);
                    }
                }
            }
            else if (phase.Type == CombatPhaseType.PlayerAttack && phase.Result.CombatStructure is OutpostCombatStructure)
            {
                var outpost = (OutpostCombatStructure) phase.Result.CombatStructure;
                sb.AppendLineInBold("Outpost status:");
                // The trailing </style> closes the style opened by PosNeg().
                sb.AppendLine((!outpost.IsDisabled).PosNeg() + (!outpost.IsDisabled ? "Operational" : "Disabled") + "</style>");
            }
        }

        // Closes the phase's 8em indent and ends the line.
        sb.Append(_indentClose);

        sb.AppendLine();
    }

    /// <summary>
    /// Arranges the outcome by the local player's role: the player's own units first, then the
    /// other groups and the structure, then totals for both sides.
    /// </summary>
    private static void AddCombatOutcome(StringBuilder sb, CombatReportMessage report)
    {
        var combat = report.Results;

        sb.AppendLine($"{"<style=\"primary\">"}{"<b><size=+2>Combat Outcome</size></b>"}\n{"</style>"}");

        var role = report.GetRoleOf(PlayerManager.Me.Id);

        // For an attacker, every attacker unit counts as the player's own. For any other role,
        // only defender units carrying the local player's owner id are taken.
        var playerUnits = role == PlayerCombatRole.Attacker
            ? combat.State.Attackers
            : combat.State.Defenders.Where(x => x.OwnerId == Player.Me.Id);

        sb.AppendLineInBold($"{"<style=\"primary\">"}{$"Your outcome ({role}): "}{"</style>"}\n");

        foreach (var unit in playerUnits)
        {
            UnitTypeOutcomeEntry(sb, unit);
        }

        // Defender order: own units, the structure, units of other defender owners (reinforcers),
        // then all attackers.
        if (role == PlayerCombatRole.Defender)
        {
            AddStructureOutcome(sb, report);

            sb.AppendLineInBold($"{"<style=\"primary\">"}{"Outcome for reinforcers: "}{"</style>"}\n");

            var reinforcerUnits = combat.State.Defenders.Where(x => x.OwnerId != Player.Me.Id);
            foreach (var unit in reinforcerUnits)
            {
                UnitTypeOutcomeEntry(sb, unit);
            }

            sb.AppendLineInBold($"{"<style=\"primary\">"}{"Attacker outcome: "}{"</style>"}\n");

            foreach (var unit in combat.State.Attackers)
            {
                UnitTypeOutcomeEntry(sb, unit);
            }
        }
        else if (role == PlayerCombatRole.Reinforcer)
        {
            // Reinforcer order: own units, units of every other defender owner, the structure,
            // then all attackers.
            sb.AppendLineInBold($"{"<style=\"primary\">"}{"Outcome for other defenders: "}{"</style>"}\n");

            var otherDefenderUnits = combat.State.Defenders.Where(x => x.OwnerId != Player.Me.Id);
            foreach (var unit in otherDefenderUnits)
            {
                UnitTypeOutcomeEntry(sb, unit);
            }

            AddStructureOutcome(sb, report);

            sb.AppendLineInBold($"{"<style=\"primary\">"}{"Attacker outcome: "}{"</style>"}\n");

            foreach (var unit in combat.State.Attackers)
            {
                UnitTypeOutcomeEntry(sb, unit);
            }
        }
        else if (combat.State.Defenders.Count > 0)
        {
            // For the attacker, and any role not handled above, when defenders exist: defender
            // units not owned by the local player, then the structure.
            sb.AppendLineInBold($"{"<style=\"primary\">"}{"Defender outcome: "}{"</style>"}\n");

            var reinforcerUnits = combat.State.Defenders.Where(x => x.OwnerId != Player.Me.Id);
            foreach (var unit in reinforcerUnits)
            {
                UnitTypeOutcomeEntry(sb, unit);
            }

            AddStructureOutcome(sb, report);
        }

        sb.AppendLine();

        // These totals cover every unit on each side, whatever its owner.
        sb.AppendLine(
            $"{"Total Attackers Lost: "}" + "<style=\"secondary\">" + combat.State.Attackers.Sum(unit => unit.CountDestroyed)  +
            "</style>");
        sb.AppendLine(
            $"{"Total Attacker XP Gained: "}" + "<style=\"secondary\">" + combat.TotalAttackerXp + "</style>");
        sb.AppendLine();
        sb.AppendLine(
            $"{"Total Defenders Lost: "}" + "<style=\"secondary\">" + combat.State.Defenders.Sum(unit => unit.CountDestroyed) +
            "</style>");
        sb.AppendLine(
            $"{"Total Defender XP Gained: "}" + "<style=\"secondary\">" + combat.TotalDefenderXp + "</style>");
        sb.AppendLine();
    }

    /// <summary>
    /// For a station under assault, lists damaged and destroyed buildings, plus lost cards when the
    /// station was destroyed. For a raid, shows looted resources. Any instance deriving from
    /// AStructureCombatInstance with a looted cache also names the cache. Any other structure is
    /// treated as an outpost and shows its type and operational state.
    /// </summary>
    private static void AddStructureOutcome(StringBuilder sb, CombatReportMessage report)
    {
        var combat = report.Results;
        var structure = report.Results.State.CombatStructure;

        if (structure is StationCombatStructure)
        {
            var station = (StationCombatStructure) structure;
            sb.AppendLine($"{"<style=\"primary\">"}Station Info{"</style>"}\n");

            if (combat is AssaultInstance)
            {
                sb.Append("<style=\"secondary\">Damaged Buildings:\n</style>");
                // "None" is printed only when no building was touched at all. If buildings exist
                // but none pass a filter, the heading is followed by nothing.
                if (!station.DamagedBuildings.Any())
                {
                    sb.AppendLine(_noneText);
                }
                else
                {
                    // Damaged here means the level changed and is not zero. Destroyed buildings
                    // are selected separately through IsDestroyed.
                    foreach (var building in station.DamagedBuildings.Where(b => b.CurrentLevel != 0 && b.CurrentLevel != b.OriginalLevel))
                    {
                        sb.AppendLine($"{building.Type.Name} | Lvl. Before: {building.OriginalLevel}, Lvl. After: {building.CurrentLevel}");
                    }
                }

                sb.AppendLine();
                sb.Append("<style=\"secondary\">Destroyed Buildings:\n</style>");
                if (!station.DamagedBuildings.Any())
                {
                    sb.AppendLine(_noneText);
                }
                else
                {
                    foreach (var building in station.DamagedBuildings.Where(b => b.IsDestroyed))
                    {
                        sb.Append($"{building.Type.Name} | Lvl. Before: {building.OriginalLevel}, Lvl. After: ");
                        sb.AppendLine($"DESTROYED");
                    }
                }

                sb.AppendLine();
                if (station.IsDestroyed)
                {
                    // Cards attached to the station are listed as lost only when the whole station
                    // was destroyed.
                    AddLostCards(sb, station.AttachedCardIds.ToArray());
                }

                sb.AppendLine();
            }
            else if (combat is RaidInstance)
            {
                var raid = (RaidInstance)combat;
                sb.AppendLine("<style=\"primary\">Resources Looted\n</style>");
                sb.Append("<style=\"secondary\">");
                sb.Append(UI_Manager.Mat(raid.ResourcesLooted));
                sb.Append("</style>");
                sb.AppendLine();
                sb.AppendLine();
            }

            // The pattern match binds the instance as AStructureCombatInstance; a null CacheLooted
            // skips the block.
            if (combat is AStructureCombatInstance assaultInstance && assaultInstance.CacheLooted != null)
            {
                sb.AppendLine("<style=\"primary\">Cache Looted\n</style>");
                sb.Append("<style=\"secondary\">");
                sb.Append(assaultInstance.CacheLooted.Name);
                sb.Append("</style>");
            }
            sb.AppendLine();
            sb.AppendLine();
        }
        else
        {
            var outpost = (OutpostCombatStructure) structure;
            sb.AppendLine($"Outpost Info");
            sb.Append("Type: ");
            var outpostName = Localize.StructureName(outpost.Type);
            sb.AppendLine($"{outpostName}");
            sb.AppendLine();

            sb.Append("Is Operational?");
            // The same PosNeg opening style, closed explicitly by the appended </style>.
            sb.AppendLine(
                $"{(!outpost.IsDisabled).PosNeg()}{(!outpost.IsDisabled ? "Yes" : "No")}{"</style>"}");
        }
    }

    /// <summary>
    /// Shows one unit's final state: a header, then remaining and destroyed counts indented 8em,
    /// then the cards it carried if it is a destroyed fleet. Garrison units never list cards.
    /// </summary>
    private static void UnitTypeOutcomeEntry(StringBuilder sb, ACombatUnit unit)
    {
        UnitTypeHeader(sb, unit);
        sb.Append("<indent=8em>");

        UnitTypeSummaryCounts(sb, unit);

        if (unit is FleetCombatUnit && unit.IsDestroyed)
        {
            AddLostCards(sb, ((FleetCombatUnit) unit).AttachedCardIds);
        }

        sb.AppendLine("</indent>");
    }

    /// <summary>
    /// The header and hit points come from the end snapshot. Damage and shield lines appear only in
    /// PlayerAttack and PlayerRetaliation phases, followed by the counts. When phase is omitted it
    /// defaults to Assessment, which skips the damage lines.
    /// </summary>
    private static void UnitTypePhaseEntry(StringBuilder sb, ACombatUnit unitAtPhaseStart, ACombatUnit unitAtPhaseEnd,
        int totalEnemyShipsAtPhaseStart, double totalHitPointsAtPhaseStart, CombatPhaseType phase = CombatPhaseType.Assessment)
    {
        UnitTypeHeader(sb, unitAtPhaseEnd);
        sb.Append("<indent=14em>");

        UnitTypeHitPoints(sb, unitAtPhaseEnd);

        if (phase == CombatPhaseType.PlayerAttack || phase == CombatPhaseType.PlayerRetaliation)
        {
            UnitTypeDamages(sb, unitAtPhaseStart, unitAtPhaseEnd, totalEnemyShipsAtPhaseStart, totalHitPointsAtPhaseStart);
        }

        UnitTypePhaseCounts(sb, unitAtPhaseEnd);

        sb.AppendLine("</indent>");
    }

    private static void UnitTypeHeader(StringBuilder sb, ACombatUnit unit)
    {
        // FleetCombatUnit instances are labelled "fleet" and every other unit "garrison".
        // Out-of-supply units get a suffix.
        sb.AppendLine($"{FleetTypeName(unit.Type)} {(unit is FleetCombatUnit ? "fleet" : "garrison")} {(unit.IsOutOfSupply ? " (Out of Supply)" : string.Empty)}");
    }

    private static void UnitTypeHitPoints(StringBuilder sb, ACombatUnit unit)
    {
        var resultColor = "<style=\"secondary\">";
        // Shows current hit points over the unit's PreviousHitPoints value.
        sb.AppendLine($"Hit Points: {resultColor} {unit.CurrentHitPoints} / {unit.PreviousHitPoints} {"</style>"}");
    }

    private static void UnitTypePhaseCounts(StringBuilder sb, ACombatUnit unit)
    {
        var resultStyle = "<style=\"secondary\">";
        sb.AppendLine($"Active: {resultStyle}{unit.CountActive}{"</style>"}");

        // Destroyed and suppressed counts switch to negative style only when above zero.
        resultStyle = unit.CountDestroyed <= 0 ? "<style=\"secondary\">" : "<style=\"negative\">";
        sb.AppendLine($"Destroyed: {resultStyle}{unit.CountDestroyed}{"</style>"}");

        resultStyle = unit.CountSuppressed <= 0 ? "<style=\"secondary\">" : "<style=\"negative\">";
        sb.AppendLine($"Suppressed: {resultStyle}{unit.CountSuppressed}{"</style>"}");
    }


    private static void UnitTypeSummaryCounts(StringBuilder sb, ACombatUnit unit)
    {
        var resultStyle = "<style=\"secondary\">";
        // The summary uses CountRemaining, while phase entries use CountActive.
        sb.AppendLine($"Remaining: {resultStyle}{unit.CountRemaining}{"</style>"}");

        resultStyle = unit.CountDestroyed <= 0 ? "<style=\"secondary\">" : "<style=\"negative\">";
        sb.AppendLine($"Destroyed: {resultStyle}{unit.CountDestroyed}{"</style>"}");
    }


    private static void UnitTypeDamages(StringBuilder sb, ACombatUnit unitBefore, ACombatUnit unitAfter, int totalEnemyShips, double totalHitPoints)
    {
        // A side with no hit points at phase start gets no damage lines, which also keeps the
        // division below from using zero.
        if (totalHitPoints <= 0)
        {
            return;
        }

        var hasShields = unitBefore.ShieldValue > 0;
        // The unit's share of its own side's starting hit points, e.g. 300 of 1200 gives 0.25. It
        // is passed with the enemy ship count to GetDamageToReduce.
        var proportion = unitBefore.CurrentHitPoints / totalHitPoints;
        var damageReduced = unitBefore.GetDamageToReduce(totalEnemyShips, proportion);
        // Damage taken in this phase is the growth of the cumulative TotalDamageReceived, e.g. 150
        // before and 420 after gives 270. No line is written when it did not grow.
        var damageInflicted = unitAfter.TotalDamageReceived - unitBefore.TotalDamageReceived;

        var resultColor = "<style=\"negative\">";
        if (damageInflicted > 0)
        {
            sb.AppendLine($"Damage Received: {resultColor}{damageInflicted}{"</style>"} ");
        }
        resultColor = "<style=\"positive\">";
        // Shields are read from the start snapshot and shown only when above zero.
        if (hasShields)
        {
            sb.Append($"Shields: {resultColor}{unitBefore.ShieldValue}{"</style>"}");
            sb.AppendLine();
        }
    }

    /// <summary>
    /// The int array binds to the ICollection&lt;int&gt; overload, which writes one " - " line per
    /// card id, in order, using that card's tooltip string.
    /// </summary>
    private static void AddLostCards(StringBuilder sb, int[] cardIds)
    {
        sb.AppendLine("Cards lost:");
        AddCardInfo(sb, cardIds);
    }

    private static void AddCardInfo(StringBuilder sb, int cardId)
    {
        var cardInfo = UI_LinkFormatHelper.GetCardTooltipString(cardId);
        sb.AppendLine($" - {cardInfo}");
    }

    private static void AddCardInfo(StringBuilder sb, ICollection<int> cardIds)
    {
        foreach (var cardId in cardIds)
        {
            AddCardInfo(sb, cardId);
        }
    }
    #endregion
}
