/*
 * Turns a formation's attack on the structure at a hex into a running combat. Process first calls
 * GetCombatState, which wraps the structure (a station or an outpost). It gathers allied
 * operational missile batteries, navy bases and fortresses near it and builds attacker units from
 * the formation. Defenders come from ready fleets and any station garrison, plus interceptor
 * fleets from fortresses whose intercept check passes. Process then collects reinforcing player
 * ids from the defenders, picks an Assault or Raid instance, and starts it. Either stage can yield
 * null, and a null instance is returned without being started.
 */
using Starborne.Commons.Combat.CombatInstances;
using Starborne.Commons.Combat.CombatStates;
using Starborne.Commons.Combat.Structures;
using Starborne.Commons.Combat.Units;
using Starborne.Commons.Events;
using Starborne.GameRules.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using Prosper;
using Prosper.Attributes.Effects.Context;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;

namespace Starborne.Commons.Combat {
    public class CombatProcessor {
        /// <summary>
        /// Returns null when the target structure is neither a station nor an outpost, or when the
        /// combat type has no matching instance class.
        /// </summary>
        public ACombatInstance Process(CombatType type, HexIndex combatPosition, Formation formation) {
            var combatState = GetCombatState(type, combatPosition, formation);
            if (combatState == null) { return null; }

            short attackerId = formation.Owner.Id;
            // Read only after the state check succeeds, so the cell is known to hold a station or
            // outpost; its owner is the defender, and every other owner among the defending units
            // counts as a reinforcer.
            short defenderId = Cell.At(combatPosition).Structure.Owner.Id;

            IEnumerable<short> reinforcerPlayerIds = GetReinforcerPlayerIds(defenderId, combatState.Defenders);
            ACombatInstance combatInstance = GetCombatInstance(type, combatPosition, combatState, attackerId, defenderId, reinforcerPlayerIds.ToArray());
            // Only a non-null instance is started; any other combat type leaves nothing to start.
            if (combatInstance != null) { combatInstance.Start(); }
            return combatInstance;
        }
        public CombatState GetCombatState(CombatType type, HexIndex combatPosition, Formation formation) {
            var cell = Cell.At(combatPosition);
            var context = new CombatContext(type);

            IStructure structure = cell.Structure;
            // Any structure that is neither a station nor an outpost ends the build here, before
            // any unit lists are made.
            ACombatStructure combatStructure = GetCombatStructure(structure);
            if (combatStructure == null) { return null; }

            var missileBatteries = GetParticipatingMissileBatteries(structure);
            var navyBases = GetParticipatingNavyBases(structure);
            var fortresses = GetParticipatingFortresses(structure);

            var attackers = GetAttackCombatUnits(formation, context);
            var defenders = GetDefenseCombatUnits(structure, context);

            // Each fortress decides on its own, so interceptor fleets from every fortress that
            // passes are appended to the same defender list.
            if (fortresses != null) {
                foreach (var fortress in fortresses) {
                    if (ShouldIntercept(fortress, formation.Owner, structure)) {
                        foreach (var interceptor in GetInterceptors(fortress, formation.Owner)) {
                            defenders.Add(new FleetCombatUnit(interceptor, context));
                        }
                    }
                }
            }

            return new CombatState(combatStructure, attackers, defenders, missileBatteries, navyBases, fortresses);
        }
        public ACombatInstance GetCombatInstance(CombatType type, HexIndex position, CombatState state, short attackerId, short defenderId, short[] reinforcerIds) {
            switch (type) {
                case CombatType.Assault: return new AssaultInstance(position, state, attackerId, defenderId, reinforcerIds);
                case CombatType.Raid   : return new RaidInstance   (position, state, attackerId, defenderId, reinforcerIds);
            }

            return null;
        }
        public ACombatStructure GetCombatStructure(IStructure structure) {
            if (structure is Station) {
                return new StationCombatStructure(structure as Station);
            }

            if (structure is Outpost) {
                return new OutpostCombatStructure(structure as Outpost);
            }

            return null;
        }
        public List<ACombatUnit> GetAttackCombatUnits(Formation formation, CombatContext context) {
            var combatUnits = new List<ACombatUnit>();

            foreach (var fleet in formation) {
                ACombatUnit unit;
                // Any fleet with bomb damage above zero fights as a bombing unit; all others
                // become plain fleet units.
                if (fleet.BaseBombDamage > 0) {
                    unit = new BombingCombatUnit(fleet, context);
                } else {
                    unit = new FleetCombatUnit(fleet, context);
                }
                combatUnits.Add(unit);
            }

            return combatUnits;
        }
        public List<ACombatUnit> GetDefenseCombatUnits(IStructure structure, CombatContext context) {
            var combatUnits = new List<ACombatUnit>();

            // For an outpost the defending fleets are the ones at its parent station's position,
            // not at the outpost's own hex.
            foreach (var enemy in Prosper.FleetManager.At(GetDefenderPosition(structure))) {
                // Fleets are skipped if they are industrial during a raid, still moving, or have
                // no ships; garrison units below get only the industrial-on-raid check.
                if (context.CombatType == CombatType.Raid && enemy.Type == UnitType.Industrial) {
                    // Cannot raid industrial ships
                } else if (enemy.IsMoving || enemy.Count <= 0) {
                    // Enemy is not ready for combat
                } else {
                    var unit = new FleetCombatUnit(enemy, context);
                    combatUnits.Add(unit);
                }
            }

            var station = structure as Station;
            if (station != null) {
                foreach (var garrison in station.Garrison.AllUnits) {
                    if (context.CombatType == CombatType.Raid && garrison.Type == UnitType.Industrial) {
                        // Cannot raid industrial ships
                    } else {
                        var unit = new GarrisonCombatUnit(garrison);
                        combatUnits.Add(unit);
                    }
                }
            }

            return combatUnits;
        }
        public HexIndex GetDefenderPosition(IStructure structure) {
            HexIndex position = structure.Position;

            if (structure is Outpost) {
                position = (structure as Outpost).Station.Position;
            }

            return position;
        }
        /// <summary>
        /// For defender 5 and units owned by 5, 7, 7 and 9, this yields 7 and 9.
        /// </summary>
        public IEnumerable<short> GetReinforcerPlayerIds(short defenderId, List<ACombatUnit> defenders) {
            return defenders
                .Where(unit => unit.OwnerId != defenderId)
                .Select(unit => unit.OwnerId)
                .Distinct();
        }
        public IEnumerable<Fleet> GetFortressInterceptors(Fortress fortress) {
            return FleetManager.At(fortress.Station.Position);
        }
        /// <summary>
        /// Lazily yields the fleets at the fortress's station, dropping the attacker's own fleets
        /// and any that are moving.
        /// </summary>
        public IEnumerable<Fleet> GetInterceptors(Fortress fortress, Player attacker) {
            var interceptors = GetFortressInterceptors(fortress);

            foreach (var interceptor in interceptors) {
                if (interceptor.Owner == attacker) { continue; }
                if (interceptor.IsMoving) { continue; }

                yield return interceptor;
            }
        }
        /// <summary>
        /// Returns false when the structure is the fortress's own station or one of its outposts,
        /// when the fortress is not operational, when the structure owner is an NPC, or when the
        /// fortress's ruler relates to that owner as Enemy or None. It also returns false if the
        /// structure lies outside the fortress radius or no fleet sits at the fortress's station.
        /// Otherwise it makes one random roll.
        /// </summary>
        public bool ShouldIntercept(Fortress fortress, Player attacker, IStructure structure) {
            /* Players can't intercept on their own structures. */
             if (fortress.Station == structure) { return false; }

             var outpost = structure as Outpost;
             if (outpost != null && outpost.StationId == fortress.StationId) { return false; }

             if (!fortress.IsOperational) { return false; }

            // The fortress side is the ruler of the fortress's empire, not the fortress owner
            // itself.
            var fortressPlayer = PlayerManager.Number(EmpireManager.Get(fortress.EmpireId).RulerID);

           var structurePlayer = structure.Owner;

            PlayerType relation = fortressPlayer.GetRelationsWith(structurePlayer);
            if (structure.Owner.IsNpc || relation == PlayerType.Enemy || relation == PlayerType.None) { return false; }

            var distance = fortress.Position.DistanceTo(structure.Position);
            if (distance > fortress.Radius) { return false; }

            // This counts any fleet at the station, including ones GetInterceptors later drops.
            var interceptors = GetFortressInterceptors(fortress);
            if (!interceptors.Any()) { return false; }

            Random random = new Random();
            // NextDouble is uniform in [0, 1), so an InterceptChance of 0.25 passes about a
            // quarter of the time, and 1 or more always passes.
            return random.NextDouble() <= fortress.InterceptChance;
        }
        public List<MissileBattery> GetParticipatingMissileBatteries(IStructure structure) {
            return GetParticipatingOutpost<MissileBattery>(structure, OutpostType.MissileBattery);
        }
        public List<NavyBase> GetParticipatingNavyBases(IStructure structure) {
            return GetParticipatingOutpost<NavyBase>(structure, OutpostType.NavyBase);
        }
        public List<Fortress> GetParticipatingFortresses(IStructure structure) {
            return GetParticipatingOutpost<Fortress>(structure, OutpostType.Fortress);
        }
        /// <summary>
        /// Keeps cells within the radius of the outpost type around the structure that hold an
        /// operational outpost of that type whose owner is an Ally of the structure's owner.
        /// </summary>
        public List<T> GetParticipatingOutpost<T>(IStructure structure, OutpostType type) where T : Outpost {
            var opDefinition = OutpostRules.GetDefinition(type);
            // The radius comes from the definition of the outpost type, not from any individual
            // outpost, and is truncated to an int.
            int radius = (int)opDefinition.GetAttribute(Attrib.OP_RADIUS, 1);

            return structure.Position.GetArea(radius).AsCells()
                              .Where(x => x.HasOutpost && x.Outpost.IsOperational && x.Outpost.OPType == type && x.Outpost.Owner.GetRelationsWith(structure.Owner) == PlayerType.Ally)
                              .Select(x => (T)x.Outpost)
                              .ToList();
        }
    }
}
