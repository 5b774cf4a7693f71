/*
 * Builds a "DEBUG" submenu for a clicked hex cell when debug details are enabled, where each entry
 * sends a debug operation to the server. Most entries send OperationCode.Command with a
 * space-separated text command built from ids and hex coordinates, and a few use their own debug
 * operation codes with typed parameters. Which groups appear depends on the cell: structure
 * actions for outposts and stations, creation actions for void cells, and alliance actions for
 * cells owned by another player who is not an NPC. The station on the currently selected cell is
 * the "from" side for scans, attacks, trades and new outposts.
 */
using Prosper;
using Prosper.Board;
using Prosper.Entities.Stations;
using Starborne.Commons.Networking;
using Prosper.UI;
using Starborne.GameRules.Structures;
using System.Linq;
using Starborne.Players;
using DravaRix;
using Assets.UI_Resources.UI_Scripts.Panels;

namespace Starborne.Client.ContextHandling
{
    public class DebugContextHandler : UnityEngine.MonoBehaviour, IContextHandler<Cell>
    {
        private void Awake()
        {
            // Registering in Awake lists the component for Cell targets, and ContextManager drops
            // it again once the component has been destroyed.
            ContextManager.RegisterHandler(this);
        }

        /// <summary>
        /// Sub-groups are built locally and attached to mainContext, which joins the caller's
        /// context only at the end, so nothing is added when details are off.
        /// </summary>
        public void UpdateContext(Cell target, ContextObject context)
        {
            //Debug details are disabled? No more debug then.
            if (!DebugDetails.DetailsEnabled)
                return;

            //Container for debug functions
            var mainContext = new ContextObject { Name = "DEBUG" };

            //Selected station to apply commande on
            var currentStation = CellSelector.SelectedCell.Station;
            
            //Apply certain functions depending on station selection
            if (currentStation != null)
            {
                // The command puts the selected station id first and then the clicked coordinates,
                // e.g. station 7 and hex Q=3, R=-2 give "sendscan 7 3 -2".
                mainContext.Add("Scan here", () =>
                {
                    NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"sendscan {currentStation.Id} {target.Position.Q} {target.Position.R}"));
                });
            }

            //Apply structure context if it's there
            if (target.HasStructure)
            {
                var structureContext = new ContextObject { Name = "Structure" };

                // Outpost and station are checked independently, so a cell that reports both gets
                // both sets of entries in the same Structure group.
                if (target.HasOutpost)
                {
                    structureContext.AddDisabled($"OutpostId: {target.Outpost.Id}");
                    
                    // Exactly one of Repair or Damage is offered, depending on the outpost's
                    // damaged state. Damage uses its own operation code with the hex position
                    // instead of a text command.
                    if (target.Outpost.IsDamaged)
                    {
                        structureContext.Add("Repair", () =>
                        {
                            NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"repairoutpost {target.Outpost.Id} "));
                        });
                    }
                    else
                    {
                        structureContext.Add("Damage", () =>
                        {
                            NetworkRelay.SendOperation(OperationCode.DebugDamageStructure, new ParameterPair(ParameterCode.MapPosition, target.Position));
                        });
                    }

                    structureContext.Add("Upgrade", () =>
                    {
                        NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"upgradeoutpost {target.Outpost.Id}"));
                    });

                    structureContext.Add("Downgrade", () =>
                    {
                        NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"downgradeoutpost {target.Outpost.Id}"));
                    });

                    structureContext.Add("Remove", () =>
                    {
                        NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"removeoutpost {target.Outpost.Id}"));
                    });

                    if (currentStation != null)
                    {
                        // The partner is the first Trade outpost of the selected station, and the
                        // entry appears only when that exists and the clicked outpost is also of
                        // type Trade. The clicked outpost id goes first and the selected one
                        // second.
                        var selectedTradePost = currentStation.Outposts.FirstOrDefault(o => o.OPType == Prosper.Entities.Outposts.OutpostType.Trade);
                        if (selectedTradePost != null && target.Outpost.OPType == Prosper.Entities.Outposts.OutpostType.Trade)
                        {
                            structureContext.Add("Trade with me", () =>
                            {
                                NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"tradewithme {target.Outpost.Id} {selectedTradePost.Id}"));
                            });
                        }
                    }
                }
                
                if (target.HasStation)
                {
                    structureContext.AddDisabled($"StationId: {target.Station.Id}");
                    structureContext.Add("Fill Coffers", () =>
                    {
                        NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"fillcoffers {target.Station.Id}"));
                    });

                    if (currentStation != null)
                    {
                        // Attack and recon both name the clicked station first and the selected
                        // station second.
                        structureContext.Add("Attack me", () =>
                        {
                            NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"attacktarget {target.Station.Id} {currentStation.Id}"));
                        });

                        structureContext.Add("Recon me", () =>
                        {
                            NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"sendrecon {target.Station.Id} {currentStation.Id}"));
                        });
                    }

                    var docking = new ContextObject { Name = "Docking" };
                    // One entry per RestrictionType value. A C# foreach gives each iteration its
                    // own permission variable, so each lambda sends the value it was built with.
                    foreach (var permission in EnumHelper.GetValues<RestrictionType>())
                    {
                        docking.Add(permission.ToString(), () =>
                        {
                            NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"dockingpermissions {target.Station.Id} {permission}"));
                        });
                    }

                    // Docking is nested as its own submenu inside the Structure group.
                    structureContext.Add(docking);

                    structureContext.Add("Destroy", () =>
                    {
                        NetworkRelay.SendOperation(OperationCode.DebugDestroyStation, new ParameterPair(ParameterCode.StationId, target.Station.Id));
                    });
                }

                // The Structure group is attached only when something was added to its Actions, so
                // an empty group is left out.
                if (structureContext.Actions.Any())
                {
                    mainContext.Add(structureContext);
                }
            }

            //Unoccupied hex specific debug functions
            else if (target.IsVoid)
            {
                // This branch runs only when the cell has no structure, because it is the else of
                // HasStructure. The new station is given to the local player's empire at the
                // clicked coordinates.
                mainContext.Add("Add station", () =>
                {
                    NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"addstation {Player.Me.Empire.Id} {target.Position.Q} {target.Position.R}"));
                });

                //With a station selected, outposts can be added here
                if (currentStation != null)
                {
                    var option = new ContextObject { Name = "Add outpost" };
                    // Each outpost type defined in the current rules is offered except Capital.
                    foreach (var outpostType in OutpostRules.Current.Definitions.Keys)
                    {
                        if (outpostType == Prosper.Entities.Outposts.OutpostType.Capital)
                            continue;

                        // A copy for the lambda. The cast sends the enum's numeric value, while
                        // the menu label uses its name.
                        var currentOutpostType = outpostType;
                        option.Add(outpostType.ToString(), () =>
                        {
                            NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"addoutpost {currentStation.Id} {(int)currentOutpostType} {target.Position.Q} {target.Position.R}"));
                        });
                    }
                    
                    if (option.Actions.Any())
                    {
                        mainContext.Add(option);
                    }
                }
            }

            // The cell must be owned by a player who is not an NPC, and the branch below also
            // skips the local player's own cells.
            if (target.HasOwner && !target.Owner.IsNpc)
            {
                var playerContext = new ContextObject { Name = "Player" };
                var player = target.Owner;
                // A null result means the local player has no alliance, which decides between the
                // invite, rivalry and join options below.
                var myAlliance = Player.Me.Alliance();
                if (player != Player.Me)
                {
                    playerContext.AddDisabled(player.Name, TooltipObjectHelper.GetTooltipObject("Player name"));
                    var alliance = player.Alliance();
                    if (alliance != null)
                    {
                        playerContext.AddDisabled(alliance.Name, TooltipObjectHelper.GetTooltipObject("Alliance"));
                        playerContext.Add("Disband alliance", TooltipObjectHelper.GetTooltipObject("Disbands the alliance"), () =>
                        {
                            NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"disbandalliance {alliance.Id}"));
                        });

                        // Three cases: with no alliance of mine, force an invite; if the target
                        // alliance's Relations already hold my alliance id, end the rivalry;
                        // otherwise start one.
                        if (myAlliance == null)
                        {
                            playerContext.Add("Send me an invite", TooltipObjectHelper.GetTooltipObject("Forces the alliance to invite you to join"), () =>
                            {
                                NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"inviteme {alliance.Id}"));
                            });
                        }
                        else if (alliance.Relations.ContainsKey(myAlliance.Id))
                        {
                            playerContext.Add("Stop rivalry with me", TooltipObjectHelper.GetTooltipObject("Forces the alliance to stop the rivalry with your alliance"), () =>
                            {
                                NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"setrivalry {alliance.Id} {myAlliance.Id} false"));
                            });
                        }
                        else
                        {
                            playerContext.Add("Start rivalry with me", TooltipObjectHelper.GetTooltipObject("Forces the alliance to start a rivalry with your alliance"), () =>
                            {
                                NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"setrivalry {alliance.Id} {myAlliance.Id} true"));
                            });
                        }
                    }
                    else if (myAlliance != null)
                    {
                        playerContext.Add("Add to alliance", TooltipObjectHelper.GetTooltipObject("Forces the player to join your alliance"), () =>
                        {
                            NetworkRelay.SendOperation(OperationCode.Command, new ParameterPair(ParameterCode.CommandText, $"bemyfriend {player.Id}"));
                        });
                    }

                    if (playerContext.Actions.Any())
                    {
                        mainContext.Add(playerContext);
                    }
                }
            }

            // Disconnect is added whenever debug details are enabled, whatever the cell holds.
            mainContext.Add("Disconnect", () => { NetworkRelay.SendOperation(OperationCode.Disconnect); });

            // The whole DEBUG group joins the caller's context as one submenu.
            if (mainContext.Actions.Count > 0)
                context.Add(mainContext);
        }
    }
}
