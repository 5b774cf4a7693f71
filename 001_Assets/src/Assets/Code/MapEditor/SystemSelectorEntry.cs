/*
 * Holds one template for the selection list and shows its id, name and weight as a single text
 * line, for example "12 - Alpha - 3".
 */
using Assets.UI_Resources.UI_Scripts;
using Starborne.Commons.Board.Galaxy;
using JetBrains.Annotations;
using Assets.Code.MapEditor.Templates;
using TMPro;
using UnityEngine;

namespace Assets.Code.MapEditor
{
    public class SystemSelectorEntry : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private TextMeshProUGUI _text;

        public ASystemTemplate Template { get; private set; }

        public void Init(ASystemTemplate template)
        {
            Template = template;
            _text.text = $"{Template.ID} - {Template.Name} - {Template.Weight}";
        }
    }
}
