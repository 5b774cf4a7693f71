/*
 * Describes one kind of cell content: its star type, weight, strategic value and allowed
 * structures, plus its harvest yield. The yield is turned into resource flags or a sequence of
 * resource kinds. LQ maps to Ice, MR to Metals, GR to Gas and CR to Crystals.
 */
using System;
using System.Collections.Generic;

using Prosper.GamePieces.Structures;

namespace Prosper.Board
{
    public class CellContentType
    {
        public int Id { get; set; }
		public int PrefabId { get; set; }
        public ContentType Type { get; set; }
        public ContentStarType StarType { get; set; }
        public string Name { get; set; }
        public double Weight { get; set; }
        public bool IsStartingLocation { get; set; }
        public int StrategicPointValue { get; set; }
        /// <summary>
        /// A cell counts as strategic only when its point value is strictly positive. Zero or a
        /// negative value gives false.
        /// </summary>
        public bool IsStrategicHex
        {
            get { return StrategicPointValue > 0; }
        }
        public List<StructureType> AllowedStructures { get; set; }
        public HarvestValue HarvestValue { get; set; }

        /// <summary>
        /// These four checks read HarvestValue without a null test, so HarvestValue must be set
        /// before they are called.
        /// </summary>
        public bool HasMetal { get { return HarvestValue.MR > 0; } }

        public bool HasGas { get { return HarvestValue.GR > 0; } }

        public bool HasCrystal { get { return HarvestValue.CR > 0; } }

        public bool HasIce { get { return HarvestValue.LQ > 0; } }

        /// <summary>
        /// Builds a flag set from the strictly positive harvest components. For example, MR 3, GR
        /// 0, CR 2 and LQ 0 give Metals | Crystals.
        /// </summary>
        public ContentResourceType ResourceTypes
        {
            get
            {
                ContentResourceType types = ContentResourceType.None;
                // A null HarvestValue, or one whose total is not above zero, yields None even if a
                // single component is positive.
                if (HarvestValue != null && HarvestValue.GetTotal() > 0)
                {
                    if (HasMetal)
                    {
                        types |= ContentResourceType.Metals;
                    }
                    if (HasGas)
                    {
                        types |= ContentResourceType.Gas;
                    }
                    if (HasCrystal)
                    {
                        types |= ContentResourceType.Crystals;
                    }
                    if (HasIce)
                    {
                        types |= ContentResourceType.Ice;
                    }
                }
                return types;
            }
        }

        /// <summary>
        /// Lazily yields the same kinds as ResourceTypes, in the order Metals, Gas, Crystals, Ice.
        /// There is no null or total check, so a null HarvestValue fails on enumeration.
        /// </summary>
        public IEnumerable<ContentResourceType> GetResourceTypes()
        {
            if (HasMetal)
            {
                yield return ContentResourceType.Metals;
            }
            if (HasGas)
            {
                yield return ContentResourceType.Gas;
            }
            if (HasCrystal)
            {
                yield return ContentResourceType.Crystals;
            }
            if (HasIce)
            {
                yield return ContentResourceType.Ice;
            }
        }

        /// <summary>
        /// Starts with an empty structure list so callers can add to it. HarvestValue stays null
        /// until it is assigned.
        /// </summary>
        public CellContentType()
        {
            IsStartingLocation = false;
            AllowedStructures = new List<StructureType>();
        }
    }
}
