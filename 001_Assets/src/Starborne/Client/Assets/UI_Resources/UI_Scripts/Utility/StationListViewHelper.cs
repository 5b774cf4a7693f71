/*
 * Provides an extension method that maps a list-view column code to the station value shown in
 * that cell. Numeric columns are returned as strings formatted with "##.00", and the others are
 * returned as their raw objects.
 */
using System;
using Assets.Code.Components.Interface.Controls.ListView;
using Prosper;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Utility {
    public static class StationListViewHelper {
        public static object GetColumnValue(this Prosper.Entities.Stations.Station station, ColumnCode code) {
            switch (code) {
                case ColumnCode.Name:
                    return station.Name;
                case ColumnCode.Influence:
                    // "##.00" always shows two decimals and drops a leading zero: 0.5 becomes
                    // ".50", and 12.345 becomes "12.35".
                    return station.InfluenceYieldContribution.ToString("##.00");
                case ColumnCode.Labor:
                    // The Labor column shows the station's current deuterium.
                    return station.CurrentDeuterium.ToString("##.00");
                case ColumnCode.Resources:
                    return station.CurrentResources.ExceptDeuterium.Total.ToString("##.00");
                case ColumnCode.Location:
                    return station.Position;
                case ColumnCode.PlayerName:
                    return station.Owner.Name;
                case ColumnCode.Size:
                    return station.Level;
                case ColumnCode.Type:
                    return station.Type;
                case ColumnCode.Upkeep:
                    return station.Upkeep.ToString("##.00");
                case ColumnCode.Capital:
                    return station.IsCapital;
                case ColumnCode.Claim:
                    return station.ClaimStrength.ToString("##.00");
            }
            // Any code that no case handles throws, naming the code in the message.
            throw new ArgumentException($"{code} is not a Station property.");
        }
    }
}
