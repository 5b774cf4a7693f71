/*
 * Keeps a process-wide table of attribute definitions keyed by Attrib, filled by Initialize and
 * then read through GetDefinition, which the XAttrib extensions rely on. A lookup of an attribute
 * missing from the table inserts a default definition, so the table grows on first use of an
 * unknown attribute and later calls return that same object. The remaining methods turn attribute
 * code strings into enum values and build fixed, titled groups of station attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prosper.Attributes;

namespace Prosper
{
    public static class GameAttributes
    {
        /// <summary>
        /// Null until Initialize runs; GetDefinition and Definitions assume it has been set first.
        /// </summary>
        static Dictionary<Attrib, AttributeDefinition> _definitions;

        public static IDictionary<Attrib, AttributeDefinition> Definitions { get { return _definitions; } }

        public static void Initialize(IEnumerable<AttributeDefinition> definitions)
        {
            // Replaces the whole table; ToDictionary throws if two definitions share an
            // AttributeId.
            _definitions = definitions.ToDictionary(d => d.AttributeId, d => d);
        }

        public static AttributeDefinition GetDefinition(Attrib attrib)
        {
            // An unknown attribute gets a bare definition holding only its id, so its flags,
            // limits and default come from AttributeDefinition's own defaults instead of failing.
            if (!_definitions.ContainsKey(attrib))
            {
                _definitions.Add(attrib, new AttributeDefinition { AttributeId = attrib });
            }
            return _definitions[attrib];
        }

        public static Attrib[] GenerateAttributes(string[] attrCodes)
        {
            // A null input yields null rather than an empty array.
            if (attrCodes == null) return null;
            var attribs = new Attrib[attrCodes.Length];
            for (int i = 0; i < attrCodes.Length; i++)
                attribs[i] = (Attrib)Enum.Parse(typeof(Attrib), attrCodes[i]);
            return attribs;
        }

        /// <summary>
        /// Gets the attribute groupings for the Station Resource Production Section.
        /// </summary>
        /// <returns>The Station resource productino AttributeGroup.</returns>
        public static AttribGroup StationProductionAttribs()
        {
            // Each group method allocates a new array and AttribGroup per call, pairing a display
            // title with its attributes in the order listed.
            var attributes = new Attrib[] 
            { 
                Attrib.STAT_PROD_MTL,
                Attrib.STAT_PROD_GAS,
                Attrib.STAT_PROD_CRS,
                Attrib.STAT_PROD_RPG,
                Attrib.STAT_PROD_ENERGY,
                Attrib.STAT_RESOURCE_EXCHANGE_RATE,
                Attrib.STAT_LOCAL_HARVEST_MODIFIER,
                Attrib.STAT_LOCAL_HARVEST_RADIUS,
            };
            return new AttribGroup("Station Production", attributes);
        }


        public static AttribGroup StationInfluenceAttribs()
        {
            var attributes = new Attrib[]
            {
                Attrib.STAT_INFLRADIUS,
                Attrib.STAT_INFLTHRESH,
                Attrib.S_CLAIMSTR,
            };
            return new AttribGroup("Claim Information", attributes);
        }
        public static AttribGroup StationUnitGeneralAttribs()
        {
            var attributes = new Attrib[] 
            { 
                Attrib.STAT_PRODQ,
                Attrib.STAT_SHIP_PRODUCTION_TIME,
                Attrib.STAT_SHIP_PRODUCTION_TIME_SMALL, 
                Attrib.STAT_SHIP_PRODUCTION_TIME_LARGE, 
                Attrib.STAT_FLEETLIM,
                Attrib.STAT_GARRLIM,
            };
            return new AttribGroup("Unit Production Bonuses", attributes);
        }
        public static AttribGroup StationFleetBonusAttribs()
        {
            var attributes = new Attrib[]
            {
                Attrib.STAT_FLEET_RAID_SPD,
                Attrib.STAT_FLEET_RAID_CARGO,
                Attrib.STAT_FLEET_MISSION_SPD,
                Attrib.STAT_FLEET_MISSION_CARGO,
                Attrib.STAT_FLEET_BASEXP,
            };
            return new AttribGroup("Fleet Bonuses", attributes);
        }
        public static AttribGroup StationBuildingAttribs()
        {
            var attributes = new Attrib[] 
            { 
                Attrib.STAT_BUILDING_CONSTRUCTION_TIME,
                Attrib.STAT_CONSTRQ, 
                Attrib.STAT_SUPPLEFF,
                Attrib.STAT_OCT ,
                Attrib.STAT_SSPACE,
                Attrib.STAT_FREIGHTCOUNT,
                Attrib.STAT_OP_BUILDCOST,
                Attrib.STAT_OP_UPGRCOST,
                Attrib.STAT_OP_REPAIRCOST,
                Attrib.STAT_RESHIDDEN,
                Attrib.STAT_B_HP,
            };
            return new AttribGroup("Building Attributes", attributes);
        }

        public static AttribGroup StationReconaissanceAttribs()
        {
            var attributes = new Attrib[] 
            { 
                Attrib.STAT_SIGINT,
                Attrib.STAT_SCANSTR,
            };
            return new AttribGroup("Station Reconaissance", attributes);
        }
        public static AttribGroup StationResistanceAttribs()
        {
            var attributes = new Attrib[] 
            { 
                Attrib.STAT_DEFBOOST,
                Attrib.STAT_INVRESIST,
            };
            return new AttribGroup("Station Resistances", attributes);
        }
        public static AttribGroup StationOutpostAttribs()
        {
            var attributes = new Attrib[] 
            { 
                Attrib.OP_MBAT_LETHAL_RATIO,
            };
            // A group may hold a single attribute, as this one does.
            return new AttribGroup("Outpost Attributes", attributes);
        }
    }
}
