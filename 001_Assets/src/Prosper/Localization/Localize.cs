/*
 * Loads a JSON localization resource into a display-string table and a LocalizationInstance, then
 * serves display text for attributes, ships, outposts, fleet events, missions, effects and cards
 * through static and extension methods. LoadDefault must run before any lookup, because every
 * getter reads _instance or _displayStrings, which stay null until Load has set them. Lookups
 * differ on a missing key: some return a fallback string or null, GetAttributeDescription and
 * ShipClass throw KeyNotFoundException, and the rest rely on the underlying collection's indexer
 * or Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Code.Components.UI.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Attributes.Effects;
using Prosper.Board;
using Prosper.Client.Localization;
using Prosper.Entities.Outposts;
using Prosper.GameEvents;
using Prosper.GamePieces.Structures;
using DravaRix;
using Assets.UI_Resources.UI_Scripts;

namespace Prosper.Localization
{
    public static class Localize
    {
        public static void LoadDefault()
        {
            // Language id 0 selects the first entry of LanguageFileNames.
            Load(0);
        }

        private static void Load(int languageId)
        {
            // An id outside the array throws IndexOutOfRangeException before any asset is loaded.
            var languageFileName = LanguageFileNames[languageId];

            // Resources.Load takes a path under a Resources folder without the file extension; a
            // missing asset, or one that is not a TextAsset, gives null, and the next line then
            // throws NullReferenceException.
            var localizationAsset = Resources.Load("Json/localization/" + languageFileName) as TextAsset;
            var localizationText = localizationAsset.text;

            _displayStrings = JsonConvert.DeserializeObject<DisplayStrings>(localizationText);

            // Each call replaces both static fields, so calling Load again switches every later
            // lookup to the newly loaded data.
            _instance = new LocalizationInstance();
            _instance.Init();
        }

        public static EffectTargetDisplay GetEffectTargetDisplay(EffectTarget effectTarget)
        {
            // The enum's numeric value is used as an array index, so EffectTargetDisplays must be
            // stored in EffectTarget order.
            return _displayStrings.EffectTargetDisplays[(int)effectTarget];
        }

        public static string GetAttributeName(this Attrib attrib)
        {
            // Unknown attributes fall back to the enum name, so Attrib.ResourceFromStars would
            // show as "ResourceFromStars".
            if (!_instance.Attributes.ContainsKey(attrib.ToString()))
                return attrib.ToString();

            return _instance.Attributes[attrib.ToString()].Name;
        }

        public static string GetAttributeDescription(Attrib attrib)
        {
            string key = attrib.ToString();
            // Unlike GetAttributeName, a missing description throws instead of falling back.
            if(_instance.Attributes.ContainsKey(key))
            {
                return _instance.Attributes[key].Description.LocalizeKeys();
            }
            else
            {
                throw new KeyNotFoundException(key);
            }
        }

        public static string ShipRole(UnitRole role)
        {
            return _instance.ShipRoles[role];
        }

        public static ShipClass ShipClass(this UnitType type)
        {
            if (!_instance.ShipClasses.ContainsKey(type))
                throw new KeyNotFoundException(type.ToString());

            return _instance.ShipClasses[type];
        }

        public static ShipChassis ShipChassis(int factionId, UnitType type)
        {
            // SingleOrDefault returns null when the faction has no chassis of this type, and
            // throws if more than one matches.
            return _instance.Factions[factionId].ShipChassis.SingleOrDefault(sc => sc.Type == type);
        }

        public static NotificationInfo Notification(NotificationId id)
        {
            return _instance.Notifications[id];
        }

        public static BuildingText Building(int buildingId)
        {
            return _instance.Buildings.Get(buildingId);
        }

        public static string StructureName(StructureType structureType)
        {
            // The structure type is read as an outpost type; stations get the fixed label
            // "Station" before any table lookup.
            if (((OutpostType)structureType).IsStation())
                return "Station";

            var type = (OutpostType)structureType;

            return StructureName(type);
        }

        public static string StructureName(OutpostType outpostType)
        {
            var outpostName = _instance.Outposts[outpostType];
            return outpostName.Name;
        }

        public static OutpostText Outpost(OutpostType type)
        {
            // Returns null rather than throwing, so callers must check the result.
            if (!_instance.Outposts.ContainsKey(type))
                return null;

            return _instance.Outposts[type];
        }

        public static string OutpostName(OutpostType type)
        {
            if(_instance.Outposts.TryGetValue(type, out var localization))
            {
                return localization.Name;
            }

            // These three lookups return a visible error string, so missing text shows up on
            // screen instead of stopping the caller.
            return "ERROR: No localization for " + type;
        }

        public static string OutpostDescription(OutpostType type)
        {
            if(_instance.Outposts.TryGetValue(type, out var localization))
            {
                return localization.Description;
            }

            return "ERROR: No localization for " + type;
        }

        public static string OutpostShortDescription(OutpostType type)
        {
            if (_instance.Outposts.TryGetValue(type, out var localization))
            {
                return localization.ShortDescription;
            }

            return "ERROR: No localization for " + type;
        }

        public static FleetEventInfo FleetEventDescription(FleetEvent fleetEvent)
        {
            return FleetEventDescription(fleetEvent.GameEventID);
        }

        public static FleetEventInfo FleetEventDescription(int fleetEventId)
        {
            return _instance.FleetEvents[fleetEventId];
        }

        public static MissionInfo MissionDescription(Mission mission)
        {
            return MissionDescription(mission.GameEventID);
        }

        public static MissionInfo MissionDescription(int missionId)
        {
            return _instance.Missions[missionId];
        }

        public static string StarMissionDescription(StarMission starMission)
        {
            // Only the attribute name comes from the localization data; the rest of the sentence
            // is fixed English.
            return "This star is active and can be harvested for resources by Industrial fleets, if they have the " + GetAttributeName(Attrib.ResourceFromStars) + " ability.";
        }

        public static EffectText Effect(Attrib attrib, EffectTarget target)
        {
            // Effect keys are the attribute's enum name, a dash, then the target's enum name.
            return _instance.Effects.Get(string.Format("{0}-{1}", attrib, target));
        }

        public static CardInfo Card(this Card card)
        {
            return _instance.Cards[card.ID];
        }

        public static CardInfo Card(int cardId)
        {
            return _instance.Cards[cardId];
        }

        private static DisplayStrings _displayStrings;

        private static LocalizationInstance _instance;

        /// <summary>
        /// The index into this array is the language id that Load takes.
        /// </summary>
        private static readonly string[] LanguageFileNames = new[]
        {
            "english"
        };
    }
}
