/*
 * Loads each static game-data set: every Load method reads one JSON content type from
 * JsonFileManager, deserializes it with Json.NET into its definitions type, and passes the result
 * to that rule set's static Initialize or Init call. Building rules, outpost rules, unit rules,
 * station rules, achievements and cards are read with a ConditionalNameBinder and type-name
 * handling so polymorphic members can be rebuilt. Attribute definitions, cell content, game rules
 * and game events are read with default settings. No method catches exceptions, so malformed
 * content throws straight out to the caller.
 */
using Newtonsoft.Json;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Cards;
using Prosper.Attributes.RestrictionsConditions;
using Prosper.Board;
using Prosper.Serialization;
using Starborne.Achievements;
using Starborne.Commons.Managers;
using Starborne.GameRules.Structures;
using Starborne.GameRules.Units;
using System.Collections.Generic;

namespace Starborne.ClientModel.Handlers {
    public static class RuleSetHandler {
        public static void LoadAttributeDefinitions() {
            string attributeDefinitionsContent = JsonFileManager.GetContentOf(JsonFileType.AttributeDefinitions);
            List<AttributeDefinition> loadedAttributeDefs = JsonConvert.DeserializeObject<List<AttributeDefinition>>(attributeDefinitionsContent);

            Prosper.GameAttributes.Initialize(loadedAttributeDefs);
        }

        public static void LoadBuildingRules() {
            string buildingRuleContent = JsonFileManager.GetContentOf(JsonFileType.BuildingRules);

            // ConditionalNameBinder is given a format pattern with an open {0} placeholder, naming
            // the RestrictionsConditions namespace in Starborne.Client.Libraries; set as the
            // Binder, it is what Json.NET asks to turn each $type name found in the JSON into a
            // type.
            ConditionalNameBinder binder = new ConditionalNameBinder("Prosper.Attributes.RestrictionsConditions.{0}, Starborne.Client.Libraries");

            BuildingRuleDefinitions buildingRuleDefinitions = JsonConvert.DeserializeObject<BuildingRuleDefinitions>(buildingRuleContent, new JsonSerializerSettings {
                                                                                                                        TypeNameHandling = TypeNameHandling.Auto,
                                                                                                                        Binder = binder
                                                                                                                    });

            BuildingRules.Initialize(buildingRuleDefinitions);
        }

        public static void LoadOutpostRules() {
            string buildingRuleContent = JsonFileManager.GetContentOf(JsonFileType.OutpostRules);

            // Same binder pattern and TypeNameHandling.Auto as building rules; the local is named
            // buildingRuleDefinitions but holds OutpostRuleDefinitions.
            ConditionalNameBinder binder = new ConditionalNameBinder("Prosper.Attributes.RestrictionsConditions.{0}, Starborne.Client.Libraries");

            OutpostRuleDefinitions buildingRuleDefinitions = JsonConvert.DeserializeObject<OutpostRuleDefinitions>(buildingRuleContent, new JsonSerializerSettings {
                                                                                         TypeNameHandling = TypeNameHandling.Auto,
                                                                                         Binder = binder
                                                                                     });

            OutpostRules.Initialize(buildingRuleDefinitions);
        }

        public static void LoadUnitRules() {
            string unitRuleContent = JsonFileManager.GetContentOf(JsonFileType.UnitRules);

            // Unit rules bind into the Cards.Slots namespace instead, and use TypeNameHandling.All
            // rather than Auto.
            ConditionalNameBinder binder = new ConditionalNameBinder("Starborne.Shared.Commons.Attributes.Cards.Slots.{0}, Starborne.Client.Libraries");

            JsonSerializerSettings settings = new JsonSerializerSettings() ;
            settings.TypeNameHandling = TypeNameHandling.All;
            settings.Binder = binder;

            UnitRuleDefinitions unitRuleDefinitions = JsonConvert.DeserializeObject<UnitRuleDefinitions>(unitRuleContent, settings);

            UnitRules.Initialize(unitRuleDefinitions);
        }

        public static void LoadAchievementDefinitions() {
            string achievementContent = JsonFileManager.GetContentOf(JsonFileType.Achievements);

            // Achievements bind into the Triggers namespace, so $type names in this file resolve
            // to trigger types.
            ConditionalNameBinder binder = new ConditionalNameBinder("Starborne.Achievements.Triggers.{0}, Starborne.Client.Libraries");

            IEnumerable<Achievement> achievements 
                = JsonConvert.DeserializeObject<IEnumerable<Achievement>>(achievementContent, new JsonSerializerSettings {
                    TypeNameHandling = TypeNameHandling.Auto,
                    Binder = binder
                });

            AchievementProperties.Initialize(achievements);
        }

        public static void LoadCards() {
            string cardContent = JsonFileManager.GetContentOf(JsonFileType.Cards);


            // Cards reuse the RestrictionsConditions pattern from building and outpost rules.
            ConditionalNameBinder binder = new ConditionalNameBinder("Prosper.Attributes.RestrictionsConditions.{0}, Starborne.Client.Libraries");

            List<Card> cards = JsonConvert.DeserializeObject<List<Card>>(cardContent, new JsonSerializerSettings {
                                                TypeNameHandling = TypeNameHandling.Auto,
                                                Binder = binder
                                            });

            CardHandler.Init(cards);
        }

        public static void LoadCellContent() {
            string cellContent = JsonFileManager.GetContentOf(JsonFileType.CellContent);
            // Read with default settings, so no binder or type-name handling is involved.
            List<CellContentType> cellContentList = JsonConvert.DeserializeObject<List<CellContentType>>(cellContent);

            CellContentProperties.Init(cellContentList);
        }

        public static void LoadGameRules()
        {
            string gameRuleContent = JsonFileManager.GetContentOf(JsonFileType.GameRules);
            GameRuleDefinitions json = JsonConvert.DeserializeObject<GameRuleDefinitions>(gameRuleContent);

            Prosper.GameRules.Initialize(json);
        }

        public static void LoadStationRules()
        {
            string stationRuleContent = JsonFileManager.GetContentOf(JsonFileType.StationRules);

            // Same setup as unit rules: the Cards.Slots pattern with TypeNameHandling.All.
            ConditionalNameBinder binder = new ConditionalNameBinder("Starborne.Shared.Commons.Attributes.Cards.Slots.{0}, Starborne.Client.Libraries");

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.All;
            settings.Binder = binder;

            StationRuleDefinitions stationRuleDefinitions = JsonConvert.DeserializeObject<StationRuleDefinitions>(stationRuleContent, settings);

            StationRules.Initialize(stationRuleDefinitions);
        }

        public static void LoadGameEvents()
        {
            string gameEventsContent = JsonFileManager.GetContentOf(JsonFileType.GameEvents);

            // Like game rules, read with default settings and handed straight to
            // GameEventRules.Initialize.
            var rules = JsonConvert.DeserializeObject<GameEventDefinitions>(gameEventsContent);

            GameEventRules.Initialize(rules);
        }
    }

}
