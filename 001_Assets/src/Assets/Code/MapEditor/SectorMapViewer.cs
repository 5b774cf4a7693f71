/*
 * Writes a text summary of a Map into a TextMeshPro label: sector and system counts, systems by
 * type, spawn and NPC locations, and strategic hexes. SectorMapController calls Display after each
 * edit, so the figures follow the map's current state.
 */
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using Starborne.Commons.Board.Galaxy;
using TMPro;
using UnityEngine;

namespace Assets.Code.MapEditor
{
	// ReSharper disable once ClassNeverInstantiated.Global
	public class SectorMapViewer : MonoBehaviour
	{
		// Exposed Components
		[SerializeField, UsedImplicitly] private TextMeshProUGUI _details;
		
		public void Display(Map map)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Primary("Map")}");
			sb.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Ternary("Sectors")}: {map.Sectors.Count}");
			sb.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Ternary("Systems")}: {map.Systems.Count}");
			// Starting systems are counted only when they belong to a sector (SectorId above -1);
			// the yield counts include systems without a sector.
			sb.AppendLine($"- {UI_Resources.UI_Scripts.UI_Manager.Ternary("Starting")}: {map.Systems.Values.Count(s => s.Type == SystemType.Starting && s.SectorId > -1)}");
			sb.AppendLine($"- {UI_Resources.UI_Scripts.UI_Manager.Ternary("High yield")}: {map.Systems.Values.Count(s => s.Type == SystemType.Highyield)}");
			sb.AppendLine($"- {UI_Resources.UI_Scripts.UI_Manager.Ternary("Low yield")}: {map.Systems.Values.Count(s => s.Type == SystemType.Neutral)}");
			sb.AppendLine();
			
			// Adds up every system's starting locations; for example, two systems with 3 and 2
			// spawn locations give 5.
			sb.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Ternary("Spawn locations")}: {map.Systems.Values.Sum(s => s.GetStartingLocations().Count())}");
			sb.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Ternary("NPC locations")}: {map.Systems.Values.Sum(s => s.GetNpcLocations().Count())}");
			sb.AppendLine($"{UI_Resources.UI_Scripts.UI_Manager.Ternary("Strategic hexes")}: {map.GetStrategicHexes().Length}");

			_details.text = sb.ToString();
		}
	}
}
