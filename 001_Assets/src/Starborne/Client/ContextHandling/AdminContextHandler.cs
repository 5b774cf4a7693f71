/*
 * Adds an "Admin" submenu to a cell's context menu when the client is an admin, and registers
 * itself in Awake as a Cell context handler. The entries depend on the claim owner at the cell's
 * position: alliance mail, outpost upgrades or outpost creation for the local player's own cell,
 * taking over or removing other players, releasing control, NPC removal and conversion, the rude
 * flag, and NPC or station creation on empty void cells. Each entry only stores a callback into
 * AdminHandler, NPCHandler or a UI panel, and nothing runs until it is chosen. For admins, the
 * submenu is added to the context even when it has no entries.
 */
using System;
using System.Linq;
using Prosper;
using Prosper.Board;
using Prosper.Commons.Entities.Claims;
using Prosper.Commons.Managers;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces;
using Prosper.GamePieces.Structures;
using Prosper.UI;
using Starborne.Commons.Entities;
using DG.Tweening;
using Starborne.Client.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Prosper.Commons.Entities;
using DravaRix;
using Starborne.Commons.Networking;
using Starborne.GameRules;
using Starborne.GameRules.Structures;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels;

namespace Starborne.Client.ContextHandling {
    public class AdminContextHandler : MonoBehaviour, IContextHandler<Cell>
    {
        void Awake()
        {
            ContextManager.RegisterHandler<Cell>(this);
        }

        public void UpdateContext(Cell _cell, ContextObject context)
        {
            // Non-admins get no Admin submenu at all.
            if (!AdminHandler.IsAdmin) return;

            var admin = new ContextObject()
            {
                Name = "Admin"
            };

            // The owner comes from the claim at the cell's position, not from the cell itself.
            var claimInfo = ClaimManager.At(_cell.Position);
            if (claimInfo.HasOwner()) {
                var owner = claimInfo.Owner();
                if (owner.Empire.Alliance != null) {
                    var alliance = owner.Empire.Alliance;
                    // Member players are captured when the menu is built, so the mail goes to the
                    // members at that moment.
                    var alliancePlayers = alliance.Members.Select(x => x.Player).ToArray();
                    admin.Add("Mail Alliance", () => {
                        SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleCreateMailDialog(alliancePlayers);
                    });
                }
             
                if (owner == PlayerManager.Me) {
                    if (_cell.HasOutpost) {
                        var outpost = _cell.Outpost;
                        var outpostOperations = new ContextObject()
                        {
                            Name = "Outpost Operation"
                        };

                        // Iterates every OutpostUpgradeType value. It skips Upgrade at the maximum
                        // level, Downgrade at level 1 or below, and Repair on an undamaged
                        // outpost, and it lists every other value.
                        foreach (OutpostUpgradeType upgradeType in Enum.GetValues(typeof(OutpostUpgradeType))) {
                            if (upgradeType == OutpostUpgradeType.Upgrade && outpost.Level >= OutpostRules.GetMaxOutpostLevel()) {
                                continue;
                            }

                            if (upgradeType == OutpostUpgradeType.Downgrade && outpost.Level <= 1) {
                                continue;
                            }

                            if (upgradeType == OutpostUpgradeType.Repair && !outpost.IsDamaged) {
                                continue;
                            }

                            outpostOperations.Add(upgradeType.ToStringEvenIfNull(), AdminHandler.UpgradeOutpost, outpost, upgradeType);
                        }

                        admin.Add(outpostOperations);
                    } else {
                        // The station comes from the currently selected cell rather than _cell. A
                        // type is offered when that station can build it and the type can be
                        // placed on _cell.
                        var station = CellSelector.SelectedCell.Station;
                        if (station != null) {
                            var outpostTypes = EnumHelper.GetValues<OutpostType>().Where(t => station.CanBuild(t)).Cast<StructureType>();
                            var createOutpostContext = new ContextObject() {
                                Name = "Create Outpost"
                            };
                            foreach (var type in outpostTypes) {
                                if (type.CanBePlacedOn(_cell, Player.Me)) {
                                    // The callback receives the target cell position, the
                                    // structure type and the building station's position.
                                    createOutpostContext.Add(type.DisplayName(), NPCHandler.ConstructNPCOutpost, _cell.Position, type, station.Position);
                                }
                            }

                            admin.Add(createOutpostContext);
                        }
                    }
                }

                if (owner != Player.Me) {
                    admin.Add("Control Player", () => {
                        AdminHandler.TakeOver(owner.Id);
                    });

                    admin.Add("Remove Player", () => {
                        AdminHandler.PromptForRemovePlayer(owner);
                    });
                }

                if (owner == PlayerManager.Me) {
                    admin.Add("Release Player", AdminHandler.ReleasePlayer);
                }

                if (owner.IsNpc && _cell.HasStation && owner != PlayerManager.Me) {
                    admin.Add("Remove NPC", () => {
                        AdminHandler.PromptForRemoveNpc(owner);
                    });

                    var station = _cell.Station;
                    // Station removal is offered only while the NPC empire has more than one
                    // station, so its last station cannot be removed here.
                    if (station.Empire.Stations.Count() > 1) {
                        admin.Add("Remove NPC Station", () => {
                            AdminHandler.PromptForRemoveNpcStation(station);
                        });
                    }
                }


                if (!owner.IsNpc) {
                    admin.Add("Convert to NPC", () => {
                        AdminHandler.PromptForConvertPlayerToNpc(owner);
                    });

                    // Also requires the player's own IsAdmin flag. The label reflects the rude
                    // state when the menu is built.
                    if (PlayerManager.Me.IsAdmin) {
                        admin.Add(owner.IsRude ? "Unmark as Rude" : "Mark as Rude", () => {
                            AdminHandler.ToggleRude(owner);
                        });
                    }
                }
            }

            // Creation entries depend only on the cell being void and without a structure, not on
            // ownership.
            if (_cell.Structure == null && _cell.IsVoid) {
                admin.Add("Create NPC", () => {
                    var dialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericInputFieldDialog();
                    // The dialog takes alphanumeric input and passes the entered string and the
                    // cell position to CreateNpc.
                    dialog.Setup("Type NPC name", string.Empty, 20, TMP_InputField.ContentType.Alphanumeric, s => AdminHandler.CreateNpc(s, _cell.Position), null, false, 40, null);
                });

                if (PlayerManager.Me.Empire != null) {
                    // Station creation requires that the local player already has an empire.
                    admin.Add("Create Station", AdminHandler.CreateStationForPlayer, _cell.Position);
                }
            } 

            context.Add(admin);
        }

    }
}
