/*
 * Shows details of a body selected in the map editor and lets its radius be edited. Display fills
 * the labels and remembers the body; a committed radius edit writes the new value to that body,
 * saves the system templates and raises ContentUpdated. Display must have run before an edit is
 * committed, because OnEndEdit works on _currentBody.
 */
using System;
using System.Linq;
using System.Text;
using Prosper;
using Prosper.Board;
using DravaRix;
using Starborne.Commons.Board.Galaxy;
using Starborne.Commons.Board.NPCs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.MapEditor
{
    public class ContentPopup : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _name;
        [SerializeField]
        private TextMeshProUGUI _type;
        [SerializeField]
        private TextMeshProUGUI _description;
        [SerializeField]
        private InputField _radius;
        public event Action ContentUpdated;

        private ABody _currentBody;
        
        private void Awake()
        {
            _radius.onEndEdit.AddListener(OnEndEdit);
        }
        
        public void Display(ABody body)
        {
            // _currentBody is set only at the end, so it stays null while the fields are being
            // filled.
            _currentBody = null;
            
            // Starting locations and NPCs get fixed headings, with the NPC strength formatted by
            // SplitNumber; every other body uses its content type's name.
            if (body is StartingLocation)
                _name.text = "Starting Location";
            else if (body is NpcLocation npc)
                _name.text = "NPC - " + npc.Strength.ToString().SplitNumber();
            else
                _name.text = body.ContentType.Name;
            
            _type.text = body.ContentType.Type.ToString();
            var text = new StringBuilder();
            TooltipHelper.ToTooltip(body.ContentType.HarvestValue, text);
            // Distance is measured from the centre hex of the map.
            text.AppendLine("Dist from Center: " + body.Position.DistanceTo(HexIndex.Zero));
            if (body is OrbitingBody orbit && orbit.Parent != null)
                text.AppendLine(string.Format("Dist from parent: {0}", orbit.Position.DistanceTo(orbit.Parent.Position)));

            if (body is Planet p && p.ContentType.IsStrategicHex)
                text.AppendLine(string.Format("Strategic value: {0}", p.ContentType.StrategicPointValue));
            
            _description.text = text.ToString();
            _radius.text = body.Radius.ToString();

            _currentBody = body;
        }

        private void OnEndEdit(string inp)
        {
            try
            {
                // The field's text is parsed directly; a non-numeric or out-of-range entry throws
                // before the body changes.
                int input = int.Parse(_radius.text);
                _currentBody.Radius = input;

                // Templates are saved before listeners are told, so they see the stored radius.
                global::Assets.Code.MapEditor.Templates.SystemTemplateManager.SaveTemplates();
                ContentUpdated?.Invoke();
            }
            catch (Exception)
            {
                // On a bad entry the field is reset to the body's current radius.
                _radius.text = _currentBody.Radius.ToString();
            }
        }
    }
}
