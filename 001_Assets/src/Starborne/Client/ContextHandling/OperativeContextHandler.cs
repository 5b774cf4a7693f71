/*
 * Adds a "Covert Operatives" group to a hex cell's context menu when the cell holds a station
 * owned by someone other than the local player and the local player rules an empire. It offers a
 * spy mission on that hex and, when the selected cell has a station, a fake assault at each speed
 * from 4 to 12 hexes per hour. Every entry carries a tooltip builder, and its action is boxed with
 * its arguments through ActionBoxer. The actions end in SendSpyRequest or SendFakeAttackRequest,
 * and GetFakeAttackTooltip works out the distance, travel time and landing time for each speed.
 */
using UnityEngine;
using HexClient = Prosper.Board.Cell;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.UI;
using Starborne.Commons.Networking;
using Starborne.Client.ContextHandling;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using System.Text;
using Prosper;
using Prosper.Entities.Empires;
using DravaRix;
using Starborne.GameRules.Units;
using UnityEngine.UI;
using Assets.UI_Resources.UI_Scripts;

namespace Starborne.Client.ContextHandling
{
    public class OperativeContextHandler : MonoBehaviour, IContextHandler<HexClient>
    {
        private void Awake()
        {
            ContextManager.RegisterHandler(this);
        }

        public void UpdateContext(HexClient target, ContextObject context)
        {
            //Container for operative functions
            var mainContext = new ContextObject { Name = "Covert Operatives" };

            //Selected station to apply commande on
            var currentStation = CellSelector.SelectedCell.Station;
            var targetStation = target.Station;
            // Only stations owned by another player get operative actions, and cells with no
            // station add nothing.
            if (targetStation != null && targetStation.Owner != Player.Me)
            {
                // When the local player rules no empire, nothing is built and the group stays
                // empty.
                var empire = EmpireManager.RuledBy(Player.Me);
                if (empire != null)
                {
                    // The builder gets the station and the empire as arguments along with the
                    // StringBuilder, and the availability line depends on emp.Operatives.
                    var tooltip = TooltipObjectHelper.GetTooltipObject<Station, Empire>((ts, emp, sb) =>
                    {
                        sb.AppendLine(Extras.Primary("Send spy"));
                        sb.AppendLine(Extras.Secondary("Send one of your operatibes to instantly spy on this station."));
                        sb.AppendLine();
                        sb.AppendLine(Extras.Ternary("Operative strength: ") + Extras.Secondary(emp.OperativeStrength.ToString("#.##")));
                        sb.AppendLine();
                        if (emp.Operatives < 1)
                            sb.AppendLine(Extras.Negative("No available operatives"));
                        else
                            sb.AppendLine(Extras.Positive("Available operatives"));
                    }, targetStation, empire);

                    // Box binds target.Position to SendSpyRequest now. The last argument re-reads
                    // empire.Operatives each time it is called and is true when fewer than one
                    // operative is available.
                    mainContext.Add("Spy", tooltip, ActionBoxer.Box<HexIndex>(SendSpyRequest, target.Position), () => empire.Operatives < 1);

                    //Send fake attack
                    //selected station is reqired as the "from" parameter
                    if (currentStation != null)
                    {
                        var fakeAttack = new ContextObject { Name = "Fake assault:" };

                        //Base speed of each ship type, to show which ships a fake assault could be mistaken for
                        var defs = new Dictionary<UnitType, double>()
                        {
                            {UnitType.Shadow, XDouble.Floor(UnitRules.GetDefinition(UnitType.Shadow)[Attrib.MovementModifier])},
                            {UnitType.Light, XDouble.Floor(UnitRules.GetDefinition(UnitType.Light)[Attrib.MovementModifier])},
                            {UnitType.Assault, XDouble.Floor(UnitRules.GetDefinition(UnitType.Assault)[Attrib.MovementModifier])},
                            {UnitType.Drone, XDouble.Floor(UnitRules.GetDefinition(UnitType.Drone)[Attrib.MovementModifier])},
                        };

                        // Nine entries, for speeds 4 to 12. A ship type is listed as a possible
                        // match when the speed lies between its floored base value and that value
                        // plus three, e.g. a base of 6 matches speeds 6, 7, 8 and 9.
                        for (double i = 4; i <= 12; i++)
                        {
                            // The filter runs at once through ToArray, so possibleShips is fixed
                            // for this speed.
                            var currentI = i;
                            var possibleShips = defs.Where(s => currentI >= s.Value && currentI <=  s.Value + 3).Select(s => s.Key).ToArray();
                            Func<bool> operativesNotAvailable = () => empire.Operatives < 1;
                            // The speed i is at once the label, an argument of the tooltip and the
                            // value boxed into the fake attack request.
                            fakeAttack.Add($"{i} hexes per hour", TooltipObjectHelper.GetTooltipObject<Station, Station, double, UnitType[]>(GetFakeAttackTooltip, currentStation, targetStation, i, possibleShips), 
                                ActionBoxer.Box<int, HexIndex, double>(SendFakeAttackRequest, currentStation.Id, target.Position, i), operativesNotAvailable);
                        }

                        if (fakeAttack.Actions.Count > 0)
                            mainContext.Add(fakeAttack);
                    }
                    else
                    {
                        // With no selected station there is no starting point, so only a disabled
                        // entry is added, and its tooltip explains why.
                        mainContext.AddDisabled("Fake assault", TooltipObjectHelper.GetTooltipObject<Empire>((emp, sb) =>
                        {
                            sb.AppendLine(Extras.Primary("Send fake attack"));
                            sb.AppendLine(Extras.Secondary("You can send your operatives to imitate incomming attacks on other stations."));

                            sb.AppendLine();
                            sb.AppendLine(Extras.Negative("You must first select one of your stations."));
                            if (emp.Operatives < 1)
                                sb.AppendLine(Extras.Negative("No available operatives"));
                        }, empire));
                    }
                }
            }

            if (mainContext.Actions.Count > 0)
                context.Add(mainContext);
        }

        /// <summary>
        /// Travel hours are hex distance divided by speed, e.g. 18 hexes at 6 hexes per hour take 3
        /// hours, and the landing time is the local time now plus that. Speeds here come from 4 to
        /// 12, so the division is never by zero.
        /// </summary>
        public void GetFakeAttackTooltip(Station fromStation, Station targetStation, double spd, IEnumerable<UnitType> unmodifiedType, StringBuilder sb)
        {
            var dist = fromStation.Position.DistanceTo(targetStation.Position);
            var duration = TimeSpan.FromHours((dist / spd));
            var landingTime = DateTime.Now.Add(duration);

            sb.AppendLine(Extras.Secondary("Send fake attack on ") + Extras.Primary(targetStation.Name));
            sb.AppendLine(Extras.Ternary("owned by ") + Extras.Primary(targetStation.Owner.Name));
            sb.AppendLine($"Distance: {dist}");
            sb.AppendLine($"Travel time: {duration.ToStringAsTime()} (at {spd} hexes/hour)");
            sb.AppendLine($"Will land at: {landingTime.ToShortTimeString()}");
            sb.AppendLine();
            // This checks the operatives of the starting station's empire, not the empire found in
            // UpdateContext.
            if (fromStation.Empire.Operatives < 1)
            {
                sb.AppendLine();
                sb.AppendLine(Extras.Negative("No available operatives"));
            }
            
            if (unmodifiedType.Any())
            {
                sb.AppendLine("Could be mistaken for:");
                // Rich-text tags make a larger row of ship icons, one sprite from the
                // "ShipTypeIcons" set per matching type, named by the enum value.
                sb.Append("<size=+18>");
                foreach (var type in unmodifiedType)
                    sb.Append($"<sprite=\"ShipTypeIcons\" name=\"{type}\">");
                sb.AppendLine(" </size>");
            }
        }

        public void SendSpyRequest(HexIndex hex)
        {
            NetworkRelay.SendOperation(OperationCode.SendSpyMission, new ParameterPair(ParameterCode.MapPosition, hex));
        }

        /// <summary>
        /// The chosen speed travels under the GameCoeficient parameter code, next to the starting
        /// station id and the target hex.
        /// </summary>
        public void SendFakeAttackRequest(int stationId, HexIndex hex, double speed)
        {
            NetworkRelay.SendOperation(OperationCode.SendFakeAttack, new ParameterPair(ParameterCode.StationId, stationId), 
                new ParameterPair(ParameterCode.MapPosition, hex),
                new ParameterPair(ParameterCode.GameCoeficient, speed));
        }
    }
}
