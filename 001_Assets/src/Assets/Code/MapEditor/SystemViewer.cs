/*
 * Writes a read-only summary of a placed system into a text panel: its type, the name of the
 * template it came from, its id and counts of bodies, spawn locations, NPC locations and strategic
 * hexes.
 */
using System.Linq;
using System.Text;
using Assets.UI_Resources.UI_Scripts;
using JetBrains.Annotations;
using Starborne.Commons.Board.Galaxy;
using TMPro;
using UnityEngine;
using Assets.Code.MapEditor.Templates;

namespace Assets.Code.MapEditor
{
    public class SystemViewer : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _details;

        public void Display(ASystem system)
        {
            var builder = new StringBuilder();
            // A template id that is not registered yields null, and the name line then reads NOT
            // FOUND instead of failing.
            var template = SystemTemplateManager.GetTemplate(system.TemplateId);
            builder.AppendLine(UI_Manager.Primary(system.Type.ToString()));
            builder.AppendLine(UI_Manager.Ternary(template == null ? "NOT FOUND" : template.Name));
            builder.AppendLine($"{UI_Manager.Ternary("Id")}: {system.ID}");
            builder.AppendLine($"{UI_Manager.Ternary("Bodies")}: {system.GetBodies().Count()}");
            // Spawn locations are listed only for systems of the Start type; other types skip that
            // line.
            if (system.Type == SystemType.Start)
                builder.AppendLine($"{UI_Manager.Ternary("Spawn locations")}: {system.GetStartingLocations().Count()}");
            builder.AppendLine($"{UI_Manager.Ternary("NPC locations")}: {system.GetNpcLocations().Count()}");
            // Counts the bodies whose content type is marked as a strategic hex.
            builder.AppendLine($"{UI_Manager.Ternary("Strategic Hexes")}: {system.GetBodies().Count(b => b.ContentType.IsStrategicHex)}");
            _details.text = builder.ToString();
        }
    }
}
