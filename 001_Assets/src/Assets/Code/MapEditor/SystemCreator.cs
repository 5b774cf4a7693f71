/*
 * Collects a name, a system type and a weight from a small form and hands a new solar-system
 * template built from them to the scene's MainMapEditor. Init resets the form, Create builds and
 * submits the template, and Cancel resets the editor without creating anything.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Starborne.Commons.Board.Galaxy;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.MapEditor.Templates;

namespace Assets.Code.MapEditor
{
    public class SystemCreator : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private InputField _nameInput;

        [UsedImplicitly, SerializeField]
        private Dropdown _typeSelector;

        [UsedImplicitly, SerializeField]
        private InputField _weightInput;

        /// <summary>
        /// Found once in Awake; Create and Cancel both depend on it being present in the scene.
        /// </summary>
        private MainMapEditor _editor;
        public SystemCreator() { }

        [UsedImplicitly]
        private void Awake()
        {
            _editor = FindObjectOfType<MainMapEditor>();
            _typeSelector.ClearOptions();
            // The dropdown lists one name per SystemType value in value order (aliases left out), so
            // an option's index is cast straight back to the enum in Create.
            _typeSelector.AddOptions(Enum.GetValues(typeof(SystemType)).Cast<SystemType>().Distinct().Select(t => t.ToString()).ToList());
        }

        public void Create()
        {
            var name = _nameInput.text;
            var type = (SystemType)_typeSelector.value;
            // int.Parse throws on empty or non-numeric text, so the field must hold a whole
            // number; Init seeds it with "0" so that an untouched form parses.
            var weight = int.Parse(_weightInput.text);
            // Every created template gets a star with the same fixed content id; only the name,
            // type and weight come from the form.
            _editor.CreateTemplate(new SolarSystemTemplate { Name = name, Star = new Star { ContentId = 404 }, Type = type, Weight = weight });
        }
        public void Cancel()
        {
            _editor.ResetEditor();
        }
        public void Init()
        {
            _nameInput.text = String.Empty;
            // Index 0 selects the first SystemType value listed in the dropdown.
            _typeSelector.value = 0;
            _weightInput.text = "0";
        }
    }
}
