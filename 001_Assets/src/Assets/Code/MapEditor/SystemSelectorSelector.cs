/*
 * Edits one system template in the map editor through a form of name, weight and type fields.
 * Select stores the template and copies its values into the form, and the buttons wired in Start
 * act on it. Save writes the form back into the template, CreateDuplicate adds an edited copy
 * through SystemTemplateManager, and Delete removes the template only while the delete toggle is
 * on. Each action then calls back into the MainMapEditor found in Awake.
 */
using System.Linq;
using Assets.Code.MapEditor.Templates;
using JetBrains.Annotations;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.MapEditor
{
    public class SystemSelectorSelector : MonoBehaviour
    {
        public ASystemTemplate Template { get; private set; }

        [UsedImplicitly][SerializeField] private InputField _nameField;
        [UsedImplicitly] [SerializeField] private InputField _weightField;
        [UsedImplicitly] [SerializeField] private Dropdown _typeSelector;

        [UsedImplicitly] [SerializeField] private Toggle _enableDelete;
        [UsedImplicitly] [SerializeField] private Button _deleteButton;

        [UsedImplicitly] [SerializeField] private Button _saveButton;
        [UsedImplicitly] [SerializeField] private Button _editButton;
        [UsedImplicitly] [SerializeField] private Button _duplicateButton;

        private MainMapEditor _editor;

        [UsedImplicitly]
        private void Awake()
        {
            _typeSelector.ClearOptions();
            // Duplicate enum values are dropped so each name shows once; the option index is later
            // cast straight to SystemType, which matches only while the values run 0, 1, 2 in
            // declaration order.
            _typeSelector.AddOptions(System.Enum.GetValues(typeof (SystemType)).Cast<SystemType>().Distinct().Select(t => t.ToString()).ToList());
            _editor = FindObjectOfType<MainMapEditor>();
        }

        [UsedImplicitly]
        void Start()
        {
            _enableDelete.onValueChanged.AddListener(OnDeleteChanged);
            _deleteButton.onClick.AddListener(Delete);
            _saveButton.onClick.AddListener(Save);
            _editButton.onClick.AddListener(Edit);
            _duplicateButton.onClick.AddListener(CreateDuplicate);
        }

        public void Select(ASystemTemplate template)
        {
            Template = template;
            ResetSelector();
        }

        public void ResetSelector()
        {
            // With no template selected the form keeps its current contents.
            if (Template == null)
                return;
            // Clearing the toggle also disables the delete button through OnDeleteChanged, so a
            // newly selected template starts guarded.
            _enableDelete.isOn = false;
            _nameField.text = Template.Name;
            _weightField.text = Template.Weight.ToString();
            _typeSelector.value = (int)Template.Type;
        }

        public void Delete()
        {
            if (!_enableDelete.isOn)
                return;
            _editor.DeleteTemplate(Template);
            _editor.DisplaySelector();
        }

        public void OnDeleteChanged(bool isOn)
        {
            _deleteButton.interactable = isOn;
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void Edit()
        {
            Close();
            _editor.EditTemplate(Template);
        }

        public void Save()
        {
            Template.Name = _nameField.text;
            Template.Type = (SystemType)_typeSelector.value;
            // int.Parse throws on empty or non-numeric text, leaving name and type already written
            // but the editor not saved.
            Template.Weight = int.Parse(_weightField.text);
            _editor.Save();
            _editor.DisplaySelector();
        }

        public void CreateDuplicate()
        {
            var newTemplate = Template.GetCopy();
            newTemplate.Name = _nameField.text;
            // An unchanged name gets a suffix, so duplicating "Alpha" yields "Alpha-copy".
            if (newTemplate.Name.Equals(Template.Name))
                newTemplate.Name += "-copy";
            newTemplate.Type = (SystemType)_typeSelector.value;
            newTemplate.Weight = int.Parse(_weightField.text);
            SystemTemplateManager.AddTemplate(newTemplate);
            _editor.Save();
            _editor.DisplaySelector();
        }

    }
}
