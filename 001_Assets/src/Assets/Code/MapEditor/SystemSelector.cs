/*
 * Lists system templates as toggle entries and previews the template that gets picked.
 * DisplaySelection destroys the old entries and spawns one prefab per template, all in one toggle
 * group. When a toggle changes, the entry's template is drawn through the scene's
 * TemplatePresenter and passed to the SystemSelectorSelector, which stays hidden until a template
 * is picked. Both scene objects are looked up once in Awake.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.MapEditor.Templates;
using JetBrains.Annotations;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.MapEditor
{
    public class SystemSelector : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private GameObject _entryPrefab;

        [UsedImplicitly, SerializeField]
        private Transform _content;

        [UsedImplicitly, SerializeField]
        private ToggleGroupCustom _contentGroup;

        [UsedImplicitly, SerializeField]
        private SystemSelectorSelector _selectorSelector;

        private MainMapEditor _editor;
        private TemplatePresenter _viewer;

        public void DisplaySelection(IEnumerable<ASystemTemplate> systems)
        {
            Clear();
            foreach (var system in systems)
            {
                var e = Instantiate(_entryPrefab);
                e.transform.SetParent(_content, false);
                e.SetActive(true);
                // Putting every entry in the same group means the group's ToggleChanged event
                // reports each pick to OnToggleChanged.
                e.GetComponent<ToggleCustom>().group = _contentGroup;
                var entry = e.GetComponent<SystemSelectorEntry>();
                entry.Init(system);
            }
        }
        
        private void Clear()
        {
            // Hiding the selector here means a fresh list starts with nothing picked.
            _selectorSelector.gameObject.SetActive(false);
            foreach (Transform t in _content)
                Destroy(t.gameObject);
        }

        [UsedImplicitly]
        private void Awake()
        {
            _editor = FindObjectOfType<MainMapEditor>();
            _viewer = FindObjectOfType<TemplatePresenter>();
            _contentGroup.ToggleChanged+=OnToggleChanged;
        }

        private void OnToggleChanged(ToggleCustom obj)
        {
            // A null toggle or an object without an entry component is ignored, so only real
            // entries trigger a preview.
            if (obj)
            {
                var entry = obj.gameObject.GetComponent<SystemSelectorEntry>();
                if (entry)
                    selectTemplate(entry.Template);
            }
        }

        private void selectTemplate(ASystemTemplate template)
        {
            Dictionary<HexIndex, int> map = new Dictionary<HexIndex, int>();
            template.PopulateMap(map);
            // Bodies are keyed by position, so ToDictionary throws if two bodies in a template
            // share a hex.
            _viewer.DisplayTemplate(template.GetBodies().ToDictionary(b => b.Position, b => b));
            _selectorSelector.gameObject.SetActive(true);
            _selectorSelector.Select(template);
        }

        public void Cancel()
        {
            _editor.ResetEditor();
        }
    }
}
