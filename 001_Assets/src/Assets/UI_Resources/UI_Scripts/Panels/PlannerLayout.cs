/*
 * Builds and refreshes a station planner screen where building, outpost and module nodes sit on
 * hand-placed locator objects and are joined by requirement lines. Setup clears the old nodes,
 * then pulls new ones from a view-element pool, parents each to the locator whose id matches a
 * string key, and stores it in a dictionary under that key. Display and the Update methods then
 * redraw those nodes against a Station. In the editor, context-menu methods create or rename
 * locators from rule JSON files, and gizmo callbacks draw red lines between locators from the
 * building requirements in those files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Object_Pools;
using Assets.UI_Resources.UI_Scripts.Panels;
using Newtonsoft.Json;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.Serialization;
using Prosper.UI.Builder;
using Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels.StationPlanner;
using Starborne.GameRules.Structures;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class PlannerLayout : MonoBehaviour
    {
        /// <summary>
        /// When set, CreateLayout adds requirement-line prefabs between nodes after they are
        /// placed.
        /// </summary>
        public bool DrawLines;

        public PlannerBuildingNode PlannerBuildingNodePrefab;
        public PlannerOutpostNode PlannerOuptostNodePrefab;
        public PlannerModuleNode PlannerModuleNodePrefab;
        public GameObject PlannerLinePrefab;
        public Transform Container;

        /// <summary>
        /// The three container and label arrays are paired by index with the three station levels
        /// shown by UpdateStationLevelsDisplay. Each array is iterated, so none may be null when
        /// Display runs.
        /// </summary>
        public GameObject[] StationLevelLockedContainer1;
        public GameObject[] StationLevelLockedContainer2;
        public GameObject[] StationLevelLockedContainer3;
        public TextMeshProUGUI[] StationLevelLabels1;
        public TextMeshProUGUI[] StationLevelLabels2;
        public TextMeshProUGUI[] StationLevelLabels3;

        [Sirenix.OdinInspector.HideInEditorMode]
        public BuildingDetailPopup DetailPopup;

        /// <summary>
        /// Last station passed to Display; only its Level is read here.
        /// </summary>
        private Station _station;
        /// <summary>
        /// Rules and locators loaded for editor gizmos only. Both stay null until
        /// OnDrawGizmosSelected first runs SetupBuildingsRequirements.
        /// </summary>
        private BuildingRuleDefinitions _rules;
        private PlannerNodeLocator[] _locators;

        /// <summary>
        /// Filled by OnValidate from Container's children; CreateLayout matches nodes against this
        /// list, not against _locators.
        /// </summary>
        [Sirenix.OdinInspector.HideInEditorMode, SerializeField]
        public List<PlannerNodeLocator> PlannerNodeLocators = new List<PlannerNodeLocator>();

        /// <summary>
        /// The three node dictionaries are keyed by the strings from GetBuildingNodeKey,
        /// GetOutpostNodeKey and GetModuleNodeKey, so a lookup from a rule id must use the same
        /// helper.
        /// </summary>
        private readonly Dictionary<string, PlannerBuildingNode> _layoutBuildings = new Dictionary<string, PlannerBuildingNode>();
        private readonly Dictionary<string, PlannerOutpostNode> _layoutOutposts = new Dictionary<string, PlannerOutpostNode>();
        private readonly Dictionary<string, PlannerModuleNode> _layoutModules = new Dictionary<string, PlannerModuleNode>();
        /// <summary>
        /// Locator id to RectTransform, used by OnDrawGizmos to find both ends of each requirement
        /// line.
        /// </summary>
        private readonly Dictionary<string, RectTransform> _transforms = new Dictionary<string, RectTransform>();
        /// <summary>
        /// Each pair is (dependent locator id, required building key), as built by
        /// RefreshRequirementLines.
        /// </summary>
        private readonly List<Tuple<string, string>> _requirementLines = new List<Tuple<string, string>>();
        /// <summary>
        /// Every pooled element pulled by the Setup*Type methods, kept so Clear can return each one
        /// to the pool.
        /// </summary>
        private readonly Stack<AViewElement> _plannerNodes = new Stack<AViewElement>();

        /// <summary>
        /// The first selected-gizmo pass only loads rules and locators; later passes rebuild the
        /// line list from the loaded rules.
        /// </summary>
        protected void OnDrawGizmosSelected()
        {
            if (_rules == null || _locators == null)
            {
                SetupBuildingsRequirements();
                return;
            }

            RefreshRequirementLines();
        }

        protected void OnDrawGizmos()
        {
            Gizmos.color = Color.red;

            // Both ends are looked up by key, so every required building in the rules needs a
            // locator whose id matches its building key.
            foreach (var requirementLine in _requirementLines)
            {
                var first = _transforms[requirementLine.First];
                var second = _transforms[requirementLine.Second];
                // The rect centre is in local space, so it is moved to world space before drawing.
                var p1 = first.TransformPoint(first.rect.center);
                var p2 = second.TransformPoint(second.rect.center);

                Gizmos.DrawLine(p1, p2);
            }
        }

        protected void OnValidate()
        {
            // Clearing first keeps locators that were deleted from the hierarchy out of the list.
            PlannerNodeLocators.Clear();
            PlannerNodeLocators.AddRange(Container.GetComponentsInChildren<PlannerNodeLocator>());
        }

        public void Setup()
        {
            // The old nodes go back to the pool before new ones are pulled, so the dictionaries
            // never hold nodes from two layouts.
            Clear();

            CreateLayout();
        }

        public void Display(Station station)
        {
            _station = station;

            foreach (PlannerBuildingNode node in _layoutBuildings.Values)
                node.Display(station);

            foreach (PlannerOutpostNode node in _layoutOutposts.Values)
                node.Display(station);

            foreach (PlannerModuleNode node in _layoutModules.Values)
                node.Display(station);

            UpdateStationLevelsDisplay(_station.Level);
            // Passing null resets the detail popup after each redraw.
            DetailPopup.Setup(null);
        }

        public void UpdateBuildings(Station station, params int[] buildings)
        {
            // Every building node is redrawn whatever ids are passed. The ids only decide which
            // outpost nodes get redrawn.
            foreach (PlannerBuildingNode node in _layoutBuildings.Values)
            {
                node.UpdateAdminIcon(station);
                node.UpdateStatusReadyForUpgradeImages(station);
                node.Display(station);
            }

            foreach (PlannerOutpostNode node in _layoutOutposts.Values)
            {
                // An outpost is redrawn if any of its required buildings is in the changed list or
                // is affected by a changed building. The break keeps it to one redraw per outpost.
                foreach (var requiredBuilding in node.Type.RequiredBuildings)
                    if (buildings.Contains(requiredBuilding.Id)  || buildings.Any(bId => BuildingRules.IsAffectedBy(requiredBuilding.Id, bId)))
                    {
                        node.Display(station);
                        break;
                    }
            }

            DetailPopup.Setup(null);
        }

        public void UpdateCards(Station station, CardSlotIndex index)
        {
            // Only module nodes for the changed slot are redrawn, along with the building and
            // outpost nodes listed as depending on that slot.
            foreach (var node in _layoutModules.Values.Where(n => n.StationModuleSlot.Index == index))
            {
                node.Display(station);

                if (node.StationModuleSlot.DependentBuildingIds != null)
                {
                    bool B(PlannerBuildingNode n) => node.StationModuleSlot.DependentBuildingIds.Contains(n.Type.Id);
                    foreach (PlannerBuildingNode childNode in _layoutBuildings.Values.Where(B))
                        childNode.Display(station);
                }

                if (node.StationModuleSlot.DependentOutpostEntries != null)
                {
                    // Outposts are matched on type alone, so every numbered node of a dependent
                    // outpost type is redrawn.
                    bool O(PlannerOutpostNode n) => node.StationModuleSlot.DependentOutpostEntries.Any(o => o.OutpostType == n.Type.Type);
                    foreach (PlannerOutpostNode childNode in _layoutOutposts.Values.Where(O))
                        childNode.Display(station);
                }
            }

            // After the slot-specific pass, all building nodes are refreshed again.
            foreach (var node in _layoutBuildings.Values)
            {
                node.UpdateAdminIcon(station);
                node.UpdateStatusReadyForUpgradeImages(station);
                node.Display(station);
            }

            DetailPopup.Setup(null);
        }

        public void UpdateOutpost(Station station, params Outpost[] outposts)
        {
            // Matching is by outpost type, so changing one outpost redraws every numbered node of
            // that type.
            foreach (PlannerOutpostNode node in _layoutOutposts.Values)
                if (outposts.Any(o => o.OPType == node.Type.Type))
                {
                    node.Display(station);
                }
        }

        /// <summary>
        /// Editor tool: for each building type known to the UI image handler and found in the rules
        /// file, it adds an empty locator under Container. The locator is named "Name Id", with its
        /// Id set to the building key, for example "b12" for type 12.
        /// </summary>
        [ContextMenu("Populate Buildings Locators")]
        public void PopulateBuildingsLocators()
        {
            var rules = RuleDefinitions<BuildingRuleDefinitions>("BUILDING_DEFINITIONS");

            if (rules == null)
                return;

            var uiProps = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance;

            foreach (var type in uiProps.BuildingTypes)
            {
                var buildingType = rules.BuildingTypes.FirstOrDefault(t => t.Id == type.TypeId);
                // Types with no rule definition get no locator.
                if (buildingType == null)
                    continue;

                var locatorGameObject = new GameObject(buildingType.Name + " " + type.TypeId);
                locatorGameObject.transform.SetParent(Container, false);
                // Container is a UI hierarchy, so the new object needs a RectTransform to be
                // placed.
                locatorGameObject.AddComponent<RectTransform>();

                var locator = locatorGameObject.AddComponent<PlannerNodeBuildingLocator>();
                locator.Id = GetBuildingNodeKey(type.TypeId);
                locator.BuildingId = type.TypeId;
                locator.LocatorType = PlannerNodeLocator.Type.Building;
            }
        }

        /// <summary>
        /// Editor tool: adds MaxOutpostsCount locators per outpost definition, numbered from 0.
        /// This uses the same count and key format that CreateLayout later matches.
        /// </summary>
        [ContextMenu("Populate Outpost Locators")]
        public void PopulateOutpostLocators()
        {
            var rules = RuleDefinitions<OutpostRuleDefinitions>("OUTPOST_DEFINITIONS");

            if (rules == null)
                return;

            foreach (var definition in rules.Definitions)
            {
                for (int i = 0; i < MaxOutpostsCount(definition.Type); i++)
                {
                    // The name carries the numeric enum value and slot number, as in the node key.
                    var locatorGameObject = new GameObject("Outpost " + definition.Name + " " + (int)definition.Type + " " + i);
                    locatorGameObject.transform.SetParent(Container, false);
                    locatorGameObject.AddComponent<RectTransform>();

                    var locator = locatorGameObject.AddComponent<PlannerNodeOutpostLocator>();
                    locator.Number = i;
                    locator.Id = GetOutpostNodeKey(definition.Type, i);
                    locator.LocatorType = PlannerNodeLocator.Type.Outpost;
                }
            }
        }

        /// <summary>
        /// Editor tool: renames each building locator under this object to "Name BuildingId" from
        /// the rules file. Locators without a definition, or already named that way, are left
        /// alone.
        /// </summary>
        [ContextMenu("Rename Buildings Locators")]
        public void RenameBuildingsLocators()
        {
            var rules = RuleDefinitions<BuildingRuleDefinitions>("BUILDING_DEFINITIONS");
            if (rules == null)
                return;

            var locators = GetComponentsInChildren<PlannerNodeBuildingLocator>();
            Debug.Log("Renaming Buildings: checking " + locators.Length + " nodes");

            foreach (var loc in locators)
            {
                var defn = rules.BuildingTypes.FirstOrDefault(t => t.Id == loc.BuildingId);
                if (defn == null)
                    continue;

                var newName = defn.Name + " " + loc.BuildingId;
                if (loc.gameObject.name == newName)
                    continue;

                Debug.Log("Renaming Building '" + loc.gameObject.name + "' to '" + newName);
                loc.gameObject.name = newName;
            }
        }

        /// <summary>
        /// Loads building rules, gathers every locator under this object, and maps each locator id
        /// to its RectTransform. It then builds the line list. If the rules file is missing, it
        /// returns early and leaves _locators unchanged.
        /// </summary>
        private void SetupBuildingsRequirements(bool log = false)
        {
            _rules = RuleDefinitions<BuildingRuleDefinitions>("BUILDING_DEFINITIONS");
            if (_rules == null)
                return;

            _locators = GetComponentsInChildren<PlannerNodeLocator>();

            _transforms.Clear();
            // Dictionary.Add throws if two locators share an Id, so locator ids must be unique.
            foreach (PlannerNodeLocator locator in _locators)
                _transforms.Add(locator.Id, locator.GetComponent<RectTransform>());

            if (log)
                Debug.Log(_locators.Length + " node(s) found");

            RefreshRequirementLines(log);
        }

        private void RefreshRequirementLines(bool log = false)
        {
            if (_locators == null)
                return;

            _requirementLines.Clear();

            foreach (var loc in _locators)
            {
                // A locator counts as a building only if its Id equals the key of some rule
                // building type; outpost and module locators find no match and are skipped.
                var building = _rules.BuildingTypes.FirstOrDefault(t => GetBuildingNodeKey(t.Id).Equals(loc.Id));
                if (building == null)
                    continue;

                foreach (BuildingRequirement requirement in building.Required)
                {
                    if (log)
                        Debug.Log("Preview node requirement " + loc.Id + " to " + requirement.Id);

                    _requirementLines.Add(new Tuple<string, string>(loc.Id, GetBuildingNodeKey(requirement.Id)));
                }
            }
        }

        /// <summary>
        /// Searches the project's Assets folder recursively for "&lt;name&gt;.json" and
        /// deserializes the first match. When there are no matches, it logs an error and returns
        /// null, and callers then stop.
        /// </summary>
        private static T RuleDefinitions<T>(string name) where T : class
        {
            string[] results = Directory.GetFiles(Application.dataPath, name + ".json", SearchOption.AllDirectories);
            if (results.Length == 0)
            {
                Debug.LogError("No instance of " + name + " was found in the current project (" + Application.dataPath + ")");
                return null;
            }

            Debug.Log(results.Length + " instance(s) of " + name + " found in the current project");

            string file = File.ReadAllText(results[0]);
            // Type names in the JSON are bound through this format string, so polymorphic
            // restriction-condition entries resolve to classes in that namespace and assembly.
            var binder = new ConditionalNameBinder("Prosper.Attributes.RestrictionsConditions.{0}, Starborne.Client.Libraries");
            return JsonConvert.DeserializeObject<T>(file, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Binder = binder,
            });
        }

        /// <summary>
        /// Level N unlocks the first N of the three groups. For example, level 2 gives i=0
        /// (0&lt;=1) and i=1 (1&lt;=1) unlocked, and i=2 locked. The third group's lock containers
        /// then stay active and its labels read "Station Level 04" with the locked suffix. Level 0
        /// or below locks all three.
        /// </summary>
        private void UpdateStationLevelsDisplay(int level)
        {
            GameObject[][] containers = { StationLevelLockedContainer1, StationLevelLockedContainer2, StationLevelLockedContainer3 };
            TextMeshProUGUI[][] labels = { StationLevelLabels1, StationLevelLabels2, StationLevelLabels3 };

            for (int i = 0; i < 3; i++)
            {
                // An unlocked group hides its lock overlay objects.
                bool unlocked = i <= level - 1;

                foreach (GameObject obj in containers[i])
                    obj.SetActive(!unlocked);

                foreach (TextMeshProUGUI label in labels[i])
                    label.text = LevelContainerText(i, unlocked);
            }
        }

        private static string LevelContainerText(int i, bool unlocked)
        {
            // Group index 0..2 is shown as "02".."04" by prefixing "0" to i+2. The non-breaking
            // spaces keep "Station Level NN" from wrapping.
            return string.Format("Station\u00A0Level\u00A0{0} {1}", "0" + (i + 2), unlocked ? string.Empty : " (Locked)");
        }

        /// <summary>
        /// Places nodes in three passes: buildings, then outposts, then module slots. Any
        /// definition without a matching locator is skipped. Lines are drawn only after all three
        /// passes, because CreateLine looks up nodes in the dictionaries those passes fill.
        /// </summary>
        private void CreateLayout()
        {
            var bLocators = PlannerNodeLocators.OfType<PlannerNodeBuildingLocator>().ToArray();
            foreach (BuildingDefinition buildingDefinition in BuildingRules.GetDefinitions())
            {
                var locator = bLocators.FirstOrDefault(x => x.BuildingId == buildingDefinition.Id);
                // Unity's overloaded bool conversion is used here, so a missing or destroyed
                // locator both count as absent.
                if (!locator)
                    continue;

                var element = SetupBuildingType(buildingDefinition);
                element.transform.SetParent(locator.transform, false);
                element.transform.localPosition = Vector3.zero;
            }

            var oLocators = PlannerNodeLocators.OfType<PlannerNodeOutpostLocator>().ToArray();
            foreach (OutpostType type in Enum.GetValues(typeof(OutpostType)))
            {
                OutpostDefinition outpostDefinition = OutpostRules.GetDefinition(type);
                if (outpostDefinition == null)
                    continue;

                // An outpost type with several slots, such as Nexus with 4, tries keys numbered 0
                // to 3, and each key needs its own locator.
                int count = MaxOutpostsCount(type);
                for (var number = 0; number < count; number++)
                {
                    string key = GetOutpostNodeKey(type, number);

                    var locator = oLocators.FirstOrDefault(x => x.Id.Equals(key));
                    if (!locator)
                        continue;

                    var element = SetupOutpostType(outpostDefinition, number);
                    element.transform.SetParent(locator.transform, false);
                    element.transform.localPosition = Vector3.zero;
                }
            }

            var mLocators = PlannerNodeLocators.OfType<PlannerNodeModuleLocator>().ToArray();
            // Only card slots that are StationModuleSlot get module nodes.
            foreach (var moduleSlot in StationRules.Current.CardSlotConfiguration
                                               .Values.OfType<StationModuleSlot>())
            {
                var locator = mLocators.FirstOrDefault(x => x.SlotIndex == moduleSlot.Index);
                if (!locator)
                    continue;

                var element = SetupModuleType(moduleSlot);
                element.transform.SetParent(locator.transform, false);
                element.transform.localPosition = Vector3.zero;
            }

            if (DrawLines)
            {
                foreach (var node in _layoutBuildings.Values)
                    foreach (var b in node.Type.Required)
                        CreateLine(b, node);

                foreach (var node in _layoutOutposts.Values)
                    foreach (var b in node.Type.RequiredBuildings)
                        CreateLine(b, node);

                foreach (var node in _layoutModules.Values)
                {
                    if (node.StationModuleSlot.HideDependencies)
                        continue;

                    // The module's incoming-line handle is hidden here; it is re-enabled only if
                    // some later line ends at this module.
                    node.HandleLineInImage.enabled = false;

                    var bIds = node.StationModuleSlot.DependentBuildingIds;
                    // This yields the slot index of the current module node, which becomes the
                    // Card requirement id.
                    var mIndex = _layoutModules.FirstOrDefault(x => x.Value == node).Value.StationModuleSlot.Index;

                    // A synthetic Card requirement lets CreateLine draw from the module to each
                    // dependent building or outpost.
                    var req = new BuildingRequirement { RequirementType = BuildingRequirement.NodeRequirementType.Card, Id = (int)mIndex };

                    if (bIds != null)
                    {
                        foreach (int bId in bIds)
                        {
                            var bKey = GetBuildingNodeKey(bId);
                            if (_layoutBuildings.ContainsKey(bKey))
                                CreateLine(req, _layoutBuildings[bKey]);
                        }
                    }

                    var oEntries = node.StationModuleSlot.DependentOutpostEntries;
                    if (oEntries != null)
                    {
                        foreach (var oEntry in oEntries)
                        {
                            // SubIndex selects which numbered outpost node of that type gets the
                            // line.
                            var oKey = GetOutpostNodeKey(oEntry.OutpostType, oEntry.SubIndex);
                            if (_layoutOutposts.ContainsKey(oKey))
                                CreateLine(req, _layoutOutposts[oKey]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parents a new line prefab to the required node's LineOut point and registers it on the
        /// dependent node. It then enables the handle images at both ends. Any lookup failure is
        /// logged and the line object stays unparented.
        /// </summary>
        private void CreateLine(BuildingRequirement requirement, PlannerNodeBase dependent)
        {
            var lineGameObject = Instantiate(PlannerLinePrefab);
            var line = lineGameObject.GetComponent<PlannerRequirementLine>();

            try
            {
                // Get the Node for the Building/Module
                string bNodeKey = GetBuildingNodeKey(requirement.Id);
                // The requirement id is first tried as a building key; if no building node has it,
                // the id is cast to a card slot index and the module dictionary is used. That
                // lookup throws when neither exists, which the catch logs.
                PlannerNodeBase node = _layoutBuildings.ContainsKey(bNodeKey)
                    ? (PlannerNodeBase)_layoutBuildings[bNodeKey]
                    : _layoutModules[GetModuleNodeKey((CardSlotIndex)requirement.Id)];

                Transform point = node.LineOut;
                line.transform.SetParent(point, false);
                dependent.RequirementLines.Add(line);
                line.Setup(requirement, point, dependent.LineIn);

                node.HandleLineOutImage.enabled = true;
                dependent.HandleLineInImage.enabled = true;
            }
            catch (Exception e)
            {
                Debug.Log($"{e} - Unable to create line for requirement {requirement.Id} ({requirement.RequirementType})\n\n");
            }
        }

        private void Clear()
        {
            // Elements go back to the pool before the dictionaries are cleared, since the
            // dictionaries only hold components on those elements.
            while (_plannerNodes.Count != 0)
                SingletonMonoBehaviour<ViewElementPool>.Instance.Push(_plannerNodes.Pop());
            _layoutBuildings.Clear();
            _layoutOutposts.Clear();
            _layoutModules.Clear();
        }

        /// <summary>
        /// Pulls a building node from the pool, records it for Clear, initialises it with the
        /// definition and popup, and stores it under its building key. A duplicate building id
        /// throws, while the outpost and module versions return null instead.
        /// </summary>
        private AViewElement SetupBuildingType(BuildingDefinition type)
        {
            string key = GetBuildingNodeKey(type.Id);
            if (_layoutBuildings.ContainsKey(key))
                throw new Exception("A node of this type is already present! node:" + type.Name);

            AViewElement element = SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(PlannerBuildingNodePrefab, false);
            _plannerNodes.Push(element);
            var node = element.GetComponent<PlannerBuildingNode>();
            node.Init(null);
            node.Setup(type, DetailPopup);

            _layoutBuildings.Add(key, node);
            return element;
        }

        private AViewElement SetupOutpostType(OutpostDefinition type, int number)
        {
            string key = GetOutpostNodeKey(type.Type, number);
            if (_layoutOutposts.ContainsKey(key))
                return null;

            AViewElement element = SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(PlannerOuptostNodePrefab, false);
            _plannerNodes.Push(element);
            var node = element.GetComponent<PlannerOutpostNode>();
            node.Init(null);
            node.Setup(type, number, DetailPopup);

            _layoutOutposts.Add(key, node);
            return element;
        }

        private AViewElement SetupModuleType(StationModuleSlot moduleSlot)
        {
            string key = GetModuleNodeKey(moduleSlot.Index);
            if (_layoutModules.ContainsKey(key))
                return null;

            AViewElement element = SingletonMonoBehaviour<ViewElementPool>.Instance.Pull(PlannerModuleNodePrefab, false);
            _plannerNodes.Push(element);
            var node = element.GetComponent<PlannerModuleNode>();
            node.Init(null);
            node.Setup(moduleSlot);

            _layoutModules.Add(key, node);
            return element;
        }

        /// <summary>
        /// Number of planner slots per outpost type. Both locator creation and layout use this, so
        /// the two stay in step.
        /// </summary>
        private int MaxOutpostsCount(OutpostType type)
        {
            switch (type)
            {
                case OutpostType.Crucible: return 2;
                case OutpostType.Nexus: return 4;
                default: return 1;
            }
        }

        private string GetModuleNodeKey(CardSlotIndex slotIndex)
        {
            // Module key: "m" plus the numeric slot index.
            return string.Format("m{0}", (int)slotIndex);
        }

        private string GetBuildingNodeKey(int buildingId)
        {
            // Building key: "b" plus the building id, for example "b7".
            return string.Format("b{0}", buildingId);
        }

        private string GetOutpostNodeKey(OutpostType type, int number)
        {
            // Outpost key: "o", the numeric enum value, a dash and the slot number, for example
            // "o3-1" for value 3, slot 1.
            return string.Format("o{0}-{1}", (int)type, number);
        }
    }
}
