using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Prosper.Attributes;
using Prosper.Attributes.Effects;
using Prosper.Attributes.Effects.Context;
using Prosper.Entities.Empires;
using Prosper.Entities.Stations;
using Starborne.Commons;
using Starborne.GameRules;
using Starborne.GameRules.Structures;

namespace Prosper.GamePieces.Structures.Buildings
{

    public class Building : IBuildingContext, IBuildingLevelContext, ICapitalContext
    {

        /// <summary>
        /// Copied from the type definition when built; the copy constructor does not set it, so
        /// copies keep 0.
        /// </summary>
        public readonly int SlotReservation;

        public int TypeId { get; set; }
        public int Level { get; set; }
        public bool IsCapital { get; set; }
        public IEnumerable<Effect> CurrentEffects { get; set; }


        public BuildingDefinition Type { get { return BuildingRules.GetDefinition(TypeId); } }
        public BuildingRole Role { get { return Type.Role; } }
        public EffectTarget TargetType { get { return Type.TargetType; } }
        public double HitPoints { get { return GetAttribute(Attrib.STAT_B_HP); } }
        public double Upkeep { get { return GetAttribute(Attrib.COST_UPKEEP); } }
        /// <summary>
        /// The maximum level for the building. This is CapitalCap if IsCapital, otherwise NormalCap.
        /// </summary>
        public int MaxLevel { get { return IsCapital ? this.Type.CapitalCap : this.Type.NormalCap; } }
        public bool IsMaxLevel { get { return Level >= MaxLevel; } }

        public Building(IEnumerable<Effect> effects, int typeId, int level, bool isCapital)
        {
            TypeId = typeId;
            // Only effects that apply to this building's target type are kept.
            CurrentEffects = effects.GetValidEffectsFor(this.Type.TargetType);
            Level = level;
            IsCapital = isCapital;
            SlotReservation = Type.SlotReservation;
        }

        /// <summary>
        /// Creates a typed building from the given supplier at the specified level.
        /// </summary>
        public Building(Station supplier, BuildingType buildingType, int level)
            : this(supplier, (int)buildingType, level)
        {

        }

        /// <summary>
        /// Creates a typed building from the given supplier at the specified level.
        /// </summary>
        public Building(Station supplier, int typeId, int level)
            : this(supplier.GetInternalEffects(), typeId, level, supplier.IsCapital)
        {
        }

        public Building(Building other)
        {
            this.CurrentEffects = other.CurrentEffects;
            this.TypeId = other.TypeId;
            this.Level = other.Level;
            this.IsCapital = other.IsCapital;
        }

        /// <summary>
        /// Returns the effects of this building's type at its current level
        /// </summary>
        public IEnumerable<Effect> GetBaseEffects()
        {
            return Type.GetEffects(Level);
        }
        /// <summary>
        /// Returns the effects of this building's type at its current level
        /// </summary>
        public IEnumerable<Effect> GetEffects()
        {
            return Type.GetEffects(Level);
        }

        public double GetAttribute(Attrib attribute, int level = -1)
        {
            // A level of -1 means use the building's current level.
            if (level == -1) level = Level;
            // The level's base value is modified by current effects, then clamped to the
            // attribute's allowed range.
            return attribute.Clamp(this.CurrentEffects.GetModifier(attribute, this).GetModified(Type.GetAttribute(attribute, level)));
        }

        public TimeSpan GetConstructionTime()
        {
            // COST_TIME is read as minutes.
            return TimeSpan.FromMinutes(GetAttribute(Attrib.COST_TIME));
        }

        public DynamicResource GetCost()
        {
            // COST_UPKEEP fills the first slot of the cost; the whole cost is then scaled by the
            // global building cost modifier.
            return new DynamicResource(
                GetAttribute(Attrib.COST_UPKEEP),
                GetAttribute(Attrib.COST_MTL),
                GetAttribute(Attrib.COST_GAS),
                GetAttribute(Attrib.COST_CRS)
                )*GameRules.BuildingCostModifier;
        }

        /// <summary>
        /// Calculates a building's level using hit points.
        /// </summary>
        /// <param name="hitPointsAfterDamage">Hit points of a building (after being damaged).</param>
        /// <returns>Returns a level for a given building, based on its current hitpoints.</returns>
        public int GetLevelByHitPoints(double hitPointsAfterDamage)
        {
            int currentLevel = Level;
            // HP of zero or less means level 0.
            if (hitPointsAfterDamage <= 0) return 0;

            // Uses the current modifier for every lower level, assuming the effects do not change
            // with level.
            var modifer = this.CurrentEffects.GetModifier(Attrib.STAT_B_HP, this); //Get future values from current modifier 
            // Walks down from the current level and returns the first level whose modified HP band
            // (above the level below, up to this level) holds the given HP.
            for (; currentLevel > 0; currentLevel--)
            {
                double hitPointsForThisLevel = modifer.GetModified(Type.GetAttribute(Attrib.STAT_B_HP, currentLevel));
                double hitPointsForLastLevel = modifer.GetModified(Type.GetAttribute(Attrib.STAT_B_HP, currentLevel - 1));
                // A level with the same HP as the level below is returned only when the HP is not
                // below that shared value, since no band can tell them apart.
                if (hitPointsAfterDamage <= hitPointsForThisLevel && hitPointsAfterDamage > hitPointsForLastLevel || hitPointsForThisLevel == hitPointsForLastLevel && hitPointsAfterDamage >= hitPointsForThisLevel)
                {
                    return currentLevel;
                }
            }
            // Reached only if no band matched, meaning HP is at or below level 0's value; returns
            // 0.
            return currentLevel;
        }

        public override string ToString()
        {
            return string.Format("Level {0} {1}", Level, Type.Name);
        }

        public int GetBuildingLevel(int id)
        {
            // Another type id gives 0, as if that building were absent.
            return id == TypeId ? this.Level : 0;
        }
    }

}
