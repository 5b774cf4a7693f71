/*
 * Edits one system template in the map editor. A left click on a body selects it, and a right
 * click builds a context menu from the current template and selection. Each menu action changes
 * the template's bodies, then calls RefreshMap to rebuild the hex lookup and redraw every
 * presenter and painter, then calls Save, which passes the template to the editor only when no two
 * bodies share a hex. LoadTemplate must run before any click, because the click handlers read the
 * current template without a null check. Awake builds a table of prototype bodies from the content
 * types, and the add menus copy from that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.MapEditor.Painters;
using Assets.Code.MapEditor.Templates;
using Assets.UI_Resources.UI_Scripts.Handlers;
using JetBrains.Annotations;
using Prosper;
using Prosper.Board;
using Starborne.Client.ContextHandling;
using Starborne.Client.MapEditor;
using Starborne.Commons.Board.Galaxy;
using Starborne.Commons.Board.NPCs;
using UnityEngine;

namespace Assets.Code.MapEditor
{
    public class EntityTemplateController : MonoBehaviour, IContextHandler<HexIndex>
    {
        private ASystemTemplate _currentTemplate;
        private ABody _selectedBody;

        /// <summary>
        /// Hex-to-integer lookup that the template refills on every refresh.
        /// </summary>
        private Dictionary<HexIndex, int> _map;
        /// <summary>
        /// Prototype bodies keyed by content id, built once in Awake; add actions insert copies of
        /// these, never the prototypes themselves.
        /// </summary>
        private Dictionary<int, OrbitingBody> _templateBodies;

        private TemplatePresenter _presenter;
        private TemplateHierarchyPresenter _hierarchy;
        private StrategicPointPainter _strategicPainter;
        private TemplatePainter _painter;

        [SerializeField, UsedImplicitly]
        private GameObject _selectionIndicator;

        private ContentPopup _content;
        private MainMapEditor _editor;

        [UsedImplicitly]
        private void Awake()
        {
            _presenter = FindObjectOfType<TemplatePresenter>();
            _hierarchy = GetComponent<TemplateHierarchyPresenter>();
            _editor = FindObjectOfType<MainMapEditor>();
            _content = FindObjectOfType<ContentPopup>();
            // The map is redrawn whenever the content popup raises ContentUpdated, not only after
            // this controller's own actions.
            _content.ContentUpdated += RefreshMap;
            _painter = FindObjectOfType<TemplatePainter>();
            _strategicPainter = FindObjectOfType<StrategicPointPainter>();

            _map = new Dictionary<HexIndex, int>();
            _selectedBody = null;

            _selectionIndicator.SetActive(false);

            _content.gameObject.SetActive(false);

            _templateBodies = new Dictionary<int, OrbitingBody>();
            // Each content type gives at most one prototype: RESOURCE becomes a Moon, PLANET a
            // Planet, DANGER a plain OrbitingBody, and other types get none; Dictionary.Add throws
            // if two types share an id.
            foreach (var c in CellContentProperties.GetContentTypes())
            {
                switch (c.Type)
                {
                    case ContentType.RESOURCE:
                        _templateBodies.Add(c.Id, new Moon { Name = c.Name, ContentId = c.Id });
                        break;
                    case ContentType.PLANET:
                        _templateBodies.Add(c.Id, new Planet { Name = c.Name, ContentId = c.Id });
                        break;
                    case ContentType.DANGER:
                        // DANGER prototypes get only a content id, with no Name, unlike the other
                        // two kinds.
                        _templateBodies.Add(c.Id, new OrbitingBody { ContentId = c.Id });
                        break;
                }
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // OnDisable undoes this registration and both subscriptions, so a disabled controller
            // gets no clicks or context requests.
            ContextManager.RegisterHandler(this);

            MapClickHandler.OnMapClick += OnMapClick;
            MapClickHandler.OnMapRightClick += OnMapRightClick;

            _selectedBody = null;
            _selectionIndicator.SetActive(false);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            ContextManager.UnregisterHandler<HexIndex>(this);

            MapClickHandler.OnMapClick -= OnMapClick;
            MapClickHandler.OnMapRightClick -= OnMapRightClick;
        }

        public void LoadTemplate(ASystemTemplate template)
        {
            _currentTemplate = template;
            // The selection is cleared before the refresh runs against the new template.
            _selectedBody = null;
            _selectionIndicator.SetActive(false);
            RefreshMap();
        }

        /// <summary>
        /// The order is fixed: the hex lookup is rebuilt first, then the hierarchy, the template
        /// painter and the strategic-point painter are updated, then bodies are keyed by position
        /// for the presenter.
        /// </summary>
        private void RefreshMap()
        {
            _map.Clear();
            _currentTemplate.PopulateMap(_map);
            _hierarchy.DisplayTemplate(_currentTemplate);
            _painter.DisplayTemplate(_currentTemplate);
            // Only bodies whose content type is marked as a strategic hex are passed on, as
            // positions.
            _strategicPainter.PaintStrategicPoints(_currentTemplate.GetBodies().Where(b => b.ContentType.IsStrategicHex).Select(b => b.Position));

            try
            {

                var bodies = new Dictionary<HexIndex, ABody>();
                var allBodies = _currentTemplate.GetBodies().ToList();
                foreach (var body in allBodies)
                {
                    // Indexer assignment rather than Add means two bodies on one hex do not throw
                    // here; the body later in GetBodies wins.
                    bodies[body.Position] = body;
                }
                _presenter.DisplayTemplate(bodies);

                // The indicator and popup follow the selected body, which may have moved through
                // "Move here"; this branch updates them but does not reactivate them.
                if (_selectedBody != null)
                {
                    _selectionIndicator.transform.position = _selectedBody.Position.ToVector3();
                    _content.Display(_selectedBody);
                }
                else
                {
                    if (_selectionIndicator.gameObject.activeSelf)
                        _selectionIndicator.gameObject.SetActive(false);
                    if (_content.gameObject.activeSelf)
                        _content.gameObject.SetActive(false);
                }

            }
            catch (Exception)
            {
                // Any failure in the presenter step ends the refresh silently, leaving the
                // indicator and popup as they were.
                return;
            }

        }

        /// <summary>
        /// Clicking an empty hex does nothing, so the current selection survives clicks on empty
        /// space.
        /// </summary>
        private void OnMapClick(HexIndex target)
        {
            // if the menu is open, we need to dismiss it. Do not do anything else
            if (CellMenuHandler.Instance.IsOpen())
            {
                CellMenuHandler.Instance.DismissMenuAnchor();
                return;
            }

            var body = _currentTemplate.GetBody(target);
            if (body != null)
            {
                _selectedBody = body;
                _selectionIndicator.transform.position = target.ToVector3();
                if (!_selectionIndicator.activeSelf)
                    _selectionIndicator.SetActive(true);
                _content.Display(_selectedBody);
                if (!_content.gameObject.activeSelf)
                    _content.gameObject.SetActive(true);
            }
           

        }

        public void OnMapRightClick(HexIndex target)
        {
            var context = new ContextObject();
            UpdateContext(target, context);

            // With no body on the hex and no selection, no actions are added and no menu opens.
            if (context.Actions.Count > 0)
            {
                CellMenuHandler.Instance.OpenMenuAt(target, context);
            }
        }

        /// <summary>
        /// There are two branches. A hex holding a body gets a disabled title, Rotate, a Change
        /// type submenu and, for orbiting bodies, Remove. An empty hex, when a body is selected,
        /// gets options that add children to the selected body at the clicked hex, or move the
        /// selected body there.
        /// </summary>
        public void UpdateContext(HexIndex target, ContextObject context)
        {
            var body = _currentTemplate.GetBody(target);
            if (body != null)
            {
                context.AddDisabled(body.ContentType.Name);
                context.Add("Rotate", OnRotatePressed, body);

                var changeType = new ContextObject
                {
                    Name = "Change type"
                };

                foreach (var t in GetAllowedTypes(body).ToList())
                {
                    changeType.Add(t.Name, OnChangeBodyType, body, t.Id);
                }

                // Stars also offer content id 0, under the label "Empty".
                if (body is Star)
                    changeType.Add("Empty", OnChangeBodyType, body, 0);

                // Starting locations and NPC locations have no allowed types, so they get no
                // Change type entry.
                if (changeType.Actions.Count > 0)
                    context.Add(changeType);

                // Only orbiting bodies can be removed; a Star gets no Remove entry.
                if (body is OrbitingBody orbBody)
                {
                    context.Add("Remove", OnRemoveBodyPressed, orbBody);
                }

            }
            else if (_selectedBody != null)
            {
                var planets = _templateBodies.Values.Where(tb => tb is Planet).ToList();
                if (planets.Count > 0)
                {
                    var addPlanet = new ContextObject
                    {
                        Name = "Add Planet"
                    };
                    foreach (var planet in planets)
                    {
                        addPlanet.Add(planet.ContentType.Name, OnAddBodyPressed, planet, _selectedBody, target);
                    }
                    context.Add(addPlanet);
                }

                var moons = _templateBodies.Values.Where(tb => tb is Moon).ToList();
                if (moons.Count > 0)
                {
                    var addMoon = new ContextObject
                    {
                        Name = "Add Moon"
                    };
                    foreach (var moon in moons)
                    {
                        addMoon.Add(moon.ContentType.Name, OnAddBodyPressed, moon, _selectedBody, target);
                    }
                    context.Add(addMoon);
                }

                // Given how Awake fills the table, these are the DANGER prototypes.
                var resources = _templateBodies.Values.Where(tb => !(tb is Moon) && !(tb is Planet)).ToList();
                if (resources.Count > 0)
                {
                    var addResource = new ContextObject
                    {
                        Name = "Add Resource"
                    };
                    foreach (var resource in resources)
                    {
                        addResource.Add(resource.ContentType.Name, OnAddBodyPressed, resource, _selectedBody, target);
                    }
                    context.Add(addResource);
                }


                // This StartingLocation instance serves only as a prototype; OnAddBodyPressed
                // inserts a copy of it.
                context.Add("Add Starting Location", OnAddBodyPressed, new StartingLocation(), _selectedBody, target);

                var addNpc = new ContextObject
                {
                    Name = "Add NPC"
                };
                addNpc.Add("Level 0", OnAddNpcPressed, _selectedBody, target, NPCStrength.DIFFICULTY_0);
                addNpc.Add("Level 1", OnAddNpcPressed, _selectedBody, target, NPCStrength.DIFFICULTY_1);
                addNpc.Add("Level 2", OnAddNpcPressed, _selectedBody, target, NPCStrength.DIFFICULTY_2);
                // The two pinata entries map to DIFFICULTY_3 and DIFFICULTY_4.
                addNpc.Add("HeavyShip Pinata", OnAddNpcPressed, _selectedBody, target, NPCStrength.DIFFICULTY_3);
                addNpc.Add("CapitalShip Pinata", OnAddNpcPressed, _selectedBody, target, NPCStrength.DIFFICULTY_4);
                context.Add(addNpc);

                context.Add("Move here", OnMoveBodyPressed, _selectedBody, target);


            }
        }

        /// <summary>
        /// Rotate(1) is applied while the body sits at HexIndex.Zero, and the old position is
        /// restored afterwards, so the body ends on the hex where it started.
        /// </summary>
        private void OnRotatePressed(ABody body)
        {
            var oldPos = body.Position;
            body.SetPosition(HexIndex.Zero);
            body.Rotate(1);
            body.SetPosition(oldPos);
            RefreshMap();
            Save();
        }

        private void OnAddBodyPressed(OrbitingBody body, ABody parent, HexIndex position)
        {
            // Copying keeps the shared prototype detached, so adding the same menu entry twice
            // gives two separate bodies.
            var copy = body.GetCopy() as OrbitingBody;
            copy.SetPosition(position);
            // A new body is linked both ways, into the parent's list and back to its parent;
            // removal relies on body.Parent.Bodies to find it again.
            parent.AddBody(copy);
            copy.SetParent(parent);

            RefreshMap();
            Save();
        }

        private void OnAddNpcPressed(ABody parent, HexIndex position, NPCStrength strength)
        {
            var npc = new NpcLocation(strength);
            npc.SetPosition(position);
            parent.AddBody(npc);
            npc.SetParent(parent);
            RefreshMap();
            Save();
        }

        private void OnRemoveBodyPressed(OrbitingBody body)
        {
            // Top-level bodies are removed from the template, and child bodies from their parent's
            // list.
            if (body.Parent == null)
                _currentTemplate.RemoveBody(body);
            else
                body.Parent.Bodies.Remove(body);

            // Drops the selection once the selected body is no longer among the template's bodies,
            // so the refresh then hides the indicator and popup.
            if (_selectedBody != null && !_currentTemplate.GetBodies().Contains(_selectedBody))
                _selectedBody = null;

            RefreshMap();
            Save();
        }

        private void OnMoveBodyPressed(ABody body, HexIndex target)
        {
            body.SetPosition(target);
            RefreshMap();
            Save();
        }


        /// <summary>
        /// Only the content id changes and the body keeps its class; GetAllowedTypes limits the
        /// offered ids to ones that match that class.
        /// </summary>
        private void OnChangeBodyType(ABody body, int bodyType)
        {
            body.ContentId = bodyType;
            RefreshMap();
            Save();

        }

        /// <summary>
        /// Every edit redraws the map, but an invalid template is not saved.
        /// </summary>
        private void Save()
        {
            if (CurrentTemplateIsValid())
                _editor.Save();
        }

        /// <summary>
        /// A template is valid when it is loaded and no two bodies share a hex: ToDictionary throws
        /// on a duplicate key. For example, two moons on the same hex give false, so nothing is
        /// saved.
        /// </summary>
        private bool CurrentTemplateIsValid()
        {
            if (_currentTemplate == null)
                return false;

            try
            {

                var dictionary = _currentTemplate.GetBodies().ToDictionary(b => b.Position, b => b);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Planets may switch among PLANET types, moons among RESOURCE types, and other orbiting
        /// bodies among DANGER types, except starting and NPC locations, which get none. Stars may
        /// switch among COP and NC types, and any other body gets none.
        /// </summary>
        private IEnumerable<CellContentType> GetAllowedTypes(ABody body)
        {
            if (body is OrbitingBody)
            {
                if (body is Planet)
                {
                    return CellContentProperties.GetContentTypes().Where(t => t.Type == ContentType.PLANET);
                }
                else if (body is Moon)
                {
                    return CellContentProperties.GetContentTypes().Where(t => t.Type == ContentType.RESOURCE);
                }
                else
                {
                    if (body is StartingLocation || body is NpcLocation)
                        return Enumerable.Empty<CellContentType>();
                    else
                        return CellContentProperties.GetContentTypes().Where(t => t.Type == ContentType.DANGER);
                }
            }
            else if (body is Star)
            {
                return CellContentProperties.GetContentTypes().Where(t => t.Type == ContentType.COP || t.Type == ContentType.NC);
            }
            return Enumerable.Empty<CellContentType>();
        }
    }
}
