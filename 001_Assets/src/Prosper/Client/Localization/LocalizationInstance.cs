/*
 * Loads localized game text from JSON files into dictionaries keyed by id, type or a composite
 * string, and defines the plain classes those files deserialize into. The constructor subscribes
 * to file-update notifications but loads nothing. Init must run before any dictionary is read,
 * since each stays null until then. Each file's text comes from JsonFileManager.GetContentOf and
 * is parsed with Json.NET, either as a list of entries or, for ship text, as one object. Of file
 * updates, only a mission-report one reloads its dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Components.UI.Notifications;
using Assets.UI_Resources.UI_Scripts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prosper.Attributes.Effects;
using Prosper.Entities.Outposts;
using Prosper.Messages;
using Starborne.Commons.Managers;

namespace Prosper.Client.Localization
{
    public class LocalizationInstance
    {
        public LocalizationInstance()
        {
			//We want to update information if the json files are updated
			JsonFileManager.OnJsonFileUpdated += OnJsonFileUpdated;
		}

        public Dictionary<int, FactionTerms> Factions { get; set; }

        public Dictionary<UnitRole, string> ShipRoles { get; set; }

        public Dictionary<UnitType, ShipClass> ShipClasses { get; set; }

        public Dictionary<int, FleetEventInfo> FleetEvents { get; set; }

        public Dictionary<int, MissionInfo> Missions { get; set; }

        public Dictionary<string, EffectText> Effects { get; set; }

        public Dictionary<int, BuildingText> Buildings { get; set; }

        public Dictionary<OutpostType, OutpostText> Outposts { get; set; }

        public Dictionary<Assets.Code.Components.UI.Notifications.NotificationId, NotificationInfo> Notifications { get; set; }

        public Dictionary<string, AttributeInfo> Attributes { get; set; }

        public Dictionary<int, CardInfo> Cards { get; set; }

        public void Init()
        {
            // ToDictionary throws on a duplicate or null key, so each file must hold unique ids,
            // and one bad file stops the rest of Init.
            Factions = Initialize<FactionTerms>(JsonFileType.Factions).ToDictionary(x => x.Id);

            var shipLocalization = InitializeObject<ShipLocalization>(JsonFileType.ShipLocalization);
            ShipRoles = shipLocalization.ShipRoles.ToDictionary(x => x.Type, x => x.RoleName);
            // Both ship dictionaries come from one object. Roles keep only their name string;
            // classes keep the whole entry.
            ShipClasses = shipLocalization.ShipClasses.ToDictionary(x => x.Type);

            FleetEvents = Initialize<FleetEventInfo>(JsonFileType.FleetEvents).ToDictionary(x => x.Id);

            Missions = Initialize<MissionInfo>(JsonFileType.MissionReports).ToDictionary(x => x.Id);
            // Keys join attribute and target with a hyphen using their enum names, so attribute A
            // with target B is stored under "A-B".
            Effects = Initialize<EffectText>(JsonFileType.Effects).ToDictionary(
                     x => string.Format("{0}-{1}", x.Attrib, x.EffectTarget) );
            Buildings = Initialize<BuildingText>(JsonFileType.Buildings).ToDictionary(x => x.Id);
            Outposts = Initialize<OutpostText>(JsonFileType.Outposts).ToDictionary(x => x.Id);

            Notifications = Initialize<NotificationInfo>(JsonFileType.NotificationInfos).ToDictionary(x => x.Id);
            Attributes = Initialize<AttributeInfo>(JsonFileType.Attributes).ToDictionary(x => x.ID);
            Cards = Initialize<CardInfo>(JsonFileType.Cards).ToDictionary(x => x.CardId);
        }

        /// <summary>
        /// Initialize a single JSON object.
        /// </summary>
        /// <typeparam name="T">The type of the object being instantiated.</typeparam>
        /// <param name="typeOfDoc">The document to deserialize.</param>
        private static T InitializeObject<T>(JsonFileType typeOfDoc)
        {
            var content = JsonFileManager.GetContentOf(typeOfDoc);
            var serverList = JsonConvert.DeserializeObject<T>(content);
            return serverList;
        }

        /// <summary>
        /// Deserializes the whole file as a sequence of T; a Json.NET parse error propagates out to
        /// the caller.
        /// </summary>
        private IEnumerable<T> Initialize<T>(JsonFileType typeOfDoc)
        {
            var content = JsonFileManager.GetContentOf(typeOfDoc);
            var outObject = JsonConvert.DeserializeObject<IEnumerable<T>>(content);
            return outObject;
        }

        private void OnJsonFileUpdated(JsonFileType type)
        {
	        switch (type)
	        {
				case JsonFileType.MissionReports:
					//Grab the entire json file from the file manager.
					var content = JsonFileManager.GetContentOf(type);
					//Deserialize to an IEnumerable and store as our Missions dictionary.
					var enumerable = JsonConvert.DeserializeObject<IEnumerable<MissionInfo>>(content);
					// Swaps in a new dictionary instead of editing the old one, so code still
					// holding the old reference keeps the old entries.
					Missions = enumerable.ToDictionary(x => x.Id);
					break;

			}


        }
    }

    /// <summary>
    /// The parameterless constructors and public setters on these classes let Json.NET build them,
    /// matching JSON fields to property names.
    /// </summary>
    public class CardInfo
    {
        public CardInfo()
        {
        }

        public int CardId { get; set; }

        public string Name { get; set; }

        public string FlavorText { get; set; }

        public string DetailsText { get; set; }

        public List<EffectInfo> Effects { get; set; }

        public class EffectInfo
        {
            public EffectInfo()
            {
            }

            public int EffectId { get; set; }

            public string Description { get; set; }

            public string Details { get; set; }

            public string GetEffectString()
            {
                // When details exist, the description gets a trailing asterisk and is wrapped by
                // UI_Manager.AddTooltip with the details as the tooltip. Otherwise the bare
                // description is returned.
                if (!string.IsNullOrEmpty(Details))
                {
                    return UI_Manager.AddTooltip(Description + " *", Details);
                }
                return Description;
            }
        }
    }

    public class AttributeInfo
    {
        public AttributeInfo()
        {
        }

        /// <summary>
        /// Attributes are keyed by this string, so it must be unique and non-null within its file.
        /// </summary>
        public string ID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    public class EffectText
    {
        public EffectText()
        {
        }

        public EffectTarget EffectTarget { get; set; }

        public Attrib Attrib { get; set; }

        public string Description { get; set; }
    }

    public class NotificationInfo
    {
        public NotificationInfo()
        {
        }

        /// <summary>
        /// Used as the key of Notifications, so ids must be unique within the file.
        /// </summary>
        public NotificationId Id { get; set; }

        public NotificationType Type { get; set; }

        public string Message { get; set; }

        public string GetMessage(params object[] stringReplacements)
        {
            // Message is a composite format string. A Message of "{0} captured {1}" with ("A",
            // "B") gives "A captured B". A placeholder beyond the arguments given makes
            // string.Format throw FormatException.
            return string.Format(Message, stringReplacements);
        }
    }

    public class FleetEventInfo
    {
        public FleetEventInfo()
        {
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    public class MissionInfo
    {
        public MissionInfo()
        {
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Faction { get; set; }

        public string OneLiner { get; set; }

        public string Discovery { get; set; }

        public string Completion { get; set; }
    }

    public class ShipLocalization
    {
        public ShipLocalization()
        {
        }

        public ShipRole[] ShipRoles { get; set; }

        public ShipClass[] ShipClasses { get; set; }
    }

    public class ShipClass
    {
        string _className;
        string _classDescription;

        public ShipClass()
        {
        }

        public UnitType Type { get; set; }

        /// <summary>
        /// The setter stores raw text, and each read passes it through LocalizeKeys, so the
        /// conversion runs on every access rather than at load time.
        /// </summary>
        public string ClassName { get { return _className.LocalizeKeys(); } set { _className = value; } }

        public string ClassDescription { get { return _classDescription.LocalizeKeys(); } set { _classDescription = value; } }
    }

    public class ShipRole
    {
        public ShipRole()
        {
        }

        public UnitRole Type { get; set; }

        public string RoleName { get; set; }
    }

    public class ShipChassis
    {
        public ShipChassis()
        {
        }

        public UnitType Type { get; set; }

        public string ChassisName { get; set; }

        public string ChassisDescription { get; set; }
    }

    public class FactionTerms
    {
        public FactionTerms()
        {
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string NameShort { get; set; }

        /// <summary>
        /// Chassis entries come nested in the factions file; unlike ShipClass, their text is
        /// returned exactly as stored.
        /// </summary>
        public ShipChassis[] ShipChassis { get; set; }
    }

    public class BuildingText
    {
        public BuildingText()
        {
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Branch { get; set; }

        public string Description { get; set; }

    }

    public class OutpostText
    {
        public OutpostText()
        {
        }

        /// <summary>
        /// Used directly as the Outposts dictionary key, so each OutpostType may appear only once
        /// in its file.
        /// </summary>
        public OutpostType Id { get; set; }

        public string Name { get; set; }

        public string Branch { get; set; }

        public string Description { get; set; }

        public string ShortDescription { get; set; }
    }
}
